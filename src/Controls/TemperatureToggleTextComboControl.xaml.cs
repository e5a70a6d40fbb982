/*
 * A user control that holds one temperature in two separate dependency properties, a nullable
 * Fahrenheit value and a Celsius value, together with a unit string. When the unit changes, its
 * callback shows the text box for that unit and collapses the other. The two values are never
 * linked, so each keeps whatever was bound to it.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace JalvoTo.Controls
{
    /// <summary>
    /// One temperature in °F or °C: the unit chosen in the combo box decides which box shows.
    /// Like PressureToggleTextComboControl, it never converts between the units.
    /// </summary>
    public partial class TemperatureToggleTextComboControl : UserControl
    {
        /// <summary>
        /// The default is null, so the Fahrenheit value can be empty. Celsius below defaults to 0
        /// and cannot be null.
        /// </summary>
        public static readonly DependencyProperty FahrenheitProperty = DependencyProperty.Register("Fahrenheit",
            typeof(double?), typeof(TemperatureToggleTextComboControl), new PropertyMetadata(null));

        public static readonly DependencyProperty CelsiusProperty = DependencyProperty.Register("Celsius",
            typeof(double), typeof(TemperatureToggleTextComboControl), new PropertyMetadata(0d));

        /// <summary>
        /// WPF runs the callback only when the value actually changes. The null default never
        /// triggers it, so both boxes keep their XAML visibility until a unit is set.
        /// </summary>
        public static readonly DependencyProperty SelectedItemProperty = DependencyProperty.Register("SelectedItem",
            typeof(string), typeof(TemperatureToggleTextComboControl),
            new FrameworkPropertyMetadata(null, OnSelectedItemChanged));

        public static readonly DependencyProperty IsReadOnlyProperty = DependencyProperty.Register("IsReadOnly",
            typeof(bool), typeof(TemperatureToggleTextComboControl), new PropertyMetadata(false));

        /// <summary>
        /// °F shows the first box, °C the second; any other value leaves visibility as it was.
        /// </summary>
        private static void OnSelectedItemChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
        {
            TemperatureToggleTextComboControl control = (TemperatureToggleTextComboControl)dependencyObject;
            // The comparison is exact and ordinal. For example, "F" or "°f" matches neither branch
            // and leaves both boxes as they were.
            if (control.SelectedItem == "°F" || control.SelectedItem == "°C")
            {
                // For example, with "°C" the first box becomes Collapsed and the second Visible.
                control.FirstOptionTextBox.Visibility = control.SelectedItem == "°F" ? Visibility.Visible : Visibility.Collapsed;
                control.SecondOptionTextBox.Visibility = control.SelectedItem == "°C" ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        public double? Fahrenheit
        {
            get { return (double?)GetValue(FahrenheitProperty); }
            set { SetValue(FahrenheitProperty, value); }
        }

        public double Celsius
        {
            get { return (double)GetValue(CelsiusProperty); }
            set { SetValue(CelsiusProperty, value); }
        }

        public string SelectedItem
        {
            get { return (string)GetValue(SelectedItemProperty); }
            set { SetValue(SelectedItemProperty, value); }
        }

        public bool IsReadOnly
        {
            get { return (bool)GetValue(IsReadOnlyProperty); }
            set { SetValue(IsReadOnlyProperty, value); }
        }

        public List<string> Options
        {
            // A new list is built on every read. Its strings are the same ones tested in
            // OnSelectedItemChanged.
            get { return new List<string> { "°F", "°C" }; }
        }

        public TemperatureToggleTextComboControl()
        {
            // InitializeComponent creates Content and the named text boxes, so the lookup must
            // follow it. Content that is not a FrameworkElement is left without a data context.
            InitializeComponent();
            // As in PressureToggleTextComboControl, the inner content binds to this control.
            FrameworkElement fx = Content as FrameworkElement;
            if (fx != null)
                fx.DataContext = this;
        }
    }
}
