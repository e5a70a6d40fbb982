using System.Windows;

namespace JalvoTo.Views
{
    /// <summary>
    /// The main window, shown for JalvoToViewModel, which becomes its DataContext.
    /// </summary>
    public partial class JalvoToView : Window
    {
        public JalvoToView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Set to false by ShowLicensingOptionsCommand before it restarts the application.
        /// </summary>
        public bool ShowSaveDialog { get; set; }
    }
}
