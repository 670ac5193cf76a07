/*
 * Copies the saved settings into the popup's controls on every Loaded and back out in
 * ApplySetting, which also updates the main window's system buttons bar and close button at once
 * and then calls SettingChanged. The activation combination is stored as one flags value: loading
 * splits it into the mouse button combo box and three modifier check boxes, and applying joins
 * them again. Excluded programs skip that round trip and are edited in the live settings list.
 */
using System.Windows;
using System.Windows.Controls;
using MouseExtender.Logic.Entities;
using MouseExtender.Logic.Enums;
using MouseExtender.Logic.Events;
using MouseExtender.Logic.Managers;

namespace MouseExtender.Controls.UserControls
{
    /// <summary>
    /// The saved settings, loaded each time the popup shows them; ApplySetting stores and saves
    /// them. Excluded programs change in the settings at once, so the hook honours them, and are
    /// written with the rest.
    /// </summary>
    public partial class SettingsUC : UserControl
    {
        /// <summary>
        /// Masking these three flags off a saved combination leaves the mouse button alone, which
        /// the combo box selects only if it equals one entry of MouseButtons.
        /// </summary>
        private const MouseExtenderButton ModifierFlags = MouseExtenderButton.CtrlKey | MouseExtenderButton.AltKey | MouseExtenderButton.ShiftKey;

        private static readonly MouseExtenderButton[] MouseButtons =
        {
            MouseExtenderButton.LeftButton, MouseExtenderButton.RightButton, MouseExtenderButton.MiddleButton,
            MouseExtenderButton.XButton1, MouseExtenderButton.XButton2
        };

        public SettingsUC()
        {
            InitializeComponent();
            cbMouseButton.ItemsSource = MouseButtons;
            ucRunningPrograms.RunningProgramSelected += new LaunchItemSelected(RunningProgramSelected);
        }

        public void ApplySetting()
        {
            UserSettings settings = SettingsManager.CurrentSettings;
            MainWindow mainWindow = App.MainWindowInstance;

            // IsChecked is a nullable bool, so only a checked box counts; an unchecked or
            // indeterminate box gives 32x32.
            settings.IconSize = cbSmallIcons.IsChecked == true ? IconSize.Icon16x16 : IconSize.Icon32x32;
            // The cast truncates the slider's double, so 5.7 becomes 5.
            settings.ItemsInRow = (int)slItemsInRow.Value;
            settings.ShowSystemButtonsBar = cbShowSystemButtonsBar.IsChecked == true;
            mainWindow.ucSystemButtonsBar.Visibility = settings.ShowSystemButtonsBar ? Visibility.Visible : Visibility.Collapsed;
            settings.HideOnMiddleClickWhenOpened = cbHideOnSecondPress.IsChecked == true;
            settings.HideCloseButton = cbHideCloseButton.IsChecked == true;
            mainWindow.ShowHideCloseButton();

            // The hook takes the new combination when the popup closes and starts it again.
            MouseExtenderButton combination = (MouseExtenderButton)cbMouseButton.SelectedItem;
            // Example: MiddleButton selected with Ctrl and Shift checked stores MiddleButton |
            // CtrlKey | ShiftKey, which the next load splits back into the same control states.
            if (cbCtrl.IsChecked == true)
                combination |= MouseExtenderButton.CtrlKey;
            if (cbAlt.IsChecked == true)
                combination |= MouseExtenderButton.AltKey;
            if (cbShift.IsChecked == true)
                combination |= MouseExtenderButton.ShiftKey;
            settings.MouseKeysCombination = combination;

            // The combo box index is taken as the enum value, so its entries must stay in
            // CheckUpdatesPeriod's order; loading maps back the same way.
            settings.CheckUpdatesPeriod = (CheckUpdatesPeriod)cbCheckUpdatesPeriod.SelectedIndex;
            UpdateManager.AutomaticUpdatePeriod = settings.CheckUpdatesPeriod.Value;

            settings.SettingChanged();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            UserSettings settings = SettingsManager.CurrentSettings;

            cbSmallIcons.IsChecked = settings.IconSize == IconSize.Icon16x16;
            slItemsInRow.Value = settings.ItemsInRow;
            cbShowSystemButtonsBar.IsChecked = settings.ShowSystemButtonsBar;
            cbHideOnSecondPress.IsChecked = settings.HideOnMiddleClickWhenOpened;
            cbHideCloseButton.IsChecked = settings.HideCloseButton;

            MouseExtenderButton combination = settings.MouseKeysCombination;
            cbMouseButton.SelectedItem = combination & ~ModifierFlags;
            cbCtrl.IsChecked = (combination & MouseExtenderButton.CtrlKey) == MouseExtenderButton.CtrlKey;
            cbAlt.IsChecked = (combination & MouseExtenderButton.AltKey) == MouseExtenderButton.AltKey;
            cbShift.IsChecked = (combination & MouseExtenderButton.ShiftKey) == MouseExtenderButton.ShiftKey;

            cbCheckUpdatesPeriod.SelectedIndex = (int)settings.CheckUpdatesPeriod.Value;
            // Binds the settings' own list, not a copy, so the buttons below edit it directly.
            lbExcludedPrograms.ItemsSource = settings.ExcludedPrograms;
        }

        private void btnAddExcludedProgram_Click(object sender, RoutedEventArgs e)
        {
            // Only refreshes the running programs list; the exclusion is added when the user picks
            // one there.
            ucRunningPrograms.Refresh();
        }

        private void btnRemoveExcludedProgram_Click(object sender, RoutedEventArgs e)
        {
            SettingsManager.CurrentSettings.ExcludedPrograms.Remove(lbExcludedPrograms.SelectedItem as ExcludedProgram);
        }

        private void RunningProgramSelected(object sender, LaunchItemSelectedEventArgs e)
        {
            SettingsManager.CurrentSettings.AddExcludedProgram(e.LauncherItem.LaunchPath);
        }
    }
}
