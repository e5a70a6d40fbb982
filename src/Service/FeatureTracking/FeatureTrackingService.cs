using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Serialization;
using JalvoTo.Models;

namespace JalvoTo.Service.FeatureTracking
{
    /// <summary>
    /// Keeps the tracked features as an XML list of FeatureEntry in FilePath. Each call reads the
    /// whole file, and tracking rewrites it with the new entry appended.
    /// </summary>
    public class FeatureTrackingService : IFeatureTrackingService
    {
        private readonly XmlSerializer _serializer = new XmlSerializer(typeof(List<FeatureEntry>));

        private readonly object _fileLock = new object();

        /// <summary>
        /// Features.xml beside the settings file unless set otherwise (tests).
        /// </summary>
        public string FilePath { get; set; } = Path.Combine(ApplicationSettingsModel.Folder, "Features.xml");

        /// <summary>
        /// The entry is stamped now; the file is written on a worker thread.
        /// </summary>
        public Task TrackFeatureAsync(Features feature)
        {
            var entry = new FeatureEntry { Feature = feature, TimeStamp = DateTime.Now };
            return Task.Run(() =>
            {
                lock (_fileLock)
                {
                    var entries = Read();
                    entries.Add(entry);
                    Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
                    using (var stream = File.Create(FilePath))
                    {
                        _serializer.Serialize(stream, entries);
                    }
                }
            });
        }

        /// <summary>
        /// Returns the entries tracked after now minus timeAgo, oldest first.
        /// </summary>
        public List<FeatureEntry> RetrieveLastTrackedFeatures(TimeSpan timeAgo)
        {
            var since = DateTime.Now - timeAgo;
            lock (_fileLock)
            {
                return Read().Where(e => e.TimeStamp > since).ToList();
            }
        }

        private List<FeatureEntry> Read()
        {
            if (!File.Exists(FilePath)) return new List<FeatureEntry>();
            using (var stream = File.OpenRead(FilePath))
            {
                return (List<FeatureEntry>)_serializer.Deserialize(stream);
            }
        }
    }
}
