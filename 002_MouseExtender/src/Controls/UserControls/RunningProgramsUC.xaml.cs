using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using MouseExtender.Logic.Entities;
using MouseExtender.Logic.Events;
using MouseExtender.Logic.Helpers;

namespace MouseExtender.Controls.UserControls
{
    /// <summary>
    /// Interaction logic for RunningProgramsUC.xaml
    /// </summary>
    public partial class RunningProgramsUC : UserControl
    {
        /// <summary>
        /// Launch item selected event handler
        /// </summary>
        public event LaunchItemSelected RunningProgramSelected;
        /// <summary>
        /// This event is fired when between visible and collapsed is triggered
        /// </summary>
        public event EventHandler Closed;

        /// <summary>
        /// Constructor
        /// </summary>
        public RunningProgramsUC()
        {
            InitializeComponent();
            // The inner launcher's launch requests arrive here, so clicking a process picks it
            // rather than starting it.
            this.ucRunningPrograms.LaunchItemSelecting += new LaunchItemSelecting(LaunchItemSelecting);
        }

        /// <summary>
        /// Refresh excluded programs view
        /// </summary>
        internal void Refresh()
        {
            List<LauncherItem> processes = new List<LauncherItem>();
            foreach(Process p in ProcessHelper.GetCurrentUserProcesses())
            {
                processes.Add(new LauncherItem() 
                { 
                    ItemNumber = 0, 
                    LaunchPath = p.MainModule.FileName,
                    TabId = App.MainWindowInstance.ucTabs.CurrentTab 
                });
            }

            // The new list replaces the whole source, and every item gets item number 0 and the
            // current tab.
            this.ucRunningPrograms.LauncherItemsSource = processes;
            this.ucRunningPrograms.Refresh(true);

            // The control becomes visible only after the list is filled.
            this.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// If there is an attempt to launch a valid program, cancel the launch. Send an event to application to add this program to excluded ones
        /// </summary>
        private void LaunchItemSelecting(object sender, LaunchItemSelectingEventArgs e)
        {
            // Cancel first, so the inner launcher never starts the picked process.
            e.LaunchingCancelled = true;
            AddRunningProgram(e.LauncherItem);
        }

        /// <summary>
        /// Add running program to the list of excluded
        /// </summary>
        /// <param name="programItem">Running program data</param>
        private void AddRunningProgram(LauncherItem programItem)
        {
            // Only the launch path is carried over; the item number and tab set in Refresh are
            // dropped.
            LauncherItem excludedProgram = new LauncherItem() 
            { 
                LaunchPath = programItem.LaunchPath 
            };

            // Hide before raising the event, so handlers already see the control collapsed.
            this.Visibility = Visibility.Collapsed;

            if (RunningProgramSelected != null)
            {
                RunningProgramSelected(this, new LaunchItemSelectedEventArgs(excludedProgram));
            }
        }

        /// <summary>
        /// Clicked on [Add program] button. Allow a user to select program item to be excluded 
        /// </summary>
        private void btnAddProgram_Click(object sender, RoutedEventArgs e)
        {
            // The dialog is one shared instance from the application resources, so it is reused
            // between clicks.
            System.Windows.Forms.OpenFileDialog ofd = (System.Windows.Forms.OpenFileDialog)App.Current.Resources["ofdAddExcludedProgram"]; 
            // A chosen shortcut yields its target's path, not the .lnk file.
            ofd.DereferenceLinks = true;
            System.Windows.Forms.DialogResult result = ofd.ShowDialog();

            // Cancelling leaves the control visible and raises no event.
            if (result == System.Windows.Forms.DialogResult.OK)
            {
                LauncherItem selectedProgram = new LauncherItem() 
                { 
                    LaunchPath = ofd.FileName 
                };

                this.Visibility = Visibility.Collapsed;

                if (RunningProgramSelected != null)
                {
                    RunningProgramSelected(this, new LaunchItemSelectedEventArgs(selectedProgram));
                }
            }
        }

        /// <summary>
        /// Clicked on [Close] button.
        /// </summary>
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            // Closed is raised only from here; picking a program raises RunningProgramSelected
            // instead.
            this.Visibility = Visibility.Collapsed;
            if (Closed != null)
            {
                Closed(this, EventArgs.Empty);
            }
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            this.btnClose.Focus();
        }
    }
}
