/*
 * Writes a value stored with a window, such as its extended style, choosing the user32 export by
 * the process's pointer size, the counterpart of Win32Helper.GetWindowLong.
 */
using System;
using System.Runtime.InteropServices;

namespace MouseExtender.Logic.Helpers
{
    public static class WindowStylesHelper
    {
        /// <summary>
        /// Sets a window value, through SetWindowLongPtr in a 64-bit process; returns the old value.
        /// </summary>
        public static IntPtr SetWindowLong(IntPtr hWnd, int nIndex, IntPtr dwNewLong)
        {
            if (IntPtr.Size == 8)
                return SetWindowLongPtr64(hWnd, nIndex, dwNewLong);
            // In a 32-bit process the IntPtr holds only 32 bits, so ToInt32 cannot overflow here.
            return new IntPtr(SetWindowLong32(hWnd, nIndex, dwNewLong.ToInt32()));
        }

        [DllImport("user32.dll", EntryPoint = "SetWindowLong")]
        private static extern int SetWindowLong32(IntPtr hWnd, int nIndex, int dwNewLong);

        /// <summary>
        /// Exported by user32 only on 64-bit Windows; called only when IntPtr.Size is 8.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "SetWindowLongPtr")]
        private static extern IntPtr SetWindowLongPtr64(IntPtr hWnd, int nIndex, IntPtr dwNewLong);
    }
}
