using System.Windows;
using System.Windows.Controls;
using JalvoTo.Commands.ControlsCommands;

namespace JalvoTo.Controls{/// <summary>
    /// Interaction logic for CopyToClipboardControl.xaml
    /// </summary>
    public partial class CopyToClipboardControl : UserControl
    {
        /// <summary>
        /// Points the inner content's DataContext at this control, so bindings inside the XAML
        /// resolve against SelectedText and CopyToClipboardCommand. The DataContext that callers
        /// set on the control itself stays untouched.
        /// </summary>
        public CopyToClipboardControl()
        {
            InitializeComponent();
            // Establish any DataContext dependency on this custom control's DataContext
            // This supports both inline-use of this control, and its programmatic use
            if ((this.Content as FrameworkElement) != null)
                (this.Content as FrameworkElement).DataContext = this;
        }

        /// <summary>
        /// Defaults to an empty string, so the text box starts empty instead of showing null.
        /// </summary>
        public static readonly DependencyProperty SelectedTextProperty =
            DependencyProperty.Register("SelectedText", typeof(string), typeof(CopyToClipboardControl),
            new PropertyMetadata(""));

        public string SelectedText
        {
            get { return (string)GetValue(SelectedTextProperty); }
            set { SetValue(SelectedTextProperty, value); }
        }

        /// <summary>
        /// The command that copies the text to the clipboard.
        /// </summary>
        public CopyToClipboardCommand CopyToClipboardCommand
        {
            // Each read returns a new command instance, so nothing carries over between bindings.
            get { return new CopyToClipboardCommand(); }
        }
    }
}
