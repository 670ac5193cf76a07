/*
 * Carries which session change arrived, as the SessionNotification code taken from the message.
 */
using System;

namespace MouseExtender.Logic.Common
{
	public class SessionNotificationEventArgs : EventArgs
	{
		public SessionNotification Notification { get; private set; }

		public SessionNotificationEventArgs(SessionNotification notification)
		{
			Notification = notification;
		}
	}
}
