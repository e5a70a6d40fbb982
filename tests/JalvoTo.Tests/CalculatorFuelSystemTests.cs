/*
 * Checks FuelSystemModel by setting its inputs, awaiting CalculateAsync and reading the solved
 * pressures, flows and jet sizes. Inputs come from object initializers, the count setters and each
 * nozzle's Size, and results are only read after a calculation completes. Some derived values
 * follow their inputs at once, with no recalculation: CurrentFuelWithOffset follows UseFlowOffset
 * and FlowOffset, and RequiredFuel follows RequiredFuelCCTurn. The weather-corrected tests go
 * through EvterexRacerModel, whose FuelSystem reads the model's Weather. The last test shows that
 * overlapping CalculateAsync calls complete even when nothing posted to the current
 * SynchronizationContext ever runs.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using JalvoTo.Calculator.Model;
using Xunit;

namespace JalvoTo.Tests
{
    public class CalculatorFuelSystemTests
    {
        // Two orifices opening at 0 PSI, fed 1.5 GPM of methanol (SG 0.7915): two injector nozzles of
        // 0.030 in (0.0014137 in²) and pump loop 1 of 0.040 in (0.0012566 in²). The primaries are shut
        // and the main jet stays closed, because the target is beyond the pump.
        // 1.5 = 23.2 × 0.0026704 × √(P / 0.7915) gives P = 464.00 PSI; the nozzles take 52.94 % of it:
        // 0.79412 GPM = 314.73 PPH = 0.37576 CC/Turn, the loop 279.76 PPH; the pump 594.48 PPH.
        [Fact]
        public async Task Pressure_SolvesTwoOrificeCase()
        {
            // Nozzle and loop sizes are in thousandths of an inch, so 40 is the 0.040 in loop and
            // 30 is each 0.030 in nozzle. FuelSystemPressureOffset adds its 5 PSI to the solved
            // 464.00, which is why the pressure assertion expects 469.00.
            var fuel = new FuelSystemModel { HatCheck = 0, LoopCheck = 0, PumpLoopDiameter = 40, PumpFlow = 1.5, RequiredFuel = 1e6, FuelSystemPressureOffset = 5 };
            fuel.SetInjectorCount(2);
            foreach (var nozzle in fuel.Injector)
            {
                nozzle.Size = 30;
            }
            // Sizing the primary manifold nozzles to 0 gives them no area, which leaves the two
            // nozzles and the pump loop as the only orifices.
            foreach (var nozzle in fuel.PrimaryManifold)
            {
                nozzle.Size = 0;
            }

            await fuel.CalculateAsync();

            Assert.Equal(0, fuel.MainJet);
            Assert.Equal(469.00, fuel.FuelSystemPreasurePlusOffset, 2);
            Assert.Equal(314.73, fuel.CurrentFuel, 2);
            Assert.Equal(0.37576, fuel.CurrentFuelCCTurn, 5);
            Assert.Equal(279.76, fuel.PumpLoopFlow, 2);
            // The pump's 594.48 PPH is the nozzle and loop flows together (314.73 + 279.76),
            // because the closed main jet passes nothing.
            Assert.Equal(594.48, fuel.MaximumRequiredFuel, 2);
            // 0.0014137 / 0.0026704 = 0.5294, the nozzles' share of the total open area.
            Assert.Equal(52.94, fuel.InjectorAreaPercent, 2);
        }

        [Fact]
        public async Task MorePumpFlowRaisesPressureAndFlow_ALargerMainJetLowersThem()
        {
            var fuel = new FuelSystemModel { Use9000RPM = true };
            await fuel.CalculateAsync();
            // Baseline values for the later comparisons; each change below is followed by a
            // recalculation before anything is compared.
            double pressure = fuel.FuelSystemPreasurePlusOffset9000, flow = fuel.CurrentFuel9000, jet = fuel.MainJet;

            fuel.PumpFlow9000 += 1;
            await fuel.CalculateAsync();
            Assert.True(fuel.FuelSystemPreasurePlusOffset9000 > pressure && fuel.CurrentFuel9000 > flow);
            Assert.Equal(1.75, fuel.PumpFlow9000Increment, 9);

            pressure = fuel.FuelSystemPreasurePlusOffset9000;
            flow = fuel.CurrentFuel9000;
            // A smaller target at 8000 needs a larger main jet, which also bypasses more at CustomRpm.
            fuel.RequiredFuel -= 100;
            await fuel.CalculateAsync();
            Assert.True(fuel.MainJet > jet);
            Assert.True(fuel.FuelSystemPreasurePlusOffset9000 < pressure && fuel.CurrentFuel9000 < flow);

            // With Use9000RPM off, the recalculation zeroes the CustomRpm flow, its pressure and
            // the pump increment.
            fuel.Use9000RPM = false;
            await fuel.CalculateAsync();
            Assert.Equal((0d, 0d, 0d), (fuel.CurrentFuel9000, fuel.FuelSystemPreasurePlusOffset9000, fuel.PumpFlow9000Increment));
        }

        // 77 °F, 50 %, 29.92 inHg: air 1.1768485 kg/m³, dry air 1.1838430 kg/m³ (see the weather tests).
        [Fact]
        public async Task MainJet_MakesCurrentFuelMeetTheWeatherCorrectedTarget()
        {
            // The fuel target is corrected by the weather of the same model, so the weather inputs
            // are set before the fuel system calculates.
            var model = new EvterexRacerModel();
            model.Weather.Fahrenheit = 77;
            model.Weather.RelativeHumidity = 50;
            model.Weather.PBar = 29.92;
            var fuel = model.FuelSystem;

            await fuel.CalculateAsync();
            // The expected value scales 600 by dry-air density over 1.225 kg/m³: 600 × 1.1838430 /
            // 1.225 ≈ 579.84 PPH.
            Assert.Equal(600 * 1.1838430 / 1.225, fuel.CurrentFuel, 2);
            // The jet is open and within this range, so the pump can reach the target.
            Assert.InRange(fuel.MainJet, 1, 249);

            fuel.UseMSatADI = true;
            await fuel.CalculateAsync();
            // UseMSatADI switches the correction to the air density that includes water vapour:
            // 600 × 1.1768485 / 1.225 ≈ 576.42 PPH.
            Assert.Equal(600 * 1.1768485 / 1.225, fuel.CurrentFuel, 2);

            // Beyond the pump: the main jet shuts and the whole pump flow goes to the nozzles.
            fuel.RequiredFuelCCTurn = fuel.MaximumRequiredFuelCCTurn * 2;
            // Setting the CC/Turn target changes RequiredFuel at once, in the same ratio, before
            // any recalculation.
            Assert.Equal(fuel.MaximumRequiredFuel * 2, fuel.RequiredFuel, 6);
            await fuel.CalculateAsync();
            Assert.Equal(0, fuel.MainJet);
            Assert.Equal(fuel.MaximumRequiredFuel, fuel.CurrentFuel, 6);
        }

        [Fact]
        public async Task Leanout_OpensPastItsCheck_AndAt8000OnlyWithCheck8000()
        {
            // L2Check of 1000 keeps L2 shut at both speeds even with L2Check8000 on. L1 keeps its
            // default check and has no L1Check8000, so it can flow at CustomRpm only.
            var fuel = new FuelSystemModel { Use9000RPM = true, L1Jet = 40, L2Jet = 40, L2Check = 1000, L2Check8000 = true };
            await fuel.CalculateAsync();
            Assert.Equal(0, fuel.L1Flow);
            Assert.True(fuel.L1Flow9000 > 0);
            Assert.Equal((0d, 0d), (fuel.L2Flow, fuel.L2Flow9000));

            // Enabling the 8000 check lets L1 open at 8000 too.
            fuel.L1Check8000 = true;
            await fuel.CalculateAsync();
            Assert.True(fuel.L1Flow > 0);
        }

        [Fact]
        public async Task NozzleOffsets_PreviewBackOutAndApply()
        {
            var fuel = new FuelSystemModel { AdjustAllNozzlesOffset = 3 };
            var nozzles = fuel.Injector.Concat(fuel.PrimaryManifold).ToArray();

            fuel.UpdateNozzleOffsets();
            await fuel.CalculateAsync();
            // Eight nozzles of 0.029 in, which is the default size of 26 plus the offset of 3,
            // each contributing π/4 × d².
            Assert.Equal(8 * Math.PI / 4 * 0.029 * 0.029, fuel.InjectorArea, 12);
            // Neither repeating the call with the same value nor calling it with the value negated
            // moves the offsets off 3.
            fuel.UpdateNozzleOffsets();
            fuel.AdjustAllNozzlesOffset *= -1;
            fuel.UpdateNozzleOffsets();
            Assert.All(nozzles, n => Assert.Equal(3, n.Offset));

            fuel.ClearNozzleOffsets();
            Assert.All(nozzles, n => Assert.Equal(0, n.Offset));

            fuel.AdjustAllNozzlesOffset = 2;
            fuel.UpdateNozzleOffsets();
            // The result after two calls is 28 (26 + 2) with offset 0. Once the first call has
            // folded the offset into Size, the second has nothing left to add.
            fuel.ApplyNozzleOffsetsPermanently();
            fuel.ApplyNozzleOffsetsPermanently();
            Assert.All(nozzles, n => Assert.Equal((28d, 0), (n.Size, n.Offset)));
        }

        [Fact]
        public async Task Counts_StayWithinEachGroupsLimits()
        {
            var fuel = new FuelSystemModel();
            fuel.SetInjectorCount(4);
            fuel.Injector[3].Size = 31;
            // Growing the count fills the new nozzles with the last nozzle's size, so 31 is
            // repeated twice.
            fuel.SetInjectorCount(6);
            Assert.Equal(new double[] { 26, 26, 26, 31, 31, 31 }, fuel.Injector.Select(n => n.Size));
            // The injector count is held between 2 and 15, so 20 gives 15 and 1 gives 2.
            fuel.SetInjectorCount(20);
            Assert.Equal(15, fuel.Injector.Count);
            fuel.SetInjectorCount(1);
            Assert.Equal(2, fuel.Injector.Count);
            // The primary manifold never drops below 8, so a request for 3 gives 8.
            fuel.SetPrimaryManifoldCount(3);
            Assert.Equal(8, fuel.PrimaryManifold.Count);

            fuel.SetSecondaryManifoldCount(5);
            Assert.Equal(8, fuel.SecondaryManifold.Count);
            await fuel.CalculateAsync();
            // The secondary manifold has eight nozzles, but it adds no area until the dual
            // selection is made.
            Assert.Equal(0, fuel.SecondaryManifoldArea);
            fuel.SelectedManifolds = "Dual";
            Assert.True(fuel.IsDualSelected);
            await fuel.CalculateAsync();
            // Each manifold has eight nozzles at their default sizes, so the dual selection gives
            // the secondary the same area as the primary.
            Assert.Equal(fuel.PrimaryManifoldArea, fuel.SecondaryManifoldArea, 12);

            fuel.SetSecondaryManifoldCount(0);
            Assert.Empty(fuel.SecondaryManifold);
        }

        [Fact]
        public async Task FlowOffset_ScalesTheWithOffsetResults_OnlyWhenOn()
        {
            var fuel = new FuelSystemModel { Use9000RPM = true, FlowOffset = 1.25 };
            await fuel.CalculateAsync();
            // With UseFlowOffset off, the FlowOffset of 1.25 is ignored.
            Assert.Equal(fuel.CurrentFuel, fuel.CurrentFuelWithOffset);

            // Turning the flag on rescales the WithOffset values without a new calculation.
            fuel.UseFlowOffset = true;
            Assert.Equal(fuel.CurrentFuel * 1.25, fuel.CurrentFuelWithOffset, 9);
            Assert.Equal(fuel.CurrentFuel9000 * 1.25, fuel.CurrentFuel9000WithOffset, 9);
            Assert.Equal(fuel.CurrentFuelCCTurn * 1.25, fuel.CurrentFuelCCTurnWithOffset, 9);
            Assert.Equal(fuel.CurrentFuelCCTurn9000 * 1.25, fuel.CurrentFuelCCTurn9000WithOffset, 9);

            // A null FlowOffset leaves the results unscaled even while UseFlowOffset is on.
            fuel.FlowOffset = null;
            Assert.Equal(fuel.CurrentFuel, fuel.CurrentFuelWithOffset);
        }

        /// <summary>
        /// Stands for a UI thread blocked in Wait(): nothing posted to it ever runs.
        /// </summary>
        private class BlockedContext : SynchronizationContext
        {
            /// <summary>
            /// Discarding every callback means any continuation that resumes on this context never
            /// runs, so Task.WaitAll below would time out.
            /// </summary>
            public override void Post(SendOrPostCallback d, object state)
            {
            }
        }

        [Fact]
        public void CalculateAsync_CompletesUnderABlockedContext_WithOverlappingCalls()
        {
            var model = new EvterexRacerModel();
            var raised = 0;
            // The handlers may run on pool threads, so the count uses Interlocked.
            model.FuelSystem.CalculationUpdated += (sender, e) => Interlocked.Increment(ref raised);
            var previous = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(new BlockedContext());
            try
            {
                // Five calls are started without awaiting, so they overlap.
                var calls = Enumerable.Range(0, 5).Select(i => model.FuelSystem.CalculateAsync()).ToArray();
#pragma warning disable xUnit1031 // Blocks on purpose, as the view models do on the UI thread.
                Assert.True(Task.WaitAll(calls, 10000));
#pragma warning restore xUnit1031
            }
            finally
            {
                // The previous context is restored in finally, so later code on this thread is not
                // left with the blocked one.
                SynchronizationContext.SetSynchronizationContext(previous);
            }
            // Each of the five overlapping calls raises CalculationUpdated once.
            Assert.Equal(5, raised);
        }
    }
}
