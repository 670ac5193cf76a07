using System;
using System.IO;
using MouseExtender.Logic.Managers;

namespace MouseExtender.Logic.Common
{
	/// <summary>
	/// Writes errors, each under a new event id, to MouseExtender.log beside the settings file.
	/// </summary>
	public class Logger
	{
		private const string LogFileName = "MouseExtender.log";

		private static readonly Logger _instance = new Logger();
		private static readonly object _logLock = new object();

		/// <summary>
		/// Raised after a critical error is written; the sender is the Logger, whose LastEventId
		/// names the entry.
		/// </summary>
		public static event EventHandler CriticalErrorOccurred;

		public Guid LastEventId { get; private set; }

		public static void HandleCriticalError(Exception e)
		{
			_instance.Write("Critical error", e);

			if (CriticalErrorOccurred != null)
			{
				CriticalErrorOccurred(_instance, EventArgs.Empty);
			}
		}

		public static void HandleNonCriticalError(Exception e)
		{
			_instance.Write("Error", e);
		}

		private void Write(string kind, Exception e)
		{
			lock (_logLock)
			{
				this.LastEventId = Guid.NewGuid();
				string logFile = Path.Combine(Path.GetDirectoryName(new SettingsManager().SettingFileName), LogFileName);
				string entry = string.Format("{0:yyyy-MM-dd HH:mm:ss} {1} {2}{3}{4}{3}", DateTime.Now, kind, this.LastEventId, Environment.NewLine, e);
				File.AppendAllText(logFile, entry);
			}
		}
	}
}
