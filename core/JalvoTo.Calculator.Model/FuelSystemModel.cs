using System;
using System.Collections;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Serialization;
using JalvoTo.Calculator.Data;

namespace JalvoTo.Calculator.Model
{
    // Units: pressures, checks and Boost in PSI; pump flow in GPM (US gallons per minute); fuel
    // flows and required fuel in PPH, or CC/Turn (cc per engine revolution); nozzle, jet and loop
    // sizes are diameters in thousandths of an inch; areas in square inches; CustomRpm in RPM.
    // The "9000" members are at CustomRpm, and their results are 0 while Use9000RPM is off
    // (except the Minimum/Maximum limits, which the validation always reads).
    /// <summary>
    /// The mechanical injection: nozzle groups and bypasses fed by one pump, solved for the system
    /// pressure at 8000 RPM and at CustomRpm, with the main jet sized for the required fuel.
    /// </summary>
    public class FuelSystemModel
    {
        /// <summary>
        /// The largest main jet the model allows, in thousandths of an inch.
        /// </summary>
        private const double MaxMainJet = 250;
        private const double DefaultNozzleSize = 26;
        // Orifice flow in GPM per square inch at 1 PSI and SG 1 (29.84 × 4/π × 0.61).
        private const double K = 23.2;
        // PPH per GPM of a fuel of SG 1.
        private const double PphPerGpm = 3.78541 * 2.20462 * 60;
        private readonly object _lock = new object();
        private double _sg = 0.7915;
        private Point _at8000 = new Point();
        private Point _atCustom = new Point();

        public event EventHandler<CalculationUpdatedEventArgs> CalculationUpdated;

        /// <summary>
        /// The parent model, whose weather the calculation reads.
        /// </summary>
        internal EvterexRacerModel Root { get; set; }

        public double Boost { get; set; }

        public double Boost9000 { get; set; }

        public double RequiredFuel { get; set; } = 600;

        public double RequiredFuel9000 { get; set; } = 675;

        [XmlIgnore]
        public double RequiredFuelCCTurn { get => CCTurn(RequiredFuel, 8000); set => RequiredFuel = Pph(value, 8000); }

        [XmlIgnore]
        public double RequiredFuelCCTurn9000 { get => CCTurn(RequiredFuel9000, CustomRpm); set => RequiredFuel9000 = Pph(value, CustomRpm); }

        public bool Use9000RPM { get; set; }

        /// <summary>
        /// Comes from the application settings, so files neither save nor load it.
        /// </summary>
        [XmlIgnore]
        public double CustomRpm { get; set; } = 9000;

        public string SelectedManifolds { get; set; } = "Single";

        public bool IsDualSelected => SelectedManifolds == "Dual";

        public double HatCheck { get; set; } = 10;

        public double IdleCheck { get; set; } = 20;

        public double PrimaryCheck { get; set; } = 15;

        public double SecondaryCheck { get; set; } = 30;

        public double FuelSystemPressureOffset { get; set; }

        public string CurrentFuelType { get; set; } = "Calculated Flow";

        public double PumpLoopDiameter { get; set; }

        public double LoopCheck { get; set; }

        public double N2PumpLoopDiameter { get; set; }

        public double N2LoopCheck { get; set; }

        public double PumpFlow { get; set; } = 6;

        public double PumpFlow9000 { get; set; } = 6.75;

        public bool UseSGCorrection { get; set; }

        public bool UseMSatADI { get; set; }

        /// <summary>
        /// Measured flow ÷ calculated flow; scales the ...WithOffset results while UseFlowOffset is on.
        /// </summary>
        public double? FlowOffset { get; set; }

        public bool UseFlowOffset { get; set; }

        public int AdjustAllNozzlesOffset { get; set; }

        public bool UseAdjustAllNozzles { get; set; }

        [XmlIgnore]
        public SmartObservableCollection<Nozzle> Injector { get; } = NewNozzles(8);

