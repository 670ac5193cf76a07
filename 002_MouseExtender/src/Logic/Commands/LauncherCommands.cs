/*
 * Declares the application's routed UI commands as static fields, each built by Create from a
 * localized text in UIResources, a fixed name and LauncherCommands as owner type. The texts are
 * read once, when the class is first touched, and kept in the commands, so a culture change after
 * that point does not reach them; App's constructor applies the saved culture before any window is
 * built. Bindings and menu items refer to these fields, and the name string stays the same
 * whatever language the text is in.
 */
using System.Windows.Input;
using MouseExtender.Resources;

namespace MouseExtender.Logic.Commands
{
    /// <summary>
    /// The commands that MainWindow handles; each shows its text from UIResources on a menu item.
    /// </summary>
    public static class LauncherCommands
    {
        public static readonly RoutedUICommand About = Create(UIResources.Command_About, "About");
        public static readonly RoutedUICommand AddFile = Create(UIResources.Command_AddFile, "AddFile");
        public static readonly RoutedUICommand AddFolder = Create(UIResources.Command_AddFolder, "AddFolder");
        public static readonly RoutedUICommand AddRunningProgram = Create(UIResources.Command_AddRunningProgram, "AddRunningProgram");
        public static readonly RoutedUICommand AddTab = Create(UIResources.Command_AddTab, "AddTab");
        public static readonly RoutedUICommand AddUrl = Create(UIResources.Command_AddUrl, "AddUrl");
        public static readonly RoutedUICommand ApplySettings = Create(UIResources.Command_ApplySettings, "ApplySettings");
        public static readonly RoutedUICommand CancelPopup = Create(UIResources.Command_CancelPopup, "CancelPopup");
        public static readonly RoutedUICommand CheckUpdates = Create(UIResources.Command_CheckUpdates, "CheckUpdates");
        public static readonly RoutedUICommand Delete = Create(UIResources.Command_Delete, "Delete");
        public static readonly RoutedUICommand Disable = Create(UIResources.Command_Disable, "Disable");
        public static readonly RoutedUICommand DontHidePanel = Create(UIResources.Command_DontHidePanel, "DontHidePanel");
        public static readonly RoutedUICommand EditItem = Create(UIResources.Command_EditItem, "EditItem");
        public static readonly RoutedUICommand EditTab = Create(UIResources.Command_EditTab, "EditTab");
        public static readonly RoutedUICommand Exit = Create(UIResources.Command_Exit, "Exit");
        public static readonly RoutedUICommand RemoveTab = Create(UIResources.Command_RemoveTab, "RemoveTab");
        public static readonly RoutedUICommand SaveItemSettings = Create(UIResources.Command_SaveItemSettings, "SaveItemSettings");
        public static readonly RoutedUICommand SaveTabSettings = Create(UIResources.Command_SaveTabSettings, "SaveTabSettings");
        public static readonly RoutedUICommand SaveUrl = Create(UIResources.Command_SaveUrl, "SaveUrl");
        public static readonly RoutedUICommand SendToAnotherTab = Create(UIResources.Command_SendToAnotherTab, "SendToAnotherTab");
        public static readonly RoutedUICommand ShowSettings = Create(UIResources.Command_ShowSettings, "ShowSettings");

        /// <summary>
        /// Keeps the shared owner type in one place, so each field passes only its text and its
        /// name.
        /// </summary>
        private static RoutedUICommand Create(string text, string name)
        {
            return new RoutedUICommand(text, name, typeof(LauncherCommands));
        }
    }
}
