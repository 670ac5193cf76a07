using System.Linq;
using System.Windows;
using System.Windows.Controls;
using MouseExtender.Logic.Entities;
using MouseExtender.Logic.Managers;

namespace MouseExtender.Controls.UserControls
{
    /// <summary>
    /// Removes a tab that still has items: with them, or moving them to another tab. Each button
    /// then closes the popup.
    /// </summary>
    public partial class RemoveTabUC : UserControl
    {
        private readonly int _tabId;

        public RemoveTabUC(int tabId)
        {
            InitializeComponent();

            _tabId = tabId;
            cbTabs.ItemsSource = SettingsManager.CurrentSettings.TabInfoList.Where(t => t.Id != tabId).ToList();
            cbTabs.SelectedIndex = 0;
            btnMoveItems.IsEnabled = cbTabs.Items.Count > 0;
        }

        private void btnDeleteItems_Click(object sender, RoutedEventArgs e)
        {
            App.MainWindowInstance.ucTabs.RemoveTab(_tabId);
        }

        private void btnMoveItems_Click(object sender, RoutedEventArgs e)
        {
            App.MainWindowInstance.ucTabs.RemoveTab(_tabId, ((TabInfo)cbTabs.SelectedItem).Id);
        }
    }
}
