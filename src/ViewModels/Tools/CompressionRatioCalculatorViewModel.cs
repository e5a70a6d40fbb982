/*
 * Exposes an engine compression ratio calculation to the UI by passing each property through to
 * the model's CompressionRatio object. Setting a writeable property stores the value in the model
 * and raises a change notification. The OnPropertyChanged override turns every notification into a
 * call to CalculateAsync. When the model later raises CalculationUpdated for the compression ratio
 * provider, both groups of properties are refreshed from the model. The view model keeps no state
 * of its own besides the model reference, so every getter reads the model's current value.
 */
using System.ComponentModel;
using JalvoTo.Calculator.Model;
using JalvoTo.Models;

namespace JalvoTo.ViewModels.Tools
{
    public class CompressionRatioCalculatorViewModel : BaseViewModel
    {
        readonly EvterexRacerModel _model;

        public CompressionRatioCalculatorViewModel(EvterexRacerModel model)
        {
            _model = model;
            // The handler stays subscribed for the lifetime of the model's CompressionRatio
            // object, because it is never removed.
            _model.CompressionRatio.CalculationUpdated += (sender, args) =>
            {
                // CalculationUpdated carries a provider type, and only compression ratio results
                // refresh this view.
                if (args.Type != CalculationProviderType.CompressionRatio)
                    return;

                UpdateReadonlyProperties();
                UpdateWriteableProperties();
            };
            // Only the derived values are refreshed here, since the writeable getters read
            // straight from the model anyway.
            UpdateReadonlyProperties();
        }

        public override void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            // Any notification, including each of the three raised by one change of
            // SelectedCompressionRatioType, starts a new calculation.
            _model.CompressionRatio.CalculateAsync();
        }

        #region Writeable properties
        [WriteableProperty]
        public CompressionRatioType SelectedCompressionRatioType
        {
            get { return _model.CompressionRatio.SelectedCompressionRatioType; }
            set
            {
                // Skipping equal values avoids a redundant notification and therefore a redundant
                // recalculation.
                if (SelectedCompressionRatioType == value)
                    return;

                _model.CompressionRatio.SelectedCompressionRatioType = value;
                OnPropertyChanged(new PropertyChangedEventArgs("SelectedCompressionRatioType"));
                // ShowDynamicResult and ShowStaticResult are computed from the selection, so their
                // bindings must be told to re-read it.
                OnPropertyChanged(new PropertyChangedEventArgs("ShowDynamicResult"));
                OnPropertyChanged(new PropertyChangedEventArgs("ShowStaticResult"));
            }
        }

        [WriteableProperty]
        public double Bore
        {
            get { return _model.CompressionRatio.Bore; }
            set
            {
                // The comparison is exact double equality, so any tiny difference counts as a
                // change and triggers a recalculation.
                if (Bore == value)
                    return;

                _model.CompressionRatio.Bore = value;
                OnPropertyChanged(new PropertyChangedEventArgs("Bore"));
            }
        }

        [WriteableProperty]
        public double Stroke
        {
            get { return _model.CompressionRatio.Stroke; }
            set
            {
                if (Stroke == value)
                    return;

                _model.CompressionRatio.Stroke = value;
                OnPropertyChanged(new PropertyChangedEventArgs("Stroke"));
            }
        }

        [WriteableProperty]
        public double PourCC
        {
            get { return _model.CompressionRatio.PourCC; }
            set
            {
                if (PourCC == value)
                    return;

                _model.CompressionRatio.PourCC = value;
                OnPropertyChanged(new PropertyChangedEventArgs("PourCC"));
            }
        }

        [WriteableProperty]
        public double IntakeValveClosing
        {
            get { return _model.CompressionRatio.IntakeValveClosing; }
            set
            {
                if (IntakeValveClosing == value)
                    return;

                _model.CompressionRatio.IntakeValveClosing = value;
                OnPropertyChanged(new PropertyChangedEventArgs("IntakeValveClosing"));
            }
        }

        [WriteableProperty]
        public double RodLength
        {
            get { return _model.CompressionRatio.RodLength; }
            set
            {
                if (RodLength == value)
                    return;

                _model.CompressionRatio.RodLength = value;
                OnPropertyChanged(new PropertyChangedEventArgs("RodLength"));
            }
        }

        [WriteableProperty]
        public double HeadGasketChange
        {
            get { return _model.CompressionRatio.HeadGasketChange; }
            set
            {
                if (HeadGasketChange == value)
                    return;

                _model.CompressionRatio.HeadGasketChange = value;
                OnPropertyChanged(new PropertyChangedEventArgs("HeadGasketChange"));
            }
        }

        #endregion

        #region ReadOnly properties
        [ReadOnlyProperty]
        public double StaticCompressionRatio
        {
            get { return _model.CompressionRatio.StaticCompressionRatio; }
        }

        [ReadOnlyProperty]
        public double DynamicCompressionRatio
        {
            get { return _model.CompressionRatio.DynamicCompressionRatio; }
        }

        [ReadOnlyProperty]
        public double V8Displacement
        {
            // Scales the model's per-cylinder figure by eight, e.g. a model value of 0.7 gives
            // 5.6.
            get { return _model.CompressionRatio.V8Displacement * 8; }
        }

        [ReadOnlyProperty]
        public bool ShowDynamicResult
        {
            // When the selection is Dynamic or Static, exactly one of these two flags is true.
            get { return SelectedCompressionRatioType == CompressionRatioType.Dynamic; }
        }

        [ReadOnlyProperty]
        public bool ShowStaticResult
        {
            get { return SelectedCompressionRatioType == CompressionRatioType.Static; }
        }
        #endregion
    }
}
