/*
 * Lets the window be dragged by its grid and, when the button is released, shifts it horizontally
 * against the screens' working areas, checking screens in order and stopping at the first one that
 * fits a case.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace WpfApplication1
{
    /// <summary>
    /// Interaction logic for Window1.xaml
    /// </summary>
    public partial class Window1 : Window
    {
        public Window1()
        {
            InitializeComponent();
        }

        private void Grid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }

        private void Grid_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            var screens = System.Windows.Forms.Screen.AllScreens;
            double windowRight = Left + Width;

            for (int i = 0; i < screens.Count(); i++)
            {
                var workingArea = screens[i].WorkingArea;
                if(workingArea.X > windowRight)
                {
                    if (workingArea.Width > Math.Abs(Left))
                    {

                    }
                    else if (workingArea.Width > Left)
                    {
                        Left -= workingArea.Width + Left;
                    }
                    return;
                }
                else if (workingArea.X > Left && workingArea.X <= windowRight)
                {
                    // The window spans this screen's left edge, so it is moved wholly to one side
                    // of it. With Left 1800 and Width 300, the right edge is 2100, so Left becomes
                    // 1920.
                    if (Math.Abs(Left) > Math.Abs(windowRight))
                    {
                        Left = workingArea.X - Width;
                    }
                    else
                        Left = workingArea.X;
                    return;
                }
                else if (windowRight > workingArea.Right && Left < workingArea.Right)
                {
                    // A window straddling this screen's right edge is pulled back so its right
                    // edge lines up with it.
                    Left = workingArea.Right - Width;
                    return;
                }
            }
        }
    }
}
