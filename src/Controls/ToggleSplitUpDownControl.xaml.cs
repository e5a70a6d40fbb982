/*
 * Code-behind that points the XAML content's bindings at the control and exposes two sets of
 * numeric settings, one for a first value and one for a second. Each set has an increment that
 * defaults to 1.0 and optional minimum and maximum bounds that start as null.
 */
using System.Windows;

namespace JalvoTo.Controls
{
    /// <summary>
    /// Interaction logic for ToggleSplitUpDownControl.xaml
    /// </summary>
    public partial class ToggleSplitUpDownControl
    {
        public ToggleSplitUpDownControl()
        {
            InitializeComponent();

            // Content exists only after InitializeComponent, so this must follow it; the root's
            // bindings then resolve against the properties below.
            if (Content is FrameworkElement content)
                content.DataContext = this;
        }

        /// <summary>
        /// Both increments default to 1.0 through their metadata, so a step is defined even when
        /// nothing sets them.
        /// </summary>
        public static readonly DependencyProperty FirstIncrementProperty = DependencyProperty.Register("FirstIncrement", typeof(double), typeof(ToggleSplitUpDownControl), new PropertyMetadata(1.0));
        public static readonly DependencyProperty SecondIncrementProperty = DependencyProperty.Register("SecondIncrement", typeof(double), typeof(ToggleSplitUpDownControl), new PropertyMetadata(1.0));
        /// <summary>
        /// Bounds are nullable doubles registered with a null default, and a caller removes a bound
        /// by setting it back to null.
        /// </summary>
        public static readonly DependencyProperty MinimumValueFirstProperty = DependencyProperty.Register("MinimumValueFirst", typeof(double?), typeof(ToggleSplitUpDownControl), new PropertyMetadata(null));
        public static readonly DependencyProperty MaximumValueFirstProperty = DependencyProperty.Register("MaximumValueFirst", typeof(double?), typeof(ToggleSplitUpDownControl), new PropertyMetadata(null));
        public static readonly DependencyProperty MinimumValueSecondProperty = DependencyProperty.Register("MinimumValueSecond", typeof(double?), typeof(ToggleSplitUpDownControl), new PropertyMetadata(null));
        public static readonly DependencyProperty MaximumValueSecondProperty = DependencyProperty.Register("MaximumValueSecond", typeof(double?), typeof(ToggleSplitUpDownControl), new PropertyMetadata(null));

        public double FirstIncrement
        {
            get { return (double)GetValue(FirstIncrementProperty); }
            // NaN is dropped and the old increment is kept; XAML bindings and styles call SetValue
            // directly, so they skip this check.
            set { if (double.IsNaN(value)) return; SetValue(FirstIncrementProperty, value); }
        }

        public double SecondIncrement
        {
            get { return (double)GetValue(SecondIncrementProperty); }
            // Same NaN guard as FirstIncrement, with the same limit for values set through
            // bindings.
            set { if (double.IsNaN(value)) return; SetValue(SecondIncrementProperty, value); }
        }

        public double? MinimumValueFirst
        {
            get { return (double?)GetValue(MinimumValueFirstProperty); }
            set { SetValue(MinimumValueFirstProperty, value); }
        }

        public double? MaximumValueFirst
        {
            get { return (double?)GetValue(MaximumValueFirstProperty); }
            set { SetValue(MaximumValueFirstProperty, value); }
        }

        public double? MinimumValueSecond
        {
            get { return (double?)GetValue(MinimumValueSecondProperty); }
            set { SetValue(MinimumValueSecondProperty, value); }
        }

        public double? MaximumValueSecond
        {
            get { return (double?)GetValue(MaximumValueSecondProperty); }
            set { SetValue(MaximumValueSecondProperty, value); }
        }
    }
}
