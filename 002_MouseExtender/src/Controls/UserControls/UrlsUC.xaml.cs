/*
 * Collects a web address and its tooltip from two text boxes and passes them to
 * MainWindow.AddWebUrlItem when AddNewUrl is called. Each Loaded event resets both boxes, so the
 * control shows fresh input every time it appears.
 */
using System.Windows;
using System.Windows.Controls;

namespace MouseExtender.Controls.UserControls
{
    /// <summary>
    /// Interaction logic for UrlsUC.xaml
    /// </summary>
    public partial class UrlsUC : UserControl
    {
        #region Constructors
        public UrlsUC()
        {
            InitializeComponent();
        }
        #endregion

        #region Public methods
        public void AddNewUrl()
        {
            string url = txtUrl.Text;
            string toolTip = txtUrlTooltip.Text;

            MainWindow.AddWebUrlItem(url, toolTip);
        }
        #endregion

        #region Event handlers
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            txtUrl.Focus();
            txtUrl.Text = "http://";
            txtUrlTooltip.Text = string.Empty;
            // The caret goes after the prefilled scheme, so typing continues the address instead
            // of replacing the prefix.
            txtUrl.CaretIndex = txtUrl.Text.Length;
        }
        #endregion
    }
}
