/*
 * Turns a RestartOptions value into a Windows power action: hibernate and suspend go through
 * WinForms' SetSuspendState, log off, reboot and shutdown through ExitWindowsEx. Each call first
 * enables the shutdown privilege in the process token, and a failing Win32 call surfaces as a
 * Win32Exception carrying the last error code.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.InteropServices;
using MouseExtender.Logic.Enums;
using WinForms = System.Windows.Forms;

namespace MouseExtender.Logic
{
    /// <summary>
    /// Logs off, shuts down, reboots, hibernates or suspends the computer.
    /// </summary>
    public static class WindowsController
    {
        #region Win32

        /// <summary>
        /// Log off is zero, so force is the only flag that can join it.
        /// </summary>
        private const uint EWX_LOGOFF = 0x00;
        private const uint EWX_REBOOT = 0x02;
        private const uint EWX_FORCE = 0x04;
        private const uint EWX_POWEROFF = 0x08;
        /// <summary>
        /// Reason code marking the shutdown as planned.
        /// </summary>
        private const uint SHTDN_REASON_FLAG_PLANNED = 0x80000000;
        /// <summary>
        /// Token access needed to enable a privilege and read the token.
        /// </summary>
        private const uint TOKEN_ADJUST_PRIVILEGES = 0x20;
        private const uint TOKEN_QUERY = 0x08;
        private const uint SE_PRIVILEGE_ENABLED = 0x02;
        private const string SE_SHUTDOWN_NAME = "SeShutdownPrivilege";

        /// <summary>
        /// One privilege entry inline; Pack = 4 keeps the 64-bit Luid at offset 4, right after the
        /// count, as Windows lays it out.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        private struct TOKEN_PRIVILEGES
        {
            public uint PrivilegeCount;
            /// <summary>
            /// The LUID's low and high parts, read as one 64-bit value.
            /// </summary>
            public long Luid;
            public uint Attributes;
        }

        [DllImport("advapi32.dll", SetLastError = true)]
        private static extern bool OpenProcessToken(IntPtr processHandle, uint desiredAccess, out IntPtr tokenHandle);

        [DllImport("advapi32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        private static extern bool LookupPrivilegeValue(string systemName, string name, out long luid);

        /// <summary>
        /// With bufferLength 0 and null pointers, the previous privilege state is not returned.
        /// </summary>
        [DllImport("advapi32.dll", SetLastError = true)]
        private static extern bool AdjustTokenPrivileges(IntPtr tokenHandle, bool disableAllPrivileges, ref TOKEN_PRIVILEGES newState, int bufferLength, IntPtr previousState, IntPtr returnLength);

        [DllImport("kernel32.dll")]
        private static extern bool CloseHandle(IntPtr handle);

        [DllImport("user32.dll", SetLastError = true)]
        private static extern bool ExitWindowsEx(uint flags, uint reason);

        #endregion

        /// <summary>
        /// Carries out the option; force closes programs without asking them to save.
        /// </summary>
        public static void ExitWindows(RestartOptions how, bool force)
        {
            // Runs before any branch, so a token failure throws before any action starts.
            EnableShutdownPrivilege();

            switch (how)
            {
                case RestartOptions.Hibernate:
                    // force true sleeps at once without asking programs; false leaves wake events
                    // enabled.
                    WinForms.Application.SetSuspendState(WinForms.PowerState.Hibernate, force, false);
                    return;
                case RestartOptions.Suspend:
                    WinForms.Application.SetSuspendState(WinForms.PowerState.Suspend, force, false);
                    return;
            }

            // Example: Reboot with force gives 0x02 | 0x04 = 0x06; ShutDown, and any value not
            // named here, maps to power off, 0x08.
            uint flags = how == RestartOptions.LogOff ? EWX_LOGOFF : how == RestartOptions.Reboot ? EWX_REBOOT : EWX_POWEROFF;
            if (force)
                flags |= EWX_FORCE;

            // ExitWindowsEx only begins the shutdown; true means it was started, not finished.
            if (!ExitWindowsEx(flags, SHTDN_REASON_FLAG_PLANNED))
                throw new Win32Exception(Marshal.GetLastWin32Error());
        }

        /// <summary>
        /// Enables SeShutdownPrivilege in this process's token; it stays enabled afterwards.
        /// </summary>
        private static void EnableShutdownPrivilege()
        {
            IntPtr token;
            using (Process process = Process.GetCurrentProcess())
            {
                // The process handle is needed only to open the token; the token handle outlives
                // it and is closed in finally.
                if (!OpenProcessToken(process.Handle, TOKEN_ADJUST_PRIVILEGES | TOKEN_QUERY, out token))
                    throw new Win32Exception(Marshal.GetLastWin32Error());
            }

            try
            {
                TOKEN_PRIVILEGES privileges = new TOKEN_PRIVILEGES() { PrivilegeCount = 1, Attributes = SE_PRIVILEGE_ENABLED };
                // The lookup fills the Luid in place; if it fails, the short-circuit skips the
                // adjustment and the lookup's error is thrown.
                if (!LookupPrivilegeValue(null, SE_SHUTDOWN_NAME, out privileges.Luid) ||
                    !AdjustTokenPrivileges(token, false, ref privileges, 0, IntPtr.Zero, IntPtr.Zero))
                    throw new Win32Exception(Marshal.GetLastWin32Error());
            }
            finally
            {
                // Closed whether the privilege was enabled or an exception was thrown.
                CloseHandle(token);
            }
        }
    }
}
