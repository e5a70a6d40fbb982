using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using JalvoTo.Calculator.Model;
using JalvoTo.Common.Mediator;
using JalvoTo.Common.Mediator.Events;
using JalvoTo.ViewModels;
using JalvoTo.ViewModels.Nozzles;
using JalvoTo.ViewModels.Tools;
using Xunit;

namespace JalvoTo.Tests
{
    // View models built with `new` over the real model and mediator. A null window service or
    // licence manager is passed only where the path under test never touches it.
    public class AppViewModelTests
    {
        private class Recorder : IAmObserver<NozzleSelectionChangedEventArgs>
        {
            public readonly List<(NozzleSelectionType, int, int)> Seen = new List<(NozzleSelectionType, int, int)>();
            public void Handle(NozzleSelectionChangedEventArgs e) => Seen.Add((e.NozzleSelectionType, e.OldCount, e.NewCount));
        }

        private static ConcurrentQueue<string> Changes(System.ComponentModel.INotifyPropertyChanged vm)
        {
            var names = new ConcurrentQueue<string>();
            vm.PropertyChanged += (s, e) => names.Enqueue(e.PropertyName);
            return names;
        }

        [Fact]
        public async Task CompressionRatio_InputsThroughScreen_GiveResultsWithV8AsEightCylinders()
        {
            var model = new EvterexRacerModel();
            var vm = new CompressionRatioCalculatorViewModel(model);
            var changes = Changes(vm);

            vm.Bore = 4; vm.Stroke = 3.48; vm.RodLength = 5.7; vm.PourCC = 80; vm.HeadGasketChange = 0.01; vm.IntakeValveClosing = 60;
            vm.SelectedCompressionRatioType = CompressionRatioType.Dynamic;
            await model.CompressionRatio.CalculateAsync();

            Assert.Equal(43.731, model.CompressionRatio.V8Displacement, 3);
            Assert.Equal(8 * model.CompressionRatio.V8Displacement, vm.V8Displacement, 9);
            Assert.Equal(9.733, vm.StaticCompressionRatio, 3);
            Assert.Equal(8.059, vm.DynamicCompressionRatio, 3);
            Assert.True(vm.ShowDynamicResult);
            Assert.False(vm.ShowStaticResult);
            // The result handler refreshes the results on the screen.
            Assert.Contains("V8Displacement", changes);
        }

        // The rule that turns the measured flow into FlowOffset sits in ShowFlowOffsetCommand.Execute,
        // after a PopupWindow is shown, so only the screen's meter range is reachable here.
        [Fact]
        public async Task FlowOffset_MeterRangeIsTenPercentAroundFuelOfSelectedRpm()
        {
            var model = new EvterexRacerModel();
            model.FuelSystem.Use9000RPM = true;
            model.FuelSystem.UseFlowOffset = true;
            await model.FuelSystem.CalculateAsync();
            var fuel = model.FuelSystem;
            Assert.NotEqual(fuel.CurrentFuel, fuel.CurrentFuel9000);

            var vm = new FlowOffsetViewModel(model);
            var changes = Changes(vm);
            Assert.True(vm.IsFlowOverrideEnabled);

            vm.SelectedFlowOffsetRpmOption = 8000;
            Assert.Equal(fuel.CurrentFuel * 1.1, vm.MaximumFlowMeter, 9);
            Assert.Equal(fuel.CurrentFuel * 0.9, vm.MinimumFlowMeter, 9);
            Assert.Contains("MaximumFlowMeter", changes);

            vm.SelectedFlowOffsetRpmOption = vm.FlowOffsetRpmOptionsList.Last();
            Assert.Equal(fuel.CurrentFuel9000 * 1.1, vm.MaximumFlowMeter, 9);
            Assert.Equal(fuel.CurrentFuel9000 * 0.9, vm.MinimumFlowMeter, 9);
            // The whole-object error that a validation group reads.
            Assert.Equal(string.Empty, vm.Error);
        }

