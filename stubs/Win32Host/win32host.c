/* STAND-IN for the Win32 entry points that Setting and GetMachineInfo call through [DllImport], for Mono on
 * Linux (each program's App.config maps kernel32, winInet.dll and user32.dll here with <dllmap>):
 *   kernel32  GetPrivateProfileString, WritePrivateProfileString  real reads and writes of the INI file
 *   wininet   InternetGetConnectedState                           says "connected through the LAN"
 *   user32    FindWindow, ShowWindow                              a console has no window here: none is found
 * Build: mkdir -p stubs/Win32Host/bin && gcc -shared -fPIC -o stubs/Win32Host/bin/libwin32host.so stubs/Win32Host/win32host.c
 * Only the calls the programs make (section and key both given). Windows paths: '\' is taken as '/'. */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>

/* The file's text, or NULL when it cannot be read; the path with '\' turned into '/'. */
static char *load(const char *winPath, char *path, size_t pathSize)
{
    snprintf(path, pathSize, "%s", winPath);
    for (char *p = path; *p; p++)
        if (*p == '\\')
            *p = '/';
    FILE *f = fopen(path, "rb");
    if (!f)
        return NULL;
    fseek(f, 0, SEEK_END);
    long size = ftell(f);
    fseek(f, 0, SEEK_SET);
    char *text = calloc(size + 1, 1);
    if (fread(text, 1, size, f) != (size_t)size)
        size = 0;
    text[size] = 0;
    fclose(f);
    return text;
}

/* The line's content without its end and surrounding blanks, in out. */
static void trim(const char *line, size_t len, char *out, size_t outSize)
{
    while (len && (*line == ' ' || *line == '\t'))
        line++, len--;
    while (len && strchr(" \t\r\n", line[len - 1]))
        len--;
    if (len >= outSize)
        len = outSize - 1;
    memcpy(out, line, len);
    out[len] = 0;
}

/* Finds key in section: lineAt and lineEnd mark the key's line, sectionEnd the end of the section's last line. */
static int find(const char *text, const char *section, const char *key, const char **lineAt, const char **lineEnd, const char **sectionEnd)
{
    int inSection = 0;
    *lineAt = *lineEnd = *sectionEnd = NULL;
    for (const char *line = text; *line;)
    {
        const char *end = strchr(line, '\n');
        end = end ? end + 1 : line + strlen(line);
        char buf[4096];
        trim(line, end - line, buf, sizeof buf);
        if (buf[0] == '[')
        {
            char *close = strchr(buf, ']');
            if (close)
                *close = 0;
            inSection = strcasecmp(buf + 1, section) == 0;
        }
        else if (inSection)
        {
            char *eq = strchr(buf, '=');
            if (buf[0])
                *sectionEnd = end;
            if (eq)
            {
                char name[4096];
                trim(buf, eq - buf, name, sizeof name);
                if (strcasecmp(name, key) == 0)
                {
                    *lineAt = line, *lineEnd = end;
                    return 1;
                }
            }
        }
        if (inSection && !*sectionEnd)
            *sectionEnd = end;
        line = end;
    }
    return 0;
}

int GetPrivateProfileString(const char *section, const char *key, const char *defVal, char *retVal, int size, const char *filePath)
{
    char path[4096];
    const char *lineAt, *lineEnd, *sectionEnd;
    char *text = load(filePath, path, sizeof path);
    const char *value = defVal ? defVal : "";
    char buf[4096];
    if (text && find(text, section, key, &lineAt, &lineEnd, &sectionEnd))
    {
        const char *eq = strchr(lineAt, '=');
        trim(eq + 1, lineEnd - eq - 1, buf, sizeof buf);
        value = buf;
    }
    snprintf(retVal, size, "%s", value);
    free(text);
    return (int)strlen(retVal);
}

long WritePrivateProfileString(const char *section, const char *key, const char *value, const char *filePath)
{
    char path[4096];
    const char *lineAt, *lineEnd, *sectionEnd;
    char *text = load(filePath, path, sizeof path);
    if (!text)
        text = calloc(1, 1);
    size_t len = strlen(text);
    if (len && text[len - 1] != '\n')
    {
        text = realloc(text, len + 3);
        strcpy(text + len, "\r\n");
    }
    FILE *f = fopen(path, "wb");
    if (!f)
    {
        free(text);
        return 0;
    }
    if (find(text, section, key, &lineAt, &lineEnd, &sectionEnd))
    {
        fwrite(text, 1, lineAt - text, f);
        fprintf(f, "%s=%s\r\n%s", key, value, lineEnd);
    }
    else if (sectionEnd)
    {
        fwrite(text, 1, sectionEnd - text, f);
        fprintf(f, "%s=%s\r\n%s", key, value, sectionEnd);
    }
    else
        fprintf(f, "%s[%s]\r\n%s=%s\r\n", text, section, key, value);
    fclose(f);
    free(text);
    return 1;
}

int InternetGetConnectedState(int *flags, int reserved)
{
    *flags = 2; /* INTERNET_CONNECTION_LAN */
    return 1;
}

void *FindWindow(const char *className, const char *windowName)
{
    return NULL;
}

int ShowWindow(void *hWnd, unsigned int cmdShow)
{
    return 0;
}
