/*
 * Hides or shows a console window found by its window title, using the Win32 FindWindow and
 * ShowWindow calls. Each method falls back to the current process's console title and does nothing
 * when no matching window exists.
 */
using System;
using System.Runtime.InteropServices;

namespace GetMachineInfo
{
    public static class ConsoleHelper
    {
        #region API request boot

        [DllImport("user32.dll", SetLastError = true)]
        static extern IntPtr FindWindow(string lpClassName, string lpWindowName);
        [DllImport("user32.dll", SetLastError = true)]
        private static extern bool ShowWindow(IntPtr hWnd, uint nCmdShow);

        /// <summary>
        /// Looks up a window of class ConsoleWindowClass with the given title, or with
        /// Console.Title when the argument is null or empty. If found, it is hidden with show
        /// command 0 (SW_HIDE). A zero handle means no match, so nothing happens.
        /// </summary>
        public static void hideConsole(string ConsoleTitle = "")
        {
            ConsoleTitle = string.IsNullOrEmpty(ConsoleTitle) ? Console.Title : ConsoleTitle;

            IntPtr ThisConsole = FindWindow("ConsoleWindowClass", ConsoleTitle);

            if (ThisConsole != IntPtr.Zero)
            {
                ShowWindow(ThisConsole, 0);
            }
        }

        /// <summary>
        /// Same lookup as hideConsole, but restores the window with show command 1 (SW_SHOWNORMAL).
        /// </summary>
        public static void showConsole(string ConsoleTitle = "")
        {
            ConsoleTitle = string.IsNullOrEmpty(ConsoleTitle) ? Console.Title : ConsoleTitle;

            IntPtr ThisConsole = FindWindow("ConsoleWindowClass", ConsoleTitle);

            if (ThisConsole != IntPtr.Zero)
            {
                ShowWindow(ThisConsole, 1);
            }
        }

        #endregion
    }
}
