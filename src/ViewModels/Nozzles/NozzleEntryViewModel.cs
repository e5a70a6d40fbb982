/*
 * Arranges the nozzles of one manifold of a fuel system model into a grid and keeps the displayed
 * count in step with the model. Each subclass chooses which collection it shows, which counts it
 * offers and how a count change reaches the model. A loaded file or a count change ends in
 * ForceNozzleUpdate, which looks up a row layout for the current count, gives each nozzle a row
 * and column, and tells the view. Count changes travel as mediator events: setting
 * SelectedNumberOfItems raises one, and the matching subclass applies it to the model.
 */
using System.Collections.Generic;
using JalvoTo.Calculator.Data;
using JalvoTo.Calculator.Model;
using JalvoTo.Common;
using JalvoTo.Common.Mediator;
using JalvoTo.Common.Mediator.Events;

namespace JalvoTo.ViewModels.Nozzles
{
    public abstract class NozzleEntryViewModel : BaseViewModel, INozzleEntryViewModel, IAmObserver<LoadFileEventArgs>, IAmObserver<NozzleSelectionChangedEventArgs>
    {
        private readonly IMediator mediator;
        protected EvterexRacerModel _model;
        private int numberOfItems;
        /// <summary>
        /// Maps a nozzle count to one string per grid row, each holding that row's width; the first
        /// row is the widest, so its value becomes the column count. Only counts 0 to 15 have
        /// entries, and the dictionary indexer throws for any other count.
        /// </summary>
        private Dictionary<int, string[]> numberToNozzleTable = new Dictionary<int, string[]>
        {
            {0, new string[0]},
            {1, new [] { "1" }}, 
            {2, new [] { "2" }}, 
            {3, new [] { "3" }}, 
            {4, new [] { "2", "2" }}, 
            {5, new [] { "2", "2", "1" }},
            {6, new [] { "2", "2", "2" }}, 
            {7, new [] { "2", "2", "2", "1" }}, 
            {8, new [] { "2", "2", "2", "2" }},
            {9, new [] { "2", "2", "2", "2", "1" }}, 
            {10, new [] { "2", "2", "2", "2", "2" }}, 
            {11, new [] { "3", "2", "2", "2", "2" }},
            {12, new [] { "3", "3", "2", "2", "2" }}, 
            {13, new [] { "3", "3", "3", "2", "2" }}, 
            {14, new [] { "3", "3", "3", "3", "2" }},
            {15, new [] { "3", "3", "3", "3", "3" }}
        };

        private bool selectorVisible;
        private int? minimumNumberOfNozzles;
        private int maximumNumberOfNozzles;
        private int rowCount;
        private int columnCount;

        /// <summary>
        /// _model is assigned before Nozzles is read, because the subclass overrides of Nozzles go
        /// through _model.FuelSystem. numberOfItems is set directly rather than through the setter,
        /// so building the view model raises no selection event.
        /// </summary>
        protected NozzleEntryViewModel(EvterexRacerModel model, IMediator mediator)
        {
            _model = model;
            this.mediator = mediator;
            this.mediator.Subscribe<LoadFileEventArgs>(this);
            this.mediator.Subscribe<NozzleSelectionChangedEventArgs>(this);

            numberOfItems = Nozzles.Count;
            //inform view about changes 
            NotifyOfPropertyChange(() => SelectorVisible);
            NotifyOfPropertyChange(() => SelectedNumberOfItems);
            NotifyOfPropertyChange(() => NumberOfItemsSelections);
        }

        public abstract void UpdateNozzles(FuelSystemModel fuel);

        /// <summary>
        /// The collection is refilled first because ForceNozzleUpdate takes its layout from the new
        /// count.
        /// </summary>
        public void Handle(LoadFileEventArgs eventArgs)
        {
            UpdateNozzles(eventArgs.File.FuelSystem);
            ForceNozzleUpdate();
        }

        public abstract void Handle(NozzleSelectionChangedEventArgs eventArgs);

