using System;

namespace JalvoTo.Calculator.Model
{
    /// <summary>
    /// Raised when a model has finished a calculation.
    /// </summary>
    public class CalculationUpdatedEventArgs : EventArgs
    {
        public CalculationUpdatedEventArgs(CalculationProviderType type)
        {
            Type = type;
        }

        public CalculationProviderType Type { get; }
    }
}
