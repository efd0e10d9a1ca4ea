/* Stand-in for the two Windows calls of src/CommandLine.cs (kernel32 GetConsoleWindow, user32
   ShowWindow) on machines without Windows. There is no console window here, so nothing is hidden. */
void *GetConsoleWindow(void) { return 0; }
int ShowWindow(void *hWnd, int nCmdShow) { return 0; }
