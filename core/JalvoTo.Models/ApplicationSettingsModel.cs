using System;
using System.IO;
using System.Xml.Serialization;

namespace JalvoTo.Models
{
    /// <summary>
    /// The user's settings, kept as XML in Settings.xml under Folder.
    /// </summary>
    public class ApplicationSettingsModel
    {
        /// <summary>
        /// Where Settings.xml lives: %AppData%\SnapOptima unless set otherwise (tests).
        /// </summary>
        public static string Folder { get; set; } = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "SnapOptima");

        private static string FilePath => Path.Combine(Folder, "Settings.xml");

        public ApplicationSettings Settings { get; private set; } = new ApplicationSettings();

        /// <summary>
        /// Reads the stored settings; with no file the defaults stay.
        /// </summary>
        public void Load()
        {
            if (!File.Exists(FilePath)) return;
            using (var stream = File.OpenRead(FilePath))
            {
                Settings = (ApplicationSettings)new XmlSerializer(typeof(ApplicationSettings)).Deserialize(stream);
            }
        }

        /// <summary>
        /// Writes the settings; returns false if they could not be written.
        /// </summary>
        public bool Save()
        {
            try
            {
                Directory.CreateDirectory(Folder);
                using (var stream = File.Create(FilePath))
                {
                    new XmlSerializer(typeof(ApplicationSettings)).Serialize(stream, Settings);
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