        [XmlIgnore]
        public SmartObservableCollection<Nozzle> PrimaryManifold { get; } = NewNozzles(8);

        [XmlIgnore]
        public SmartObservableCollection<Nozzle> SecondaryManifold { get; } = NewNozzles(0);

        /// <summary>
        /// The four lean-out stages, each a <see cref="Leanout"/>.
        /// </summary>
        [XmlIgnore]
        public ArrayList Leanouts { get; } = new ArrayList(NewLeanouts());

        // The collections are saved through arrays: XmlSerializer would append to the filled ones.
        [XmlArray("Injector")]
        public Nozzle[] InjectorNozzles { get => Injector.ToArray(); set => Injector.ReplaceRange(value); }

        [XmlArray("PrimaryManifold")]
        public Nozzle[] PrimaryManifoldNozzles { get => PrimaryManifold.ToArray(); set => PrimaryManifold.ReplaceRange(value); }

        [XmlArray("SecondaryManifold")]
        public Nozzle[] SecondaryManifoldNozzles { get => SecondaryManifold.ToArray(); set => SecondaryManifold.ReplaceRange(value); }

        [XmlArray("Leanouts")]
        public Leanout[] LeanoutStages
        {
            get => Leanouts.Cast<Leanout>().ToArray();
            set
            {
                // Under the calculation's lock, so a running calculation never sees the list half filled.
                lock (_lock)
                {
                    Leanouts.Clear();
                    Leanouts.AddRange(value);
                }
            }
        }

        [XmlIgnore] public double L1Jet { get => Stage(0).Jet; set => Stage(0).Jet = value; }
        [XmlIgnore] public double L1Check { get => Stage(0).Check; set => Stage(0).Check = value; }
        [XmlIgnore] public bool L1Check8000 { get => Stage(0).Check8000; set => Stage(0).Check8000 = value; }
        [XmlIgnore] public string L1Description { get => Stage(0).Description; set => Stage(0).Description = value; }
        [XmlIgnore] public double L2Jet { get => Stage(1).Jet; set => Stage(1).Jet = value; }
        [XmlIgnore] public double L2Check { get => Stage(1).Check; set => Stage(1).Check = value; }
        [XmlIgnore] public bool L2Check8000 { get => Stage(1).Check8000; set => Stage(1).Check8000 = value; }
        [XmlIgnore] public string L2Description { get => Stage(1).Description; set => Stage(1).Description = value; }
        [XmlIgnore] public double L3Jet { get => Stage(2).Jet; set => Stage(2).Jet = value; }
        [XmlIgnore] public double L3Check { get => Stage(2).Check; set => Stage(2).Check = value; }
        [XmlIgnore] public bool L3Check8000 { get => Stage(2).Check8000; set => Stage(2).Check8000 = value; }
        [XmlIgnore] public string L3Description { get => Stage(2).Description; set => Stage(2).Description = value; }
        [XmlIgnore] public double L4Jet { get => Stage(3).Jet; set => Stage(3).Jet = value; }
        [XmlIgnore] public double L4Check { get => Stage(3).Check; set => Stage(3).Check = value; }
        [XmlIgnore] public bool L4Check8000 { get => Stage(3).Check8000; set => Stage(3).Check8000 = value; }
        [XmlIgnore] public string L4Description { get => Stage(3).Description; set => Stage(3).Description = value; }

        /// <summary>
        /// The main jet that makes CurrentFuel meet the weather-corrected RequiredFuel, within 0 and
        /// the largest jet allowed.
        /// </summary>
        [XmlIgnore]
        public double MainJet { get; private set; }

