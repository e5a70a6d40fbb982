/*
 * Accepts only strings that parse as a double and for which the configured Range's IsInExclusive
 * check returns true.
 */
using System;
using System.Globalization;
using System.Windows.Controls;
using JalvoTo.Models;

namespace JalvoTo.Converters.Validation_Rules
{
    public class IsInRangeExclusive : ValidationRule
    {
        public IsInRangeExclusive()
        {
        }

        /// <summary>
        /// Must be set before Validate runs, because Validate calls Range.IsInExclusive and reads
        /// Range.Minimum and Range.Maximum for the error message.
        /// </summary>
        public Range Range { get; set; }

        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            double d = 0;
            if(double.TryParse(value as string, out d))
            {
                if (!Range.IsInExclusive(d)) return new ValidationResult(false, string.Format("Value has to be between or equal to {0} and {1}", Range.Minimum, Range.Maximum));
                return new ValidationResult(true, null);
            }

            return new ValidationResult(false, "Value is not a number");
        }
    }
}
