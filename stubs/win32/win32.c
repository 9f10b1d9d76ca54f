/*
 * Stand-in for the Windows DLLs FolderMonitor calls (user32, shell32, shlwapi, comctl32), which
 * do not exist outside Windows. Mono looks DllImport("user32.dll") up as libuser32.so beside the
 * calling assembly or on LD_LIBRARY_PATH; build.sh builds this one source under each of the four
 * names, and the builds of the program and the tests run it for their output folders.
 * Icons are blank bitmaps: under Mono an HICON is a libgdiplus GpBitmap*.
 */
#include <stdint.h>
#include <stdio.h>
#include <string.h>

extern int GdipCreateBitmapFromScan0(int width, int height, int stride, int format, unsigned char *scan0, void **bitmap);
extern int GdipDisposeImage(void *image);

#define PixelFormat32bppARGB 0x26200A
#define SHGFI_SMALLICON 0x1
#define SHGFI_ICON 0x100

static void *blank_icon(int size)
{
    void *bitmap = NULL;
    GdipCreateBitmapFromScan0(size, size, 0, PixelFormat32bppARGB, NULL, &bitmap);
    return bitmap;
}

/* user32 */

/* Only the list header messages are sent: LVM_GETHEADER gets a non-null handle, HDM_GETITEM and
 * HDM_SETITEM succeed. */
intptr_t SendMessage(void *hwnd, uint32_t msg, intptr_t wparam, void *lparam)
{
    return 1;
}

int DestroyIcon(void *icon)
{
    return GdipDisposeImage(icon) == 0;
}

int GetSystemMetrics(int index)
{
    switch (index)
    {
    case 11: case 12: return 32;    /* SM_CXICON, SM_CYICON */
    case 38: case 39: return 75;    /* SM_CXICONSPACING, SM_CYICONSPACING */
    default: return 0;
    }
}

/* shell32 */

typedef struct { void *hIcon; int iIcon; uint32_t dwAttributes; /* names follow */ } SHFILEINFO;

/* Every path and extension has the icon index 0; SHGFI_ICON gets a blank icon. */
intptr_t SHGetFileInfo(const void *path, uint32_t attributes, SHFILEINFO *info, uint32_t size, uint32_t flags)
{
    info->iIcon = 0;
    if (flags & SHGFI_ICON)
        info->hIcon = blank_icon(flags & SHGFI_SMALLICON ? 16 : 32);
    return 1;
}

/* The image list "handle" is 1 + the SHIL_ size. */
int SHGetImageList(int list, const void *iid, void **imagelist)
{
    *imagelist = (void *)(intptr_t)(list + 1);
    return 0;
}

/* comctl32 */

void *ImageList_GetIcon(void *imagelist, int index, unsigned flags)
{
    static const int sizes[] = { 32, 16, 48, 16, 256 };    /* SHIL_LARGE, SMALL, EXTRALARGE, SYSSMALL, JUMBO */
    return blank_icon(sizes[(intptr_t)imagelist - 1]);
}

/* shlwapi: the size in KB, rounded up, with thousands separators ("1,234 KB"). The caller's
 * buffer is marshalled as LPTStr, which Mono passes as UTF-8 outside Windows. */
char *StrFormatKBSize(long long bytes, char *buf, unsigned cch)
{
    char digits[24], text[32];
    int n = snprintf(digits, sizeof digits, "%lld", (bytes + 1023) / 1024), i, j = 0;
    for (i = 0; i < n; i++)
    {
        if (i > 0 && (n - i) % 3 == 0)
            text[j++] = ',';
        text[j++] = digits[i];
    }
    strcpy(text + j, " KB");
    snprintf(buf, cch, "%s", text);
    return buf;
}
