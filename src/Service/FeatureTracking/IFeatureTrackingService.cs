/*
 * Contract to record a feature asynchronously and to fetch FeatureEntry items for a given TimeSpan
 * back.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace JalvoTo.Service.FeatureTracking
{
    public interface IFeatureTrackingService
    {
        Task TrackFeatureAsync(Features feature);

        List<FeatureEntry> RetrieveLastTrackedFeatures(TimeSpan timeAgo);
    }
}
