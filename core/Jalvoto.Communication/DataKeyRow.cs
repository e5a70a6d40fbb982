namespace Jalvoto.Communication
{
    /// <summary>
    /// One named value of a notification sent to the hub.
    /// </summary>
    public class DataKeyRow
    {
        public string Key { get; set; }

        public object Value { get; set; }
    }
}
