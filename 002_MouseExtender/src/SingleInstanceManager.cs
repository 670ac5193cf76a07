using System;
using System.Linq;
using Microsoft.VisualBasic.ApplicationServices;

namespace MouseExtender
{
    /// <summary>
    /// Keeps one instance running: the first start runs the App, a later start shows the running
    /// panel instead.
    /// </summary>
    public class SingleInstanceManager : WindowsFormsApplicationBase
    {
        /// <summary>
        /// The command line switch of a start with Windows.
        /// </summary>
        private const string AutoStartSwitch = "/autostart";

        public static bool IsAutoStarted { get; private set; }

        public SingleInstanceManager()
        {
            this.IsSingleInstance = true;
        }

        protected override bool OnStartup(StartupEventArgs eventArgs)
        {
            IsAutoStarted = eventArgs.CommandLine.Contains(AutoStartSwitch, StringComparer.OrdinalIgnoreCase);

            App application = new App();
            application.InitializeComponent();
            application.Run();

            return false;
        }

        protected override void OnStartupNextInstance(StartupNextInstanceEventArgs eventArgs)
        {
            App.MainWindowInstance.ShowWindow();
        }

        [STAThread]
        public static void Main(string[] args)
        {
            new SingleInstanceManager().Run(args);
        }
    }
}
