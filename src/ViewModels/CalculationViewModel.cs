using JalvoTo.Calculator.Model;
using JalvoTo.Models;

namespace JalvoTo.ViewModels
{
    /// <summary>
    /// The results panel. Its values are read from the model and refreshed whenever the fuel
    /// system or the weather finishes a calculation.
    /// </summary>
    public class CalculationViewModel : BaseViewModel
    {
        private readonly EvterexRacerModel _model;

        public CalculationViewModel(EvterexRacerModel model)
        {
            _model = model;
            _model.FuelSystem.CalculationUpdated += (s, e) => UpdateReadonlyProperties();
            _model.Weather.CalculationUpdated += (s, e) => UpdateReadonlyProperties();
        }

        /// <summary>
        /// Main jet size in thousandths of an inch.
        /// </summary>
        [ReadOnlyProperty]
        public double MainJet => _model.FuelSystem.MainJet;

        /// <summary>
        /// The density altitude in feet.
        /// </summary>
        [ReadOnlyProperty]
        public double? CorrectedAltitude => _model.Weather.DAlt;

        [ReadOnlyProperty]
        public string Notes => _model.Comments;
    }
}
