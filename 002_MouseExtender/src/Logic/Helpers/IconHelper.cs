using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media.Imaging;
using MouseExtender.Logic.Common;
using MouseExtender.Logic.Entities;
using MouseExtender.Logic.Enums;
using MouseExtender.Logic.Managers;
using Drawing = System.Drawing;

namespace MouseExtender.Logic.Helpers
{
    /// <summary>
    /// The icons of launcher items, and the favicons of web items.
    /// </summary>
    public static class IconHelper
    {
        #region Win32

        private const uint SHGFI_ICON = 0x100;
        private const uint SHGFI_LARGEICON = 0x0;
        private const uint SHGFI_SMALLICON = 0x1;

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private struct SHFILEINFO
        {
            public IntPtr hIcon;
            public int iIcon;
            public uint dwAttributes;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
            public string szDisplayName;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)]
            public string szTypeName;
        }

        [DllImport("shell32.dll", CharSet = CharSet.Unicode)]
        private static extern IntPtr SHGetFileInfo(string pszPath, uint dwFileAttributes, ref SHFILEINFO psfi, uint cbFileInfo, uint uFlags);

        [DllImport("shell32.dll", CharSet = CharSet.Unicode)]
        private static extern uint ExtractIconEx(string lpszFile, int nIconIndex, out IntPtr phiconLarge, out IntPtr phiconSmall, uint nIcons);

        [DllImport("user32.dll")]
        private static extern bool DestroyIcon(IntPtr hIcon);

        #endregion

        /// <summary>
        /// Queued on the thread pool with a new web item: saves the site's favicon beside the
        /// settings, then, on the UI thread, gives the item that icon, saves and refreshes the panel.
        /// </summary>
        public static void ExtractFavoriteIcon(object state)
        {
            LauncherItem item = (LauncherItem)state;
            try
            {
                Uri siteUri = new Uri(item.LaunchPath);
                string iconPath = Path.Combine(Path.GetDirectoryName(new SettingsManager().SettingFileName), siteUri.Host + ".ico");

                using (WebClient webClient = new WebClient())
                {
                    webClient.DownloadFile(new Uri(siteUri, "/favicon.ico"), iconPath);
                }
                // A page sent in place of an icon fails here, and the item keeps the default icon.
                LoadFavoriteIcon(iconPath, 16);

                App.UIContext.Invoke(new Action(() =>
                {
                    item.IconPath = iconPath;
                    SettingsManager.CurrentSettings.SettingChanged();
                    App.MainWindowInstance.ucLauncher.Refresh(false);
                }));
            }
            catch (Exception ex)
            {
                Logger.HandleNonCriticalError(ex);
            }
        }

        /// <summary>
        /// A web item's favicon or the default web icon; a shortcut's own icon; else the shell's
        /// icon of the file or folder. Null when the shell has none.
        /// </summary>
        public static BitmapSource GetItemIcon(LauncherItem item, IconSize iconSize)
        {
            bool large = iconSize == IconSize.Icon32x32;

            if (item.IsUrl)
            {
                if (File.Exists(item.IconPath))
                    return LoadFavoriteIcon(item.IconPath, large ? 32 : 16);
                return ToBitmapSource(large ? Properties.Resources.file_type_url_32x32 : Properties.Resources.file_type_url_16x16);
            }

            IntPtr hIcon;
            if (!string.IsNullOrEmpty(item.IconPath))
            {
                IntPtr hLarge, hSmall;
                ExtractIconEx(item.IconPath, item.IconIndex, out hLarge, out hSmall, 1);
                hIcon = large ? hLarge : hSmall;
                DestroyIcon(large ? hSmall : hLarge);
            }
            else
            {
                SHFILEINFO info = new SHFILEINFO();
                SHGetFileInfo(item.LaunchPath, 0, ref info, (uint)Marshal.SizeOf(info), SHGFI_ICON | (large ? SHGFI_LARGEICON : SHGFI_SMALLICON));
                hIcon = info.hIcon;
            }

            if (hIcon == IntPtr.Zero)
                return null;
            try
            {
                return Imaging.CreateBitmapSourceFromHIcon(hIcon, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
            }
            finally
            {
                DestroyIcon(hIcon);
            }
        }

        /// <summary>
        /// The frame of the icon file nearest the given size.
        /// </summary>
        private static BitmapSource LoadFavoriteIcon(string iconPath, int size)
        {
            BitmapDecoder decoder = BitmapDecoder.Create(new Uri(iconPath), BitmapCreateOptions.None, BitmapCacheOption.OnLoad);
            return decoder.Frames.OrderBy(f => Math.Abs(f.PixelWidth - size)).First();
        }

        private static BitmapSource ToBitmapSource(Drawing.Bitmap bitmap)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                bitmap.Save(stream, Drawing.Imaging.ImageFormat.Png);
                stream.Position = 0;
                return BitmapFrame.Create(stream, BitmapCreateOptions.None, BitmapCacheOption.OnLoad);
            }
        }
    }
}
