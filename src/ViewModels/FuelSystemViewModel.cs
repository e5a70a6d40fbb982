/*
 * Presents the fuel system inputs and results of the shared calculation model to a WPF view, and
 * keeps the two in step. Input setters write straight into the model's FuelSystem. Each
 * notification raised through the public OnPropertyChanged method also starts a recalculation.
 * When the model reports CalculationUpdated, every property is refreshed on the dispatcher thread.
 * Mediator messages drive the rest: a file load wires the three nozzle view models so their edits
 * recalculate and wait, a settings change refreshes RPM-dependent values, and panel messages set
 * ShowHidingPanel. Validation runs through IDataErrorInfo, which records pass or fail per property
 * name in a shared map that also decides whether the panel is shown.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using JalvoTo.Calculator.Model;
using JalvoTo.Common.Mediator;
using JalvoTo.Common.Mediator.Events;
using JalvoTo.Models;
using JalvoTo.Service.Window;
using JalvoTo.Services.License;
using JalvoTo.ViewModels.Nozzles;
using MessageBox = System.Windows.MessageBox;

namespace JalvoTo.ViewModels
{
	/// <summary>
	/// MEF exports this under its concrete type. It owns the three nozzle view models and relays
	/// every input edit to the shared EvterexRacerModel.
	/// </summary>
	[Export(typeof(FuelSystemViewModel))]
	public class FuelSystemViewModel : BaseViewModel, ISingleInstance, IShell, IDataErrorInfo,
	                                   IAmObserver<LoadFileEventArgs>, IAmObserver<SettingsChangedEventArgs>,
	                                   IAmObserver<FuelSystemPanelEventArgs>
	{
		/// <summary>
		/// The single calculation model that every property here reads from and writes to; the
		/// constructor passes the same instance to all three nozzle view models.
		/// </summary>
		private readonly     EvterexRacerModel           _model;
		private readonly     IMediator                _mediator;
		private readonly     ILicenseManager          _licenseManager;
		private readonly     IWindowService           _windowService;
		/// <summary>
		/// Tri-state panel flag. ValidateProperty sets it to true while any recorded property fails
		/// and to null once none do, and panel messages from the mediator can set any of the three
		/// values.
		/// </summary>
		private              bool?                    _showHidingPanel;
		private              NozzleEntryViewModel     _injector;
		private              NozzleEntryViewModel     _primaryManifold;
		private              NozzleEntryViewModel     _secondaryManifold;
		/// <summary>
		/// Pass or fail per validated property name, written by ValidateProperty and the indexer.
		/// Entries are only overwritten and never removed, so HasErrors reflects the last result
		/// for every name ever checked.
		/// </summary>
		private readonly     ConcurrentDictionary<string, bool> _errors = new ConcurrentDictionary<string, bool>();

		/// <summary>
		/// The nozzle view models are assigned through their setters, so each assignment already
		/// goes through OnPropertyChanged and starts a model calculation before the
		/// CalculationUpdated handler is attached below. The nozzle change handlers are not
		/// attached here; that happens on each file load.
		/// </summary>
		public FuelSystemViewModel(EvterexRacerModel model,
		                           IMediator mediator,
		                           ILicenseManager licenseManager,
		                           IWindowService windowService)
		{
			_model          = model;
			_mediator       = mediator;
			_licenseManager = licenseManager;
			_windowService  = windowService;
			Injector        = new InjectorNozzleEntryViewModel(model, mediator);
			PrimaryManifold = new PrimaryNozzleEntryViewModel(model, mediator);
			SecondaryManifold = new SecondaryNozzleEntryViewModel(model, mediator);
			// From here on, every finished calculation refreshes the bindings through
			// OnCalculationUpdated.
			_model.FuelSystem.CalculationUpdated += OnCalculationUpdated;

			NotifyOfPropertyChange(() => LicenseType);

			// Subscribing last means mediator messages only reach an instance whose fields and
			// handlers are all set; the three Handle methods are the receivers.
			mediator.Subscribe<LoadFileEventArgs>(this);
			mediator.Subscribe<SettingsChangedEventArgs>(this);
			mediator.Subscribe<FuelSystemPanelEventArgs>(this);
		}

		/// <summary>
		/// Only Handle(LoadFileEventArgs) attaches this to the nozzle view models, so nozzle edits
		/// start no calculation here until a file has been loaded. Unlike OnPropertyChanged, it
		/// blocks until the calculation finishes.
		/// </summary>
		private void OnNozzlesChanged(object sender, PropertyChangedEventArgs e)
		{
			_model.FuelSystem.CalculateAsync().Wait();
		}

	    /// <summary>
	    /// Every setter here notifies through this method, so each notification both reaches the
	    /// view and starts a model calculation without waiting for it. A setter that raises Error,
	    /// HasErrors and its own name therefore starts three calculations per edit.
	    /// </summary>
	    public void OnPropertyChanged(PropertyChangedEventArgs e)
        {
	        base.OnPropertyChanged(e);
            _model.FuelSystem.CalculateAsync();
        }

        /// <summary>
        /// Copies the panel state from the message; the setter compares again and raises the change
        /// notifications itself.
        /// </summary>
        public void Handle(FuelSystemPanelEventArgs eventArgs)
		{
			if (ShowHidingPanel != eventArgs.ShowHidingPanel)
			{
				ShowHidingPanel = eventArgs.ShowHidingPanel;
			}
		}

		/// <summary>
		/// Runs on every file load. After the nozzle handlers are rewired, each nozzle view model
		/// is told to push its update, and then all bindings are refreshed from the model.
		/// </summary>
		public void Handle(LoadFileEventArgs eventArgs)
		{
			// Each load removes the handlers before adding them, so every nozzle group keeps one.
			Injector.PropertyChanged -= OnNozzlesChanged;
			Injector.PropertyChanged += OnNozzlesChanged;

			PrimaryManifold.PropertyChanged -= OnNozzlesChanged;
			PrimaryManifold.PropertyChanged += OnNozzlesChanged;

			SecondaryManifold.PropertyChanged -= OnNozzlesChanged;
			SecondaryManifold.PropertyChanged += OnNozzlesChanged;

			Injector.ForceNozzleUpdate();
			PrimaryManifold.ForceNozzleUpdate();
			SecondaryManifold.ForceNozzleUpdate();
			
			UpdateAllProperties();
		}

		/// <summary>
		/// Show9000RPM and CustomRpm are re-read first, and then the recalculation runs and is
		/// waited on. When that calculation raises CalculationUpdated, the remaining properties are
		/// refreshed.
		/// </summary>
		public void Handle(SettingsChangedEventArgs eventArgs)
		{
			NotifyOfPropertyChange(() => Show9000RPM);
			NotifyOfPropertyChange(() => CustomRpm);
			Calculation.FuelSystem.CalculateAsync().Wait();
		}

		/// <summary>
		/// The event handler signature requires async void. InvokeAsync runs UpdateAllProperties on
		/// the application dispatcher, whichever thread raised the event, so bound properties are
		/// re-read on the UI thread.
		/// </summary>
		private async void OnCalculationUpdated(object sender, CalculationUpdatedEventArgs e)
		{
			await Application.Current.Dispatcher.InvokeAsync(UpdateAllProperties);
		}

		/// <summary>
		/// Exposes the shared model itself; the wrapper properties below all go through its
		/// FuelSystem.
		/// </summary>
		public EvterexRacerModel Calculation
		{
			get { return _model; }
		}

        /// <summary>
        /// The equality check skips assignments that change nothing, so reassigning the same nozzle
        /// view model starts no calculation.
        /// </summary>
        [WriteableProperty]
		public NozzleEntryViewModel Injector
		{
			get { return _injector; }
			set
			{
				if (Equals(_injector, value))
				{
					return;
				}
				_injector = value;
				OnPropertyChanged(new PropertyChangedEventArgs("Injector"));
			}
		}

        [WriteableProperty]
		public NozzleEntryViewModel PrimaryManifold
		{
			get { return _primaryManifold; }
			set
			{
				if (Equals(_primaryManifold, value))
				{
					return;
				}
				_primaryManifold = value;
				OnPropertyChanged(new PropertyChangedEventArgs("PrimaryManifold"));
			}
		}

        [WriteableProperty]
		public NozzleEntryViewModel SecondaryManifold
		{
			get { return _secondaryManifold; }
			set
			{
				if (Equals(_secondaryManifold, value))
				{
					return;
				}
				_secondaryManifold = value;
				OnPropertyChanged(new PropertyChangedEventArgs("SecondaryManifold"));
			}
		}

        /// <summary>
        /// Setters of this shape compare with exact double equality and store the value in the
        /// model. They then raise Error and HasErrors before their own name, so the view re-queries
        /// validation along with the new value.
        /// </summary>
        [WriteableProperty]
		public double Boost
		{
			get { return Calculation.FuelSystem.Boost; }
			set
			{
				if (Boost == value)
				{
					return;
				}

				Calculation.FuelSystem.Boost = value;

				OnPropertyChanged(new PropertyChangedEventArgs("Error"));
				OnPropertyChanged(new PropertyChangedEventArgs("HasErrors"));
				OnPropertyChanged(new PropertyChangedEventArgs("Boost"));
			}
		}

        [WriteableProperty]
		public double Boost9000
		{
			get { return Calculation.FuelSystem.Boost9000; }
			set
			{
				if (Boost9000 == value)
				{
					return;
				}

				Calculation.FuelSystem.Boost9000 = value;

				OnPropertyChanged(new PropertyChangedEventArgs("Error"));
				OnPropertyChanged(new PropertyChangedEventArgs("HasErrors"));
				OnPropertyChanged(new PropertyChangedEventArgs("Boost9000"));
			}
		}

        [WriteableProperty]
		public double RequiredFuelCCTurn
		{
			get { return Calculation.FuelSystem.RequiredFuelCCTurn; }
			set
			{
				if (RequiredFuelCCTurn == value)
				{
					return;
				}

				Calculation.FuelSystem.RequiredFuelCCTurn = value;

				OnPropertyChanged(new PropertyChangedEventArgs("Error"));
				OnPropertyChanged(new PropertyChangedEventArgs("HasErrors"));
				OnPropertyChanged(new PropertyChangedEventArgs("RequiredFuelCCTurn"));
			}
		}

        [WriteableProperty]
		public double RequiredFuelCCTurn9000
		{
			get { return Calculation.FuelSystem.RequiredFuelCCTurn9000; }
			set
			{
				if (RequiredFuelCCTurn9000 == value)
				{
					return;
				}

				Calculation.FuelSystem.RequiredFuelCCTurn9000 = value;

				OnPropertyChanged(new PropertyChangedEventArgs("Error"));
				OnPropertyChanged(new PropertyChangedEventArgs("HasErrors"));
				OnPropertyChanged(new PropertyChangedEventArgs("RequiredFuelCCTurn9000"));
			}
		}

        [WriteableProperty]
		public double RequiredFuel
		{
			get { return Calculation.FuelSystem.RequiredFuel; }
			set
			{
				if (RequiredFuel == value)
				{
					return;
				}

				Calculation.FuelSystem.RequiredFuel = value;

				OnPropertyChanged(new PropertyChangedEventArgs("Error"));
				OnPropertyChanged(new PropertyChangedEventArgs("HasErrors"));
				OnPropertyChanged(new PropertyChangedEventArgs("RequiredFuel"));
			}
		}

        [WriteableProperty]
		public double RequiredFuel9000
		{
			get { return Calculation.FuelSystem.RequiredFuel9000; }
			set
			{
				if (RequiredFuel9000 == value)
				{
					return;
				}

				Calculation.FuelSystem.RequiredFuel9000 = value;

				OnPropertyChanged(new PropertyChangedEventArgs("Error"));
				OnPropertyChanged(new PropertyChangedEventArgs("HasErrors"));
				OnPropertyChanged(new PropertyChangedEventArgs("RequiredFuel9000"));
			}
		}

        /// <summary>
        /// Turning the flag on shows a notice that names the current CustomRpm; turning it off
        /// shows nothing. CurrentFuel9000 is raised as well, so its binding is re-read together
        /// with the flag.
        /// </summary>
        [WriteableProperty]
		public bool Show9000RPM
		{
			get { return Calculation.FuelSystem.Use9000RPM; }
			set
			{
				if (Show9000RPM == value)
				{
					return;
				}

				Calculation.FuelSystem.Use9000RPM = value;

				if (Calculation.FuelSystem.Use9000RPM)
				{
					_windowService.ShowMessageBox("Please Note",
					                                            $"Flow and pressure calculation will be based on {Calculation.FuelSystem.CustomRpm} RPM. If injector or primary manifold area inputs are user selected, you are required to manually set the correct pressure or flow in the 8000 RPM calulations.",
					                                            MessageBoxButton.OK);
				}

				NotifyOfPropertyChange(() => Show9000RPM);
				OnPropertyChanged(new PropertyChangedEventArgs("CurrentFuel9000"));
			}
		}

        /// <summary>
        /// The comparison is ordinal, so a value that differs only in letter case counts as a new
        /// selection.
        /// </summary>
        [WriteableProperty]
		public string SelectedManifolds
		{
			get { return Calculation.FuelSystem.SelectedManifolds; }
			set
			{
				if (string.Equals(SelectedManifolds, value, StringComparison.Ordinal))
				{
					return;
				}

				Calculation.FuelSystem.SelectedManifolds = value;

				// IsDualSelected is read after the new selection has been stored in the model.
				// Both branches send the same Secondary selection message, with its two numeric
				// arguments in swapped order.
				if (IsDualSelected)
				{
					_mediator.RaiseEvent(new NozzleSelectionChangedEventArgs(NozzleSelectionType.Secondary,
					                                                         0,
					                                                         8));
				}
				else
				{
					_mediator.RaiseEvent(new NozzleSelectionChangedEventArgs(NozzleSelectionType.Secondary,
					                                                         8,
					                                                         0));
				}

				OnPropertyChanged(new PropertyChangedEventArgs("SelectedManifolds"));
			}
		}

        /// <summary>
        /// The check inputs, FuelSystemPressureOffset and CurrentFuelType raise only their own name
        /// and not Error or HasErrors; ValidateProperty has no case for them.
        /// </summary>
        [WriteableProperty]
		public double HatCheck
		{
			get { return Calculation.FuelSystem.HatCheck; }
			set
			{
				if (HatCheck == value)
				{
					return;
				}

				Calculation.FuelSystem.HatCheck = value;

				OnPropertyChanged(new PropertyChangedEventArgs("HatCheck"));
			}
		}

        [WriteableProperty]
		public double IdleCheck
		{
			get { return Calculation.FuelSystem.IdleCheck; }
			set
			{
				if (IdleCheck == value)
				{
					return;
				}

				Calculation.FuelSystem.IdleCheck = value;

				OnPropertyChanged(new PropertyChangedEventArgs("IdleCheck"));
			}
		}

        [WriteableProperty]
		public double PrimaryCheck
		{
			get { return Calculation.FuelSystem.PrimaryCheck; }
			set
			{
				if (PrimaryCheck == value)
				{
					return;
				}

				Calculation.FuelSystem.PrimaryCheck = value;

				OnPropertyChanged(new PropertyChangedEventArgs("PrimaryCheck"));
			}
		}

        [WriteableProperty]
		public double SecondaryCheck
		{
			get { return Calculation.FuelSystem.SecondaryCheck; }
			set
			{
				if (SecondaryCheck == value)
				{
					return;
				}

				Calculation.FuelSystem.SecondaryCheck = value;

				OnPropertyChanged(new PropertyChangedEventArgs("SecondaryCheck"));
			}
		}

        [WriteableProperty]
		public double FuelSystemPressureOffset
		{
			get { return Calculation.FuelSystem.FuelSystemPressureOffset; }
			set
			{
				if (FuelSystemPressureOffset == value)
				{
					return;
				}

				Calculation.FuelSystem.FuelSystemPressureOffset = value;

				OnPropertyChanged(new PropertyChangedEventArgs("FuelSystemPressureOffset"));
			}
		}

        [WriteableProperty]
		public string CurrentFuelType
		{
			get { return Calculation.FuelSystem.CurrentFuelType; }
			set
			{
				if (string.Equals(CurrentFuelType, value, StringComparison.Ordinal))
				{
					return;
				}

				Calculation.FuelSystem.CurrentFuelType = value;

				OnPropertyChanged(new PropertyChangedEventArgs("CurrentFuelType"));
			}
		}

        /// <summary>
        /// Nullable, unlike the other results, so the view can show an empty value whenever the
        /// model has none.
        /// </summary>
        [ReadOnlyProperty]
		public double? FlowOffset
		{
			get { return Calculation.FuelSystem.FlowOffset; }
		}

        /// <summary>
        /// Alias of PumpLoopDiameter: both read and write the same model field. This one raises
        /// only its own name, so a view bound to the other alias is not told of the change until
        /// the next full refresh.
        /// </summary>
        [WriteableProperty]
		public double N1PumpLoopDiameter
		{
			get
			{
				return Calculation.FuelSystem.PumpLoopDiameter;
			}
			set
			{
				if (N1PumpLoopDiameter == value)
				{
					return;
				}

				Calculation.FuelSystem.PumpLoopDiameter = value;

				OnPropertyChanged(new PropertyChangedEventArgs("N1PumpLoopDiameter"));
			}
		}

        /// <summary>
        /// Alias of LoopCheck on the same model field; like N1PumpLoopDiameter, it raises only its
        /// own name.
        /// </summary>
        [WriteableProperty]
		public double N1LoopCheck
		{
			get { return Calculation.FuelSystem.LoopCheck; }
			set
			{
				if (N1LoopCheck == value)
				{
					return;
				}

				Calculation.FuelSystem.LoopCheck = value;

				OnPropertyChanged(new PropertyChangedEventArgs("N1LoopCheck"));
			}
		}

        /// <summary>
        /// Validated under this name with a 0 to 150 limit, while the N1 alias of the same field
        /// allows 0 to 300. A stored 200 therefore passes one check and fails the other.
        /// </summary>
        [WriteableProperty]
		public double PumpLoopDiameter
		{
			get { return Calculation.FuelSystem.PumpLoopDiameter; }
			set
			{
				if (PumpLoopDiameter == value)
				{
					return;
				}

				Calculation.FuelSystem.PumpLoopDiameter = value;

				OnPropertyChanged(new PropertyChangedEventArgs("Error"));
				OnPropertyChanged(new PropertyChangedEventArgs("HasErrors"));
				OnPropertyChanged(new PropertyChangedEventArgs("PumpLoopDiameter"));
			}
		}

        [WriteableProperty]
		public double LoopCheck
		{
			get { return Calculation.FuelSystem.LoopCheck; }
			set
			{
				if (LoopCheck == value)
				{
					return;
				}

				Calculation.FuelSystem.LoopCheck = value;

				OnPropertyChanged(new PropertyChangedEventArgs("Error"));
				OnPropertyChanged(new PropertyChangedEventArgs("HasErrors"));
				OnPropertyChanged(new PropertyChangedEventArgs("LoopCheck"));
			}
		}

        /// <summary>
        /// The second loop has its own model fields and, like the N1 alias, has no validation rule.
        /// </summary>
        [WriteableProperty]
		public double N2PumpLoopDiameter
		{
			get { return Calculation.FuelSystem.N2PumpLoopDiameter; }
			set
			{
				if (N2PumpLoopDiameter == value)
				{
					return;
				}

				Calculation.FuelSystem.N2PumpLoopDiameter = value;

				OnPropertyChanged(new PropertyChangedEventArgs("N2PumpLoopDiameter"));
			}
		}

        [WriteableProperty]
		public double N2LoopCheck
		{
			get { return Calculation.FuelSystem.N2LoopCheck; }
			set
			{
				if (N2LoopCheck == value)
				{
					return;
				}

				Calculation.FuelSystem.N2LoopCheck = value;

				OnPropertyChanged(new PropertyChangedEventArgs("N2LoopCheck"));
			}
		}

        /// <summary>
        /// Validated as 4 to 40 inclusive: 4 passes and 3.9 fails.
        /// </summary>
        [WriteableProperty]
		public double PumpFlow
		{
			get { return Calculation.FuelSystem.PumpFlow; }
			set
			{
				if (PumpFlow == value)
				{
					return;
				}

				Calculation.FuelSystem.PumpFlow = value;

				OnPropertyChanged(new PropertyChangedEventArgs("Error"));
				OnPropertyChanged(new PropertyChangedEventArgs("HasErrors"));
				OnPropertyChanged(new PropertyChangedEventArgs("PumpFlow"));
			}
		}

        /// <summary>
        /// Also raises PumpFlow, so its binding and any validation on it are re-read when this
        /// value changes.
        /// </summary>
        [WriteableProperty]
		public double PumpFlow9000
		{
			get { return Calculation.FuelSystem.PumpFlow9000; }
			set
			{
				if (PumpFlow9000 == value)
				{
					return;
				}

				Calculation.FuelSystem.PumpFlow9000 = value;

				NotifyOfPropertyChange(() => PumpFlow);
				OnPropertyChanged(new PropertyChangedEventArgs("PumpFlow9000"));
			}
		}

        /// <summary>
        /// Results and bounds computed by the model. No setter here raises their names, so the view
        /// sees new values only when UpdateAllProperties runs after a calculation or a load. The
        /// minimum and maximum pairs are the limits that ValidateProperty applies to the
        /// RequiredFuel inputs.
        /// </summary>
        [ReadOnlyProperty]
		public double MinimumRequiredFuel
		{
			get { return Calculation.FuelSystem.MinimumRequiredFuel; }
		}

        [ReadOnlyProperty]
		public double MaximumRequiredFuel
		{
			get { return Calculation.FuelSystem.MaximumRequiredFuel; }
		}

        [ReadOnlyProperty]
		public double MinimumRequiredFuel9000
		{
			get { return Calculation.FuelSystem.MinimumRequiredFuel9000; }
		}

        [ReadOnlyProperty]
		public double MaximumRequiredFuel9000
		{
			get { return Calculation.FuelSystem.MaximumRequiredFuel9000; }
		}

        [ReadOnlyProperty]
		public double MinimumRequiredFuelCCTurn
		{
			get { return Calculation.FuelSystem.MinimumRequiredFuelCCTurn; }
		}

        [ReadOnlyProperty]
		public double MaximumRequiredFuelCCTurn
		{
			get { return Calculation.FuelSystem.MaximumRequiredFuelCCTurn; }
		}

        [ReadOnlyProperty]
		public double MinimumRequiredFuelCCTurn9000
		{
			get { return Calculation.FuelSystem.MinimumRequiredFuelCCTurn9000; }
		}

        [ReadOnlyProperty]
		public double MaximumRequiredFuelCCTurn9000
		{
			get { return Calculation.FuelSystem.MaximumRequiredFuelCCTurn9000; }
		}

        [ReadOnlyProperty]
		public double N1PumpLoopFlow
		{
			get { return Calculation.FuelSystem.PumpLoopFlow; }
		}

        [ReadOnlyProperty]
		public double N1PumpLoopFlow9000
		{
			get { return Calculation.FuelSystem.PumpLoopFlow9000; }
		}

        [ReadOnlyProperty]
		public double N2PumpLoopFlow
		{
			get { return Calculation.FuelSystem.N2PumpLoopFlow; }
		}

        [ReadOnlyProperty]
		public double N2PumpLoopFlow9000
		{
			get { return Calculation.FuelSystem.N2PumpLoopFlow9000; }
		}

        [ReadOnlyProperty]
		public double CurrentFuelWithOffset
		{
			get { return Calculation.FuelSystem.CurrentFuelWithOffset; }
		}

        [ReadOnlyProperty]
		public double CurrentFuel9000WithOffset
		{
			get { return Calculation.FuelSystem.CurrentFuel9000WithOffset; }
		}

        [ReadOnlyProperty]
		public double CurrentFuelCCTurnWithOffset
		{
			get { return Calculation.FuelSystem.CurrentFuelCCTurnWithOffset; }
		}

        [ReadOnlyProperty]
		public double CurrentFuelCCTurn9000WithOffset
		{
			get { return Calculation.FuelSystem.CurrentFuelCCTurn9000WithOffset; }
		}

        [ReadOnlyProperty]
		public double CurrentFuelCCTurn
		{
			get { return Calculation.FuelSystem.CurrentFuelCCTurn; }
		}

        [ReadOnlyProperty]
		public double CurrentFuelCCTurn9000
		{
			get { return Calculation.FuelSystem.CurrentFuelCCTurn9000; }
		}

        [ReadOnlyProperty]
		public double CurrentFuel
		{
			get { return Calculation.FuelSystem.CurrentFuel; }
		}

        [ReadOnlyProperty]
		public double CurrentFuel9000
		{
			get { return Calculation.FuelSystem.CurrentFuel9000; }
		}

        [ReadOnlyProperty]
		public double FuelSystemPressurePlusOffset
		{
			get { return Calculation.FuelSystem.FuelSystemPreasurePlusOffset; }
		}

        [ReadOnlyProperty]
		public double FuelSystemPressurePlusOffset9000
		{
			get { return Calculation.FuelSystem.FuelSystemPreasurePlusOffset9000; }
		}

        [ReadOnlyProperty]
		public double PumpFlow9000Increment
		{
			get { return Calculation.FuelSystem.PumpFlow9000Increment; }
		}

        /// <summary>
        /// Used in the Show9000RPM notice and in the 9000 validation messages;
        /// Handle(SettingsChangedEventArgs) raises it again.
        /// </summary>
        [ReadOnlyProperty]
		public double CustomRpm
		{
			get { return this.Calculation.FuelSystem.CustomRpm; }
		}

        /// <summary>
        /// The SelectedManifolds setter reads this to choose which selection message to send.
        /// </summary>
        [ReadOnlyProperty]
		public bool IsDualSelected
		{
			get { return Calculation.FuelSystem.IsDualSelected; }
		}

        [ReadOnlyProperty]
		public double PrimaryManifoldArea
		{
			get { return Calculation.FuelSystem.PrimaryManifoldArea; }
		}

        [ReadOnlyProperty]
		public double PrimaryManifoldAreaPercent
		{
			get { return Calculation.FuelSystem.PrimaryManifoldAreaPercent; }
		}

        [ReadOnlyProperty]
		public double SecondaryManifoldArea
		{
			get { return Calculation.FuelSystem.SecondaryManifoldArea; }
		}

        [ReadOnlyProperty]
		public double SecondaryManifoldAreaPercent
		{
			get { return Calculation.FuelSystem.SecondaryManifoldAreaPercent; }
		}

        [ReadOnlyProperty]
		public double InjectorArea
		{
			get { return Calculation.FuelSystem.InjectorArea; }
		}

        [ReadOnlyProperty]
		public double InjectorAreaPercent
		{
			get { return Calculation.FuelSystem.InjectorAreaPercent; }
		}

        [ReadOnlyProperty]
		public double TotalNozzleArea
		{
			get { return Calculation.FuelSystem.TotalNozzleArea; }
		}

        [ReadOnlyProperty]
		public double TotalNozzleAreaPercent
		{
			get { return Calculation.FuelSystem.TotalNozzleAreaPercent; }
		}

        [ReadOnlyProperty]
		public double TotalBypassArea
		{
			get { return Calculation.FuelSystem.TotalBypassArea; }
		}

        [ReadOnlyProperty]
		public double TotalBypassAreaPercent
		{
			get { return Calculation.FuelSystem.TotalBypassAreaPercent; }
		}

        [ReadOnlyProperty]
		public double TotalOrificeArea
		{
			get { return Calculation.FuelSystem.TotalOrificeArea; }
		}

        [ReadOnlyProperty]
		public double TotalOrificeAreaPercent
		{
			get { return Calculation.FuelSystem.TotalOrificeAreaPercent; }
		}

		/// <summary>
		/// Evaluated on each read from the license manager: "Temporary Full Version" when IsFull
		/// returns true, otherwise "Demo Version". Only the constructor raises it.
		/// </summary>
		public string LicenseType
		{
			get { return _licenseManager.IsFull() ? "Temporary Full Version" : "Demo Version"; }
		}

		/// <summary>
		/// object.Equals treats null, true and false as three distinct states, so only a real
		/// change notifies.
		/// </summary>
		public bool? ShowHidingPanel
		{
			get { return _showHidingPanel; }
			set
			{
				if (object.Equals(_showHidingPanel,
				                  value))
				{
					return;
				}
				_showHidingPanel = value;
				OnPropertyChanged(new PropertyChangedEventArgs("ShowHidingPanel"));
				NotifyOfPropertyChange(() => ShowHidingPanel);
			}
		}

		/// <summary>
		/// Builds a new two-item list on each read, with "Measured Flow" first and "Calculated
		/// Flow" second.
		/// </summary>
		public IEnumerable<string> FlowTypesList
		{
			get
			{
				var flowTypesList = new List<string>();
				flowTypesList.Add("Measured Flow");
				flowTypesList.Add("Calculated Flow");
				return flowTypesList;
			}
		}

        /// <summary>
        /// Looks up a null column name, which the ValidateProperty switch sends to its default
        /// case. This therefore returns an empty string and records nothing, though the indexer
        /// still raises HasErrors.
        /// </summary>
        public string Error
        {
            get { return this[null]; }
        }

        /// <summary>
        /// True while any recorded property last failed validation; names that were never checked
        /// count as passing.
        /// </summary>
        [ReadOnlyProperty]
        public bool HasErrors => _errors.Any(x => x.Value);

	    /// <summary>
	    /// The value parameter is optional, but the indexer passes only the name, so each check
	    /// reads the current property value. Limits are inclusive: a Boost of 100 passes and 100.01
	    /// fails. Unknown names return early without touching the error map or the panel.
	    /// </summary>
	    private string ValidateProperty(string columnName, double? value = null)
        {
            var errMsg = string.Empty;
            switch(columnName)
            {
                case "Boost9000":
                    if (value == null ?
                        Boost9000 < 0.0 || Boost9000 > 100.00 :
                        value < 0.0 || value > 100.0)
                    {
                        errMsg = "Pressure must be between 0 and 100 @" + CustomRpm + " RPM";
                    }
                    break;
                // This message names 8000 RPM as a fixed figure, while the 9000 variants name
                // CustomRpm.
                case "Boost":
                    if (value == null ?
                        Boost < 0.0 || Boost > 100.0 :
                        value < 0.00 || value > 100.00)
                    {
                        errMsg = "Pressure must be between 0 and 100 @8000 RPM";
                    }
                    break;
                case "PumpFlow":
                    if (value == null ?
                        PumpFlow < 4 || PumpFlow > 40.0 :
                        value < 4 || value > 40.0)
                    {
                        errMsg = "Manifold pressure must be between 4 and 40 PSI";
                    }
                    break;
                case "N1PumpLoopDiameter":
                    if(value == null ?
                        PumpLoopDiameter < 0.0 || PumpLoopDiameter > 300.00 :
                        value < 0.0 || value > 300.0)
                    {
                        errMsg = "Manifold diameter must be between 0 and 300 mm";
                    }
                    break;
                case "LoopCheck":
                    if(value == null ?
                        LoopCheck < 0.0 || LoopCheck > 100.00 :
                        value < 0.0 || value > 100.0)
                    {
                        errMsg = "Manifold area percent must be between 0 and 100";
                    }
                    break;
                case "PumpLoopDiameter":
                    if(value == null ?
                        PumpLoopDiameter < 0 || PumpLoopDiameter > 150.0 :
                        value < 0 || value > 150)
                    {
                        errMsg = "Nitrous-1 diameter must be between 0 and 150 mm";
                    }
                    break;
                // The bounds come from the model's computed minimum and maximum, so a value that
                // passed can fail on the next lookup after a recalculation moves them.
                case "RequiredFuel":
                    if(value == null ?
                        RequiredFuel < MinimumRequiredFuel || RequiredFuel > MaximumRequiredFuel :
                        value < MinimumRequiredFuel || value > MaximumRequiredFuel)
                    {
                        errMsg = string.Format("Nozzle flow must be between {0} and {1} PPH @{2} RPM",
                            MinimumRequiredFuel, MaximumRequiredFuel, 8000);

                    }
                    break;
                case "RequiredFuel9000":
                    if(value == null ?
                        RequiredFuel9000 < MinimumRequiredFuel9000 || RequiredFuel9000 > MaximumRequiredFuel9000 :
                        value < MinimumRequiredFuel9000 || value > MaximumRequiredFuel9000)
                    {
                        errMsg = string.Format("Nozzle flow must be between {0} and {1} PPH @{2} RPM",
                            MinimumRequiredFuel9000, MaximumRequiredFuel9000, CustomRpm);

                    }
                    break;
                case "RequiredFuelCCTurn":
                    if(value == null ?
                        RequiredFuelCCTurn < MinimumRequiredFuelCCTurn || RequiredFuelCCTurn > MaximumRequiredFuelCCTurn :
                        value < MinimumRequiredFuelCCTurn || value > MaximumRequiredFuelCCTurn)
                    {
                        errMsg = string.Format("Nozzle flow must be between {0} and {1} CC/Turn @{2} RPM",
                            MinimumRequiredFuelCCTurn, MaximumRequiredFuelCCTurn, 8000);

                    }
                    break;
                case "RequiredFuelCCTurn9000":
                    if(value == null ?
                        RequiredFuelCCTurn9000 < MinimumRequiredFuelCCTurn9000 || RequiredFuelCCTurn9000 > MaximumRequiredFuelCCTurn9000 :
                        value < MinimumRequiredFuelCCTurn9000 || value > MaximumRequiredFuelCCTurn9000)
                    {
                        errMsg = string.Format("Nozzle flow must be between {0} and {1} CC/Turn @{2} RPM",
                            MinimumRequiredFuelCCTurn9000, MaximumRequiredFuelCCTurn9000, CustomRpm);

                    }
                    break;
                default:
                    return string.Empty;
            }

            // Records this name's result before HasErrors is read, so the panel decision includes
            // it.
            if(!string.IsNullOrEmpty(errMsg))
            {
                _errors[columnName] = true;
            }
            else
            {
                _errors[columnName] = false;
            }
            // The panel follows all recorded results, not only this one: if Boost fails and
            // PumpFlow then passes, HasErrors stays true and the panel stays shown. The extra
            // notification fires even when the panel was already true and the setter returned
            // early.
            if(HasErrors)
            {
                ShowHidingPanel = true;
                NotifyOfPropertyChange(() => ShowHidingPanel);
            }
            else
            {
                // Null rather than false once nothing fails.
                ShowHidingPanel = null;
            }
            return errMsg;
        }

		/// <summary>
		/// IDataErrorInfo lookup used by validating bindings. For non-null names it records the
		/// result again, so names with no validation rule get a false entry. It always raises
		/// HasErrors, so bindings to that property re-read after each lookup.
		/// </summary>
		public string this[string columnName] {
            get
            {
                string error = this.ValidateProperty(columnName);

                if (columnName != null)
                {
                    if(!string.IsNullOrEmpty(error))
                        _errors[columnName] = true;
                    else
                        _errors[columnName] = false;
                }

                NotifyOfPropertyChange(() => HasErrors);
                return error;
            }
        }
	}
}
