using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using MouseExtender.Logic.Entities;
using MouseExtender.Logic.Managers;
using MouseExtender.Logic;

namespace MouseExtender.Controls.UserControls
{
	public partial class TabsUC : UserControl
	{
		public int CurrentTab { get; private set; }

		public TabsUC()
		{
			InitializeComponent();
		}

		/// <summary>
		/// The first tab's id is chosen before LoadTabs, because tabTitle_Loaded for the last tab
		/// opens CurrentTab; with no tabs it stays -1.
		/// </summary>
		private void UserControl_Loaded(object sender, RoutedEventArgs e)
		{
			CurrentTab = SettingsManager.CurrentSettings.TabInfoList.Count > 0 ?
				SettingsManager.CurrentSettings.TabInfoList[0].Id : -1;
			SetControlWidth();
			LoadTabs();
		}

		public void LoadTabs()
		{
			tabs.Items.Clear();
			if (SettingsManager.CurrentSettings.TabInfoList.Count > 0)
			{
				int colorIndex;
				foreach (TabInfo tabInfo in SettingsManager.CurrentSettings.TabInfoList)
				{
					// Tab ids map onto ten colours by the last digit, so id 13 gets colour 3; ids
					// below 10 are used as they are.
					colorIndex = tabInfo.Id < 10 ? tabInfo.Id : tabInfo.Id % 10;
					tabInfo.Color = TabColors.Colors[colorIndex];
					tabs.Items.Add(tabInfo);
				}
			}
		}

		public void AddTab(string tabName)
		{
			UserSettings settings = SettingsManager.CurrentSettings;

			// A new id is one more than the last tab's id, not the count, so ids stay unique after
			// removals: tabs 0 and 2 give 3.
			int id = settings.TabInfoList.Count == 0 ? settings.TabInfoList.Count : settings.TabInfoList.Last().Id + 1;
			// Items added before any tab existed are moved to tab 0 so they still show under the
			// first tab.
			if (id == 0)//if we create first tab, then we have to make items default visible.
			{
				settings.LauncherItems.ForEach(i => i.TabId = 0);
				CurrentTab = 0;
			}

			int colorIndex = id < 10 ? id : id % 10;
			TabInfo ti = new TabInfo()
			{
				Id = id,
				Name = tabName,
				Color = TabColors.Colors[colorIndex]
			};

			settings.TabInfoList.Add(ti);
			settings.SettingChanged();
			LoadTabs();
		}

		/// <summary>
		/// This overload deletes the tab's launcher items as well; CurrentTab falls back to the
		/// first remaining tab, or -1 when none remain.
		/// </summary>
		public void RemoveTab(int id)
		{
			SettingsManager.CurrentSettings.TabInfoList.RemoveAll(i => i.Id == id);
			SettingsManager.CurrentSettings.LauncherItems.RemoveAll(i => i.TabId == id);
			SettingsManager.CurrentSettings.SettingChanged();
			CurrentTab = SettingsManager.CurrentSettings.TabInfoList.Count > 0 ?
				SettingsManager.CurrentSettings.TabInfoList[0].Id : -1;
			LoadTabs();
			App.MainWindowInstance.ucLauncher.Refresh(false);
			tabs.Focus();
		}

		/// <summary>
		/// This overload keeps the items by moving them to moveItemsToTabId, which then becomes the
		/// current tab.
		/// </summary>
		public void RemoveTab(int id, int moveItemsToTabId)
		{
			SettingsManager.CurrentSettings.TabInfoList.RemoveAll(i => i.Id == id);
			SettingsManager.CurrentSettings.LauncherItems.ForEach(i => { if (i.TabId == id) i.TabId = moveItemsToTabId; });
			SettingsManager.CurrentSettings.SettingChanged();
			CurrentTab = moveItemsToTabId;
			LoadTabs();
			App.MainWindowInstance.ucLauncher.Refresh(false);
			tabs.Focus();
		}

		public void SetControlWidth()
		{
			// 55 is taken off the launcher width and the result is clamped at 0, because a
			// negative Width throws in WPF.
			double newWidth = LauncherUC.CalculateControlWidth() - 55;
			tabs.Width = newWidth > 0 ? newWidth : 0;
		}

		public void OpenTab(int tabIndex)
		{
			// ContainerFromIndex returns null until the item's container has been generated;
			// FindTabButton then returns null and nothing is animated.
			ListBoxItem lbi = (ListBoxItem)tabs.ItemContainerGenerator.ContainerFromIndex(tabIndex);
			Button btn = FindTabButton(lbi);
			if (btn != null)
			{
				//access the elements in the DataTemplate with FindName
				Rectangle rectThumb = (Rectangle)btn.Template.FindName("tabThumb", btn);
				TextBlock tbTabTitle = (TextBlock)btn.Template.FindName("tabTitle", btn);
				// The animation is skipped when the title is already at full width, so an open tab
				// is not replayed.
				if (!tbTabTitle.Width.Equals(tbTabTitle.MaxWidth))
				{
					DoubleAnimation anim = new DoubleAnimation();
					anim.To = tbTabTitle.MaxWidth;
					anim.Duration = new Duration(TimeSpan.FromMilliseconds(100));
					tbTabTitle.BeginAnimation(TextBlock.WidthProperty, anim);

					//to highlight title we're changing backaground colors of text and border
					Pen thumbPen = rectThumb.FindName("thumbPen") as Pen;
					// The thumb border takes the tab colour while open; CloseTab puts back the
					// default brush.
					thumbPen.Brush = tbTabTitle.Foreground;
				}
			}
		}

