// Stand-in for Xceed.Wpf.Toolkit's CommonNumericUpDown<T>, Spinner, AllowedSpecialValues and
// ValidSpinDirections (Extended WPF Toolkit).
using System;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;

[assembly: ThemeInfo(ResourceDictionaryLocation.None, ResourceDictionaryLocation.SourceAssembly)]

namespace Xceed.Wpf.Toolkit
{
    [Flags]
    public enum AllowedSpecialValues
    {
        None = 0,
        NaN = 1,
        PositiveInfinity = 2,
        NegativeInfinity = 4
    }

    [Flags]
    public enum ValidSpinDirections
    {
        None = 0,
        Increase = 1,
        Decrease = 2
    }

    /// <summary>
    /// The increase and decrease buttons of an up-down; ValidSpinDirection enables them.
    /// </summary>
    public class Spinner
    {
        private readonly UIElement _increaseButton;
        private readonly UIElement _decreaseButton;
        private ValidSpinDirections _validSpinDirection;

        internal Spinner(UIElement increaseButton, UIElement decreaseButton)
        {
            _increaseButton = increaseButton;
            _decreaseButton = decreaseButton;
        }

        public ValidSpinDirections ValidSpinDirection
        {
            get { return _validSpinDirection; }
            set
            {
                _validSpinDirection = value;
                _increaseButton.IsEnabled = (value & ValidSpinDirections.Increase) != 0;
                _decreaseButton.IsEnabled = (value & ValidSpinDirections.Decrease) != 0;
            }
        }
    }

    /// <summary>
    /// A text box with increase and decrease buttons for a nullable number. Value is kept within
    /// Minimum and Maximum; Text shows Value and, once committed, is parsed back into it. The
    /// template (Themes/Generic.xaml) must name the parts PART_TextBox, PART_IncreaseButton and
    /// PART_DecreaseButton.
    /// </summary>
    public abstract class CommonNumericUpDown<T> : Control where T : struct, IFormattable, IComparable<T>
    {
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value", typeof(T?), typeof(CommonNumericUpDown<T>),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (d, e) => ((CommonNumericUpDown<T>)d).OnValueChanged(), CoerceValue));

        public static readonly DependencyProperty MinimumProperty = DependencyProperty.Register("Minimum", typeof(T?), typeof(CommonNumericUpDown<T>),
            new FrameworkPropertyMetadata(null, OnLimitChanged, (d, v) => ((CommonNumericUpDown<T>)d).OnCoerceMinimum((T?)v)));

        public static readonly DependencyProperty MaximumProperty = DependencyProperty.Register("Maximum", typeof(T?), typeof(CommonNumericUpDown<T>),
            new FrameworkPropertyMetadata(null, OnLimitChanged, (d, v) => ((CommonNumericUpDown<T>)d).OnCoerceMaximum((T?)v)));

        public static readonly DependencyProperty IncrementProperty = DependencyProperty.Register("Increment", typeof(T?), typeof(CommonNumericUpDown<T>),
            new FrameworkPropertyMetadata(null, (d, e) => ((CommonNumericUpDown<T>)d).SetValidSpinDirection(), (d, v) => ((CommonNumericUpDown<T>)d).OnCoerceIncrement((T?)v)));

        public static readonly DependencyProperty TextProperty = DependencyProperty.Register("Text", typeof(string), typeof(CommonNumericUpDown<T>),
            new FrameworkPropertyMetadata(string.Empty, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (d, e) => ((CommonNumericUpDown<T>)d).OnTextChanged()));

        private bool _syncing;

        static CommonNumericUpDown()
        {
            // One style in this assembly's theme serves every T.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(CommonNumericUpDown<T>),
                new FrameworkPropertyMetadata(new ComponentResourceKey(typeof(Spinner), "CommonNumericUpDownStyle")));
        }

        protected CommonNumericUpDown()
        {
        }

