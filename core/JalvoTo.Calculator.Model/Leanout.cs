namespace JalvoTo.Calculator.Model
{
    // Units: Jet is a diameter in thousandths of an inch; Check is the opening pressure in PSI.
    /// <summary>
    /// One lean-out stage: a bypass jet that opens past its check. At 8000 RPM it counts only when
    /// Check8000 is set.
    /// </summary>
    public class Leanout
    {
        public double Jet { get; set; }

        public double Check { get; set; }

        public bool Check8000 { get; set; }

        public string Description { get; set; }
    }
}
