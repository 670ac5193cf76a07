/*
 * Turns WM_WTSSESSION_CHANGE messages reaching a WPF window into SessionChanged events.
 * Registration waits for SourceInitialized, because the window has no handle before then; the hook
 * then casts each such message's wParam to a SessionNotification. Dispose unregisters, removes the
 * hook and clears the source, so a second call does nothing.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;

namespace MouseExtender.Logic.Common
{
	/// <summary>
	/// Registers a window for session change notices (lock, unlock, logon...) once its handle
	/// exists, and raises SessionChanged for each.
	/// </summary>
	public class SessionNotificationUtil : IDisposable
	{
		private const int NOTIFY_FOR_THIS_SESSION = 0;
		private const int WM_WTSSESSION_CHANGE = 0x02B1;

		private HwndSource _source;

		public event EventHandler<SessionNotificationEventArgs> SessionChanged;

		public SessionNotificationUtil(Window window)
		{
			window.SourceInitialized += (sender, e) =>
			{
				_source = HwndSource.FromHwnd(new WindowInteropHelper(window).Handle);
				_source.AddHook(WndProc);
				WTSRegisterSessionNotification(_source.Handle, NOTIFY_FOR_THIS_SESSION);
			};
		}

		public void Dispose()
		{
			if (_source != null)
			{
				WTSUnRegisterSessionNotification(_source.Handle);
				_source.RemoveHook(WndProc);
				_source = null;
			}
		}

		private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
		{
			if (msg == WM_WTSSESSION_CHANGE && SessionChanged != null)
			{
				SessionChanged(this, new SessionNotificationEventArgs((SessionNotification)wParam.ToInt32()));
			}
			// Returns zero without setting handled, so the window's other hooks and handlers still
			// see every message.
			return IntPtr.Zero;
		}

		[DllImport("wtsapi32.dll", SetLastError = true)]
		private static extern bool WTSRegisterSessionNotification(IntPtr hWnd, int dwFlags);

		[DllImport("wtsapi32.dll", SetLastError = true)]
		private static extern bool WTSUnRegisterSessionNotification(IntPtr hWnd);
	}
}