        public T? Value
        {
            get { return (T?)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        public T? Minimum
        {
            get { return (T?)GetValue(MinimumProperty); }
            set { SetValue(MinimumProperty, value); }
        }

        public T? Maximum
        {
            get { return (T?)GetValue(MaximumProperty); }
            set { SetValue(MaximumProperty, value); }
        }

        public T? Increment
        {
            get { return (T?)GetValue(IncrementProperty); }
            set { SetValue(IncrementProperty, value); }
        }

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        /// <summary>
        /// The template's buttons, or null before a template with both buttons is applied.
        /// </summary>
        protected Spinner Spinner { get; private set; }

        /// <summary>
        /// Gives type its own default increment, minimum and maximum.
        /// </summary>
        protected static void UpdateMetadata(Type type, T? increment, T? minValue, T? maxValue)
        {
            IncrementProperty.OverrideMetadata(type, new FrameworkPropertyMetadata(increment));
            MinimumProperty.OverrideMetadata(type, new FrameworkPropertyMetadata(minValue));
            MaximumProperty.OverrideMetadata(type, new FrameworkPropertyMetadata(maxValue));
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            if (GetTemplateChild("PART_TextBox") is TextBox textBox)
                textBox.SetBinding(TextBox.TextProperty, new Binding(nameof(Text)) { Source = this, Mode = BindingMode.TwoWay });
            var increaseButton = GetTemplateChild("PART_IncreaseButton") as ButtonBase;
            var decreaseButton = GetTemplateChild("PART_DecreaseButton") as ButtonBase;
            Spinner = null;
            if (increaseButton != null && decreaseButton != null)
            {
                increaseButton.Click += (s, e) => OnIncrement();
                decreaseButton.Click += (s, e) => OnDecrement();
                Spinner = new Spinner(increaseButton, decreaseButton);
            }
            SetValidSpinDirection();
        }

        protected virtual T? OnCoerceIncrement(T? baseValue)
        {
            return baseValue;
        }

        protected virtual T? OnCoerceMaximum(T? baseValue)
        {
            return baseValue;
        }

        protected virtual T? OnCoerceMinimum(T? baseValue)
        {
            return baseValue;
        }

        /// <summary>
        /// Adds Increment to Value; an empty Value starts from the default of T (zero).
        /// </summary>
        protected virtual void OnIncrement()
        {
            if (Increment != null)
                Value = Value == null ? default(T) : IncrementValue(Value.Value, Increment.Value);
        }

        protected virtual void OnDecrement()
        {
            if (Increment != null)
                Value = Value == null ? default(T) : DecrementValue(Value.Value, Increment.Value);
        }

        protected abstract T IncrementValue(T value, T increment);

        protected abstract T DecrementValue(T value, T increment);

        /// <summary>
        /// Each direction is enabled while an increment is set and Value has not reached that
        /// direction's limit.
        /// </summary>
        protected virtual void SetValidSpinDirection()
        {
            if (Spinner == null)
                return;
            var directions = ValidSpinDirections.None;
            if (Increment != null && (Value == null || Maximum == null || Value.Value.CompareTo(Maximum.Value) < 0))
                directions |= ValidSpinDirections.Increase;
            if (Increment != null && (Value == null || Minimum == null || Value.Value.CompareTo(Minimum.Value) > 0))
                directions |= ValidSpinDirections.Decrease;
            Spinner.ValidSpinDirection = directions;
        }

        /// <summary>
        /// Parses text in the current culture; empty or blank text gives null. Throws on text that
        /// is not a T.
        /// </summary>
        protected virtual T? ConvertTextToValue(string text)
        {
            if (string.IsNullOrWhiteSpace(text))
                return null;
            return (T)TypeDescriptor.GetConverter(typeof(T)).ConvertFromString(null, CultureInfo.CurrentCulture, text);
        }

        /// <summary>
        /// Throws when valueToCompare is not among the allowed special values.
        /// </summary>
        protected void TestInputSpecialValue(AllowedSpecialValues allowed, AllowedSpecialValues valueToCompare)
        {
            if ((allowed & valueToCompare) != valueToCompare)
                throw new InvalidDataException(string.Format("'{0}' is not allowed here.", valueToCompare));
        }

        /// <summary>
        /// Clamps a value to Minimum and Maximum. A double NaN is left as it is, because it sorts
        /// below every number and would otherwise become Minimum.
        /// </summary>
        private static object CoerceValue(DependencyObject d, object baseValue)
        {
            var upDown = (CommonNumericUpDown<T>)d;
            var value = (T?)baseValue;
            if (value == null || (value.Value is double number && double.IsNaN(number)))
                return value;
            if (upDown.Minimum != null && value.Value.CompareTo(upDown.Minimum.Value) < 0)
                return upDown.Minimum;
            if (upDown.Maximum != null && value.Value.CompareTo(upDown.Maximum.Value) > 0)
                return upDown.Maximum;
            return value;
        }

        private static void OnLimitChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var upDown = (CommonNumericUpDown<T>)d;
            upDown.CoerceValue(ValueProperty);
            upDown.SetValidSpinDirection();
        }

        private void OnValueChanged()
        {
            SyncText();
            SetValidSpinDirection();
        }

        /// <summary>
        /// Committed text becomes Value. Text that does not parse, or a special value that is not
        /// allowed, is replaced by the current Value, as is text that Value's limits changed.
        /// </summary>
        private void OnTextChanged()
        {
            if (_syncing)
                return;
            try
            {
                Value = ConvertTextToValue(Text);
            }
            catch (Exception)
            {
                // Rejected text: SyncText below shows the current Value again.
            }
            SyncText();
        }

        private void SyncText()
        {
            _syncing = true;
            Text = Value == null ? string.Empty : Value.Value.ToString(null, CultureInfo.CurrentCulture);
            _syncing = false;
        }
    }
}
