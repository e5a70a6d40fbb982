using System.IO;
using JalvoTo.Calculator.Data;
using System.Xml.Serialization;

namespace JalvoTo.Models
{
    /// <summary>
    /// The stored settings. Setters raise nothing; callers raise OnPropertyChanged when bindings
    /// must see a change.
    /// </summary>
    public class ApplicationSettings : BindableBase
    {
        public string SaveFolder { get; set; }

        /// <summary>
        /// The last saved file, as the full path the save dialog gave.
        /// </summary>
        public string LastFile { get; set; }

        [XmlIgnore]
        public string FullLastFilePath => Path.Combine(SaveFolder, LastFile);

        public bool IsFirstRun { get; set; } = true;

        public string Email { get; set; }

        public bool HasDismissedLicenseExpiryMessage { get; set; }

        public bool IsBroadcastEnabled { get; set; }

        /// <summary>
        /// Minutes between broadcasts; zero or less means every 2 minutes.
        /// </summary>
        public int BroadcastIntervalPeriod { get; set; }

        public string UserPassphrase { get; set; }

        /// <summary>
        /// The RPM of the second set of fuel system results.
        /// </summary>
        public double CustomRpm { get; set; } = 9000;

        public string LicenseServerUrl { get; set; } = "http://localhost:8731/";

        public string UpdateFeedUrl { get; set; } = "http://localhost:8732/updates/";

        /// <summary>
        /// Where the unhandled-exception window posts its error reports.
        /// </summary>
        public string ErrorReportUrl { get; set; } = "http://localhost:8733/api/logs";
    }
}
