/* Stand-in for the one call of Windows' User32 that the profiler makes: GetScrollPos.
   Mono's list views are not Win32 controls, so their scroll position is not known here: it answers 0. */
int GetScrollPos(void *hWnd, int nBar)
{
    return 0;
}
