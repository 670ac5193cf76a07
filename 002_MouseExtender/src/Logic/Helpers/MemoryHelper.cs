using System;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace MouseExtender.Logic.Helpers
{
    public static class MemoryHelper
    {
        /// <summary>
        /// Trims the process's working set; the pages come back as they are used.
        /// </summary>
        public static void MinimizeWorkingSet()
        {
            using (Process process = Process.GetCurrentProcess())
            {
                SetProcessWorkingSetSize(process.Handle, new IntPtr(-1), new IntPtr(-1));
            }
        }

        [DllImport("kernel32.dll")]
        private static extern bool SetProcessWorkingSetSize(IntPtr hProcess, IntPtr dwMinimumWorkingSetSize, IntPtr dwMaximumWorkingSetSize);
    }
}