        public double CurrentFuel => _at8000.Fuel;
        public double CurrentFuel9000 => _atCustom.Fuel;
        public double CurrentFuelCCTurn => CCTurn(CurrentFuel, 8000);
        public double CurrentFuelCCTurn9000 => CCTurn(CurrentFuel9000, CustomRpm);
        public double CurrentFuelWithOffset => CurrentFuel * Offset;
        public double CurrentFuel9000WithOffset => CurrentFuel9000 * Offset;
        public double CurrentFuelCCTurnWithOffset => CurrentFuelCCTurn * Offset;
        public double CurrentFuelCCTurn9000WithOffset => CurrentFuelCCTurn9000 * Offset;
        public double FuelSystemPreasurePlusOffset => _at8000.Pressure;
        public double FuelSystemPreasurePlusOffset9000 => _atCustom.Pressure;
        public double PumpFlow9000Increment => Use9000RPM ? PumpFlow9000 - PumpFlow : 0;

        /// <summary>
        /// Nozzle flow with the largest main jet and every loop and lean-out open.
        /// </summary>
        public double MinimumRequiredFuel => _at8000.Minimum;

        /// <summary>
        /// The pump's whole flow, with no bypass.
        /// </summary>
        public double MaximumRequiredFuel => _at8000.Maximum;
        public double MinimumRequiredFuel9000 => _atCustom.Minimum;
        public double MaximumRequiredFuel9000 => _atCustom.Maximum;
        public double MinimumRequiredFuelCCTurn => CCTurn(MinimumRequiredFuel, 8000);
        public double MaximumRequiredFuelCCTurn => CCTurn(MaximumRequiredFuel, 8000);
        public double MinimumRequiredFuelCCTurn9000 => CCTurn(MinimumRequiredFuel9000, CustomRpm);
        public double MaximumRequiredFuelCCTurn9000 => CCTurn(MaximumRequiredFuel9000, CustomRpm);

        public double PumpLoopFlow => _at8000.Bypass[1];
        public double PumpLoopFlow9000 => _atCustom.Bypass[1];
        public double N2PumpLoopFlow => _at8000.Bypass[2];
        public double N2PumpLoopFlow9000 => _atCustom.Bypass[2];
        public double L1Flow => _at8000.Bypass[3];
        public double L1Flow9000 => _atCustom.Bypass[3];
        public double L2Flow => _at8000.Bypass[4];
        public double L2Flow9000 => _atCustom.Bypass[4];
        public double L3Flow => _at8000.Bypass[5];
        public double L3Flow9000 => _atCustom.Bypass[5];
        public double L4Flow => _at8000.Bypass[6];
        public double L4Flow9000 => _atCustom.Bypass[6];

        [XmlIgnore]
        public double InjectorArea { get; private set; }
        [XmlIgnore]
        public double PrimaryManifoldArea { get; private set; }
        [XmlIgnore]
        public double SecondaryManifoldArea { get; private set; }
        public double TotalNozzleArea => InjectorArea + PrimaryManifoldArea + SecondaryManifoldArea;

        /// <summary>
        /// The bypass orifices that flow at 8000 RPM.
        /// </summary>
        public double TotalBypassArea => _at8000.BypassArea;
        public double TotalOrificeArea => TotalNozzleArea + TotalBypassArea;
        public double InjectorAreaPercent => Percent(InjectorArea);
        public double PrimaryManifoldAreaPercent => Percent(PrimaryManifoldArea);
        public double SecondaryManifoldAreaPercent => Percent(SecondaryManifoldArea);
        public double TotalNozzleAreaPercent => Percent(TotalNozzleArea);
        public double TotalBypassAreaPercent => Percent(TotalBypassArea);
        public double TotalOrificeAreaPercent => Percent(TotalOrificeArea);

        private double Offset => UseFlowOffset ? FlowOffset ?? 1 : 1;

        private Nozzle[] AllNozzles => Injector.Concat(PrimaryManifold).Concat(SecondaryManifold).ToArray();

        /// <summary>
        /// Injector keeps 2 to 15 nozzles; new ones copy the last size.
        /// </summary>
        public void SetInjectorCount(int count) => SetCount(Injector, Math.Max(2, Math.Min(15, count)));