        /// <summary>
        /// When the count is 0, RowCount and ColumnCount keep their earlier values and no indexes
        /// are assigned. For 5 nozzles the layout is {"2","2","1"}, giving 2 columns and 3 rows.
        /// </summary>
        public void ForceNozzleUpdate()
        {
            var count = Nozzles.Count;
            var layout = numberToNozzleTable[count];
            //lay out the nozzles
            if (count > 0)
            {
                int columnCount = int.Parse(layout[0]);
                int rowCount = layout.Length;

                ColumnCount = columnCount;
                RowCount = rowCount;
                CalculateRowColumns(rowCount, columnCount);
            }

            //inform view about changes 
            SelectedNumberOfItems = count;
            NotifyOfPropertyChange(() => SelectedNumberOfItems);
            NotifyOfPropertyChange(() => Nozzles);

            // Only nozzle properties were changed in place, so the collection-changed event is
            // forced to make bound views pick up the new positions.
            Nozzles.ForceCollectionChangedEvent();
        }

        /// <summary>
        /// Nozzles are placed row by row, with index = columns*row + column. For 5 nozzles in 2
        /// columns, nozzles 0 and 1 go in row 0, 2 and 3 in row 1, and 4 in row 2 column 0. Cells
        /// whose index is not below the count stay empty; for 11 nozzles in a 3 by 5 grid, only 0
        /// to 10 are placed.
        /// </summary>
        private void CalculateRowColumns(int rows, int columns)
        {
            //lay out the nozzles
            for (int j = 0; j < columns; j++)
            {
                for (int k= 0; k < rows; k++)
                {
                    int index = columns*k + j;
                    if (index < Nozzles.Count)
                    {
                        Nozzles[index].ColumnIndex = j;
                        Nozzles[index].RowIndex = k;
                    }
                }
            }
        }

        public abstract SmartObservableCollection<Nozzle> Nozzles { get; }

        public bool SelectorVisible
        {
            get
            {
                return selectorVisible;
            }
            set
            {
                if (selectorVisible == value) return;
                selectorVisible = value;
                NotifyOfPropertyChange("SelectorVisible");
            }
        }

        public int? MinimumNumberOfNozzles
        {
            get
            {
                return minimumNumberOfNozzles;
            }
            set
            {
                if (minimumNumberOfNozzles == value) return;
                minimumNumberOfNozzles = value;
                NotifyOfPropertyChange("MinimumNumberOfNozzles");
            }
        }

        public int MaximumNumberOfNozzles
        {
            get
            {
                return maximumNumberOfNozzles;
            }
            set
            {
                if (maximumNumberOfNozzles == value) return;
                maximumNumberOfNozzles = value;
                NotifyOfPropertyChange("MaximumNumberOfNozzles");
            }
        }

        /// <summary>
        /// Changing the value raises a NozzleSelectionChangedEventArgs that carries this view
        /// model's NozzleSelectionType with the old and new counts. Each subclass's Handle ignores
        /// events of other types.
        /// </summary>
        public int SelectedNumberOfItems
        {
            get
            {
                return numberOfItems;
            }
            set
            {
                if (numberOfItems != value)
                {
                    int oldValue = numberOfItems;
                    numberOfItems = value;
                    NotifyOfPropertyChange("SelectedNumberOfItems");
                    mediator.RaiseEvent(new NozzleSelectionChangedEventArgs(NozzleSelectionType, oldValue, numberOfItems));
                }
            }
        }

        /// <summary>
        /// The counts the user may pick; the subclasses keep these within MinimumNumberOfNozzles
        /// and MaximumNumberOfNozzles.
        /// </summary>
        public abstract IEnumerable<int> NumberOfItemsSelections { get; }

        public int RowCount
        {
            get
            {
                return rowCount;
            }
            set
            {
                if (rowCount == value) return;
                rowCount = value;
                NotifyOfPropertyChange("RowCount");
            }
        }

        public int ColumnCount
        {
            get
            {
                return columnCount;
            }
            set
            {
                if (columnCount == value) return;
                columnCount = value;
                NotifyOfPropertyChange("ColumnCount");
            }
        }


        public abstract NozzleSelectionType NozzleSelectionType { get; }
    }

    /// <summary>
    /// Shows the secondary manifold, which can be switched between 0 and 8 nozzles.
    /// </summary>
    public class SecondaryNozzleEntryViewModel : NozzleEntryViewModel
    {
        public SecondaryNozzleEntryViewModel(EvterexRacerModel model, IMediator mediator) : base(model, mediator)
        {
            SelectorVisible = false;
            MinimumNumberOfNozzles = 0;
            MaximumNumberOfNozzles = 8;
        }

