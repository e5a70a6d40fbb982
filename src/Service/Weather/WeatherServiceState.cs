namespace JalvoTo.Service.Weather
{
    /// <summary>
    /// The weather station connection as the weather panel shows it. Stopped is the default.
    /// </summary>
    public enum WeatherServiceState
    {
        Stopped,
        Connecting,
        Receiving,
        Updating,
        Failing
    }
}
