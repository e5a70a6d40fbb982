/*
 * Round-trips the calculator model through XmlSerializer, the form SaveFileCommand writes, and
 * checks that LoadFromModel copies a file's values into an existing model while keeping its
 * objects. Also loads DefaultFile.snap from the test output folder into a working model, and
 * checks that SetLiteValues clears what the tools set.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Serialization;
using JalvoTo.Calculator.Model;
using Jalvoto.Communication.Communication;
using Xunit;

namespace JalvoTo.Tests
{
    public class CalculatorFileTests
    {
        /// <summary>
        /// Building an XmlSerializer for a type generates serialization code, so one shared
        /// instance saves repeating that in each fact.
        /// </summary>
        private static readonly XmlSerializer Serializer = new XmlSerializer(typeof(EvterexRacerModel));

        [Fact]
        public void SavedFile_LoadsBack_ThroughLoadFromModel()
        {
            // The values span the file fields, fuel system, weather and compression ratio, so each
            // part LoadFromModel copies is covered.
            var saved = new EvterexRacerModel { Track = "Bakersfield", Version = 2, DateTime = new DateTime(2020, 5, 1), SelectedWeatherStationType = CommunicationPortType.Folder, WeatherStationUpdatePeriod = 30 };
            saved.FuelSystem.SetInjectorCount(6);
            // Index 5 is the sixth injector; the other five keep the size 26 the assert expects.
            saved.FuelSystem.Injector[5].Size = 31;
            saved.FuelSystem.SetSecondaryManifoldCount(8);
            saved.FuelSystem.SelectedManifolds = "Dual";
            saved.FuelSystem.L2Jet = 40;
            saved.FuelSystem.L2Check8000 = true;
            saved.FuelSystem.L2Description = "Stage 2";
            saved.FuelSystem.FlowOffset = 1.1;
            saved.FuelSystem.RequiredFuel = 650;
            saved.Weather.UseAltitude = true;
            saved.Weather.Altitude = 5000;
            saved.Weather.Fahrenheit = 68;
            saved.CompressionRatio.Bore = 4.125;
            saved.CompressionRatio.SelectedCompressionRatioType = CompressionRatioType.Dynamic;
            var stream = new MemoryStream();
            // As SaveFileCommand writes it.
            Serializer.Serialize(stream, saved);
            // Rewound so Deserialize reads from the first byte.
            stream.Position = 0;

            var current = new EvterexRacerModel();
            var fuel = current.FuelSystem;
            current.LoadFromModel((EvterexRacerModel)Serializer.Deserialize(stream));

            // LoadFromModel fills the existing FuelSystem instead of swapping in the loaded one,
            // so references held to it stay valid.
            Assert.Same(fuel, current.FuelSystem);
            Assert.Equal(("Bakersfield", 2, CommunicationPortType.Folder, 30), (current.Track, current.Version, current.SelectedWeatherStationType, current.WeatherStationUpdatePeriod));
            // The saved date is not carried over: the loaded model's DateTime differs from the
            // file's.
            Assert.NotEqual(new DateTime(2020, 5, 1), current.DateTime);
            Assert.Equal(new double[] { 26, 26, 26, 26, 26, 31 }, fuel.Injector.Select(n => n.Size));
            // Primary 8 and leanouts 4 come out even though the file set neither.
            Assert.Equal((8, 8, 4), (fuel.PrimaryManifold.Count, fuel.SecondaryManifold.Count, fuel.Leanouts.Count));
            Assert.True(fuel.IsDualSelected);
            Assert.Equal((40d, true, "Stage 2"), (fuel.L2Jet, fuel.L2Check8000, fuel.L2Description));
            Assert.Equal((1.1, 650d), (fuel.FlowOffset, fuel.RequiredFuel));
            Assert.Equal((true, 5000, 68), (current.Weather.UseAltitude, current.Weather.Altitude, current.Weather.Fahrenheit));
            Assert.Equal((4.125, CompressionRatioType.Dynamic), (current.CompressionRatio.Bore, current.CompressionRatio.SelectedCompressionRatioType));
        }

        [Fact]
        public void LoadFromModel_OfItself_KeepsEverything_WithOneReset()
        {
            var model = new EvterexRacerModel { Track = "Pomona" };
            model.FuelSystem.SetInjectorCount(5);
            model.FuelSystem.L1Jet = 35;
            var changes = new List<NotifyCollectionChangedAction>();
            model.FuelSystem.Injector.CollectionChanged += (sender, e) => changes.Add(e.Action);

            // Loading a model into itself keeps every value, and the injector list raises exactly
            // one Reset, not a change per nozzle.
            model.LoadFromModel(model);

            Assert.Equal(new[] { NotifyCollectionChangedAction.Reset }, changes);
            Assert.Equal((5, 4, 35d, "Pomona"), (model.FuelSystem.Injector.Count, model.FuelSystem.Leanouts.Count, model.FuelSystem.L1Jet, model.Track));
        }

        [Fact]
        public async Task DefaultFile_LoadsAsAWorkingModel()
        {
            EvterexRacerModel file;
            // The file is read from the test output directory, so the build has to copy it there.
            using (var stream = File.OpenRead(Path.Combine(AppContext.BaseDirectory, "DefaultFile.snap")))
            {
                file = (EvterexRacerModel)Serializer.Deserialize(stream);
            }
            var model = new EvterexRacerModel();
            model.LoadFromModel(file);
            // Both calculations run so MinimumRequiredFuel and MaximumRequiredFuel hold computed
            // limits for the range check.
            await model.Weather.CalculateAsync();
            await model.FuelSystem.CalculateAsync();

            var fuel = model.FuelSystem;
            Assert.Equal(2, model.Version);
            Assert.InRange(fuel.Injector.Count, 2, 15);
            Assert.Equal((8, 4), (fuel.PrimaryManifold.Count, fuel.Leanouts.Count));
            Assert.InRange(fuel.RequiredFuel, fuel.MinimumRequiredFuel, fuel.MaximumRequiredFuel);
        }

        [Fact]
        public void SetLiteValues_ResetsWhatTheToolsSet_AndRepeats()
        {
            var model = new EvterexRacerModel();
            var fuel = model.FuelSystem;
            fuel.L1Jet = 40;
            fuel.L1Check8000 = true;
            fuel.FlowOffset = 1.2;
            fuel.UseFlowOffset = true;
            fuel.Use9000RPM = true;
            fuel.AdjustAllNozzlesOffset = 3;
            // Pushes offset 3 onto the nozzles so there are offsets for SetLiteValues to reset.
            fuel.UpdateNozzleOffsets();

            // The second call on values already reset must leave the same state, with leanouts
            // still 4.
            model.SetLiteValues();
            model.SetLiteValues();

            Assert.Equal((0d, false, null, false, false, 4), (fuel.L1Jet, fuel.L1Check8000, fuel.FlowOffset, fuel.UseFlowOffset, fuel.Use9000RPM, fuel.Leanouts.Count));
            Assert.All(fuel.Injector.Concat(fuel.PrimaryManifold), n => Assert.Equal(0, n.Offset));
        }
    }
}
