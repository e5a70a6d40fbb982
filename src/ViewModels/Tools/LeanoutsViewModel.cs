/*
 * Exposes a fuel system's leanout figures for four lines, L1 to L4, to a Caliburn.Micro view,
 * reading and writing straight through to the shared model's FuelSystem without keeping any
 * copies. Every change notification raised here starts an asynchronous recalculation. When the
 * fuel system raises CalculationUpdated, the inherited UpdateReadonlyProperties call refreshes the
 * computed values. Edits to the check values pass through SetCheckFuelPressure, which refuses any
 * pressure that leaves less than 30 PSI of headroom and shows a warning instead.
 */
using System.ComponentModel;
using JalvoTo.Calculator.Model;
using JalvoTo.Models;
using JalvoTo.Service.Window;
using Caliburn.Micro;

namespace JalvoTo.ViewModels.Tools
{
    public class LeanoutsViewModel : BaseViewModel
    {
        /// <summary>
        /// Shared model whose FuelSystem holds both the user inputs written by the setters below
        /// and the computed results read by the read-only properties.
        /// </summary>
        private readonly EvterexRacerModel _model;
        /// <summary>
        /// Used here only to show the warning when a check pressure exceeds the allowed maximum.
        /// </summary>
        private readonly IWindowService _windowService;

        public LeanoutsViewModel(EvterexRacerModel model, IWindowService windowService)
        {
            _model = model;
            _windowService = windowService;

            // Subscribe calculation updated & update Readonly properties
            _model.FuelSystem.CalculationUpdated += (s, e) => UpdateReadonlyProperties();
            // Runs once right away, so the view shows the current model values before the first
            // CalculationUpdated event arrives.
            UpdateReadonlyProperties();
        }

        /// <summary>
        /// Every property notification, whatever property it names, triggers a recalculation;
        /// unchanged values never reach this point because each setter returns early.
        /// </summary>
        public override void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);

