/*
 * Hosts a given user control in a dialog-style window whose content uses the window itself as its
 * data context. The constructor stores the button text, the cancel flag and two optional commands,
 * and OnLoaded applies the text and flag to OkButton and CancelButton. OK closes through
 * DialogResult, which raises Closing, where the optional validate command can cancel the close.
 * Cancel runs its own command first, then sets a false result and closes.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using JalvoTo.Views;
using JalvoTo.Views.Tools;

namespace JalvoTo.Controls
{
    /// <summary>
    /// Interaction logic for PopupWindow.xaml
    /// </summary>
    public partial class PopupWindow
    {
        private readonly string _closeText;

        public static readonly DependencyProperty ValidateCloseCommandProperty =
               DependencyProperty.Register("ValidateCloseCommand", typeof(ICommand),
                 typeof(PopupWindow));

        private bool _showCancel;

        public PopupWindow(UserControl userControl, string title, bool showCancel = false,
            ICommand validateCloseCommand = null, string closeText = "Close", ICommand cancelCommand = null)
        {
            InitializeComponent();

            if (Content is FrameworkElement)
                (Content as FrameworkElement).DataContext = this;

            // Both of these control types get the same packaged background image; any other
            // control keeps the window's existing background.
            if (userControl is LeanoutsView)
                Background =
                    new ImageBrush(
                        new BitmapImage(
                            new Uri(
                                @"/AppTheme/Images/BKG - Leanout Calc Open - Evterex.png", UriKind.Relative)));
            else if (userControl is CompressionRatioCalculator)
                Background =
                    new ImageBrush(
                        new BitmapImage(
                            new Uri(
                                @"/AppTheme/Images/BKG - Leanout Calc Open - Evterex.png", UriKind.Relative)));

            ValidateCloseCommand = validateCloseCommand;

            UserControl = userControl;

            Title = title;

            // Leaves 30 units around the hosted control, so a 400 by 300 control gives a 430 by
            // 330 window.
            Width = userControl.Width + 30;
            Height = userControl.Height + 30;

            _showCancel = showCancel;

            _closeText = closeText;

            CancelCommand = cancelCommand;

            // The cancel flag and close text are applied only once the window has loaded.
            Loaded += OnLoaded;
        }

        public UserControl UserControl { get; set; }

        private void OnLoaded(object sender, RoutedEventArgs routedEventArgs)
        {
            if (!_showCancel)
            {
                CancelButton.Visibility = Visibility.Collapsed;
            }

            OkButton.Content = _closeText;
        }

        /// <summary>
        /// Private wrapper over a publicly registered property, set from the constructor argument.
        /// </summary>
        private ICommand ValidateCloseCommand
        {
            get { return (ICommand) GetValue(ValidateCloseCommandProperty); }
            set { SetValue(ValidateCloseCommandProperty, value); }
        }

        private void PopupWindow_OnClosing(object sender, CancelEventArgs e)
        {
            if (ValidateCloseCommand != null)
            {
                // The command receives the CancelEventArgs and may set Cancel to keep the window
                // open. An uncancelled close reports a true result, unless Cancel already set
                // false; a window not shown as a dialog has no result.
                ValidateCloseCommand.Execute(e);

                if (!e.Cancel && DialogResult != false)
                {
                    try
                    {
                        DialogResult = true;
                    }
                    catch (InvalidOperationException)
                    {
                    }
                }
            }
        }

        /// <summary>
        /// Marking the click handled stops it bubbling further. Setting the result closes a dialog;
        /// outside a dialog the setter throws, and Close is used instead, so Closing and its
        /// validation run either way.
        /// </summary>
        private void ButtonBase_OnClick(object sender, RoutedEventArgs e)
        {
            e.Handled = true;

            try
            {
                DialogResult = true;
            }
            catch (Exception)
            {
                this.Close();
            }
        }

        /// <summary>
        /// Receives the window itself as its parameter when Cancel is clicked.
        /// </summary>
        private ICommand CancelCommand { get; set; }

        private void CancelButton_OnClick(object sender, RoutedEventArgs e)
        {
            if (CancelCommand != null)
            {
                CancelCommand.Execute(this);
            }

            // A window not shown as a dialog has no result; Close ends it.
            try
            {
                // The false result survives validation, since Closing only sets true when the
                // result is not already false.
                DialogResult = false;
            }
            catch (InvalidOperationException)
            {
            }
            Close();
        }
    }
}
