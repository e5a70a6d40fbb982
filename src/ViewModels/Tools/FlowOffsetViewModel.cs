/*
 * Backs a flow offset tool that picks a reference RPM and checks a measured flow against a band
 * around the model's fuel figure. The selection and the custom flow are held here and are not
 * written back to the model. IsFlowOverrideEnabled is copied from the model only once, at
 * construction. The minimum and maximum meter values are computed on demand from the selected RPM.
 * Validation follows IDataErrorInfo: each lookup records whether the named property failed, and
 * HasErrors reports whether any recorded property failed.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using Caliburn.Micro;
using JalvoTo.Calculator.Model;
using JalvoTo.Models;

namespace JalvoTo.ViewModels.Tools
{
    public class FlowOffsetViewModel : BaseViewModel, IDataErrorInfo
    {
        readonly EvterexRacerModel _model;
        bool _hasSelectedFlowOffsetRpmOption;
        bool _isFlowOverrideEnabled;
        double _selectedFlowOffsetRpmOption;
        double _customFlowMeterFlow;

        public FlowOffsetViewModel(EvterexRacerModel model)
        {
            _model = model;
            // Assigned through the property so a change notification is raised. Later changes to
            // the model's UseFlowOffset are not picked up.
            IsFlowOverrideEnabled = _model.FuelSystem.UseFlowOffset;
            UpdateReadonlyProperties();
        }

        public IEnumerable<double> FlowOffsetRpmOptionsList
        {
            get
            {
                // A new list is built on each read: the fixed 8000 option, followed by the model's
                // current CustomRpm.
                return new List<double>
                {
                    8000,
                    _model.FuelSystem.CustomRpm
                };
            }
        }

        public EvterexRacerModel Model
        {
            get { return _model; }
        }

        public bool HasSelectedFlowOffsetRpmOption
        {
            get { return _hasSelectedFlowOffsetRpmOption; }
            set
            {
                if (_hasSelectedFlowOffsetRpmOption == value)
                    return;

                _hasSelectedFlowOffsetRpmOption = value;
                NotifyOfPropertyChange("HasSelectedFlowOffsetRpmOption");
            }
        }

        public bool IsFlowOverrideEnabled
        {
            get { return _isFlowOverrideEnabled; }
            set
            {
                if (_isFlowOverrideEnabled == value)
                    return;

                _isFlowOverrideEnabled = value;
                NotifyOfPropertyChange("IsFlowOverrideEnabled");
            }
        }

        public double SelectedFlowOffsetRpmOption
        {
            get { return _selectedFlowOffsetRpmOption; }
            set
            {
                if (_selectedFlowOffsetRpmOption == value)
                    return;

                _selectedFlowOffsetRpmOption = value;
                NotifyOfPropertyChange("SelectedFlowOffsetRpmOption");
                // Both meter limits depend on the selected RPM, so their bindings are refreshed
                // together with it.
                NotifyOfPropertyChange("MaximumFlowMeter");
                NotifyOfPropertyChange("MinimumFlowMeter");
            }
        }

        public double CustomFlowMeterFlow
        {
            get { return _customFlowMeterFlow; }
            set
            {
                if (_customFlowMeterFlow == value)
                    return;

                _customFlowMeterFlow = value;
                NotifyOfPropertyChange("CustomFlowMeterFlow");
            }
        }

        [ReadOnlyProperty]
        public double MaximumFlowMeter
        {
            get
            {
                // An RPM within 0.005 of 8000 uses CurrentFuel, and any other value uses
                // CurrentFuel9000. That includes the default of 0 before any selection is made.
                // For example, with 8000 selected and a CurrentFuel of 100, the maximum is 110 and
                // the minimum is 90.
                return (Math.Abs(SelectedFlowOffsetRpmOption - 8000d) < 0.005
                    ? _model.FuelSystem.CurrentFuel
                    : _model.FuelSystem.CurrentFuel9000)*1.1;
            }
        }

        [ReadOnlyProperty]
        public double MinimumFlowMeter
        {
            get
            {
                return (Math.Abs(SelectedFlowOffsetRpmOption - 8000d) < 0.005
                    ? _model.FuelSystem.CurrentFuel
                    : _model.FuelSystem.CurrentFuel9000)*0.9;
            }
        }

        #region Input validation

        /// <summary>
        /// Maps each validated property name to true when its last validation failed.
        /// </summary>
        readonly ConcurrentDictionary<string, bool> _validationDictionary = new ConcurrentDictionary<string, bool>();

        #region IDataErrorInfo Members

        public string this[string columnName]
        {
            get
            {
                string result = GetValidationError(columnName);

                // Each column keeps its latest result. A column that passes stays in the
                // dictionary as false. The whole-object lookup made by Error has a null key and
                // is not recorded.
                if (columnName != null)
                {
                    if (!string.IsNullOrEmpty(result))
                        _validationDictionary[columnName] = true;
                    else
                        _validationDictionary[columnName] = false;
                }

                // HasErrors is raised after every lookup so that bindings can re-read the combined
                // state.
                NotifyOfPropertyChange(() => HasErrors);
                return result;
            }
        }

        [ReadOnlyProperty]
        public bool HasErrors
        {
            // False while the dictionary is empty or while every recorded property last passed.
            get { return _validationDictionary.Any(p => p.Value); }
        }

        private string GetValidationError(string propertyName, double? value = null)
        {
            // The indexer treats an empty result as passing.
            string result = string.Empty;

            return result;
        }
        #endregion

        public string Error
        {
            // The null key runs validation without recording a result, but it still raises the
            // HasErrors notification.
            get { return this[null]; }
        }

        #endregion
    }
}
