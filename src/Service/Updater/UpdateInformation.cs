using System.Collections.Generic;

namespace JalvoTo.Service.Updater
{
    /// <summary>
    /// One version of the program. The feed's update.xml is this type, written by XmlSerializer;
    /// for the running program only Version is set.
    /// </summary>
    public class UpdateInformation
    {
        /// <summary>
        /// A System.Version string, e.g. "1.2.0.0".
        /// </summary>
        public string Version { get; set; }

        /// <summary>
        /// The installer, as a file name relative to the feed URL or as an absolute URL.
        /// </summary>
        public string Url { get; set; }

        /// <summary>
        /// The installer's MD5 hash as hex digits, in either case.
        /// </summary>
        public string Checksum { get; set; }

        public List<string> Notes { get; set; }
    }
}
