using System.Reflection;
using System.Windows.Controls;

namespace JalvoTo.Views
{
    /// <summary>
    /// Shows the application name and the version of this assembly.
    /// </summary>
    public partial class AboutView : UserControl
    {
        public AboutView()
        {
            InitializeComponent();
            VersionText.Text = "Version " + Assembly.GetExecutingAssembly().GetName().Version;
        }
    }
}
