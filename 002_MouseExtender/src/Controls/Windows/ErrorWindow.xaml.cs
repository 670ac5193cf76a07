/*
 * Shows an error message in a small window whose single button closes it; the one-argument
 * constructor labels that button with the localized Close text.
 */
using System.Windows;
using MouseExtender.Resources;

namespace MouseExtender.Controls.Windows
{
    /// <summary>
    /// A message and one button that closes it.
    /// </summary>
    public partial class ErrorWindow : Window
    {
        public ErrorWindow(string message) : this(message, UIResources.Buttons_Close)
        {
        }

        public ErrorWindow(string message, string buttonText)
        {
            InitializeComponent();
            tbMessage.Text = message;
            btnClose.Content = buttonText;
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
