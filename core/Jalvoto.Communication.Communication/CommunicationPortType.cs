namespace Jalvoto.Communication.Communication
{
    /// <summary>
    /// Where weather station readings come from: a station on a serial (COM) port, or the data
    /// files that the station's software writes into a folder.
    /// </summary>
    public enum CommunicationPortType
    {
        ComPort,
        Folder
    }
}
