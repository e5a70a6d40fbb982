using System;
using System.IO;
using System.Linq;
using Jalvoto.Communication.Exceptions;

namespace Jalvoto.Communication.Communication
{
    /// <summary>
    /// Reads the folder the station's software writes into: the newest file (by write time) is the
    /// data file, and its first line is the reading. The same file with the same write time as
    /// at the last read counts as nothing new.
    /// </summary>
    public class FolderWeatherSource : WeatherSource
    {
        private readonly string _folder;
        private string _lastFile;
        private DateTime _lastWriteTime;

        public FolderWeatherSource(string folder)
        {
            _folder = folder;
        }

        public override WeatherDataReceivedEventArgs Validate()
        {
            _lastFile = null;
            return Read();
        }

        public override WeatherDataReceivedEventArgs Read()
        {
            try
            {
                var newest = Directory.Exists(_folder)
                    ? new DirectoryInfo(_folder).GetFiles().OrderByDescending(f => f.LastWriteTimeUtc).FirstOrDefault()
                    : null;
                if (newest == null) throw new NoWeatherDataFileFoundException(_folder);
                if (newest.FullName == _lastFile && newest.LastWriteTimeUtc == _lastWriteTime) return null;
                _lastFile = newest.FullName;
                _lastWriteTime = newest.LastWriteTimeUtc;
                // Shared access, so a station still holding the file open does not block the read.
                using (var reader = new StreamReader(new FileStream(newest.FullName, FileMode.Open, FileAccess.Read,
                           FileShare.ReadWrite | FileShare.Delete)))
                {
                    return Parse(reader.ReadLine());
                }
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
                throw new UnableToReadDataFromWeatherStationException(e);
            }
        }
    }
}