		public void CloseTab(int tabIndex)
		{
			ListBoxItem lbi = (ListBoxItem)tabs.ItemContainerGenerator.ContainerFromIndex(tabIndex);
			Button btn = FindTabButton(lbi);
			if (btn != null)
			{
				//access the elements in the DataTemplate with FindName
				Rectangle rectThumb = (Rectangle)btn.Template.FindName("tabThumb", btn);
				TextBlock tbTabTitle = (TextBlock)btn.Template.FindName("tabTitle", btn);

				DoubleAnimation anim = new DoubleAnimation();
				anim.To = 0;
				anim.Duration = new Duration(TimeSpan.FromMilliseconds(100));
				tbTabTitle.BeginAnimation(TextBlock.WidthProperty, anim);

				//to highlight title we're changing backaground colors of text and border
				Pen thumbPen = rectThumb.FindName("thumbPen") as Pen;
				thumbPen.Brush = TabColors.DefaultColorBrush;
			}
		}

		public void SelectTab(int tabId)
		{
			//close previos tab
			//CurrentTab is id of tab, not index
			int newIndex = GetTabIndexByTabId(tabId, true);
			int oldIndex = GetTabIndexByTabId(CurrentTab, true);
			if (CurrentTab != tabId)
			{
				CloseTab(oldIndex);
				OpenTab(newIndex);
			}
			CurrentTab = tabId;
			App.MainWindowInstance.ucLauncher.Refresh(false);
		}

		/// <summary>
		/// Get real index of tab by it's id
		/// </summary>
		/// <returns>returns 0, if tab with specified id wasn't found.</returns>
		public int GetTabIndexByTabId(int tabId, bool throwExceptionIfNotFound)
		{
			for (int i = 0; i < tabs.Items.Count; i++)
			{
				TabInfo ti = (TabInfo)tabs.Items[i];
				if (ti.Id == tabId) return i;
			}
			if (throwExceptionIfNotFound)
			{
				string message = string.Format("Tab with Id '{0}' not found.", tabId);
				throw new ApplicationException(message);
			}
			return 0;//if no item found, it returns 0, so it's a default value
		}

		public Button FindTabButton(DependencyObject parent)
		{
			//this funstion returns the first button inside parent
			Button button = null;

			// Only the first child at each level is followed, so this finds a Button only on that
			// single path down.
			while (parent != null && VisualTreeHelper.GetChildrenCount(parent) > 0)
			{
				button = VisualTreeHelper.GetChild(parent, 0) as Button;
				if (button != null) break;
				parent = VisualTreeHelper.GetChild(parent, 0);
			}

			return button;
		}

		#region events
		private void tabTitle_Loaded(object sender, RoutedEventArgs e)
		{
			TextBlock tb = (TextBlock)sender;
			// The natural width is saved as MaxWidth before collapsing to 0; the open animations
			// grow back to it.
			tb.MaxWidth = tb.ActualWidth;
			tb.Width = 0;//to initially collapse unused button

			int tabIndex = GetTabIndexByTabId(int.Parse(tb.Uid), true);//tb.Uid contains id of tab
			// Titles load in order, so when the last one has loaded every title has its MaxWidth
			// and the current tab can be opened.
			if (tabIndex == tabs.Items.Count - 1)
			{
				int realTabIndex = GetTabIndexByTabId(CurrentTab, false);
				OpenTab(realTabIndex);
			}
		}

		private void Button_Click(object sender, RoutedEventArgs e)
		{
			Button btn = sender as Button;

			//CurrentTab is id of tab, not index
			int oldIndex = GetTabIndexByTabId(CurrentTab, true);
			int newTabId = int.Parse(btn.Uid); //contains an id of tab
			// The new tab is not opened here; hover has already widened it, and MouseLeave leaves
			// it open because it is now CurrentTab.
			if (GetTabIndexByTabId(newTabId, true) != oldIndex)
			{
				CloseTab(oldIndex);
			}
			CurrentTab = newTabId;
			App.MainWindowInstance.ucLauncher.Refresh(false);
		}

		private void Button_MouseEnter(object sender, MouseEventArgs e)
		{
			Button btn = (Button)sender;

			//access the elements in the DataTemplate with FindName
			Rectangle rectThumb = (Rectangle)btn.Template.FindName("tabThumb", btn);
			TextBlock tbTabTitle = (TextBlock)btn.Template.FindName("tabTitle", btn);

			DoubleAnimation anim = new DoubleAnimation();
			anim.To = tbTabTitle.MaxWidth;
			anim.Duration = new Duration(TimeSpan.FromMilliseconds(100));
			tbTabTitle.BeginAnimation(TextBlock.WidthProperty, anim);

			//to highlight title we're changing backaground colors of text and border
			Pen thumbPen = rectThumb.FindName("thumbPen") as Pen;
			thumbPen.Brush = tbTabTitle.Foreground;
		}

		private void Button_MouseLeave(object sender, MouseEventArgs e)
		{
			Button btn = (Button)sender;
			int tabButtonId = int.Parse(btn.Uid);
			// The current tab stays expanded when the mouse leaves; only other tabs collapse.
			if (CurrentTab != tabButtonId)
			{
				//access the elements in the DataTemplate with FindName
				Rectangle rectThumb = (Rectangle)btn.Template.FindName("tabThumb", btn);
				TextBlock tbTabTitle = (TextBlock)btn.Template.FindName("tabTitle", btn);

				DoubleAnimation anim = new DoubleAnimation();
				anim.To = 0;
				anim.Duration = new Duration(TimeSpan.FromMilliseconds(100));
				tbTabTitle.BeginAnimation(TextBlock.WidthProperty, anim);

				//to highlight title we're changing backaground colors of text and border
				Pen thumbPen = rectThumb.FindName("thumbPen") as Pen;
				thumbPen.Brush = TabColors.DefaultColorBrush;
			}
		}
		#endregion
	}
}
