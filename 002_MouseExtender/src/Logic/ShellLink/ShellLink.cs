/*
 * Opens a .lnk file once, in the constructor, and copies its target path and icon location into
 * read-only properties. The COM object is released before the constructor returns, so the
 * properties are all that remain of it.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Text;

namespace MouseExtender.Logic.ShellLink
{
    /// <summary>
    /// Reads a shortcut (.lnk) file through the shell's ShellLink object.
    /// </summary>
    public class ShellLink
    {
        /// <summary>
        /// Both buffers are sized to the classic Windows path limit of 260 characters.
        /// </summary>
        private const int MAX_PATH = 260;
        /// <summary>
        /// Read-only access mode passed to IPersistFile.Load.
        /// </summary>
        private const int STGM_READ = 0;
        private static readonly Guid CLSID_ShellLink = new Guid("00021401-0000-0000-C000-000000000046");

        public string Target { get; private set; }

        /// <summary>
        /// The file that holds the shortcut's own icon; empty when it shows its target's icon.
        /// </summary>
        public string IconPath { get; private set; }

        public int IconIndex { get; private set; }

        public ShellLink(string lnkPath)
        {
            // Creates the shell's ShellLink COM object from its class id.
            object link = Activator.CreateInstance(Type.GetTypeFromCLSID(CLSID_ShellLink));
            try
            {
                ((IPersistFile)link).Load(lnkPath, STGM_READ);
                IShellLinkW shellLink = (IShellLinkW)link;

                StringBuilder buffer = new StringBuilder(MAX_PATH);
                // No find data is requested.
                shellLink.GetPath(buffer, buffer.Capacity, IntPtr.Zero, 0);
                this.Target = buffer.ToString();

                int iconIndex;
                buffer = new StringBuilder(MAX_PATH);
                shellLink.GetIconLocation(buffer, buffer.Capacity, out iconIndex);
                // The stored icon location may contain environment variables, expanded so callers
                // get a path they can open directly.
                this.IconPath = Environment.ExpandEnvironmentVariables(buffer.ToString());
                this.IconIndex = iconIndex;
            }
            finally
            {
                // Runs even when Load or a cast throws, so the COM object is always released; the
                // exception still leaves the constructor.
                Marshal.ReleaseComObject(link);
            }
        }
    }
}