            // Not awaited here; results come back through the CalculationUpdated handler attached
            // in the constructor.
            _model.FuelSystem.CalculateAsync();
        }

        #region Readonly properties

        /// <summary>
        /// Read-only values are pass-throughs to the fuel system's computed results, so they change
        /// only after a recalculation and a refresh.
        /// </summary>
        [ReadOnlyProperty]
        public double L1Flow => _model.FuelSystem.L1Flow;

        [ReadOnlyProperty]
        public double L1Flow9000 => _model.FuelSystem.L1Flow9000;

        [ReadOnlyProperty]
        public double L2Flow => _model.FuelSystem.L2Flow;

        [ReadOnlyProperty]
        public double L2Flow9000 => _model.FuelSystem.L2Flow9000;

        [ReadOnlyProperty]
        public double L3Flow => _model.FuelSystem.L3Flow;

        [ReadOnlyProperty]
        public double L3Flow9000 => _model.FuelSystem.L3Flow9000;

        [ReadOnlyProperty]
        public double L4Flow => _model.FuelSystem.L4Flow;

        [ReadOnlyProperty]
        public double L4Flow9000 => _model.FuelSystem.L4Flow9000;

        [ReadOnlyProperty]
        public double CustomRPM => _model.FuelSystem.CustomRpm;

        #endregion

        #region Writeable Properties

        /// <summary>
        /// Every writeable setter follows one pattern: compare with the current model value, return
        /// early if it is equal, write to the model, then notify, which also recalculates.
        /// </summary>
        [WriteableProperty]
        public bool L1Check8000
        {
            get { return _model.FuelSystem.L1Check8000; }
            set
            {
                // The early return skips both the notification and the recalculation, so writing
                // true over true does nothing.
                if (L1Check8000 == value)
                {
                    return;
                }

                _model.FuelSystem.L1Check8000 = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(L1Check8000)));
            }
        }

        [WriteableProperty]
        public double L1Jet
        {
            get { return _model.FuelSystem.L1Jet; }
            set
            {
                // Exact double comparison: 1.0 against 1.0 returns early, while a value that
                // differs only in the last bit is treated as a change.
                if (L1Jet == value)
                {
                    return;
                }

                _model.FuelSystem.L1Jet = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(L1Jet)));
            }
        }

        /// <summary>
        /// Unlike Jet, the check value is validated against the fuel pump's pressure limit before
        /// it reaches the model.
        /// </summary>
        [WriteableProperty]
        public double L1Check
        {
            get { return _model.FuelSystem.L1Check; }
            set
            {
                if (L1Check == value)
                {
                    return;
                }

                SetCheckFuelPressure(value, x => _model.FuelSystem.L1Check = x ?? 0d);
                // Raised even when SetCheckFuelPressure rejected the value, so a bound view reads
                // back the unchanged model value and drops the rejected entry; a recalculation
                // still runs.
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(L1Check)));
            }
        }

        [WriteableProperty]
        public string L1Description
        {
            get { return _model.FuelSystem.L1Description; }
            set
            {
                // The static string.Equals accepts null on either side, and two nulls count as
                // equal, so clearing an already empty description does nothing.
                if (string.Equals(L1Description, value))
                {
                    return;
                }

                _model.FuelSystem.L1Description = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(L1Description)));
            }
        }

        /// <summary>
        /// L2 through L4 repeat the L1 members exactly, each bound to its own FuelSystem fields.
        /// </summary>
        [WriteableProperty]
        public bool L2Check8000
        {
            get { return _model.FuelSystem.L2Check8000; }
            set
            {
                if (L2Check8000 == value)
                {
                    return;
                }

                _model.FuelSystem.L2Check8000 = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(L2Check8000)));
            }
        }

        [WriteableProperty]
        public double L2Jet
        {
            get { return _model.FuelSystem.L2Jet; }
            set
            {
                if (L2Jet == value)
                {
                    return;
                }

                _model.FuelSystem.L2Jet = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(L2Jet)));
            }
        }

        /// <summary>
        /// Same pressure check as L1Check; only the assigner lambda differs, writing into L2Check.
        /// </summary>
        [WriteableProperty]
        public double L2Check
        {
            get { return _model.FuelSystem.L2Check; }
            set
            {
                if (L2Check == value)
                {
                    return;
                }

                // The double value converts implicitly to double?, so from here the lambda always
                // receives a number, and the 0 fallback is used only for a null argument.
                SetCheckFuelPressure(value, x => _model.FuelSystem.L2Check = x ?? 0d);
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(L2Check)));
            }
        }

        [WriteableProperty]
        public string L2Description
        {
            get { return _model.FuelSystem.L2Description; }
            set
            {
                if (string.Equals(L2Description, value))
                {
                    return;
                }

                _model.FuelSystem.L2Description = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(L2Description)));
            }
        }

        [WriteableProperty]
        public bool L3Check8000
        {
            get { return _model.FuelSystem.L3Check8000; }
            set
            {
                if (L3Check8000 == value)
                {
                    return;
                }

                _model.FuelSystem.L3Check8000 = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(L3Check8000)));
            }
        }

        [WriteableProperty]
        public double L3Jet
        {
            get { return _model.FuelSystem.L3Jet; }
            set
            {
                if (L3Jet == value)
                {
                    return;
                }

                _model.FuelSystem.L3Jet = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(L3Jet)));
            }
        }

        /// <summary>
        /// Same pressure check as L1Check, writing into L3Check when accepted.
        /// </summary>
        [WriteableProperty]
        public double L3Check
        {
            get { return _model.FuelSystem.L3Check; }
            set
            {
                if (L3Check == value)
                {
                    return;
                }

                SetCheckFuelPressure(value, x => _model.FuelSystem.L3Check = x ?? 0d);
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(L3Check)));
            }
        }

        [WriteableProperty]
        public string L3Description
        {
            get { return _model.FuelSystem.L3Description; }
            set
            {
                if (string.Equals(L3Description, value))
                {
                    return;
                }

                _model.FuelSystem.L3Description = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(L3Description)));
            }
        }

        [WriteableProperty]
        public bool L4Check8000
        {
            get { return _model.FuelSystem.L4Check8000; }
            set
            {
                if (L4Check8000 == value)
                {
                    return;
                }

                _model.FuelSystem.L4Check8000 = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(L4Check8000)));
            }
        }

        [WriteableProperty]
        public double L4Jet
        {
            get { return _model.FuelSystem.L4Jet; }
            set
            {
                if (L4Jet == value)
                {
                    return;
                }

                _model.FuelSystem.L4Jet = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(L4Jet)));
            }
        }

        /// <summary>
        /// Same pressure check as L1Check, writing into L4Check when accepted.
        /// </summary>
        [WriteableProperty]
        public double L4Check
        {
            get { return _model.FuelSystem.L4Check; }
            set
            {
                if (L4Check == value)
                {
                    return;
                }

                SetCheckFuelPressure(value, x => _model.FuelSystem.L4Check = x ?? 0d);
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(L4Check)));
            }
        }

        [WriteableProperty]
        public string L4Description
        {
            get { return _model.FuelSystem.L4Description; }
            set
            {
                if (string.Equals(L4Description, value))
                {
                    return;
                }

                _model.FuelSystem.L4Description = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(L4Description)));
            }
        }

        #endregion

        /// <summary>
        /// Applies a check pressure through the caller's assigner only if it stays within the
        /// limit. The assigner lets all four check properties share one rule.
        /// </summary>
        private void SetCheckFuelPressure(double? value, System.Action<double?> assigner)
        {
            // Leaves 30 PSI of headroom. For example, FuelSystemPreasurePlusOffset = 100 gives a
            // maximum of 70. A value of 70 is accepted because the test is strictly greater, while
            // 70.5 is rejected.
            var maximumFuelPressure = _model.FuelSystem.FuelSystemPreasurePlusOffset - 30;

            // A null value makes the lifted comparison false, so null goes to the assigner, which
            // stores 0.
            if (value > maximumFuelPressure)
            {
                // Only shows a message, with the computed maximum in its text. Nothing is thrown
                // and the model keeps its previous value.
                _windowService.ShowMessageBox("Warrning", $"Time to install larger injectors, 30 PSI of fuelpressure headroom is wise, {maximumFuelPressure} PSI is the maximum for your test fuelpump", System.Windows.MessageBoxButton.OK);
            }
            else
            {
                // Writes the accepted value into the model's matching check field. Notification
                // and recalculation are left to the calling setter.
                assigner(value);
            }
        }

        /// <summary>
        /// All leanouts.
        /// </summary>
        public System.Collections.ArrayList Leanouts => _model.FuelSystem.Leanouts;
    }
}
