/*
 * Shows a pressure value in one of four units, switching which of four text boxes is visible
 * whenever SelectedItem changes. The four double properties and IsReadOnly are plain dependency
 * properties with no callbacks, so only SelectedItem drives any logic. Options supplies the four
 * unit names, and those are the same strings the change callback compares against. The constructor
 * points the content's DataContext at the control itself, so bindings inside the content read
 * these properties directly.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace JalvoTo.Controls
{
	public partial class PressureToggleTextComboControl : UserControl
	{
		public static readonly DependencyProperty PBarProperty = DependencyProperty.Register("PBar",
			typeof(double), typeof(PressureToggleTextComboControl), new PropertyMetadata(0d));

		public static readonly DependencyProperty mmHgProperty = DependencyProperty.Register("mmHg",
			typeof(double), typeof(PressureToggleTextComboControl), new PropertyMetadata(0d));

		public static readonly DependencyProperty hPaProperty = DependencyProperty.Register("hPa",
			typeof(double), typeof(PressureToggleTextComboControl), new PropertyMetadata(0d));

		public static readonly DependencyProperty FeetProperty = DependencyProperty.Register("Feet",
			typeof(double), typeof(PressureToggleTextComboControl), new PropertyMetadata(0d));

        /// <summary>
        /// Defaults to null, and a change callback runs only when the value actually changes, so
        /// the visibility switch first happens when a unit is assigned; until then the text boxes
        /// keep their initial visibility.
        /// </summary>
        public static readonly DependencyProperty SelectedItemProperty = DependencyProperty.Register("SelectedItem",
            typeof(string), typeof(PressureToggleTextComboControl),
            new FrameworkPropertyMetadata(null, OnSelectedItemChanged));

        public static readonly DependencyProperty IsReadOnlyProperty = DependencyProperty.Register("IsReadOnly",
            typeof(bool), typeof(PressureToggleTextComboControl), new PropertyMetadata(false));

        /// <summary>
        /// Exactly one text box is left visible per recognised unit. For example, "mmHg" leaves
        /// only SecondOptionTextBox visible and collapses the other three.
        /// </summary>
        private static void OnSelectedItemChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            PressureToggleTextComboControl control = dependencyObject as PressureToggleTextComboControl;
            // The comparison is ordinal and case-sensitive, so "bar", null or any unlisted string
            // matches no branch and leaves every visibility as it was.
            if(control.SelectedItem == "Bar")
            {
                control.FourthOptionTextBox.Visibility = Visibility.Collapsed;
                control.SecondOptionTextBox.Visibility = Visibility.Collapsed;
                control.ThirdOptionTextBox.Visibility = Visibility.Collapsed;
                control.FirstOptionTextBox.Visibility = Visibility.Visible;
            }
            else if(control.SelectedItem == "mmHg")
            {
                control.FourthOptionTextBox.Visibility = Visibility.Collapsed;
                control.SecondOptionTextBox.Visibility = Visibility.Visible;
                control.ThirdOptionTextBox.Visibility = Visibility.Collapsed;
                control.FirstOptionTextBox.Visibility = Visibility.Collapsed;
            }
            else if(control.SelectedItem == "hPa")
            {
                control.FourthOptionTextBox.Visibility = Visibility.Collapsed;
                control.SecondOptionTextBox.Visibility = Visibility.Collapsed;
                control.ThirdOptionTextBox.Visibility = Visibility.Visible;
                control.FirstOptionTextBox.Visibility = Visibility.Collapsed;
            }
            else if (control.SelectedItem == "Feet")
            {
                control.FourthOptionTextBox.Visibility = Visibility.Visible;
                control.SecondOptionTextBox.Visibility = Visibility.Collapsed;
                control.ThirdOptionTextBox.Visibility = Visibility.Collapsed;
                control.FirstOptionTextBox.Visibility = Visibility.Collapsed;
            }
        }
        public string SelectedItem
        {
            get { return (string) GetValue(SelectedItemProperty); }
            set { SetValue(SelectedItemProperty, value); }
        }

        public double mmHg
        {
            get { return (double)GetValue(mmHgProperty); }
            set { SetValue(mmHgProperty, value); }
        }

        public double hPa
        {
            get { return (double)GetValue(hPaProperty); }
            set { SetValue(hPaProperty, value); }
        }

        public double Feet
        {
            get { return (double)GetValue(FeetProperty); }
            set { SetValue(FeetProperty, value); }
        }

        public double PBar
        {
            get { return (double)GetValue(PBarProperty); }
            set { SetValue(PBarProperty, value); }
        }

        public bool IsReadOnly
        {
            get { return (bool) GetValue(IsReadOnlyProperty); }
            set { SetValue(IsReadOnlyProperty, value); }
        }

        /// <summary>
        /// Builds a new four-item list on every read, in the order Bar, mmHg, hPa, Feet. Each entry
        /// must stay spelled exactly as the strings tested in OnSelectedItemChanged, or selecting
        /// it would change nothing.
        /// </summary>
        public List<string> Options
        {
            get
            {
                List<string> options = new List<string>();
                options.Add("Bar");
                options.Add("mmHg");
                options.Add("hPa");
                options.Add("Feet");

                return options;
            }
        }

        public PressureToggleTextComboControl()
		{
			InitializeComponent();

			// The DataContext is set on the content rather than on the control itself. The
			// control's own DataContext therefore still inherits from its parent, and bindings a
			// consumer places on this control's properties resolve against the outer context. If
			// Content is not a FrameworkElement, no DataContext is set.
			FrameworkElement fx = Content as FrameworkElement;
			if (fx != null)
				fx.DataContext = this;
		}
	}
}
