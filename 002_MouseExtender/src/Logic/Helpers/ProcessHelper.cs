using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;

namespace MouseExtender.Logic.Helpers
{
    public static class ProcessHelper
    {
        /// <summary>
        /// The programs with a main window in the current user's session whose main module can be
        /// read.
        /// </summary>
        public static List<Process> GetCurrentUserProcesses()
        {
            List<Process> result = new List<Process>();
            int sessionId = Process.GetCurrentProcess().SessionId;

            foreach (Process process in Process.GetProcesses())
            {
                try
                {
                    if (process.SessionId == sessionId && process.MainWindowHandle != IntPtr.Zero && process.MainModule != null)
                        result.Add(process);
                }
                catch (Win32Exception)
                {
                    // Access denied: an elevated or system process.
                }
                catch (InvalidOperationException)
                {
                    // The process has exited.
                }
            }

            return result;
        }
    }
}
