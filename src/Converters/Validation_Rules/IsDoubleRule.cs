/*
 * Accepts a value only if it is a string that double.TryParse can read.
 */
using System.Globalization;
using System.Windows.Controls;

namespace JalvoTo.Converters.Validation_Rules
{
    public class IsDoubleRule : ValidationRule
    {
        public IsDoubleRule()
        {
        }

        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            double d = 0;

            // The as-cast turns any value that is not a string into null, which TryParse rejects,
            // so the rule reports it as not a number.
            if (double.TryParse(value as string, out d))
            {
                return new ValidationResult(true, null);
            }
            return new ValidationResult(false, "Value is not a number");
        }
    }
}
