/*
 * Hosts the launcher panel that pops up centred on the cursor when a global mouse hook reports the
 * configured button combination, and hides again when it loses focus unless pinned. A single
 * lazily created PopupUC is reused as the host for every dialog (settings, item edit, tab
 * add/edit/remove, URLs, running programs, about) by swapping its placeholder child. While a
 * dialog is open, SetLauncherDisabled removes the global hook, dims the panel and disables hit
 * testing and the context menu; each apply or cancel path calls it again with false to restore
 * them. Changes to the shared UserSettings go through SettingChanged, and SettingsChanged is the
 * Changed handler that saves them. The tray icon shows update-check balloons and, once a newer
 * version is reported, keeps that version in its Tag so a left click repeats the notice instead of
 * opening the panel.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using MouseExtender.Logic.Common;
using MouseExtender.Logic.Entities;
using MouseExtender.Logic.Events;
using MouseExtender.Logic.Constants;
using MouseExtender.Logic.Managers;
using MouseExtender.Controls.UserControls;
using MouseExtender.Controls.Windows;
using MouseExtender.Logic.Helpers;
using System.IO;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Globalization;
using MouseExtender.Logic;
using Drawing = System.Drawing;
using WinForms = System.Windows.Forms;
using MouseExtender.Resources;
using MouseExtender.Logic.ShellLink;
using MouseExtender.Controls.UserControls.Base;
using Hardcodet.Wpf.TaskbarNotification;
using Microsoft.VisualBasic.ApplicationServices;
using ResourceManager = MouseExtender.Logic.Managers.ResourceManager;
using System.Windows.Controls.Primitives;
using System.Threading;
using Application = System.Windows.Application;

namespace MouseExtender
{
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Left coordinate used on session unlock so the window can be shown and hidden while
        /// placed off the visible desktop.
        /// </summary>
        private const double farAwayLeft = -2000;

        #region Fields

        private WindowsHook _globalHook;
        /// <summary>
        /// Guards SetGlobalHook so the hook is created at most once and stopped only when one is
        /// active.
        /// </summary>
        private bool _isGlobalHookSet;
        /// <summary>
        /// Created on first use by CreatePopup and never replaced; all dialogs share it through
        /// placeholder.Child.
        /// </summary>
        private PopupUC _popup;
        private SessionNotificationUtil _sessionNotificationUtility;
        /// <summary>
        /// Set in Window_ContentRendered; Window_LayoutUpdated waits for it before making the
        /// window opaque.
        /// </summary>
        private bool _isContentRendered;

        #endregion

        #region Properties

        private UserSettings Settings
        {
            get
            {
                return SettingsManager.CurrentSettings;
            }
        }

        /// <summary>
        /// Three states: null before the first activation, true while the window is kept
        /// transparent at start-up, false afterwards.
        /// </summary>
        private bool? _isStarting = null;
        internal bool? IsStarting
        {
            get { return _isStarting; }
            // Opacity follows the value: true makes the window fully transparent, false or null
            // makes it opaque.
            set
            {
                if (value == true)
                    this.Opacity = 0;
                else
                    this.Opacity = 1;
                _isStarting = value;
            }
        }

        public bool IsOpenPopup
        {
            get { return _popup.IsOpen; }

            // Opening or closing the popup through this property also disables or re-enables the
            // launcher and global hook to match.
            set
            {
                _popup.IsOpen = value;

                SetLauncherDisabled(_popup.IsOpen);
            }
        }

        #endregion

        #region Constructors

        public MainWindow()
        {
            InitializeComponent();
            // Publishes the UI dispatcher through App so code outside this window can marshal work
            // onto the UI thread.
            App.UIContext = this.Dispatcher;
            this.Focus();
            MemoryHelper.MinimizeWorkingSet();
        }

        #endregion

        #region Public Methods

        public void ShowWindow()
        {
            // Stays topmost only when no popup is open, so an open dialog is not covered by the
            // panel.
            Topmost = !PopupUC.IsAnyPopupOpen;

            Show();
            Activate();
        }

        public void HideWindow()
        {
            // No-op while any popup is open or the panel is pinned via DontHidePanel; otherwise
            // hides and drops topmost.
            if (!PopupUC.IsAnyPopupOpen && !Settings.DontHidePanel)
            {
                Hide();
                Topmost = false;
            }
        }

        public void ShowInPoint(Point point)
        {
            // With HideOnMiddleClickWhenOpened set, a trigger while visible acts as a toggle and
            // hides the panel instead of moving it.
            if (Settings.HideOnMiddleClickWhenOpened && Visibility == Visibility.Visible)
            {
                Hide();
                Topmost = false;
                return;
            }

            if (!PopupUC.IsAnyPopupOpen)
            {
                // Centres the grid on the point; e.g. point (100, 50) with a 300x200 grid gives
                // Left -50, Top -50 before clamping.
                Top = point.Y - grid.ActualHeight / 2;
                Left = point.X - grid.ActualWidth / 2;

                // Clamps vertically to the virtual screen; a negative Top is raised to minus the
                // grid's top margin, so e.g. margin 10 yields Top -10.
                if (Top < 0 - grid.Margin.Top)
                    Top = 0 - grid.Margin.Top;
                else if (Top + grid.ActualHeight > SystemParameters.VirtualScreenHeight)
                    Top = SystemParameters.VirtualScreenHeight - grid.ActualHeight - grid.Margin.Top;

                // Same clamping horizontally against the virtual screen width and the grid's left
                // margin.
                if (Left < 0 - grid.Margin.Left)
                    Left = 0 - grid.Margin.Left;
                else if (Left + grid.ActualWidth > SystemParameters.VirtualScreenWidth)
                    Left = SystemParameters.VirtualScreenWidth - grid.ActualWidth - grid.Margin.Left;

                Topmost = true;

                Show();
                Activate();
            }
        }

        //Проставляем номера по порядку
        public void NormalizeLauncherItemNumbers()
        {
            // Renumbers items 0..Count-1 in their current order; e.g. numbers 3, 7, 9 become 0, 1,
            // 2. List.Sort is not stable, so items sharing a number end up consecutive in no
            // guaranteed order.
            Settings.LauncherItems.Sort((a, b) => a.ItemNumber.CompareTo(b.ItemNumber));

            // Other code appends new items with ItemNumber = Count, which relies on this dense
            // numbering.
            for (int i = 0; i < Settings.LauncherItems.Count; i++)
                Settings.LauncherItems[i].ItemNumber = i;
        }

        public void ShowHideCloseButton()
        {
            // When the close button is hidden, the minimize button gets a right margin of 4 to
            // take its place at the edge.
            if (Settings.HideCloseButton)
            {
                btnClose.Visibility = Visibility.Hidden;
                btnMinimize.Margin = new Thickness(0, 0, 4, 0);
            }
            else
            {
                btnClose.Visibility = Visibility.Visible;
                btnMinimize.Margin = new Thickness(0);
            }
        }

        public void SetTaskbarIcon(string path)
        {
            // Loads the icon from the application's resource stream at the given pack path and
            // replaces the tray icon.
            System.Windows.Resources.StreamResourceInfo iconInfo = ResourcesHelper.GetStreamInfo(path);
            tbIcon.Icon = new System.Drawing.Icon(iconInfo.Stream);
        }


        #endregion

        #region Private Methods

        private void CancelPopup()
        {
            // Null check allows calling this before any popup was created; the launcher is
            // re-enabled either way.
            if (_popup != null)
                _popup.IsOpen = false;

            SetLauncherDisabled(false);
        }

        private void CreatePopup()
        {
            // Adds the popup to the grid only once; later calls return the existing instance.
            if (_popup == null)
            {
                _popup = new PopupUC();
                grid.Children.Add(_popup);
            }
        }

        private void AdjustMouseExtender()
        {
            // A critical logged error shows an error dialog and closes the window via
            // CriticalErrorOccurred.
            Logger.CriticalErrorOccurred += CriticalErrorOccurred;
            InitializeSettings();

            //Устанавливаем иконку в трей
            var iconInfo = ResourcesHelper.GetStreamInfo("/MouseExtender;component/Icons/mouse-extender.ico");
            tbIcon.Icon = new System.Drawing.Icon(iconInfo.Stream);

            // System buttons bar visibility is read once here from settings.
            ucSystemButtonsBar.Visibility = Settings.ShowSystemButtonsBar ? Visibility.Visible : Visibility.Collapsed;
        }

        private void InitializeSettings()
        {
            // Subscribes the save handler to the current settings object, so every SettingChanged
            // persists settings.
            SettingsManager.CurrentSettings.Changed += SettingsChanged;

            // Renumbers items before any new item is appended with ItemNumber = Count.
            NormalizeLauncherItemNumbers();
            UpdateManager.NewVersionAvailable += NewVersionAvailable;
            UpdateManager.CheckForUpdatesCompleted += CheckForUpdatesCompleted;
        }

        /// <summary>
        /// Отображает в трее информацию о проверке обновлений.
        /// </summary>
        /// <param name="isNew">Наличие новой версии.</param>
        /// <param name="version">Номер новой версии.</param>
        private void ShowUpdatesNotification(bool isNew, Version version)
        {
            // isNew picks the text: with a version, the message formats it in; without, a fixed
            // up-to-date message is used and version may be null.
            string message = isNew ? string.Format(Messages.NewVersionNotification, version) : Messages.HaveLatestVersion;
            string title = isNew ? Messages.NewVersionTitle : Messages.HaveLatestVersionTitle;

            UpdateCheckBalloonUC ucBalloon = new UpdateCheckBalloonUC()
            {
                DataContext = new UpdateCheckBalloonUC.ControlsState()
                {
                    Title = title,
                    Content = message,
                    IsNewVersionAvailable = isNew
                }
            };

            // Custom balloon slides in and closes after 7000 ms.
            tbIcon.ShowCustomBalloon(ucBalloon, PopupAnimation.Slide, 7000);
        }

        private void SetCorrectWindowStyle()
        {
            //Окно не отображается в ALT + TAB
            WindowInteropHelper wndHelper = new WindowInteropHelper(this);

            // Reads the extended style and ORs in WS_EX_TOOLWINDOW, keeping existing bits; needs a
            // created window handle, so it runs from Window_ContentRendered.
            int exStyle = (int)Win32Helper.GetWindowLong(wndHelper.Handle, (int)GetWindowLongFields.GWL_EXSTYLE);

            exStyle |= (int)ExtendedWindowStyles.WS_EX_TOOLWINDOW;
            WindowStylesHelper.SetWindowLong(wndHelper.Handle, (int)GetWindowLongFields.GWL_EXSTYLE, (IntPtr)exStyle);
        }

        private void SetLauncherDisabled(bool setDisabled)
        {
            // Hook is removed while a dialog is open and reinstalled when it closes.
            SetGlobalHook(!setDisabled);

            //При установленной глобальной хук-процедуре, приложение  не может получать событий.
            //Обходим, временно устанавливая IsHitTestVisible в false.
            IsHitTestVisible = !setDisabled;
            // Dims launcher and system buttons bar to half opacity as a disabled cue.
            ucLauncher.Opacity = ucSystemButtonsBar.Opacity = setDisabled ? 0.5 : 1d;

            // Context menu is collapsed and disabled both on the element and through
            // ContextMenuService so right-click cannot open it.
            ContextMenu.Visibility = setDisabled ? Visibility.Collapsed : Visibility.Visible;
            ContextMenu.IsEnabled = !setDisabled;
            ContextMenuService.SetIsEnabled(this, !setDisabled);
        }

        /// <summary>
        /// Включает или отключает глобальный хук.
        /// </summary>
        public void SetGlobalHook(bool start)
        {
            // Installs a new hook with the configured key combination only if none is active;
            // repeated true calls do nothing.
            if (start && !_isGlobalHookSet)
            {
                _globalHook = new WindowsHook(false, Settings.MouseKeysCombination);
                _globalHook.MouseHookEvent += new MouseHookHandler(MouseButtonGlobalClick);
                _globalHook.MouseWheelEvent += new MouseHookHandler(MouseGlobalWheel);
                _isGlobalHookSet = true;
            }
            else if (_globalHook != null && !start && _isGlobalHookSet)
            {
                _globalHook.MouseHookEvent -= new MouseHookHandler(MouseButtonGlobalClick);
                _globalHook.MouseWheelEvent -= new MouseHookHandler(MouseGlobalWheel);
                _globalHook.Stop();
                _isGlobalHookSet = false;
            }
        }

        //Завершение работы приложения
        private void Exit(object sender, EventArgs e)
        {
            // Hide first (subject to HideWindow's popup and pin conditions), then close the
            // window.
            HideWindow();
            Close();
        }

        public void SetEnableDisableMenuItem()
        {
            // Labels name the action the user can take: while enabled they read Disable, while
            // disabled Enable.
            if (!Settings.IsDisable)
            {
                miDisable.Header = ucTabs.miDisable.Header
                                 = miDisableTray.Header
                                 = UIResources.Command_Disable;

                // Every child of wpPlaceholder is cast to LauncherItemUC to update its own disable
                // menu item.
                foreach (LauncherItemUC item in ucLauncher.wpPlaceholder.Children)
                    item.miDisable.Header = UIResources.Command_Disable;
            }
            else
            {
                miDisable.Header = ucTabs.miDisable.Header
                                 = miDisableTray.Header
                                 = UIResources.Command_Enable;

                foreach (LauncherItemUC item in ucLauncher.wpPlaceholder.Children)
                    item.miDisable.Header = UIResources.Command_Enable;
            }
        }

        #endregion

        #region Events Handlers

        #region Logger.CriticalErrorOccurred

        private void CriticalErrorOccurred(object sender, EventArgs e)
        {
            // Only acts when the sender is a Logger; the error text includes its LastEventId.
            var logger = sender as Logger;
            if (logger != null)
            {
                string text = string.Format(Messages.ErrorMessage, logger.LastEventId);
                ErrorWindow winError = new ErrorWindow(text);
                // Modal dialog blocks until dismissed, then the main window closes.
                winError.ShowDialog();
                Close();
            }
        }

        #endregion

        #region SettingsManager.Changed

        private void SettingsChanged(object sender, EventArgs e)
        {
            // Saves through a fresh SettingsManager each time the settings object raises Changed.
            var settings = sender as UserSettings;
            if (settings != null)
            {
                var settingsManager = new SettingsManager();
                settingsManager.SaveSettings(settings);
            }
        }

        #endregion

        #region grid.MouseLeftButtonDown

        private void Grid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // No dragging while a popup is open or while hookShield is capturing the trigger
            // click.
            if (!PopupUC.IsAnyPopupOpen && !hookShield.IsVisible)
                this.DragMove();
        }

        #endregion

        #region UpdateManager.NewVersionAvailable

        private void NewVersionAvailable(object sender, UpdateManager.CheckUpdatesEventArgs e)
        {
            var version = e.AvailableVersion;

            // Shows the balloon, then swaps the tray icon and stores the version in Tag for
            // tbIcon_TrayLeftMouseDown.
            ShowUpdatesNotification(true, version);

            //Смена иконки в трее
            SetTaskbarIcon("/MouseExtender;component/Icons/mouse-extender-updates.ico");
            tbIcon.Tag = version;
        }

        #endregion

        #region UpdateManager.CheckForUpdatesCompleted

        private void CheckForUpdatesCompleted(object sender, UpdateManager.CheckUpdatesEventArgs e)
        {
            // Order matters: an error shows a modal dialog and stops; a new version reuses
            // NewVersionAvailable; otherwise the up-to-date balloon is shown.
            if (e.Error != null)
            {
                var errorMessage = string.Format(Messages.ErrorCheckUpdates, e.Error.Message);
                ErrorWindow dialog = new ErrorWindow(errorMessage, "OK");
                dialog.ShowDialog();
                return;
            }

            if (e.IsNewVersion)
            {
                NewVersionAvailable(sender, e);
                return;
            }

            ShowUpdatesNotification(false, null);
        }

        #endregion

        #region PopupUC.RunningProgramSelected

        private void RunningProgramSelected(object sender, LaunchItemSelectedEventArgs e)
        {
            LauncherItem li = e.LauncherItem;
            // Appended at the end of the numbering and placed on the tab currently shown.
            li.ItemNumber = Settings.LauncherItems.Count;
            li.TabId = ucTabs.CurrentTab;

            Settings.LauncherItems.Add(e.LauncherItem);
            Settings.SettingChanged();
            // Closes the popup, redraws the panel, then restores the hook and interaction.
            _popup.IsOpen = false;

            ucLauncher.Refresh(false);

            SetLauncherDisabled(false);
        }

        #endregion

        #region WindowsHook.MouseHookEvent, WindowsHook.MouseWheelEvent

        private void MouseButtonGlobalClick(object sender, MouseHookEventArgs e)
        {
            // Ignored while the launcher is disabled in settings.
            if (!Settings.IsDisable)
            {
                ShowInPoint(e.CursorPosition);
                // hookShield covers the panel and captures the mouse so the release of the trigger
                // button lands on it instead of an item; hookShield_MouseUp removes it. The
                // triggering button is kept in Tag.
                if (this.IsActive)
                {
                    this.hookShield.Visibility = Visibility.Visible;
                    this.hookShield.Tag = e.Button;
                    this.hookShield.CaptureMouse();
                }
            }
        }

        private void MouseGlobalWheel(object sender, MouseHookEventArgs e)
        {
            // Wheel switches tabs only while the panel is the active window.
            if (this.IsActive)
            {
                List<TabInfo> tabInfoList = SettingsManager.CurrentSettings.TabInfoList;
                // Direction is the negated sign of the wheel delta: positive delta gives -1
                // (previous tab), negative gives +1 (next), zero keeps the tab.
                int indx = -Math.Sign(e.MouseDelta);

                if (tabInfoList.Count > 0)
                    for (int i = 0; i < tabInfoList.Count; i++)
                    {
                        TabInfo tab = tabInfoList[i];
                        if (tab.Id == ucTabs.CurrentTab)
                        {
                            int newTabId = ucTabs.CurrentTab;

                            //Если это первая вкладка, то переходим в конец, если последняя - то в начало.
                            if (i + indx < 0)
                                newTabId = tabInfoList.Last().Id;
                            else if (i + indx >= tabInfoList.Count)
                                newTabId = tabInfoList.First().Id;
                            else
                                newTabId = tabInfoList[i + indx].Id;

                            ucTabs.SelectTab(newTabId);

                            break;
                        }
                    }
            }
        }

        #endregion

        #region Commands

        #region AddFileCommand

        private void AddFile_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            ucLauncher.AddFile();
        }

        #endregion

        #region AddFolderCommand

        private void AddFolder_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            ucLauncher.AddFolder();
        }

        #endregion

        #region AddRunningProgramCommand

        private void AddRunningProgram_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            CreatePopup();

            RunningProgramsUC uc = null;
            // Reuses the existing running-programs control; event handlers are attached only when
            // it is created, so they are not added twice.
            if (_popup.placeholder.Child is RunningProgramsUC)
                uc = (RunningProgramsUC)_popup.placeholder.Child;
            else
            {
                uc = new RunningProgramsUC();

                uc.RunningProgramSelected += this.RunningProgramSelected;
                uc.Closed += (o, args) =>
                {
                    CancelPopup();
                };

                _popup.placeholder.Child = uc;
            }
            // List is refreshed on every open so it reflects programs running now.
            uc.Refresh();
            SetLauncherDisabled(true);
            _popup.IsOpen = true;
        }

        #endregion

        #region AddTab

        private void AddTab_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            CreatePopup();

            AddEditTabUC uc = null;
            if (_popup.placeholder.Child is AddEditTabUC)
                uc = (AddEditTabUC)_popup.placeholder.Child;
            else
            {
                uc = new AddEditTabUC();
                _popup.placeholder.Child = uc;
            }

            // Reused control is reset to add mode with an empty title.
            uc.IsEdit = false;
            uc.tabTitle.Text = string.Empty;

            SetLauncherDisabled(true);
            _popup.IsOpen = true;
        }

        private void AddTab_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Add is allowed only while fewer than 10 tabs are shown.
            if (ucTabs.tabs.Items.Count < 10)
                e.CanExecute = true;
            else
                e.CanExecute = false;
        }

        private void AddUrlInternal(string url)
        {
            AddWebUrlItem(url);
            ucLauncher.Refresh(false);
        }

        /// <summary>
        /// Static so other code can add a URL; reads the current tab from App.MainWindowInstance,
        /// so the main window must exist.
        /// </summary>
        public static void AddWebUrlItem(string url, string title = null)
        {
            if (string.IsNullOrEmpty(url))
                return;


            // New item takes the next number (Count), the current tab, and the title as tooltip,
            // which may be null.
            url = NormalizeUrl(url);

            var settings = SettingsManager.CurrentSettings;

            LauncherItem li = new LauncherItem()
            {
                LaunchPath = url,
                ItemNumber = settings.LauncherItems.Count,
                TabId = App.MainWindowInstance.ucTabs.CurrentTab,
                IsUrl = true,
                ToolTip = title
            };

            settings.LauncherItems.Add(li);
            settings.SettingChanged();

            // Favicon is fetched on a thread-pool thread, passing the new item as state.
            ThreadPool.QueueUserWorkItem(new WaitCallback(IconHelper.ExtractFavoriteIcon), li);
        }

        public static string NormalizeUrl(string url)
        {
            if (!string.IsNullOrEmpty(url) &&
                !url.StartsWith("http://") &&
                !url.StartsWith("https://"))
                url = string.Format("{0}{1}", "http://", url);

            return url;
        }

        #endregion

        #region AddUrlCommand

        private void AddUrl_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            CreatePopup();
            // Existing URLs control is kept as is; only a different child is replaced.
            if (!(_popup.placeholder.Child is UrlsUC))
            {
                UrlsUC uc = new UrlsUC();
                _popup.placeholder.Child = uc;
            }

            SetLauncherDisabled(true);
            _popup.IsOpen = true;
        }

        #endregion

        #region DeleteCommand

        private void Delete_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // Parameter must be the item control; anything else is ignored.
            LauncherItemUC uc = e.Parameter as LauncherItemUC;

            if (uc != null)
            {
                ucLauncher.DeleteItem(uc.ItemNumber);
            }
        }

        #endregion

        #region DontHidePanel

        private void Disable_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // Toggles the disabled state, saves it, and relabels all disable/enable menu items.
            Settings.IsDisable = !Settings.IsDisable;
            Settings.SettingChanged();
            SetEnableDisableMenuItem();
        }

        private void DontHidePanel_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // Pin state is taken from the toggle button, so tbtnPin must have a checked value when
            // this runs.
            Settings.DontHidePanel = tbtnPin.IsChecked.Value;
            Settings.SettingChanged();
        }

        #endregion

        #region ExitCommand

        private void Exit_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            Exit(sender, e);
        }

        #endregion

        #region SaveSettings

        private void ApplySettings_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // Applies only when the settings dialog is the popup's current child; the launcher is
            // re-enabled in every case.
            if (_popup != null && _popup.placeholder.Child is SettingsUC)
            {
                SettingsUC uc = _popup.placeholder.Child as SettingsUC;

                uc.ApplySetting();
                // Panel is rebuilt with both refresh flags set, then tab strip and system buttons
                // bar widths follow the new layout.
                ucLauncher.Refresh(true, true);

                ucTabs.SetControlWidth();

                ucSystemButtonsBar.Width = ucLauncher.wpPlaceholder.Width;

                _popup.IsOpen = false;
            }

            SetLauncherDisabled(false);
        }

        #endregion

        #region CancelPopup

        private void CancelPopup_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            CancelPopup();
        }

        #endregion

        #region ShowSettings

        //Команда "Показать настройки".
        private void ShowSettings_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            CreatePopup();
            if (!(_popup.placeholder.Child is SettingsUC))
            {
                SettingsUC uc = new SettingsUC();
                _popup.placeholder.Child = uc;
            }

            SetLauncherDisabled(true);
            _popup.IsOpen = true;
        }

        #endregion

        #region Edit Button

        //Нажатие кнопки-картинки "Редактирование элемента панели запуска".
        private void EditItem_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // Parameter is the item control being edited; its item and icon are loaded into the
            // editor.
            LauncherItemUC uc = e.Parameter as LauncherItemUC;

            CreatePopup();

            // An existing editor is reloaded with SetItem; otherwise a new one is built from the
            // item.
            if (_popup.placeholder.Child is EditItemUC)
            {
                EditItemUC editUC = _popup.placeholder.Child as EditItemUC;
                editUC.SetItem(uc.Item);
                editUC.SetIcon(uc.ItemBitmapSource);
            }
            else
            {
                EditItemUC editUC = new EditItemUC(uc.Item);

                _popup.placeholder.Child = editUC;

                editUC.SetIcon(uc.ItemBitmapSource);
            }

            SetLauncherDisabled(true);
            _popup.IsOpen = true;

        }

        //Кнопка "Применить"
        private void SaveItemSettings_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (_popup != null && _popup.placeholder.Child is EditItemUC)
            {
                EditItemUC uc = _popup.placeholder.Child as EditItemUC;
                uc.ApplySetting();

                ucLauncher.Refresh(false);

                _popup.IsOpen = false;
            }

            SetLauncherDisabled(false);
        }

        //Команда "Отправить на вкладку"
        private void SendToAnotherTab_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // Target tab comes from the clicked menu item's DataContext; the item being sent is
            // found by its number.
            TabInfo ti = (TabInfo)((MenuItem)e.Parameter).DataContext;

            int currentItemNumber = ti.ContextMenuOwner.Item.ItemNumber;
            LauncherItem li = SettingsManager.CurrentSettings.LauncherItems.FirstOrDefault(i => i.ItemNumber == currentItemNumber);


            // With Shift held, a clone is added to the target tab as a new last item; otherwise
            // the item itself moves.
            if (Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift))
            {
                //Быстрая копия при нажатом shift            
                LauncherItem newLI = li.Clone();
                newLI.TabId = ti.Id;
                newLI.ItemNumber = Settings.LauncherItems.Count;

                Settings.LauncherItems.Add(newLI);
            }
            else
            {
                li.TabId = ti.Id;
            }

            SettingsManager.CurrentSettings.SettingChanged();

            ucLauncher.Refresh(false);
        }

        #endregion

        #region Edit Tab Commands

        private void EditTab_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            CreatePopup();

            AddEditTabUC uc = null;

            if (_popup.placeholder.Child is AddEditTabUC)
                uc = _popup.placeholder.Child as AddEditTabUC;
            else
            {
                uc = new AddEditTabUC();
                _popup.placeholder.Child = uc;
            }

            // Parameter is the id of the tab to edit; the control switches to edit mode.
            uc.SetItem((int)e.Parameter);
            uc.IsEdit = true;

            SetLauncherDisabled(true);
            _popup.IsOpen = true;
        }

        //Удаление вкладки
        private void RemoveTab_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            int removeTabId = (int)e.Parameter;

            // Tabs that still hold items go through a RemoveTabUC dialog; empty tabs are removed
            // at once.
            if ((Settings.LauncherItems.Where(i => i.TabId == removeTabId).Count()) > 0)
            {
                CreatePopup();

                RemoveTabUC removeTabUC = new RemoveTabUC(removeTabId);

                _popup.placeholder.Child = removeTabUC;

                SetLauncherDisabled(true);
                _popup.IsOpen = true;
            }
            else
            {
                ucTabs.RemoveTab(removeTabId);
                ucTabs.tabs.Focus();
            }

        }

        //Кнопка "Применить" настройки вкладки
        private void SaveTabSettings_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (_popup != null && _popup.placeholder.Child is AddEditTabUC)
            {
                AddEditTabUC ucAddEditTab = _popup.placeholder.Child as AddEditTabUC;
                if (ucAddEditTab != null && !string.IsNullOrEmpty(ucAddEditTab.tabTitle.Text))
                {
                    // Edit mode renames the matching tab and saves; add mode creates a tab only
                    // while fewer than 10 exist. An empty title changes nothing.
                    if (ucAddEditTab.IsEdit)
                    {
                        TabInfo ti = SettingsManager.CurrentSettings.TabInfoList.FirstOrDefault(i => i.Id == ucAddEditTab.Item.Id);
                        ti.Name = ucAddEditTab.tabTitle.Text;
                        SettingsManager.CurrentSettings.SettingChanged();
                    }
                    else
                    {
                        if (Settings.TabInfoList.Count < 10)
                            ucTabs.AddTab(ucAddEditTab.tabTitle.Text);
                    }
                }
            }

            // Tabs and items are reloaded and the popup closed whether or not anything changed.
            ucTabs.LoadTabs();
            ucLauncher.Refresh(false);

            _popup.IsOpen = false;

            SetLauncherDisabled(false);
        }

        #endregion

        #region SaveUrlCommand

        private void SaveUrl_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (_popup != null && _popup.placeholder.Child is UrlsUC)
            {
                UrlsUC uc = _popup.placeholder.Child as UrlsUC;
                // Control adds its entered URL; the panel is then redrawn and the popup closed.
                uc.AddNewUrl();

                ucLauncher.Refresh(false);
                _popup.IsOpen = false;
            }

            SetLauncherDisabled(false);
        }

        #endregion

        #region CheckUpdates

        private void CheckUpdates_Executed(object sender, RoutedEventArgs e)
        {
            // Result arrives later through the NewVersionAvailable and CheckForUpdatesCompleted
            // handlers.
            UpdateManager.CheckForUpdatesAsync();
        }

        #endregion

        #region SetLanguage

        private void SetLanguage_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // Culture comes from the sender's CommandParameter, so the sender must be a MenuItem
            // carrying a CultureInfo.
            CultureInfo ci = (CultureInfo)((MenuItem)sender).CommandParameter;
            ResourceManager.SetCulture(ci);
        }

        #endregion

        #region About

        private void About_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            CreatePopup();

            if (!(_popup.placeholder.Child is AboutUC))
            {
                AboutUC uc = new AboutUC();
                _popup.placeholder.Child = uc;
            }

            SetLauncherDisabled(true);
            _popup.IsOpen = true;
        }

        #endregion

        #endregion

        //Обработчик фиксации смены сессий
        private void utility_SessionChanged(object sender, SessionNotificationEventArgs e)
        {
            // Only unlock is handled; a visible pinned panel is left alone.
            if (e.Notification == SessionNotification.Unlock)
            {
                if (this.IsVisible && Settings.DontHidePanel)
                    return;

                // Moves the window off screen, then shows and hides it once.
                Left = farAwayLeft;
                ShowWindow();
                HideWindow();
            }
        }

        private void hookShield_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // Ends the trigger-click shielding: hides the shield, releases capture and marks the
            // event handled.
            hookShield.Visibility = Visibility.Collapsed;
            hookShield.ReleaseMouseCapture();
            e.Handled = true;
        }

        private void Window_Activated(object sender, EventArgs e)
        {
            // First activation makes the window transparent until Window_LayoutUpdated finds
            // content rendered.
            if (!IsStarting.HasValue)
                IsStarting = true;

            if (PopupUC.IsAnyPopupOpen)
            {
                // With a dialog open the panel gives up topmost while active; Window_Deactivated
                // sets it back.
                Topmost = false;
            }
        }

        private void Window_Deactivated(object sender, EventArgs e)
        {
            // Losing focus hides the panel unless a dialog is open, in which case it stays
            // topmost.
            if (!PopupUC.IsAnyPopupOpen)
                HideWindow();
            else
            {
                Topmost = true;
            }
        }

        private void Window_Minimize(object sender, EventArgs e)
        {
            this.Hide();
            this.Topmost = false;
        }

        private void Window_Initialized(object sender, EventArgs e)
        {
            // Session notifications are tied to this window and disposed in Window_Unloaded.
            _sessionNotificationUtility = new SessionNotificationUtil(this);
            _sessionNotificationUtility.SessionChanged += new EventHandler<SessionNotificationEventArgs>(utility_SessionChanged);
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Subscribes to events and sets up the tray icon, then hides the panel until content
            // renders.
            AdjustMouseExtender();
            HideWindow();
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // Start-up steps that need the rendered window: tool-window style, global hook, menu
            // labels, close button and pin state.
            _isContentRendered = true;
            SetCorrectWindowStyle();
            SetGlobalHook(true);
            SetEnableDisableMenuItem();
            ShowHideCloseButton();

            // Topmost and the pin toggle both follow DontHidePanel.
            tbtnPin.IsChecked = (this.Topmost = Settings.DontHidePanel);

            ucSystemButtonsBar.Width = ucLauncher.wpPlaceholder.Width;

            // Shown at once except when started automatically.
            if (!SingleInstanceManager.IsAutoStarted)
                ShowWindow();
        }

        private void Window_LayoutUpdated(object sender, EventArgs e)
        {
            // Runs on each layout pass; makes the window opaque once, after content rendered
            // during a start-up activation.
            if (IsStarting != null && IsStarting == true && _isContentRendered)
            {
                IsStarting = false;
            }
        }

        private void Window_Unloaded(object sender, RoutedEventArgs e)
        {
            if (_sessionNotificationUtility != null)
                _sessionNotificationUtility.Dispose();
        }

        #region TrayMenuHandlers

        private void MenuItem_ExitClick(object sender, RoutedEventArgs e)
        {
            // Tray menu handlers forward to the command handlers with null event arguments.
            Exit_Executed(sender, null);
        }

        private void MenuItem_ShowClick(object sender, EventArgs e)
        {
            //Отобразить по миши из трея
            Point p = tbIcon.PointToScreen(Mouse.GetPosition(tbIcon));
            ShowInPoint(p);
        }

        private void MenuItem_DisableClick(object sender, RoutedEventArgs e)
        {
            Disable_Executed(sender, null);
        }

        private void MenuItem_AboutClick(object sender, RoutedEventArgs e)
        {
            About_Executed(sender, null);
        }

        private void SetLanguage_Click(object sender, RoutedEventArgs e)
        {
            SetLanguage_Executed(sender, null);
        }

        private void MenuItem_ShowSettings(object sender, RoutedEventArgs e)
        {
            // Shows the panel at the pointer first if hidden, so the settings popup opens on a
            // visible window.
            if (!this.IsVisible)
                MenuItem_ShowClick(sender, null);
            ShowSettings_Executed(sender, null);
        }

        private void tbIcon_TrayLeftMouseDown(object sender, RoutedEventArgs e)
        {
            // While an update notice is pending, a left click repeats it instead of opening the
            // panel at the cursor.
            if (tbIcon.Tag as Version != null)
                ShowUpdatesNotification(true, (Version)tbIcon.Tag);
            else
            {
                //Показываем меню из трея по курсору                    
                Drawing.Point curtPos = WinForms.Cursor.Position;
                ShowInPoint(new Point(curtPos.X, curtPos.Y));
            }
        }

        #endregion

        private void DragDrop(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                String[] files = e.Data.GetData(DataFormats.FileDrop, true) as String[];

                foreach (var f in files)
                {
                    // Shortcut files add their target with the shortcut's icon path and index,
                    // only when the target is an existing file; extension check is case-sensitive.
                    if (f.EndsWith(".lnk"))
                    {
                        var link = new ShellLink(f);
                        if (File.Exists(link.Target))
                            ucLauncher.AddFile(link.Target, link.IconPath, link.IconIndex);
                    }
                    else if (File.Exists(f))
                        ucLauncher.AddFile(f);
                    else if (Directory.Exists(f))
                        ucLauncher.AddFolder(f);
                }
            }
            else if (e.Data.GetDataPresent(DataFormats.Text, true))
            {
                var item = e.Data.GetData(DataFormats.Text, true);
                if (item != null)
                {
                    string url = item.ToString();

                    // Dropped text is added as a URL only when it matches UrlResourceRegex.
                    if (Constants.UrlResourceRegex.IsMatch(url))
                        AddUrlInternal(url);
                }
            }
        }

        #endregion
    }
}
