/*
 * Reads a value stored with a window, such as its extended style, through whichever user32 export
 * fits the process's pointer size.
 */
using System;
using System.Runtime.InteropServices;

namespace MouseExtender.Logic.Helpers
{
    public static class Win32Helper
    {
        /// <summary>
        /// Reads a window value, through GetWindowLongPtr in a 64-bit process.
        /// </summary>
        public static IntPtr GetWindowLong(IntPtr hWnd, int nIndex)
        {
            // IntPtr.Size is 8 only in a 64-bit process.
            if (IntPtr.Size == 8)
                return GetWindowLongPtr64(hWnd, nIndex);
            // The 32-bit result is widened to IntPtr.
            return new IntPtr(GetWindowLong32(hWnd, nIndex));
        }

        [DllImport("user32.dll", EntryPoint = "GetWindowLong")]
        private static extern int GetWindowLong32(IntPtr hWnd, int nIndex);

        /// <summary>
        /// user32 exports GetWindowLongPtr only in 64-bit Windows, so this entry is reached only
        /// when IntPtr.Size is 8.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "GetWindowLongPtr")]
        private static extern IntPtr GetWindowLongPtr64(IntPtr hWnd, int nIndex);
    }
}
