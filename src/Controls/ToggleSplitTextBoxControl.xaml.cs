/*
 * Code-behind that points the control's XAML content at the control itself and exposes a boolean
 * HasCustomOffset dependency property for that XAML to bind to.
 */
using System.Windows;
namespace JalvoTo.Controls
{
    /// <summary>
    /// Interaction logic for ToggleSplitTextBoxControl.xaml
    /// </summary>
    public partial class ToggleSplitTextBoxControl
    {
        public ToggleSplitTextBoxControl()
        {
            InitializeComponent();

            // Runs after InitializeComponent has built Content; a root that is not a
            // FrameworkElement gets no DataContext.
            if(Content is FrameworkElement content)
                content.DataContext = this;                                  
        }

        public static readonly DependencyProperty HasCustomOffsetProperty = DependencyProperty.Register("HasCustomOffset", typeof(bool), typeof(ToggleSplitControl));
        public bool HasCustomOffset
        {
            get { return (bool)GetValue(HasCustomOffsetProperty); }
            set { SetValue(HasCustomOffsetProperty, value); }
        }
    }
}
