// Stand-in for the AppBarInfo class of Hardcodet's NotifyIcon, which TrayInfo.cs uses and no served
// package holds. It reads the taskbar's position from the primary screen's bounds and working area.
using System.Drawing;
using System.Windows.Forms;

namespace Hardcodet.Wpf.TaskbarNotification.Interop
{
    /// <summary>
    /// The primary screen's working area and the edge of it that the taskbar takes.
    /// </summary>
    public class AppBarInfo
    {
        public enum ScreenEdge
        {
            Left,
            Top,
            Right,
            Bottom
        }

        public Rectangle WorkArea { get; private set; }

        public ScreenEdge Edge { get; private set; }

        /// <summary>
        /// The taskbar takes the side where the working area stops short of the screen's bounds.
        /// </summary>
        public void GetSystemTaskBarPosition()
        {
            Screen screen = Screen.PrimaryScreen;
            Rectangle bounds = screen.Bounds;
            this.WorkArea = screen.WorkingArea;

            if (this.WorkArea.Left > bounds.Left)
                this.Edge = ScreenEdge.Left;
            else if (this.WorkArea.Top > bounds.Top)
                this.Edge = ScreenEdge.Top;
            else if (this.WorkArea.Right < bounds.Right)
                this.Edge = ScreenEdge.Right;
            else
                this.Edge = ScreenEdge.Bottom;
        }
    }
}