        // Setting a check pressure (L1Check..L4Check) cannot run here: SetCheckFuelPressure calls
        // IWindowService.ShowMessageBox, whose MessageBoxButton parameter needs PresentationFramework.
        [Fact]
        public async Task Leanouts_JetOpenAt8000_IsWrittenThroughAndItsFlowRefreshed()
        {
            var model = new EvterexRacerModel();
            var vm = new LeanoutsViewModel(model, null);
            var changes = Changes(vm);
            Assert.Equal(0, vm.L1Flow);

            vm.L1Check8000 = true;
            vm.L1Jet = 40;
            await model.FuelSystem.CalculateAsync();

            Assert.Equal(40, model.FuelSystem.L1Jet);
            Assert.True(vm.L1Flow > 0);
            Assert.Equal(0, vm.L2Flow);
            Assert.Contains("L1Flow", changes);
        }

        [Fact]
        public void Nozzles_SelectedCountRaisesEventAndOnlyItsOwnGroupFollows()
        {
            var mediator = new Mediator();
            var model = new EvterexRacerModel();
            var injector = new InjectorNozzleEntryViewModel(model, mediator);
            var primary = new PrimaryNozzleEntryViewModel(model, mediator);
            var secondary = new SecondaryNozzleEntryViewModel(model, mediator);
            var recorder = new Recorder();
            mediator.Subscribe(recorder);

            injector.SelectedNumberOfItems = 5;
            Assert.Equal((NozzleSelectionType.Injector, 8, 5), recorder.Seen.Single());
            Assert.Equal(5, model.FuelSystem.Injector.Count);
            Assert.Equal(8, model.FuelSystem.PrimaryManifold.Count);
            Assert.Empty(model.FuelSystem.SecondaryManifold);

            secondary.SelectedNumberOfItems = 8;
            primary.SelectedNumberOfItems = 3;
            Assert.Equal(8, model.FuelSystem.SecondaryManifold.Count);
            Assert.Equal(8, model.FuelSystem.PrimaryManifold.Count);
            Assert.Equal(5, model.FuelSystem.Injector.Count);
        }

        // The table maps 5 nozzles to rows "2","2","1": 3 rows of 2 columns, each nozzle in its own cell.
        [Fact]
        public void Nozzles_LayoutPutsEveryNozzleInItsOwnCell()
        {
            var model = new EvterexRacerModel();
            var injector = new InjectorNozzleEntryViewModel(model, new Mediator());

            injector.SelectedNumberOfItems = 5;

            Assert.Equal(3, injector.RowCount);
            Assert.Equal(2, injector.ColumnCount);
            Assert.Equal(5, model.FuelSystem.Injector.Select(n => (n.RowIndex, n.ColumnIndex)).Distinct().Count());
        }

        [Fact]
        public void FuelSystem_DualManifoldsAddEightSecondaryNozzles_SingleRemovesThem()
        {
            var mediator = new Mediator();
            var model = new EvterexRacerModel();
            var fuel = new FuelSystemViewModel(model, mediator, null, null);
            var recorder = new Recorder();
            mediator.Subscribe(recorder);

            fuel.SelectedManifolds = "Dual";
            Assert.Equal((NozzleSelectionType.Secondary, 0, 8), recorder.Seen.First());
            Assert.Equal(8, model.FuelSystem.SecondaryManifold.Count);
            Assert.Equal(8, fuel.SecondaryManifold.SelectedNumberOfItems);

            fuel.SelectedManifolds = "Single";
            Assert.Empty(model.FuelSystem.SecondaryManifold);
            Assert.Equal(0, fuel.SecondaryManifold.SelectedNumberOfItems);
        }

        [Fact]
        public async Task FuelSystem_RequiredFuelOutsideComputedLimits_IsAnErrorThatOpensThePanel()
        {
            var model = new EvterexRacerModel();
            model.FuelSystem.Use9000RPM = true;
            await model.FuelSystem.CalculateAsync();
            var fuel = new FuelSystemViewModel(model, new Mediator(), null, null);

            fuel.RequiredFuel = fuel.MaximumRequiredFuel + 1;
            Assert.StartsWith("Nozzle flow must be between", fuel["RequiredFuel"]);
            Assert.True(fuel.HasErrors);
            Assert.True(fuel.ShowHidingPanel);

            // Bounds are inclusive; a clean result clears the error and unsets the panel.
            fuel.RequiredFuel = fuel.MinimumRequiredFuel;
            Assert.Equal(string.Empty, fuel["RequiredFuel"]);
            Assert.False(fuel.HasErrors);
            Assert.Null(fuel.ShowHidingPanel);
            Assert.Equal(string.Empty, fuel.Error);

            // The custom-RPM flow is checked against the custom-RPM minimum, not the 8000 one.
            Assert.True(fuel.MinimumRequiredFuel9000 > fuel.MinimumRequiredFuel);
            fuel.RequiredFuel9000 = (fuel.MinimumRequiredFuel + fuel.MinimumRequiredFuel9000) / 2;
            Assert.Contains(fuel.MinimumRequiredFuel9000 + " and", fuel["RequiredFuel9000"]);
        }

