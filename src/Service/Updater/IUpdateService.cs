/*
 * Contract for finding, comparing and downloading updates, each described by UpdateInformation and
 * awaited asynchronously.
 */
using System.Net;
using System.Threading.Tasks;

namespace JalvoTo.Service.Updater
{
    public interface IUpdateService
    {
        Task<UpdateInformation> GetLatestUpdateAsync();

        Task<UpdateInformation> GetCurrentVersionAsync();

        Task<bool> IsLatestVersionAsync(UpdateInformation latestUpdate);

        /// <summary>
        /// Progress and completion are reported through the System.Net handler types passed in,
        /// while the task yields the raw bytes.
        /// </summary>
        Task<byte[]> DownloadUpdateAsync(UpdateInformation latestVersion, DownloadProgressChangedEventHandler progressChangedHandler, DownloadDataCompletedEventHandler downloadCompletedHandler);

        /// <summary>
        /// Settable path for the downloaded file, separate from the returned bytes.
        /// </summary>
        string FullDownloadedFilePath { get; set; }
    }
}
