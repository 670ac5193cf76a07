using System.Windows.Controls;
using System.Windows.Media.Imaging;
using MouseExtender.Logic.Entities;
using MouseExtender.Logic.Enums;
using MouseExtender.Logic.Managers;

namespace MouseExtender.Controls.UserControls.Base
{
    /// <summary>
    /// One launcher item on the panel: its icon, its tooltip and its context menu.
    /// </summary>
    public partial class LauncherItemUC : UserControl
    {
        /// <summary>
        /// The room an item takes around its icon: padding, border and margin on both sides.
        /// </summary>
        private const double ItemFrame = 8;

        #region Properties

        public LauncherItem Item { get; private set; }

        public int ItemNumber
        {
            get { return this.Item.ItemNumber; }
        }

        public BitmapSource ItemBitmapSource { get; private set; }

        #endregion

        #region Constructors

        public LauncherItemUC(LauncherItem item, BitmapSource itemBitmapSource)
        {
            InitializeComponent();

            this.Item = item;
            this.ItemBitmapSource = itemBitmapSource;
            this.imgIcon.Source = itemBitmapSource;
            this.imgIcon.Width = this.imgIcon.Height = GetIconPixels(SettingsManager.CurrentSettings.IconSize);
            this.Width = this.Height = GetItemWidth(SettingsManager.CurrentSettings.IconSize);
            this.ToolTip = string.IsNullOrEmpty(item.ToolTip) ? item.LaunchPath : item.ToolTip;
            this.miEditItem.CommandParameter = this.miDelete.CommandParameter = this;
        }

        #endregion

        #region Public methods

        public static double GetItemWidth(IconSize iconSize)
        {
            return GetIconPixels(iconSize) + ItemFrame;
        }

        #endregion

        #region Private methods

        private static double GetIconPixels(IconSize iconSize)
        {
            return iconSize == IconSize.Icon32x32 ? 32 : 16;
        }

        #endregion

        #region Event handlers

        /// <summary>
        /// Lists the tabs afresh, each remembering this item as the one to send.
        /// </summary>
        private void UserControl_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            if (this.ContextMenu == null)
                return;

            var tabs = SettingsManager.CurrentSettings.TabInfoList;
            tabs.ForEach(t => t.ContextMenuOwner = this);
            this.miSendToTab.ItemsSource = null;
            this.miSendToTab.ItemsSource = tabs;
        }

        #endregion
    }
}
