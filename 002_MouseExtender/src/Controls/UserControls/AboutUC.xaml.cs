/*
 * Fills the about box with the running assembly's name and with its version, formatted through the
 * localized About_Version text, once InitializeComponent has created the text blocks.
 */
using System.Reflection;
using System.Windows.Controls;
using MouseExtender.Resources;

namespace MouseExtender.Controls.UserControls
{
    /// <summary>
    /// The program's name and version.
    /// </summary>
    public partial class AboutUC : UserControl
    {
        public AboutUC()
        {
            InitializeComponent();

            AssemblyName assemblyName = Assembly.GetExecutingAssembly().GetName();
            tbProgramName.Text = assemblyName.Name;
            tbVersion.Text = string.Format(UIResources.About_Version, assemblyName.Version);
        }
    }
}
