/*
 * Hides or shows a console window, found by the Win32 console window class and its title, through
 * user32 calls. If no matching window is found, nothing happens.
 */
using System;
using System.Runtime.InteropServices;

namespace GetMachineInfo
{
    public static class ConsoleHelper {

        [DllImport("user32.dll", EntryPoint = "FindWindow", SetLastError = true)]
        private static extern IntPtr FindWindow(string lpClassName, string lpWindowName);
 
        [DllImport("user32.dll", EntryPoint = "ShowWindow", SetLastError = true)]
        private static extern bool ShowWindow(IntPtr hWnd, uint nCmdShow);
 
        public static void hideConsole(string ConsoleTitle = "")
        {
            // An empty or null title falls back to this process's own console title, so the
            // no-argument call targets the current console.
            ConsoleTitle = String.IsNullOrEmpty(ConsoleTitle) ? Console.Title : ConsoleTitle;
            IntPtr hWnd = FindWindow("ConsoleWindowClass", ConsoleTitle);
 
            if (hWnd != IntPtr.Zero)
            {
                // Command 0 hides the window; showConsole uses 1 to show it again.
                ShowWindow(hWnd, 0);
            }
        }
 
        public static void showConsole(string ConsoleTitle = "")
        {
            ConsoleTitle = String.IsNullOrEmpty(ConsoleTitle) ? Console.Title : ConsoleTitle;
            IntPtr hWnd = FindWindow("ConsoleWindowClass", ConsoleTitle);
 
            if (hWnd != IntPtr.Zero)
            {
                ShowWindow(hWnd, 1);
            }
        }
      }
}
