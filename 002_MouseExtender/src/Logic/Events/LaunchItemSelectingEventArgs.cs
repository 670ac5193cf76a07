using System;
using MouseExtender.Logic.Entities;

namespace MouseExtender.Logic.Events
{
    /// <summary>
    /// Raised before a launcher item is started; a handler that sets LaunchingCancelled stops the
    /// start.
    /// </summary>
    public class LaunchItemSelectingEventArgs : EventArgs
    {
        public LaunchItemSelectingEventArgs(LauncherItem launcherItem)
        {
            LauncherItem = launcherItem;
        }

        public LauncherItem LauncherItem { get; private set; }

        public bool LaunchingCancelled { get; set; }
    }
}
