/*
 * Contract for a view model that edits a collection of nozzles, with a count selector that can be
 * shown or hidden.
 */
using JalvoTo.Calculator.Data;
using JalvoTo.Calculator.Model;
using System.Collections.Generic;

namespace JalvoTo.ViewModels.Nozzles
{
    public interface INozzleEntryViewModel
    {
        bool SelectorVisible { get; set; }

        /// <summary>
        /// The minimum is nullable, unlike the maximum, so it can be left unset.
        /// </summary>
        int? MinimumNumberOfNozzles { get; set; }

        int MaximumNumberOfNozzles { get; set; }

        int SelectedNumberOfItems { get; set; }

		IEnumerable<int> NumberOfItemsSelections { get; }

        SmartObservableCollection<Nozzle> Nozzles { get; }
	}
}
