namespace MouseExtender.Logic.Common
{
	/// <summary>
	/// The codes of WM_WTSSESSION_CHANGE.
	/// </summary>
	public enum SessionNotification
	{
		ConsoleConnect = 1,
		ConsoleDisconnect = 2,
		RemoteConnect = 3,
		RemoteDisconnect = 4,
		SessionLogon = 5,
		SessionLogoff = 6,
		Lock = 7,
		Unlock = 8,
		RemoteControl = 9
	}
}
