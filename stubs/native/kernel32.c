/* Stand-in for the two Win32 profile (INI file) calls of kernel32.dll that IniFile.cs imports, for Mono
   on Linux (built as libkernel32.so beside the exe). They read and write the INI file for real as Windows
   does: section and key names compare without case, a missing key gives the default, the result is cut
   to size-1 chars and NUL-terminated; a write keeps the other lines (comments, blanks) and adds the
   file, section or key when missing. Paths arrive with '\' separators and are converted to '/'. */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <ctype.h>

static char *unix_path(const char *p)
{
	char *s = strdup(p), *r = s, *w = s;
	for (; *r; r++) {
		char c = *r == '\\' ? '/' : *r;
		if (c == '/' && w > s && w[-1] == '/')
			continue;
		*w++ = c;
	}
	*w = 0;
	return s;
}

static char *read_all(const char *path, long *len)
{
	FILE *f = fopen(path, "rb");
	char *buf;
	*len = 0;
	if (!f)
		return NULL;
	fseek(f, 0, SEEK_END);
	*len = ftell(f);
	fseek(f, 0, SEEK_SET);
	buf = malloc(*len + 1);
	*len = fread(buf, 1, *len, f);
	buf[*len] = 0;
	fclose(f);
	return buf;
}

/* Trims [*b, *e) of blanks at both ends. */
static void trim(const char **b, const char **e)
{
	while (*b < *e && isspace((unsigned char)**b))
		(*b)++;
	while (*e > *b && isspace((unsigned char)(*e)[-1]))
		(*e)--;
}

static int same(const char *b, const char *e, const char *name)
{
	size_t n = strlen(name);
	return (size_t)(e - b) == n && strncasecmp(b, name, n) == 0;
}

/* Walks the lines of buf. For the line that holds key in section sets
   *ls, *le to the line and *vs, *ve to the value; returns 1. Otherwise returns 0 with *sec_end = end of
   the section's last non-blank line (NULL when the section is missing). */
static int find(const char *buf, const char *section, const char *key, const char **ls, const char **le,
		const char **vs, const char **ve, const char **sec_end)
{
	const char *line = buf, *next, *b, *e;
	int in = 0;
	*sec_end = NULL;
	for (; *line; line = next) {
		const char *nl = strchr(line, '\n');
		next = nl ? nl + 1 : line + strlen(line);
		b = line;
		e = nl ? nl : next;
		trim(&b, &e);
		if (b < e && *b == '[') {
			const char *c = memchr(b, ']', e - b), *nb = b + 1, *ne;
			if (!c)
				c = e;
			ne = c;
			trim(&nb, &ne);
			in = same(nb, ne, section);
			if (in)
				*sec_end = next;
			continue;
		}
		if (!in || b == e)
			continue;
		*sec_end = next;
		if (*b == ';')
			continue;
		{
			const char *eq = memchr(b, '=', e - b), *kb = b, *ke;
			if (!eq)
				continue;
			ke = eq;
			trim(&kb, &ke);
			if (same(kb, ke, key)) {
				*vs = eq + 1; *ve = e;
				trim(vs, ve);
				*ls = line; *le = next;
				return 1;
			}
		}
	}
	return 0;
}

int GetPrivateProfileString(const char *section, const char *key, const char *def, char *retVal, int size,
		const char *filePath)
{
	char *path = unix_path(filePath);
	long len;
	char *buf = read_all(path, &len);
	const char *ls, *le, *vs, *ve, *se;
	const char *v = def ? def : "";
	size_t n = strlen(v);
	if (buf && find(buf, section, key, &ls, &le, &vs, &ve, &se)) {
		v = vs;
		n = ve - vs;
		/* a value in matching quotes loses them, as on Windows */
		if (n >= 2 && (*v == '"' || *v == '\'') && v[n - 1] == *v) {
			v++;
			n -= 2;
		}
	}
	if (size <= 0)
		n = 0;
	else {
		if (n > (size_t)size - 1)
			n = size - 1;
		memcpy(retVal, v, n);
		retVal[n] = 0;
	}
	free(buf);
	free(path);
	return (int)n;
}

long long WritePrivateProfileString(const char *section, const char *key, const char *val, const char *filePath)
{
	char *path = unix_path(filePath);
	long len;
	char *buf = read_all(path, &len);
	const char *ls, *le, *vs, *ve, *se;
	FILE *f;
	if (!buf)
		buf = calloc(1, 1);
	f = fopen(path, "wb");
	free(path);
	if (!f) {
		free(buf);
		return 0;
	}
	if (find(buf, section, key, &ls, &le, &vs, &ve, &se)) {
		/* same line, new value; the line's own end (\r\n or \n) stays */
		fwrite(buf, 1, vs - buf, f);
		fputs(val, f);
		while (*ve == ' ' || *ve == '\t')
			ve++;
		fputs(ve, f);
	} else if (se) {
		/* new key after the section's last line */
		const char *eol = strstr(buf, "\r\n") ? "\r\n" : "\n";
		fwrite(buf, 1, se - buf, f);
		if (se > buf && se[-1] != '\n')
			fputs(eol, f);
		fprintf(f, "%s=%s%s", key, val, eol);
		fputs(se, f);
	} else {
		/* new section at the end */
		const char *eol = strstr(buf, "\r\n") ? "\r\n" : "\n";
		fputs(buf, f);
		if (len > 0 && buf[len - 1] != '\n')
			fputs(eol, f);
		fprintf(f, "[%s]%s%s=%s%s", section, eol, key, val, eol);
	}
	fclose(f);
	free(buf);
	return 1;
}
