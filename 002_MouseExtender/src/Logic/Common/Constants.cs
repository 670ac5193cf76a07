using System.Collections.Generic;
using System.Text.RegularExpressions;
using MouseExtender.Logic.Enums;

namespace MouseExtender.Logic.Common
{
	public static class Constants
	{
		/// <summary>
		/// Each restart option's text as the shutdown menu's combo box shows it.
		/// </summary>
		public static readonly Dictionary<int, string> RestartOptionsDictionary = new Dictionary<int, string>
		{
			{ (int)RestartOptions.ShutDown, "Shutdown" },
			{ (int)RestartOptions.Reboot, "Reboot" },
			{ (int)RestartOptions.LogOff, "Log off" },
			{ (int)RestartOptions.Hibernate, "Hibernate" },
			{ (int)RestartOptions.Suspend, "Suspend" }
		};

		/// <summary>
		/// A web address that starts with http://, https:// or www.
		/// </summary>
		public static readonly Regex UrlResourceRegex = new Regex(@"^\s*(https?://|www\.)\S+\s*$", RegexOptions.IgnoreCase);
	}
}
