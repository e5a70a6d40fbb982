using System;
using System.Threading.Tasks;
using System.Xml.Serialization;

namespace JalvoTo.Calculator.Model
{
    // Units: Bore, Stroke, RodLength and HeadGasketChange (gasket thickness change) in inches;
    // PourCC (measured chamber volume) in cc; IntakeValveClosing in degrees after bottom dead
    // centre; V8Displacement is the swept volume of one cylinder in cubic inches.
    /// <summary>
    /// Static and dynamic compression ratio of one cylinder.
    /// </summary>
    public class CompressionRatioModel
    {
        private const double CcPerCubicInch = 16.387;
        private readonly object _lock = new object();

        public event EventHandler<CalculationUpdatedEventArgs> CalculationUpdated;

        public CompressionRatioType SelectedCompressionRatioType { get; set; }

        public double Bore { get; set; }

        public double Stroke { get; set; }

        public double PourCC { get; set; }

        public double IntakeValveClosing { get; set; }

        public double RodLength { get; set; }

        public double HeadGasketChange { get; set; }

        [XmlIgnore]
        public double StaticCompressionRatio { get; private set; }

        [XmlIgnore]
        public double DynamicCompressionRatio { get; private set; }

        [XmlIgnore]
        public double V8Displacement { get; private set; }

        public Task CalculateAsync() => Task.Run(() =>
        {
            lock (_lock)
            {
                var pistonArea = Math.PI / 4 * Bore * Bore;
                var clearance = PourCC + pistonArea * HeadGasketChange * CcPerCubicInch;
                // Piston distance from top dead centre when the intake valve closes.
                var crank = Stroke / 2;
                var angle = (180 + IntakeValveClosing) * Math.PI / 180;
                var distance = crank * (1 - Math.Cos(angle)) + RodLength
                               - Math.Sqrt(RodLength * RodLength - Math.Pow(crank * Math.Sin(angle), 2));
                V8Displacement = pistonArea * Stroke;
                StaticCompressionRatio = Ratio(V8Displacement * CcPerCubicInch, clearance);
                DynamicCompressionRatio = Ratio(pistonArea * distance * CcPerCubicInch, clearance);
            }
            CalculationUpdated?.Invoke(this, new CalculationUpdatedEventArgs(CalculationProviderType.CompressionRatio));
        });

        /// <summary>
        /// Zero when either volume is missing, zero or not a number.
        /// </summary>
        private static double Ratio(double swept, double clearance)
        {
            return swept > 0 && clearance > 0 ? (swept + clearance) / clearance : 0;
        }
    }
}
