#!/bin/bash
# Builds the program and its tests, then runs every test under Xvfb (extra arguments go to the xunit console runner,
# e.g. ./test.sh -class ZaldeBex.Tests.SkinTests). Ends with the line "N passed, N failed".
cd "$(dirname "$0")"
OUT=tests/ZaldeBex.Tests/bin/Debug/net48
# Fresh databases from the schema and a fresh gcs.dll for every run.
rm -f $OUT/Data/*.mdb $OUT/gcs.dll
dotnet build tests/ZaldeBex.Tests -nologo -v:q || exit 1
RUNNER=$HOME/.nuget/packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe
LOG=$(mktemp)
(export FONTCONFIG_FILE="$PWD/build/fonts.conf"; cd $OUT && MONO_IOMAP=all xvfb-run -a -s "-screen 0 1280x1024x24" mono "$RUNNER" ZaldeBex.Tests.dll -parallel none -noshadow "$@") | tee "$LOG"
rc=${PIPESTATUS[0]}
set -- $(grep -oE "Total: [0-9]+, Errors: [0-9]+, Failed: [0-9]+, Skipped: [0-9]+" "$LOG" | tail -1 | tr -dc '0-9 ')
rm -f "$LOG"
[ -z "$1" ] && { echo "0 passed, 1 failed"; exit 1; }
echo "$(($1 - $2 - $3 - $4)) passed, $(($2 + $3)) failed"
exit $rc
