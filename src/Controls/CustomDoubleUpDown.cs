/*
 * Provides a double spinner built on the toolkit's CommonNumericUpDown. By default the step is 1
 * and the range is unbounded, from negative to positive infinity. Increment, Minimum or Maximum
 * set to NaN are coerced to usable finite values. An infinite Value turns the spin buttons off.
 * Text that parses to NaN or an infinity is checked against the AllowInputSpecialValues flags.
 */
using System.Windows;
using System.Windows.Media;
using JalvoTo.Views;
using Xceed.Wpf.Toolkit;

namespace JalvoTo.Controls
{
    public class CustomDoubleUpDown : CommonNumericUpDown<double>
    {
        /// <summary>
        /// Defaults to AllowedSpecialValues.None; ConvertTextToValue reads it whenever text is
        /// parsed.
        /// </summary>
        public static readonly DependencyProperty AllowInputSpecialValuesProperty;
        static CustomDoubleUpDown()
        {
            AllowInputSpecialValuesProperty = DependencyProperty.Register("AllowInputSpecialValues",
                                              typeof(AllowedSpecialValues),
                                              typeof(CustomDoubleUpDown), new UIPropertyMetadata(AllowedSpecialValues.None));
            UpdateMetadata(typeof(CustomDoubleUpDown), 1d, double.NegativeInfinity, double.PositiveInfinity);
        }

        public AllowedSpecialValues AllowInputSpecialValues
        {
            get { return (AllowedSpecialValues)GetValue(AllowInputSpecialValuesProperty); }
            set { SetValue(AllowInputSpecialValuesProperty, value); }
        }

        /// <summary>
        /// A NaN step could never move the value, so it becomes 0.5; any other value, including
        /// null, goes to the base coercion.
        /// </summary>
        protected override double? OnCoerceIncrement(double? baseValue)
        {
            if (baseValue != null)
            {
                if (double.IsNaN(baseValue.Value))
                    return .50;
            }
            return base.OnCoerceIncrement(baseValue);
        }

        /// <summary>
        /// A NaN Maximum becomes double.MaxValue, and a NaN Minimum likewise becomes
        /// double.MinValue below.
        /// </summary>
        protected override double? OnCoerceMaximum(double? baseValue)
        {
            if (baseValue != null)
            {
                if (double.IsNaN(baseValue.Value))
                    return double.MaxValue;
            }
            return base.OnCoerceMaximum(baseValue);
        }

        protected override double? OnCoerceMinimum(double? baseValue)
        {
            if (baseValue != null)
            {
                if (double.IsNaN(baseValue.Value))
                    return double.MinValue;
            }
            return base.OnCoerceMinimum(baseValue);
        }
        protected override void OnDecrement()
        {
            // Runs the base step first, then looks up the nearest JalvoToView ancestor.
            // OnIncrement does the same.
            base.OnDecrement();
            if (this.Parent != null)
            {
                JalvoToView mainView = FindParent<JalvoToView>(Parent);
            }
        }

        protected override void OnIncrement()
        {
            base.OnIncrement();
            if (this.Parent != null)
            {
                JalvoToView mainView = FindParent<JalvoToView>(Parent);
            }
        }

        /// <summary>
        /// Walks up the visual tree one parent at a time and returns the nearest ancestor of type
        /// T. The child itself is never tested, and the result is null when the root is reached
        /// without a match.
        /// </summary>
        public static T FindParent<T>(DependencyObject child) where T : DependencyObject
        {
            // get parent item
            DependencyObject parentObject = VisualTreeHelper.GetParent(child);

            // we've reached the end of the tree
            if (parentObject == null) return null;

            // check if the parent matches the type we're looking for
            T parent = parentObject as T;
            if (parent != null)
                return parent;
            else
                return FindParent<T>(parentObject);
        }

        protected override double IncrementValue(double value, double increment)
        {
            // Uses plain IEEE addition, so stepping past the range gives infinity, not an error.
            // Example: double.MaxValue + double.MaxValue is positive infinity, and
            // SetValidSpinDirection then disables both spin directions.
            return value + increment;
        }

        protected override double DecrementValue(double value, double increment)
        {
            return value - increment;
        }

        protected override void SetValidSpinDirection()
        {
            if (Value != null)
            {
                // An infinite value cannot be stepped to a finite one, so spinning is disabled. If
                // Spinner is still null, the base logic runs instead.
                if (double.IsInfinity(Value.Value))
                {
                    if (Spinner != null)
                    {
                        Spinner.ValidSpinDirection = ValidSpinDirections.None;
                        return;
                    }
                }
            }
            base.SetValidSpinDirection();
        }
        protected override double? ConvertTextToValue(string text)
        {
            double? result = base.ConvertTextToValue(text);
            if (result != null)
            {
                // Only NaN and the two infinities are tested against the allowed flags; null and
                // finite results are returned unchanged.
                if (double.IsNaN(result.Value))
                    base.TestInputSpecialValue(AllowInputSpecialValues, AllowedSpecialValues.NaN);
                else if (double.IsPositiveInfinity(result.Value))
                    base.TestInputSpecialValue(AllowInputSpecialValues, AllowedSpecialValues.PositiveInfinity);
                else if (double.IsNegativeInfinity(result.Value))
                    base.TestInputSpecialValue(AllowInputSpecialValues, AllowedSpecialValues.NegativeInfinity);
            }
            return result;
        }
    }
}