        /// <summary>
        /// The primary manifold always has 8 nozzles.
        /// </summary>
        public void SetPrimaryManifoldCount(int count) => SetCount(PrimaryManifold, 8);

        /// <summary>
        /// The secondary manifold has 0 or 8 nozzles.
        /// </summary>
        public void SetSecondaryManifoldCount(int count) => SetCount(SecondaryManifold, count > 0 ? 8 : 0);

        /// <summary>
        /// Adds AdjustAllNozzlesOffset to every nozzle's offset, so the negated value backs it out.
        /// </summary>
        public void UpdateNozzleOffsets()
        {
            foreach (var nozzle in AllNozzles)
            {
                nozzle.Offset += AdjustAllNozzlesOffset;
            }
            CalculateAsync();
        }

        public void ClearNozzleOffsets()
        {
            foreach (var nozzle in AllNozzles)
            {
                nozzle.Offset = 0;
            }
            CalculateAsync();
        }

        /// <summary>
        /// Folds the offsets into the sizes; the sizes in use stay the same.
        /// </summary>
        public void ApplyNozzleOffsetsPermanently()
        {
            foreach (var nozzle in AllNozzles)
            {
                nozzle.Size += nozzle.Offset;
                nozzle.Offset = 0;
            }
        }

        /// <summary>
        /// Runs on the thread pool; overlapping calls run one after another.
        /// </summary>
        public Task CalculateAsync() => Task.Run(() =>
        {
            lock (_lock)
            {
                Calculate();
            }
            // Calculate recalculated the weather too, so its subscribers refresh as well.
            Root?.Weather?.OnCalculationUpdated();
            CalculationUpdated?.Invoke(this, new CalculationUpdatedEventArgs(CalculationProviderType.FuelSystem));
        });

        internal static Leanout[] NewLeanouts() => Enumerable.Range(0, 4).Select(i => new Leanout()).ToArray();

        private void Calculate()
        {
            var weather = Root?.Weather;
            weather?.Update();
            var fuelCelsius = weather == null ? 20 : weather.FuelChiller ? weather.FuelTempCelsius : weather.Celsius;
            var sg = UseSGCorrection ? 0.7915 - 0.00094 * (fuelCelsius - 20) : 0.7915;
            var densityRatio = ((UseMSatADI ? weather?.AirDensity : weather?.DryAirDensity) ?? 1.225) / 1.225;
            double injector = AreaOf(Injector), primary = AreaOf(PrimaryManifold);
            var secondary = IsDualSelected ? AreaOf(SecondaryManifold) : 0;
            var stages = Leanouts.Cast<Leanout>().ToArray();

            double Flow(double area, double pressure, double opening) => K * area * Math.Sqrt(Math.Max(0, pressure - opening) / sg);
            double Nozzles(double pressure, double boost) =>
                Flow(injector, pressure, HatCheck) + Flow(primary, pressure, PrimaryCheck + boost) + Flow(secondary, pressure, SecondaryCheck + boost);
            // Main jet, pump loop 1, pump loop 2, then the lean-out stages (at 8000 only those with Check8000).
            (double Area, double Opening)[] Bypass(double jet, bool allStages) =>
                new[] { (AreaOf(jet), IdleCheck), (AreaOf(PumpLoopDiameter), LoopCheck), (AreaOf(N2PumpLoopDiameter), N2LoopCheck) }
                    .Concat(stages.Select(s => (allStages || s.Check8000 ? AreaOf(s.Jet) : 0, s.Check))).ToArray();
            Point Solve(double pump, double boost, double jet, bool allStages)
            {
                var bypass = Bypass(jet, allStages);
                var pressure = Pressure(p => Nozzles(p, boost) + bypass.Sum(o => Flow(o.Area, p, o.Opening)), pump);
                return new Point
                {
                    Pressure = pressure + FuelSystemPressureOffset,
                    BypassArea = bypass.Where(o => pressure > o.Opening).Sum(o => o.Area),
                    Fuel = Nozzles(pressure, boost) * PphPerGpm * sg,
                    Bypass = bypass.Select(o => Flow(o.Area, pressure, o.Opening) * PphPerGpm * sg).ToArray()
                };
            }

            // The main jet takes what the pump gives beyond the target nozzle flow and the other bypasses.
            var target = RequiredFuel * densityRatio / (PphPerGpm * sg);
            var targetPressure = Pressure(p => Nozzles(p, Boost), target);
            var jetFlow = PumpFlow - Nozzles(targetPressure, Boost) - Bypass(0, false).Sum(o => Flow(o.Area, targetPressure, o.Opening));
            var jet = jetFlow <= 0 ? 0 : Math.Min(MaxMainJet, 2000 * Math.Sqrt(jetFlow / Flow(1, targetPressure, IdleCheck) / Math.PI));

            var atCustom = Use9000RPM ? Solve(PumpFlow9000, Boost9000, jet, true) : new Point();
            atCustom.Minimum = Solve(PumpFlow9000, Boost9000, MaxMainJet, true).Fuel;
            atCustom.Maximum = PumpFlow9000 * PphPerGpm * sg;
            var at8000 = Solve(PumpFlow, Boost, jet, false);
            at8000.Minimum = Solve(PumpFlow, Boost, MaxMainJet, true).Fuel;
            at8000.Maximum = PumpFlow * PphPerGpm * sg;
            _sg = sg;
            MainJet = jet;
            InjectorArea = injector;
            PrimaryManifoldArea = primary;
            SecondaryManifoldArea = secondary;
            _at8000 = at8000;
            _atCustom = atCustom;
        }

