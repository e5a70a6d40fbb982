namespace JalvoTo.Models
{
    /// <summary>
    /// Bounds for IsInRangeExclusive; settable so XAML can build it inline.
    /// </summary>
    public class Range
    {
        public double Minimum { get; set; }

        public double Maximum { get; set; }

        /// <summary>
        /// True strictly between Minimum and Maximum; the bounds themselves are outside.
        /// </summary>
        public bool IsInExclusive(double value)
        {
            return value > Minimum && value < Maximum;
        }
    }
}
