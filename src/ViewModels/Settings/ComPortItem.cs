namespace JalvoTo.ViewModels.Settings
{
    /// <summary>
    /// A serial port offered by the weather settings.
    /// </summary>
    public class ComPortItem
    {
        public string PortName { get; set; }
    }
}
