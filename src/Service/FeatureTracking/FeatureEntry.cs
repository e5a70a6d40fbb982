using System;

namespace JalvoTo.Service.FeatureTracking
{
    /// <summary>
    /// One use of a feature, with the local time it was tracked.
    /// </summary>
    public class FeatureEntry
    {
        public Features Feature { get; set; }

        public DateTime TimeStamp { get; set; }
    }
}
