/*
 * Checks the compression ratio model against a hand-worked engine and shows which missing inputs
 * drive a ratio to zero.
 */
using System.Threading.Tasks;
using JalvoTo.Calculator.Model;
using Xunit;

namespace JalvoTo.Tests
{
    public class CalculatorCompressionRatioTests
    {
        // 4.000 in bore, 3.480 in stroke, 5.7 in rod, 80 cc chamber, gasket 0.010 in thicker, intake
        // closing 60° ABDC: swept 43.731 in³ = 716.619 cc, clearance 80 + 12.566 × 0.01 × 16.387 =
        // 82.059 cc, piston 2.8128 in down at closing, so 9.733:1 static and 8.059:1 dynamic.
        [Fact]
        public async Task Ratios_MatchHandWorkedEngine()
        {
            var engine = new CompressionRatioModel { Bore = 4, Stroke = 3.48, RodLength = 5.7, PourCC = 80, HeadGasketChange = 0.01, IntakeValveClosing = 60 };
            // CalculateAsync raises CalculationUpdated; the handler keeps the arguments so the
            // provider type can be checked.
            CalculationUpdatedEventArgs raised = null;
            engine.CalculationUpdated += (sender, e) => raised = e;

            await engine.CalculateAsync();

            Assert.Equal(CalculationProviderType.CompressionRatio, raised.Type);
            Assert.Equal(43.731, engine.V8Displacement, 3);
            Assert.Equal(9.733, engine.StaticCompressionRatio, 3);
            Assert.Equal(8.059, engine.DynamicCompressionRatio, 3);
        }

        [Fact]
        public async Task MissingInputs_GiveZero()
        {
            // Without RodLength and HeadGasketChange the static ratio still comes out above 1, but
            // the dynamic ratio is 0.
            var engine = new CompressionRatioModel { Bore = 4, Stroke = 3.48, PourCC = 80, IntakeValveClosing = 60 };
            await engine.CalculateAsync();
            Assert.True(engine.StaticCompressionRatio > 1);
            Assert.Equal(0, engine.DynamicCompressionRatio);

            // With PourCC 0 and no gasket change the clearance volume is 0, and the static ratio
            // is reported as 0 instead of a division result.
            engine.PourCC = 0;
            await engine.CalculateAsync();
            Assert.Equal(0, engine.StaticCompressionRatio);
        }
    }
}
