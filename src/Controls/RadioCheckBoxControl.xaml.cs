using System.Windows.Controls;


namespace JalvoTo.Controls
{
    /// <summary>
    /// Interaction logic for RadioCheckBoxControl.xaml
    /// </summary>
    public partial class RadioCheckBoxControl : CheckBox
    {
        /// <summary>
        /// Behaves as a plain CheckBox; its XAML sets no extra properties.
        /// </summary>
        public RadioCheckBoxControl()
        {
            InitializeComponent();
        }
    }
}
