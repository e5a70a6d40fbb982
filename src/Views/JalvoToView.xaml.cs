using System.Windows;
using System.Windows.Data;
using JalvoTo.ViewModels;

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

        /// <summary>
        /// A nozzle raises no change notification, so an edited size starts the recalculation here.
        /// </summary>
        private void Nozzle_OnSourceUpdated(object sender, DataTransferEventArgs e)
        {
            ((JalvoToViewModel)DataContext).Calculation.FuelSystem.CalculateAsync();
        }
    }
}
