using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using MouseExtender.Controls.UserControls.Base;
using MouseExtender.Logic.Entities;
using MouseExtender.Logic.Enums;
using MouseExtender.Logic.Events;
using MouseExtender.Logic.Helpers;
using MouseExtender.Logic.Managers;
using WinForms = System.Windows.Forms;

namespace MouseExtender.Controls.UserControls
{
    /// <summary>
    /// The launcher items of the current tab, in rows of the saved width. Clicking one starts it.
    /// </summary>
    public partial class LauncherUC : UserControl
    {
        #region Fields

        private List<LauncherItem> _launcherItemsSource;
        /// <summary>
        /// Icons already loaded, by the path and icon they come from.
        /// </summary>
        private readonly Dictionary<string, BitmapSource> _icons = new Dictionary<string, BitmapSource>();

        #endregion

        /// <summary>
        /// Raised when an item is clicked, before it is started; a handler may cancel the start.
        /// </summary>
        public event LaunchItemSelecting LaunchItemSelecting;

        #region Properties

        /// <summary>
        /// The items to show; unset, the saved launcher items.
        /// </summary>
        public List<LauncherItem> LauncherItemsSource
        {
            get { return _launcherItemsSource ?? SettingsManager.CurrentSettings.LauncherItems; }
            set { _launcherItemsSource = value; }
        }

        #endregion

        #region Constructors

        public LauncherUC()
        {
            InitializeComponent();
        }

        #endregion

        #region Public methods

        /// <summary>
        /// The width of a row of the saved number of items at the saved icon size.
        /// </summary>
        public static double CalculateControlWidth()
        {
            UserSettings settings = SettingsManager.CurrentSettings;
            return settings.ItemsInRow * LauncherItemUC.GetItemWidth(settings.IconSize);
        }

        public void Refresh(bool reloadIcons)
        {
            Refresh(reloadIcons, false);
        }

        /// <summary>
        /// Shows the current tab's items again.
        /// </summary>
        /// <param name="reloadIcons">Drops the loaded icons and loads them again.</param>
        /// <param name="resetWidths">Sets the width again, after the icon size or the items in a row changed.</param>
        public void Refresh(bool reloadIcons, bool resetWidths)
        {
            if (reloadIcons)
                _icons.Clear();
            if (resetWidths)
                wpPlaceholder.Width = CalculateControlWidth();

            MainWindow mainWindow = App.MainWindowInstance;
            IconSize iconSize = SettingsManager.CurrentSettings.IconSize;
            wpPlaceholder.Children.Clear();

            foreach (LauncherItem item in LauncherItemsSource.Where(i => i.TabId == mainWindow.ucTabs.CurrentTab).OrderBy(i => i.ItemNumber))
            {
                string iconKey = string.Join("|", item.LaunchPath, item.IconPath, item.IconIndex);
                BitmapSource icon;
                if (!_icons.TryGetValue(iconKey, out icon))
                    _icons[iconKey] = icon = IconHelper.GetItemIcon(item, iconSize);

                LauncherItemUC itemUC = new LauncherItemUC(item, icon);
                itemUC.btnItem.Click += (sender, e) => LaunchItem(item);
                // Only the saved items can be edited, deleted or sent to another tab.
                if (_launcherItemsSource != null)
                    itemUC.ContextMenu = null;
                wpPlaceholder.Children.Add(itemUC);
            }

            if (_launcherItemsSource == null)
            {
                mainWindow.firstTimeNote.Visibility = wpPlaceholder.Children.Count == 0 ? Visibility.Visible : Visibility.Collapsed;
                mainWindow.SetEnableDisableMenuItem();
            }
        }

        public void AddFile()
        {
            using (WinForms.OpenFileDialog dialog = new WinForms.OpenFileDialog())
            {
                if (dialog.ShowDialog() == WinForms.DialogResult.OK)
                    AddFile(dialog.FileName);
            }
        }

        public void AddFile(string fileName)
        {
            AddFile(fileName, null, 0);
        }

        /// <summary>
        /// Adds an item at the end of the current tab and saves it.
        /// </summary>
        public void AddFile(string target, string iconPath, int iconIndex)
        {
            UserSettings settings = SettingsManager.CurrentSettings;
            settings.LauncherItems.Add(new LauncherItem()
            {
                LaunchPath = target,
                IconPath = iconPath,
                IconIndex = iconIndex,
                ItemNumber = settings.LauncherItems.Count,
                TabId = App.MainWindowInstance.ucTabs.CurrentTab
            });
            settings.SettingChanged();
            Refresh(false);
        }

        public void AddFolder()
        {
            using (WinForms.FolderBrowserDialog dialog = new WinForms.FolderBrowserDialog())
            {
                if (dialog.ShowDialog() == WinForms.DialogResult.OK)
                    AddFolder(dialog.SelectedPath);
            }
        }

        public void AddFolder(string folderName)
        {
            AddFile(folderName, null, 0);
        }

        public void DeleteItem(int itemNumber)
        {
            UserSettings settings = SettingsManager.CurrentSettings;
            settings.LauncherItems.RemoveAll(i => i.ItemNumber == itemNumber);
            App.MainWindowInstance.NormalizeLauncherItemNumbers();
            settings.SettingChanged();
            Refresh(false);
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Unless a handler cancels it, the shell starts the item (a program, document, folder or
        /// web address) and the panel hides.
        /// </summary>
        private void LaunchItem(LauncherItem item)
        {
            LaunchItemSelectingEventArgs args = new LaunchItemSelectingEventArgs(item);
            if (LaunchItemSelecting != null)
                LaunchItemSelecting(this, args);

            if (!args.LaunchingCancelled)
            {
                Process.Start(new ProcessStartInfo(item.LaunchPath) { UseShellExecute = true });
                App.MainWindowInstance.HideWindow();
            }
        }

        #endregion

        #region Event handlers

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            Refresh(false, true);
        }

        #endregion
    }
}
