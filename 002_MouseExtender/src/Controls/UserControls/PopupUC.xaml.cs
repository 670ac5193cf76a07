/*
 * Wraps a WPF Popup whose content sits in a placeholder element and centres it over the main
 * window's background through a custom placement callback. Its Opened and Closed handlers keep a
 * process-wide count of open popups, so other code can ask whether any popup is showing.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using MouseExtender.Controls.Windows;
using System.Windows.Threading;
using System.Windows.Media.Effects;
using MouseExtender.Controls;

namespace MouseExtender.Controls.UserControls
{
	public partial class PopupUC : UserControl
	{
		/// <summary>
		/// Shared by every instance; a nonzero value means at least one popup has opened and not
		/// yet closed.
		/// </summary>
		private static int _openedPopupCount;

		#region properties
		public static bool IsAnyPopupOpen
		{
			get
			{
				if (_openedPopupCount != 0) return true;
				return false;
			}
		}

		public bool IsOpen
		{
			get { return popup.IsOpen; }
			set { popup.IsOpen = value; }
		}

		public UIElement Child
		{
			get { return placeholder.Child; }
			set { placeholder.Child = value; }
		}

		public static CustomPopupPlacementCallback Callback
		{
			get { return new CustomPopupPlacementCallback(GetPlaces); }
		}
		#endregion

		public PopupUC()
		{
			InitializeComponent();
			popup.Closed += new EventHandler(Popup_Closed);
			popup.Opened += new EventHandler(Popup_Opened);
			// WPF calls this placement callback only when the popup's Placement is Custom.
			popup.CustomPopupPlacementCallback = Callback;
		}

		//this callback is used to locate popup in window center
		public static CustomPopupPlacement[] GetPlaces(Size popupSize, Size targetSize, Point offset)
		{
			MainWindow mw = App.MainWindowInstance;
			double wWidth = mw.windowBackground.ActualWidth;
			double wHeight = mw.windowBackground.ActualHeight;

			//if window width less than popup, negative offset otherwise positive
			double hOffset = wWidth < popupSize.Width ? (popupSize.Width - wWidth) / -2 : (wWidth - popupSize.Width) / 2;
			double vOffset = wHeight < popupSize.Height ? (popupSize.Height - wHeight) / -2 : (wHeight - popupSize.Height) / 2;

			// Both offset branches reduce to (window − popup) / 2. For example, a 400-wide window
			// with a 300-wide popup gives 50, and a 500-wide popup gives −50, so the centres line
			// up on each axis.
			Point p = new Point(hOffset, vOffset);
			CustomPopupPlacement place = new CustomPopupPlacement(p, PopupPrimaryAxis.None);
			return new CustomPopupPlacement[] { place };
		}

		private void Popup_MouseDown(object sender, MouseButtonEventArgs e)
		{
			e.Handled = true;//it's done to disable IR forwarding
		}

		private void Popup_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			e.Handled = true;//it's done to disable IR forwarding
		}

		private void Popup_Opened(object sender, EventArgs e)
		{
			_openedPopupCount++;
		}

		private void Popup_Closed(object sender, EventArgs e)
		{
			_openedPopupCount--;
		}
	}
}
