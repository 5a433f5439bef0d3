/* Stand-in for the calls of Windows' Gdi32 that the profiler makes to pad the memory tree's text.
   There is no device context here: the extent of a text is measured by its length, 6 by 13 pixels a character. */
typedef struct { int cx; int cy; } SIZE;

int GetTextExtentPoint32(void *hdc, const void *text, int length, SIZE *size)
{
    size->cx = length * 6;
    size->cy = 13;
    return 1;
}

void *SelectObject(void *hdc, void *object)
{
    return 0;
}

int DeleteObject(void *object)
{
    return 1;
}
