namespace JalvoTo.Calculator.Model
{
    /// <summary>
    /// Which compression ratio the calculator screen shows.
    /// </summary>
    public enum CompressionRatioType
    {
        Static,
        Dynamic
    }
}
