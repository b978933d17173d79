#!/bin/bash
# Builds the program and starts it with the stand-ins of stubs/: the maker's web service on 127.0.0.1:18765 and the
# IEXPLORE.EXE stand-in browser on PATH.
cd "$(dirname "$0")"
dotnet build ZaldeBex.csproj -nologo -v:q || exit 1
python3 stubs/webservice/server.py 18765 &
WEB=$!
trap 'kill $WEB' EXIT
export PATH="$PWD/stubs/bin:$PATH" MONO_IOMAP=all FONTCONFIG_FILE="$PWD/build/fonts.conf"
cd bin/Debug/net48 && mono ZaldeBex.exe
