namespace JalvoTo.Calculator.Model
{
    /// <summary>
    /// The model whose calculation raised CalculationUpdated.
    /// </summary>
    public enum CalculationProviderType
    {
        FuelSystem,
        Weather,
        CompressionRatio
    }
}
