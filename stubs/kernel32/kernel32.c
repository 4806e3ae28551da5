/* Stand-in for kernel32's INI calls (Windows only): GetPrivateProfileString and
 * WritePrivateProfileString over real INI files, built as libkernel32.so beside the executable so
 * that Mono finds it for [DllImport("kernel32")]. Section and key names are compared without case;
 * the file name is used as it is given. */
#define _GNU_SOURCE
#include <ctype.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>

static char *trim(char *s)
{
    char *end;
    while (isspace((unsigned char)*s)) s++;
    end = s + strlen(s);
    while (end > s && isspace((unsigned char)end[-1])) *--end = 0;
    return s;
}

/* Returns 1 and sets *in_section when line opens a section; *in_section tells whether it is the wanted one. */
static int section_line(char *s, const char *section, int *in_section)
{
    char *end;
    if (*s != '[') return 0;
    end = strchr(s, ']');
    if (end) *end = 0;
    *in_section = strcasecmp(trim(s + 1), section) == 0;
    return 1;
}

/* Returns the trimmed value when s is a "key = value" line for key, else NULL. */
static char *key_value(char *s, const char *key)
{
    char *eq = strchr(s, '=');
    if (!eq) return NULL;
    *eq = 0;
    return strcasecmp(trim(s), key) == 0 ? trim(eq + 1) : NULL;
}

int GetPrivateProfileString(const char *section, const char *key, const char *def, char *buffer, int size, const char *file)
{
    char line[4096];
    const char *value = def ? def : "";
    int in_section = 0;
    FILE *f = fopen(file, "r");
    if (size <= 0) return 0;
    while (f && fgets(line, sizeof line, f))
    {
        char *s = trim(line), *found;
        if (!section_line(s, section, &in_section) && in_section && (found = key_value(s, key)))
        {
            snprintf(buffer, size, "%s", found);
            fclose(f);
            return (int)strlen(buffer);
        }
    }
    if (f) fclose(f);
    snprintf(buffer, size, "%s", value);
    return (int)strlen(buffer);
}

long WritePrivateProfileString(const char *section, const char *key, const char *val, const char *file)
{
    char line[4096], copy[4096];
    char *text = NULL;
    size_t len = 0;
    int in_section = 0, done = 0;
    FILE *mem = open_memstream(&text, &len), *f = fopen(file, "r");
    while (f && fgets(line, sizeof line, f))
    {
        char *s;
        strcpy(copy, line);
        s = trim(copy);
        if (*s == '[' && in_section && !done)
        {
            fprintf(mem, "%s=%s\r\n", key, val);
            done = 1;
        }
        if (!section_line(s, section, &in_section) && in_section && !done && key_value(s, key))
        {
            fprintf(mem, "%s=%s\r\n", key, val);
            done = 1;
            continue;
        }
        fputs(line, mem);
        if (line[strlen(line) - 1] != '\n') fputs("\r\n", mem);
    }
    if (f) fclose(f);
    if (!done && !in_section) fprintf(mem, "[%s]\r\n", section);
    if (!done) fprintf(mem, "%s=%s\r\n", key, val);
    fclose(mem);
    f = fopen(file, "w");
    if (f)
    {
        fwrite(text, 1, len, f);
        fclose(f);
    }
    free(text);
    return f != NULL;
}