        /// <summary>
        /// Bisection for the pressure at which a rising flow function reaches the given flow.
        /// </summary>
        private static double Pressure(Func<double, double> flow, double gpm)
        {
            double low = 0, high = 1;
            while (flow(high) < gpm && high < 1e6)
            {
                high *= 2;
            }
            for (var i = 0; i < 100; i++)
            {
                var middle = (low + high) / 2;
                if (flow(middle) < gpm) low = middle;
                else high = middle;
            }
            return (low + high) / 2;
        }

        private static double AreaOf(double size) => Math.PI / 4 * size * size / 1e6;

        private static double AreaOf(SmartObservableCollection<Nozzle> nozzles) => nozzles.ToArray().Sum(n => AreaOf(n.Size + n.Offset));

        private double CCTurn(double pph, double rpm) => pph / (PphPerGpm * _sg) * 3785.41 / rpm;

        private double Pph(double ccTurn, double rpm) => ccTurn * rpm / 3785.41 * PphPerGpm * _sg;

        private double Percent(double area) => TotalOrificeArea > 0 ? area / TotalOrificeArea * 100 : 0;

        private Leanout Stage(int index) => (Leanout)Leanouts[index];

        private static SmartObservableCollection<Nozzle> NewNozzles(int count)
        {
            var nozzles = new SmartObservableCollection<Nozzle>();
            SetCount(nozzles, count);
            return nozzles;
        }

        private static void SetCount(SmartObservableCollection<Nozzle> nozzles, int count)
        {
            var list = nozzles.Take(count).ToList();
            while (list.Count < count)
            {
                list.Add(new Nozzle { Size = list.LastOrDefault()?.Size ?? DefaultNozzleSize });
            }
            nozzles.ReplaceRange(list);
        }

        /// <summary>
        /// The results at one speed; Bypass holds the flows in PPH of the main jet, pump loop 1,
        /// pump loop 2 and lean-out stages 1 to 4.
        /// </summary>
        private class Point
        {
            public double Pressure, Fuel, Minimum, Maximum, BypassArea;
            public double[] Bypass = new double[7];
        }
    }
}
