// Stand-in for user32.dll (not Windows): top-level windows kept as class and title, found by
// FindWindow and renamed by SetWindowTextW. CreateWindowW takes only the class and the title.
#include <string.h>

#define MAX_WINDOWS 16
#define MAX_TEXT 256

typedef unsigned short wchar16;

static char classes[MAX_WINDOWS][MAX_TEXT];
static char titles[MAX_WINDOWS][MAX_TEXT];
static int used[MAX_WINDOWS];

// UTF-16 (what CharSet.Unicode passes) to UTF-8 (what FindWindow gets).
static void to_utf8(const wchar16 *s, char *out)
{
    size_t n = 0;
    for (; s && *s; s++)
    {
        unsigned c = *s;
        if (c >= 0xD800 && c < 0xDC00 && s[1] >= 0xDC00 && s[1] < 0xE000)
            c = 0x10000 + ((c - 0xD800) << 10) + (*++s - 0xDC00);
        int len = c < 0x80 ? 1 : c < 0x800 ? 2 : c < 0x10000 ? 3 : 4;
        if (n + len >= MAX_TEXT)
            break;
        out[n++] = len == 1 ? c : ((0xF00 >> len) & 0xFF) | (c >> (6 * (len - 1)));
        for (int i = len - 2; i >= 0; i--)
            out[n++] = 0x80 | ((c >> (6 * i)) & 0x3F);
    }
    out[n] = 0;
}

static int index_of(void *hwnd)
{
    long i = (long)hwnd - 1;
    return i >= 0 && i < MAX_WINDOWS && used[i] ? (int)i : -1;
}

void *CreateWindowW(const wchar16 *className, const wchar16 *windowName)
{
    for (int i = 0; i < MAX_WINDOWS; i++)
    {
        if (!used[i])
        {
            used[i] = 1;
            to_utf8(className, classes[i]);
            to_utf8(windowName, titles[i]);
            return (void *)(long)(i + 1);
        }
    }
    return 0;
}

int DestroyWindow(void *hwnd)
{
    int i = index_of(hwnd);
    if (i < 0)
        return 0;
    used[i] = 0;
    return 1;
}

void *FindWindow(const char *className, const char *windowName)
{
    for (int i = 0; i < MAX_WINDOWS; i++)
    {
        if (used[i] && (!className || !strcmp(className, classes[i])) && (!windowName || !strcmp(windowName, titles[i])))
            return (void *)(long)(i + 1);
    }
    return 0;
}

int SetWindowTextW(void *hwnd, const wchar16 *text)
{
    int i = index_of(hwnd);
    if (i < 0)
        return 0;
    to_utf8(text, titles[i]);
    return 1;
}
