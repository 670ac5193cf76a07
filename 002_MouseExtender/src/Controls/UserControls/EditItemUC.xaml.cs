using System.Windows.Controls;
using System.Windows.Media;
using MouseExtender.Logic.Entities;
using MouseExtender.Logic.Managers;

namespace MouseExtender.Controls.UserControls
{
    /// <summary>
    /// Edits a launcher item's path and tooltip.
    /// </summary>
    public partial class EditItemUC : UserControl
    {
        private LauncherItem _item;

        public EditItemUC(LauncherItem item)
        {
            InitializeComponent();
            SetItem(item);
        }

        public void SetItem(LauncherItem item)
        {
            _item = item;
            txtPath.Text = item.LaunchPath;
            txtToolTip.Text = item.ToolTip;
        }

        public void SetIcon(ImageSource icon)
        {
            imgIcon.Source = icon;
        }

        /// <summary>
        /// Writes the edited path and tooltip back to the item and saves.
        /// </summary>
        public void ApplySetting()
        {
            _item.LaunchPath = txtPath.Text;
            _item.ToolTip = txtToolTip.Text;
            SettingsManager.CurrentSettings.SettingChanged();
        }
    }
}
