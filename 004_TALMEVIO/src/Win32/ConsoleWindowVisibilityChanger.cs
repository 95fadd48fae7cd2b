/*
 * Hides or shows the current process's console window by getting its handle from GetConsoleWindow
 * and passing it to ShowWindow with SW_HIDE or SW_SHOW; the ShowWindow return value is discarded.
 */
using System.Runtime.InteropServices;

namespace TALMEVIO.Win32
{
    public class ConsoleWindowVisibilityChanger
    {
        const int SW_HIDE = 0;
        const int SW_SHOW = 5;

        [DllImport("kernel32.dll",  SetLastError = false, EntryPoint = "GetConsoleWindow")]
        static extern IntPtr GetConsoleWindow();

        [DllImport("user32.dll",    SetLastError = false, EntryPoint = "ShowWindow")]
        static extern bool ShowWindow(IntPtr hWnd, int nCmdShow);

        public static void HideConsoleWindow()
        {
            var hWnd = GetConsoleWindow();
            ShowWindow(hWnd, SW_HIDE);
        }

        public static void ShowConsoleWindow()
        {
            var hWnd = GetConsoleWindow();
            ShowWindow(hWnd, SW_SHOW);
        }
    }
}
