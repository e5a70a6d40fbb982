using System.Windows;
using System.Windows.Controls;

namespace JalvoTo.Views
{
    /// <summary>
    /// Interaction logic for WeatherView.xaml
    /// </summary>
    public partial class WeatherView : UserControl
    {
        public WeatherView()
        {
            // The named elements in WeatherView.xaml stay null until this call.
            InitializeComponent();
        }
    }
}
