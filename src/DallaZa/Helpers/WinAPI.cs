/*
 * Finds a child window by letting a caller-supplied test look at each window's handle and class
 * name, and exposes SetFocus. EnumWindowsEx walks the windows through EnumChildWindows and stops
 * at the first window the test accepts.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace DallaZa
{
    public class WindowInfo
    {
        public IntPtr Handle { get; set; }
        public string ClassName { get; set; }
    }

    public static class WinAPI
    {
        private delegate bool EnumWindowsProc(IntPtr hWnd, IntPtr lParam);

        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool EnumChildWindows(IntPtr hWndParent, EnumWindowsProc lpEnumFunc, IntPtr lParam);

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        private static extern int GetClassName(IntPtr hWnd, StringBuilder lpClassName, int nMaxCount);

        [DllImport("user32.dll")]
        private static extern IntPtr GetParent(IntPtr hWnd);

        [DllImport("user32.dll")]
        public static extern IntPtr SetFocus(IntPtr hWnd);

        // Calls predicate for each child window of handle (all descendants when recursive, else direct children)
        // until it answers true; returns whether it did.
        public static bool EnumWindowsEx(IntPtr handle, bool recursive, Func<WindowInfo, bool> predicate)
        {
            bool found = false;
            EnumWindowsProc callback = (hWnd, lParam) =>
            {
                // EnumChildWindows itself visits every descendant, so direct-children mode skips
                // deeper windows here but returns true to keep the walk going.
                if (!recursive && GetParent(hWnd) != handle) return true;
                StringBuilder className = new StringBuilder(256);
                // A class name longer than 255 characters comes back cut short.
                GetClassName(hWnd, className, className.Capacity);
                found = predicate(new WindowInfo { Handle = hWnd, ClassName = className.ToString() });
                // Returning false ends EnumChildWindows at the first match, and found keeps that
                // answer for the return below.
                return !found;
            };
            EnumChildWindows(handle, callback, IntPtr.Zero);
            // Keeps the delegate reachable until the native enumeration, which calls back into it,
            // has returned.
            GC.KeepAlive(callback);
            return found;
        }
    }
}