        // JalvoToViewModel's constructor checks the licence and ends the process without a valid
        // one, so the shell is made without it: the adjust screen reads only its Calculation,
        // IsBusy and ForceNozzleUpdates. The commands run in the order PopupWindow runs them: a
        // Cancel runs ClearNozzleOffsetsCommand, and every close runs ApplyNozzleOffsetsCommand.
        // The flags are what ShowAdjustNozzlesCommand.Execute reads after the dialog: a preview
        // that was not applied is backed out, an unpreviewed Apply adds the offset and folds it.
        [Theory]
        [InlineData(true, false, true, 2)]   // Preview, then Apply: kept as previewed.
        [InlineData(true, true, false, 2)]    // Preview, then Cancel: backed out.
        [InlineData(false, true, false, 0)]  // Cancel without preview: nothing to do.
        [InlineData(false, false, true, 0)]  // Apply without preview: added after the dialog.
        public void AdjustNozzles_CancelAndApplyLeaveTheFlagsTheCommandReads(bool preview, bool cancel, bool applied, int offset)
        {
            var model = new EvterexRacerModel();
            var shell = (JalvoToViewModel)RuntimeHelpers.GetUninitializedObject(typeof(JalvoToViewModel));
            shell.Calculation = model;
            var vm = new AdjustNozzlesViewModel(shell, new Mediator());
            var nozzles = model.FuelSystem.Injector.Concat(model.FuelSystem.PrimaryManifold).ToList();
            Assert.True(model.FuelSystem.UseAdjustAllNozzles);

            vm.AdjustAllNozzlesOffset = 2;
            if (preview)
            {
                vm.PreviewNozzleChangesCommand.Execute(null);
                vm.PreviewNozzleChangesCommand.Execute(null);
                Assert.False(vm.IsBusy || shell.IsBusy);
            }
            if (cancel)
            {
                vm.ClearNozzleOffsetsCommand.Execute(null);
            }
            vm.ApplyNozzleOffsetsCommand.Execute(null);

            Assert.Equal((preview, applied, cancel), (vm.IsPreviewNozzleChange, vm.IsAppliedChange, vm.IsCancelled));
            Assert.All(nozzles, n => Assert.Equal(offset, n.Offset));
        }

        [Fact]
        public void Load_RefillsFilePropertiesMenuVersionAndNozzleSelector()
        {
            var mediator = new Mediator();
            var model = new EvterexRacerModel();
            var properties = new FilePropertiesViewModel(model, mediator);
            var menu = new MenuViewModel(null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, model, null, mediator);
            var injector = new InjectorNozzleEntryViewModel(model, mediator);
            var file = new EvterexRacerModel { Track = "Brainerd", TrackEvent = "Nationals", Comments = "hot", Version = 3, DateTime = new System.DateTime(2001, 1, 1) };
            file.FuelSystem.SetInjectorCount(4);

            mediator.RaiseEvent(new LoadFileEventArgs(file, "a.snap", false, false));
            Assert.Equal(("Brainerd", "Nationals", "hot"), (model.Track, model.TrackEvent, model.Comments));
            Assert.Equal(System.DateTime.Today, properties.DateTime.Date);
            Assert.Equal(3, menu.Version);
            Assert.Equal(4, injector.SelectedNumberOfItems);
            Assert.Equal(4, model.FuelSystem.Injector.Count);

            // A file without a version is a version 1 file.
            file.Version = null;
            mediator.RaiseEvent(new LoadFileEventArgs(file, "a.snap", false, false));
            Assert.Equal(1, menu.Version);
        }
    }
}
