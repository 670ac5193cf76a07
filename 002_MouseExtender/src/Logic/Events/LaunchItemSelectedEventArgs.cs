/*
 * Event data that carries one LauncherItem, set by the constructor and writable afterwards.
 */
using System;
using MouseExtender.Logic.Entities;

namespace MouseExtender.Logic.Events
{
    public class LaunchItemSelectedEventArgs : EventArgs
    {
        public LaunchItemSelectedEventArgs(LauncherItem launcherItem)
        {
            LauncherItem = launcherItem;
        }

        public LauncherItem LauncherItem { get; set; }
    }
}
