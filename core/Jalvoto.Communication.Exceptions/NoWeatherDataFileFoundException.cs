using System;

namespace Jalvoto.Communication.Exceptions
{
    /// <summary>
    /// The source folder is missing or holds no data file.
    /// </summary>
    public class NoWeatherDataFileFoundException : Exception
    {
        public NoWeatherDataFileFoundException(string folderName)
            : base("No weather data file in " + folderName + ".")
        {
            FolderName = folderName;
        }

        public string FolderName { get; }
    }
}
