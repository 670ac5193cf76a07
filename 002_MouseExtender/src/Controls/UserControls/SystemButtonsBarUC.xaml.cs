/*
 * Hosts the system buttons: opening Control Panel, rebooting, shutting down, and a shutdown menu
 * that can run a delayed action. Starting the delay reads minutes from a slider in the menu
 * template and begins a one-second DispatcherTimer. Each tick lowers the remaining span, and at
 * zero the timer stops, the menu settings are saved and the configured exit action runs. The menu
 * loads its controls from SettingsManager.CurrentSettings when it loads and writes them back when
 * it closes. The timer exists only after UserControl_Loaded, so every handler that touches it
 * depends on that event having run.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using MouseExtender.Logic;
using MouseExtender.Logic.Common;
using MouseExtender.Logic.Entities;
using MouseExtender.Logic.Enums;
using MouseExtender.Logic.Managers;
using MouseExtender.Resources;

namespace MouseExtender.Controls.UserControls
{
    /// <summary>
    /// Interaction logic for SystemButtonsBarUC.xaml
    /// </summary>
    public partial class SystemButtonsBarUC : UserControl
    {
        #region Fields

        // Runtime

        private TimeSpan? _timeSpanToAct = null;
        private DispatcherTimer _takeAnActionTimer;
        /// <summary>
        /// Slider maxima in minutes, indexed by the integer value of _currentScale, so their order
        /// must follow TimerScalePeriod.
        /// </summary>
        private readonly List<int> _timerScalePeriods =
            new List<int> { 1, 60, 600, 1440 };
        private TimerScalePeriod _currentScale = TimerScalePeriod.Hour;


        #endregion


        #region Constructors

        /// <summary>Initializes a new instance of the <see cref="SystemButtonsBarUC" /> class.</summary>
        public SystemButtonsBarUC()
        {
            this.InitializeComponent();
        }

        #endregion


        #region Handlers

        #region Miscellaneous

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // The interval is also the amount subtracted on each tick, so the countdown runs in
            // whole seconds.
            _takeAnActionTimer = new DispatcherTimer();
            _takeAnActionTimer.Interval = TimeSpan.FromSeconds(1);
            _takeAnActionTimer.Tick += _takeAnActionTimer_Tick;
        }

        private void btnControlPanel_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // The main window is hidden before Control Panel is launched through the "control"
            // command.
            var mainWindow = (MainWindow)Application.Current.MainWindow;
            mainWindow.HideWindow();
            var p = new ProcessStartInfo("control");
            Process.Start(p);
        }

        private void btnReboot_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Passes true as its second argument whatever the saved ForceAction setting is.
            WindowsController.ExitWindows(RestartOptions.Reboot, true);
        }

        private void btnShutdown_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            this.PerformShutdownAction();
        }

        private void btnShowMenu_Click(object sender, RoutedEventArgs e)
        {
            // Marks the click handled so it does not bubble further, then places the menu just
            // below the shutdown button.
            e.Handled = true;
            cmShutdown.Placement = System.Windows.Controls.Primitives.PlacementMode.Bottom;
            cmShutdown.VerticalOffset = 1;
            cmShutdown.PlacementTarget = btnShutdown;
            cmShutdown.IsOpen = true;

            // While a countdown runs, the template button is relabelled Stop so it stays
            // consistent with the timer.
            if (_takeAnActionTimer.IsEnabled)
            {
                var btn = (Button)shutdownMenuItem.Template.FindName("btnHibernateEdit", shutdownMenuItem);
                btn.Content = UIResources.Buttons_Stop;
            }
        }

        private void btnHiberEdit_Click(object sender, RoutedEventArgs e)
        {
            // The button's caption serves as its state: Start begins a countdown and Stop cancels
            // it.
            var btn = (Button)sender;
            if ((string)btn.Content == UIResources.Buttons_Start)
            {
                this.ShutdownAction();
                return;
            }
            if ((string)btn.Content == UIResources.Buttons_Stop)
            {
                this.StopTakeAnActionProgress();
            }
        }

        #endregion


        private void ShutdownAction()
        {
            if (_takeAnActionTimer.IsEnabled)
            {
                // Guards against starting a second countdown on a timer that is already running.
                throw new InvalidOperationException("Impossible start already started timer.");
            }
            this.StartTakeAnActionProgress();
        }

        private void StartTakeAnActionProgress()
        {
            var slider = (Slider)shutdownMenuItem.Template.FindName("slInterval", shutdownMenuItem);
            // Slider values are minutes, so 2.5 gives a span of 150 seconds, which is also stored
            // as ActionSpan.
            _timeSpanToAct = TimeSpan.FromMinutes(slider.Value);
            SettingsManager.CurrentSettings.ActionSpan = _timeSpanToAct;
            var valueBlock = (TextBlock)shutdownMenuItem.Template.FindName("lblInterval", shutdownMenuItem);
            var progress = (Storyboard)shutdownMenuItem.Resources["sbActionInProgress"];
            // Points the progress storyboard at the interval label before starting it.
            progress.SetValue(Storyboard.TargetProperty, valueBlock);
            progress.Begin();
            _takeAnActionTimer.Start();

            var btn = (Button)shutdownMenuItem.Template.FindName("btnHibernateEdit", shutdownMenuItem);
            btn.Content = UIResources.Buttons_Stop;
            cmShutdown.IsOpen = false;
            var content = (Grid)shutdownMenuItem.Template.FindName("grdTakeAnActionRoot", shutdownMenuItem);
            // Disables the menu's inputs so the action and interval cannot change while the
            // countdown runs.
            content.IsEnabled = false;
            content.IsHitTestVisible = false;
        }

        private void _takeAnActionTimer_Tick(object sender, EventArgs e)
        {
            if (!_timeSpanToAct.HasValue)
            {
                throw new ApplicationException("Timer cannot be started before action span is setup.");
            }
            // Subtracts one second per tick: a 150-second span reaches zero on the 150th tick.
            _timeSpanToAct = _timeSpanToAct - _takeAnActionTimer.Interval;

            if (_timeSpanToAct.Value.TotalMilliseconds <= 0)
            {
                // Stopping the timer first keeps it from ticking again, and settings are saved
                // before Windows is asked to exit.
                this.StopTakeAnActionProgress();
                this.SaveSystemPanelSettings();
                this.PerformShutdownAction();
                return;
            }
            this.UpdateActionTimeSpan();
        }

        private void StopTakeAnActionProgress()
        {
            _takeAnActionTimer.Stop();

            var progress = (Storyboard)shutdownMenuItem.Resources["sbActionInProgress"];
            progress.Stop();
            var btn = (Button)shutdownMenuItem.Template.FindName("btnHibernateEdit", shutdownMenuItem);
            btn.Content = UIResources.Buttons_Start;
            var content = (Grid)shutdownMenuItem.Template.FindName("grdTakeAnActionRoot", shutdownMenuItem);
            content.IsEnabled = true;
            content.IsHitTestVisible = true;
        }

        private void UpdateActionTimeSpan() 
        {
            // Only updates while the menu is open: with 90 seconds left, the slider shows 1.5
            // minutes.
            if (_takeAnActionTimer.IsEnabled && cmShutdown.IsOpen)
            {
                var slider = (Slider)shutdownMenuItem.Template.FindName("slInterval", shutdownMenuItem);
                slider.Value = _timeSpanToAct.Value.TotalSeconds / 60;
            }
        }

        private void PerformShutdownAction()
        {
            // Uses the saved action and force flag, so the menu must have saved them before this
            // runs.
            WindowsController.ExitWindows(SettingsManager.CurrentSettings.ShutdownAction.Value, SettingsManager.CurrentSettings.ForceAction.Value);
        }

        private void btnShutdown_PreviewMouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Marks the right-button release handled so it is not processed further.
            e.Handled = true;
        }

        private void LoadSystemPanelSettings()
        {
            var cbAction = (ComboBox)shutdownMenuItem.Template.FindName("cbShutdownAction", shutdownMenuItem);
            var cbForce = (CheckBox)shutdownMenuItem.Template.FindName("cbForceShutdown", shutdownMenuItem);
            var sldInterval = (Slider)shutdownMenuItem.Template.FindName("slInterval", shutdownMenuItem);
            var settings = SettingsManager.CurrentSettings;
            // Turns the saved enum into its display text and selects the combo item whose content
            // matches that text.
            var action = Constants.RestartOptionsDictionary[(int)settings.ShutdownAction.Value];
            foreach (ComboBoxItem item in cbAction.Items)
            {
                if ((string)item.Content == action)
                {
                    item.IsSelected = true;
                    break;
                }
            }
            cbForce.IsChecked = settings.ForceAction;
            // The scale is applied before the value because the Slider clamps Value to Maximum;
            // 300 minutes under a 60-minute maximum would become 60.
            _currentScale = settings.ActionSpanScale.Value;
            this.UpdateSliderCurrentScale();
            sldInterval.Value = settings.ActionSpan.Value.TotalMinutes;
        }

        private void SaveSystemPanelSettings()
        {
            var settings = SettingsManager.CurrentSettings;
            var cbShutdownAction = (ComboBox)shutdownMenuItem.Template.FindName("cbShutdownAction", shutdownMenuItem);
            var cbForceShutdown = (CheckBox)shutdownMenuItem.Template.FindName("cbForceShutdown", shutdownMenuItem);
            // Finds the option by its display text, so combo items must match the dictionary
            // values exactly. ActionSpan is stored only when a countdown starts.
            var option = Constants.RestartOptionsDictionary.FirstOrDefault(i => i.Value == (string)((ComboBoxItem)cbShutdownAction.SelectedItem).Content);
            settings.ShutdownAction = (RestartOptions)option.Key;
            settings.ForceAction = cbForceShutdown.IsChecked;
            settings.ActionSpanScale = _currentScale;
        }

        #region SystemPanelSettings

        // Saving settings for system panel

        private void cmShutdown_Closed(object sender, RoutedEventArgs e)
        {
            this.SaveSystemPanelSettings();
        }

        private void cmShutdown_Loaded(object sender, RoutedEventArgs e)
        {
            this.LoadSystemPanelSettings();
            // Runs after loading so that a countdown in progress replaces the stored span on the
            // slider.
            this.UpdateActionTimeSpan();
        }

        private void ScaleSliderUp_Click(object sender, RoutedEventArgs e)
        {
            // Moves up through the scale list and wraps from the last entry back to Minute.
            if ((int)_currentScale == _timerScalePeriods.Count - 1)
            { _currentScale = TimerScalePeriod.Minute; }
            else
            { _currentScale += 1; }
            this.UpdateSliderCurrentScale();
        }

        private void ScaleSliderDown_Click(object sender, RoutedEventArgs e)
        {
            // Moves down through the scale list and wraps from index 0 to the last entry.
            if ((int)_currentScale == 0)
            { _currentScale = (TimerScalePeriod)(_timerScalePeriods.Count - 1); }
            else
            { _currentScale -= 1; }
            this.UpdateSliderCurrentScale();
        }

        /// <summary>
        /// Update slider's time scale and info.
        /// </summary>
        private void UpdateSliderCurrentScale()
        {
            var slider = (Slider)shutdownMenuItem.Template.FindName("slInterval", shutdownMenuItem);
            // Lowering Maximum clamps the slider's current value, for example from 300 to 60
            // minutes.
            slider.Maximum = _timerScalePeriods[(int)_currentScale];
        }

        #endregion



        #endregion

    }
}
