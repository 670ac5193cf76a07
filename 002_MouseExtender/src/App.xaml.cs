using System.Globalization;
using System.Windows;
using System.Windows.Threading;
using MouseExtender.Logic.Managers;

namespace MouseExtender
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        #region Properties

        public static MainWindow MainWindowInstance { get; private set; }

        /// <summary>
        /// The UI thread's dispatcher, set by MainWindow's constructor.
        /// </summary>
        public static Dispatcher UIContext { get; set; }

        #endregion

        #region Constructors

        /// <summary>
        /// Applies the saved UI culture before the application's resources and any window read
        /// their texts.
        /// </summary>
        public App()
        {
            string uiCulture = SettingsManager.CurrentSettings.UICulture;
            if (!string.IsNullOrEmpty(uiCulture))
                ResourceManager.SetCulture(new CultureInfo(uiCulture));
        }

        #endregion

        #region Event handlers

        private void Application_Startup(object sender, StartupEventArgs e)
        {
            MainWindowInstance = new MainWindow();
            MainWindowInstance.Show();
        }

        #endregion
    }
}
