using System.Windows;
using System.Windows.Controls;
using MouseExtender.Logic.Managers;

namespace MouseExtender.Controls.UserControls
{
    /// <summary>
    /// The tray balloon of an update check; offers the download when a new version is out.
    /// </summary>
    public partial class UpdateCheckBalloonUC : UserControl
    {
        /// <summary>
        /// What the balloon shows; its DataContext.
        /// </summary>
        public class ControlsState
        {
            public string Title { get; set; }
            public string Content { get; set; }
            public bool IsNewVersionAvailable { get; set; }
        }

        public UpdateCheckBalloonUC()
        {
            InitializeComponent();
        }

        private void btnDownload_Click(object sender, RoutedEventArgs e)
        {
            UpdateManager.LaunchUpdating();
        }
    }
}
