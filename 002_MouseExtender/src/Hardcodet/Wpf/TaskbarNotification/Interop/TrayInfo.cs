using System.Windows;
using Point = System.Windows.Point;

namespace Hardcodet.Wpf.TaskbarNotification.Interop
{
    /// <summary>
    /// Utility class that allows to retrieve the actual position of the systray.
    /// </summary>
    public static class TrayInfo
    {
        /// <summary>
        /// Gets the system tray position.
        /// </summary>
        public static Point GetTrayLocation()
        {
            var taskbar = new AppBarInfo();
            // This call comes first so that WorkArea and Edge are read only after it has run.
            taskbar.GetSystemTaskBarPosition();

            //get available working area
            var workArea = taskbar.WorkArea;
            /*The taskbar can be moved to the left, top, or right edges of the screen.
            * (Or the left, top, middle, or right edges of the screen if there are multiple monitors).*/
            var trayLocation = new Point();
            // If Edge matches none of the four cases, the location stays at (0, 0).
            var leftPos = 0;
            var topPos = 0;


            if (taskbar.Edge == AppBarInfo.ScreenEdge.Left)
            {
                // For a left taskbar, the point is two units inside the work area's left edge, at
                // its bottom.
                leftPos = (workArea.Left + 2);
                topPos = (workArea.Bottom);
            }

            else if (taskbar.Edge == AppBarInfo.ScreenEdge.Bottom)
            {
                // Bottom and right taskbars both use the work area's bottom-right corner.
                leftPos = (workArea.Right);
                topPos = (workArea.Bottom);
            }

            else if (taskbar.Edge == AppBarInfo.ScreenEdge.Top)
            {
                leftPos = (workArea.Right);
                topPos = (workArea.Top);
            }

            else if (taskbar.Edge == AppBarInfo.ScreenEdge.Right)
            {
                leftPos = (workArea.Right);
                topPos = (workArea.Bottom);
            }

            //set properties
            trayLocation.X = leftPos;
            trayLocation.Y = topPos;

            return trayLocation;
        }
    }
}
