using System.Linq;
using System.Windows;
using System.Windows.Controls;
using MouseExtender.Logic.Entities;
using MouseExtender.Logic.Managers;

namespace MouseExtender.Controls.UserControls
{
    /// <summary>
    /// The title of a new tab, or of the tab being edited.
    /// </summary>
    public partial class AddEditTabUC : UserControl
    {
        public bool IsEdit { get; set; }

        /// <summary>
        /// The tab being edited.
        /// </summary>
        public TabInfo Item { get; private set; }

        public AddEditTabUC()
        {
            InitializeComponent();
        }

        public void SetItem(int tabId)
        {
            Item = SettingsManager.CurrentSettings.TabInfoList.First(t => t.Id == tabId);
            tabTitle.Text = Item.Name;
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            tabTitle.Focus();
        }
    }
}
