using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Windows.Input;
using MouseExtender.Logic.Converters;
using MouseExtender.Logic.Entities;
using MouseExtender.Logic.Enums;
using MouseExtender.Logic.Managers;

namespace MouseExtender.Logic.Common
{
	/// <summary>
	/// A low-level mouse hook. It raises MouseHookEvent when the activation combination is pressed
	/// while the foreground program is not excluded, and MouseWheelEvent on every wheel turn.
	/// </summary>
	public class WindowsHook
	{
		#region Win32

		private const int WH_MOUSE_LL = 14;
		private const int WM_LBUTTONDOWN = 0x0201;
		private const int WM_RBUTTONDOWN = 0x0204;
		private const int WM_MBUTTONDOWN = 0x0207;
		private const int WM_MOUSEWHEEL = 0x020A;
		private const int WM_XBUTTONDOWN = 0x020B;
		private const int XBUTTON1 = 1;
		private const int VK_SHIFT = 0x10;
		private const int VK_CONTROL = 0x11;
		private const int VK_MENU = 0x12;

		private delegate IntPtr LowLevelMouseProc(int nCode, IntPtr wParam, IntPtr lParam);

		[StructLayout(LayoutKind.Sequential)]
		private struct MSLLHOOKSTRUCT
		{
			public int X;
			public int Y;
			public uint MouseData;
			public uint Flags;
			public uint Time;
			public IntPtr ExtraInfo;
		}

		[DllImport("user32.dll", SetLastError = true)]
		private static extern IntPtr SetWindowsHookEx(int idHook, LowLevelMouseProc lpfn, IntPtr hMod, uint dwThreadId);

		[DllImport("user32.dll", SetLastError = true)]
		private static extern bool UnhookWindowsHookEx(IntPtr hhk);

		[DllImport("user32.dll")]
		private static extern IntPtr CallNextHookEx(IntPtr hhk, int nCode, IntPtr wParam, IntPtr lParam);

		[DllImport("kernel32.dll")]
		private static extern IntPtr GetModuleHandle(string lpModuleName);

		[DllImport("user32.dll")]
		private static extern short GetAsyncKeyState(int vKey);

		[DllImport("user32.dll")]
		private static extern IntPtr GetForegroundWindow();

		[DllImport("user32.dll")]
		private static extern uint GetWindowThreadProcessId(IntPtr hWnd, out uint lpdwProcessId);

		#endregion

		#region Fields

		private readonly bool _handleMatchedPress;
		private readonly MouseButton _button;
		private readonly ModifierKeys _modifiers;
		/// <summary>
		/// Held here so that the callback Windows calls is not collected.
		/// </summary>
		private readonly LowLevelMouseProc _hookProc;
		private IntPtr _hookHandle;

		#endregion

		public event MouseHookHandler MouseHookEvent;
		public event MouseHookHandler MouseWheelEvent;

		/// <summary>
		/// Installs the hook at once.
		/// </summary>
		/// <param name="handleMatchedPress">true keeps a matched press from other programs; false passes it on.</param>
		/// <param name="combination">The mouse button and modifier keys that show the panel.</param>
		public WindowsHook(bool handleMatchedPress, MouseExtenderButton combination)
		{
			_handleMatchedPress = handleMatchedPress;
			_button = MouseExtenderButtonConverter.ConvertToMouseButton(combination);
			_modifiers = MouseExtenderButtonConverter.ConvertToModifierKeys(combination);
			_hookProc = HookProc;
			_hookHandle = SetWindowsHookEx(WH_MOUSE_LL, _hookProc, GetModuleHandle(null), 0);
			if (_hookHandle == IntPtr.Zero)
			{
				throw new Win32Exception(Marshal.GetLastWin32Error());
			}
		}

		public void Stop()
		{
			if (_hookHandle != IntPtr.Zero)
			{
				UnhookWindowsHookEx(_hookHandle);
				_hookHandle = IntPtr.Zero;
			}
		}

		private IntPtr HookProc(int nCode, IntPtr wParam, IntPtr lParam)
		{
			if (nCode >= 0)
			{
				MSLLHOOKSTRUCT data = (MSLLHOOKSTRUCT)Marshal.PtrToStructure(lParam, typeof(MSLLHOOKSTRUCT));
				int message = wParam.ToInt32();

				if (message == WM_MOUSEWHEEL)
				{
					if (MouseWheelEvent != null)
					{
						// The wheel delta is the high word of MouseData.
						MouseWheelEvent(this, new MouseHookEventArgs(MouseButton.Middle, data.X, data.Y, 0, (short)(data.MouseData >> 16), null));
					}
				}
				else if (GetPressedButton(message, data.MouseData) == _button && GetModifierKeys() == _modifiers)
				{
					string activeProgram;
					if (!IsForegroundProgramExcluded(out activeProgram))
					{
						if (MouseHookEvent != null)
						{
							MouseHookEvent(this, new MouseHookEventArgs(_button, data.X, data.Y, activeProgram));
						}
						if (_handleMatchedPress)
						{
							return new IntPtr(1);
						}
					}
				}
			}
			return CallNextHookEx(_hookHandle, nCode, wParam, lParam);
		}

		private static MouseButton? GetPressedButton(int message, uint mouseData)
		{
			switch (message)
			{
				case WM_LBUTTONDOWN:
					return MouseButton.Left;
				case WM_RBUTTONDOWN:
					return MouseButton.Right;
				case WM_MBUTTONDOWN:
					return MouseButton.Middle;
				case WM_XBUTTONDOWN:
					return (mouseData >> 16) == XBUTTON1 ? MouseButton.XButton1 : MouseButton.XButton2;
				default:
					return null;
			}
		}

		/// <summary>
		/// The modifier keys held now, read from the system, since the foreground program is another one.
		/// </summary>
		private static ModifierKeys GetModifierKeys()
		{
			ModifierKeys result = ModifierKeys.None;
			if ((GetAsyncKeyState(VK_CONTROL) & 0x8000) != 0)
				result |= ModifierKeys.Control;
			if ((GetAsyncKeyState(VK_MENU) & 0x8000) != 0)
				result |= ModifierKeys.Alt;
			if ((GetAsyncKeyState(VK_SHIFT) & 0x8000) != 0)
				result |= ModifierKeys.Shift;
			return result;
		}

		private static bool IsForegroundProgramExcluded(out string activeProgram)
		{
			uint processId;
			GetWindowThreadProcessId(GetForegroundWindow(), out processId);
			UserSettings settings = SettingsManager.CurrentSettings;

			using (Process process = Process.GetProcessById((int)processId))
			{
				try
				{
					activeProgram = process.MainModule.FileName;
					return settings.IsProgramExcluded(activeProgram, true);
				}
				catch (Win32Exception)
				{
					// The path of an elevated or system process can't be read, so its name is
					// compared instead.
					activeProgram = process.ProcessName;
					return settings.IsProgramExcluded(activeProgram, false);
				}
			}
		}
	}
}