        /// <summary>
        /// A selection event for this type resizes the secondary manifold in the model and then
        /// lays the grid out again.
        /// </summary>
        public override void Handle(NozzleSelectionChangedEventArgs eventArgs)
        {
            if(eventArgs.NozzleSelectionType == NozzleSelectionType.Secondary)
            {
                _model.FuelSystem.SetSecondaryManifoldCount(eventArgs.NewCount);
                ForceNozzleUpdate();
            }
        }

        public override void UpdateNozzles(FuelSystemModel fuel)
        {
            // The model's own collection is refilled from the loaded fuel system, so the object
            // bound to the view stays the same.
            Nozzles.ReplaceRange(fuel.SecondaryManifold);
        }

        public override SmartObservableCollection<Nozzle> Nozzles
        {
            get { return _model.FuelSystem.SecondaryManifold; }
        }

        public override IEnumerable<int> NumberOfItemsSelections
        {
            get
            {
                return new List<int> {0, 8};
            }
        }

        public override NozzleSelectionType NozzleSelectionType
        {
            get { return NozzleSelectionType.Secondary; }
        }
    }

    public class PrimaryNozzleEntryViewModel : NozzleEntryViewModel
    {
        public PrimaryNozzleEntryViewModel(EvterexRacerModel model, IMediator mediator) : base(model, mediator)
        {
            SelectorVisible = false;
            MinimumNumberOfNozzles = 8;
            MaximumNumberOfNozzles = 8;
        }

        /// <summary>
        /// The primary manifold has a single allowed count, so selection events change nothing
        /// here.
        /// </summary>
        public override void Handle(NozzleSelectionChangedEventArgs eventArgs)
        {
            return;//cannot do anything
        }

        public override void UpdateNozzles(FuelSystemModel fuel)
        {
            Nozzles.ReplaceRange(fuel.PrimaryManifold);
        }

        public override SmartObservableCollection<Nozzle> Nozzles
        {
            get { return _model.FuelSystem.PrimaryManifold; }
        }

        public override IEnumerable<int> NumberOfItemsSelections
        {
            get
            {
                return new List<int>
                      {
                          8
                      };
            }
        }

        public override NozzleSelectionType NozzleSelectionType
        {
            get { return NozzleSelectionType.Primary; }
        }
    }

    /// <summary>
    /// Shows the injector nozzles, whose count can range from 2 to 15, which is the upper end of
    /// the layout table.
    /// </summary>
    public class InjectorNozzleEntryViewModel : NozzleEntryViewModel
    {
        public InjectorNozzleEntryViewModel(EvterexRacerModel model, IMediator mediator) : base(model, mediator)
        {
            SelectorVisible = false;
            MinimumNumberOfNozzles = 2;
            MaximumNumberOfNozzles = 15;

            // The base constructor has already set numberOfItems to this count, so the setter
            // finds no change here.
            SelectedNumberOfItems = (Nozzles).Count;
        }

        /// <summary>
        /// Resizes the injector collection in the model for injector events only, then rebuilds the
        /// grid. A count outside the layout table's keys would make the layout lookup throw.
        /// </summary>
        public override void Handle(NozzleSelectionChangedEventArgs eventArgs)
        {
            if(eventArgs.NozzleSelectionType == NozzleSelectionType.Injector)
            {
                _model.FuelSystem.SetInjectorCount(eventArgs.NewCount);
                ForceNozzleUpdate();
            }
        }

        public override void UpdateNozzles(FuelSystemModel fuel)
        {
            Nozzles.ReplaceRange(fuel.Injector);
        }

        public override SmartObservableCollection<Nozzle> Nozzles
        {
            get { return _model.FuelSystem.Injector; }
        }

        public override IEnumerable<int> NumberOfItemsSelections
        {
            get
            {
                return new List<int>
                      {
                          2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15
                      };
            }
        }

        public override NozzleSelectionType NozzleSelectionType
        {
            get { return NozzleSelectionType.Injector; }
        }
    }
}
