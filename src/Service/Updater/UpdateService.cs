using System;
using System.IO;
using System.Net;
using System.Reflection;
using System.Security.Cryptography;
using System.Threading.Tasks;
using System.Xml.Serialization;
using JalvoTo.Models;

namespace JalvoTo.Service.Updater
{
    /// <summary>
    /// Reads the manifest update.xml from the feed URL in the settings (a folder URL ending in
    /// '/', http:// or file://) and downloads the installer it names. The installer is checked
    /// against the manifest's Checksum as an MD5 hash and saved in the temp folder.
    /// </summary>
    public class UpdateService : IUpdateService
    {
        public const string ManifestName = "update.xml";

        private readonly ApplicationSettingsModel _settings;

        public UpdateService(ApplicationSettingsModel settings)
        {
            _settings = settings;
        }

        public string FullDownloadedFilePath { get; set; }

        private Uri FeedUri
        {
            get { return new Uri(_settings.Settings.UpdateFeedUrl); }
        }

        public async Task<UpdateInformation> GetLatestUpdateAsync()
        {
            using (var client = new WebClient())
            {
                var data = await client.DownloadDataTaskAsync(new Uri(FeedUri, ManifestName));
                return (UpdateInformation)new XmlSerializer(typeof(UpdateInformation)).Deserialize(new MemoryStream(data));
            }
        }

        /// <summary>
        /// The version of the running program's assembly.
        /// </summary>
        public Task<UpdateInformation> GetCurrentVersionAsync()
        {
            var assembly = Assembly.GetEntryAssembly() ?? typeof(UpdateService).Assembly;
            return Task.FromResult(new UpdateInformation { Version = assembly.GetName().Version.ToString() });
        }

        /// <summary>
        /// True when the running version is the same as or newer than latestUpdate.
        /// </summary>
        public async Task<bool> IsLatestVersionAsync(UpdateInformation latestUpdate)
        {
            var current = await GetCurrentVersionAsync();
            return new Version(current.Version) >= new Version(latestUpdate.Version);
        }

        /// <summary>
        /// The completed handler runs before the checksum is checked, so it also sees a download
        /// that then fails with ChecksumMismatchException.
        /// </summary>
        public async Task<byte[]> DownloadUpdateAsync(UpdateInformation latestVersion, DownloadProgressChangedEventHandler progressChangedHandler, DownloadDataCompletedEventHandler downloadCompletedHandler)
        {
            var uri = new Uri(FeedUri, latestVersion.Url);
            byte[] data;
            using (var client = new WebClient())
            {
                client.DownloadProgressChanged += progressChangedHandler;
                client.DownloadDataCompleted += downloadCompletedHandler;
                data = await client.DownloadDataTaskAsync(uri);
            }
            using (var md5 = MD5.Create())
            {
                var checksum = BitConverter.ToString(md5.ComputeHash(data)).Replace("-", string.Empty);
                if (!string.Equals(checksum, latestVersion.Checksum, StringComparison.OrdinalIgnoreCase))
                {
                    throw new ChecksumMismatchException(string.Format("MD5 {0} does not match {1}.", checksum, latestVersion.Checksum));
                }
            }
            var folder = Path.Combine(Path.GetTempPath(), "SnapOptima");
            Directory.CreateDirectory(folder);
            FullDownloadedFilePath = Path.Combine(folder, Path.GetFileName(uri.LocalPath));
            File.WriteAllBytes(FullDownloadedFilePath, data);
            return data;
        }
    }
}
