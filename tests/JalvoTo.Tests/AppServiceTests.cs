/*
 * Exercises the application's services against real files: loading saved calculator files from a
 * stream, the updater reading a manifest from a file-URI feed and downloading with a checksum
 * check, snapshots requested and announced through the mediator, feature tracking kept in XML, and
 * evaluation registration against a local HTTP port. Each instance works in its own temp folder,
 * created in the constructor and removed with its contents in Dispose. The helpers Saved, Feed and
 * RegisterEvaluation build the inputs and services, and the facts assert on what those services
 * produce.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using System.Xml.Serialization;
using JalvoTo.Calculator.Model;
using JalvoTo.Commands;
using JalvoTo.Common.Mediator;
using JalvoTo.Common.Mediator.Events;
using JalvoTo.Models;
using JalvoTo.Service.FeatureTracking;
using JalvoTo.Service.Snapshot;
using JalvoTo.Service.Updater;
using JalvoTo.Services.License;
using JalvoTo.Shared;
using JalvoTo.Stubs.LicenseServer;
using JalvoTo.ViewModels.Licensing;
using JalvoTo.ViewModels.Updater;
using Xunit;

namespace JalvoTo.Tests
{
    public class AppServiceTests : IDisposable
    {
        /// <summary>
        /// The GUID in "N" format is 32 hex digits with no hyphens, so each instance gets its own
        /// folder and repeated or parallel runs never share files in the temp directory.
        /// </summary>
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "AppServiceTests-" + Guid.NewGuid().ToString("N"));

        public AppServiceTests()
        {
            Directory.CreateDirectory(_folder);
        }

        public void Dispose()
        {
            // The true flag deletes the contents too: feeds, installers, saves and feature files
            // the facts write there.
            Directory.Delete(_folder, true);
        }

        /// <summary>
        /// Serializes the model the way a saved file holds it and hands back the stream rewound to
        /// the start.
        /// </summary>
        private static MemoryStream Saved(EvterexRacerModel model)
        {
            var stream = new MemoryStream();
            // The call SaveFileCommand makes.
            new XmlSerializer(typeof(EvterexRacerModel)).Serialize(stream, model);
            // Without the rewind a reader would start at the end and find no document.
            stream.Position = 0;
            return stream;
        }

        [Fact]
        public void LoadStreamReadsASavedFileAndGivesNullForADamagedOne()
        {
            var saved = new EvterexRacerModel { Track = "Pomona", Comments = "Run 3" };
            saved.FuelSystem.SetInjectorCount(5);
            saved.FuelSystem.L1Jet = 35;
            var model = new EvterexRacerModel();
            // LoadFromModel copies the loaded values into the existing model, so the assert reads
            // them off the target, not off the returned one.
            model.LoadFromModel(LoadFileCommand.LoadStream(Saved(saved)));
            Assert.Equal(("Pomona", "Run 3", 5, 35d), (model.Track, model.Comments, model.FuelSystem.Injector.Count, model.FuelSystem.L1Jet));

            // MemoryStream.ToArray copies the whole buffer whatever Position is; halving with
            // integer division, e.g. 1001 bytes to 500, leaves XML with unclosed elements.
            var bytes = Saved(saved).ToArray();
            // Cut off halfway, and a well-formed XML file of another kind.
            Assert.Null(LoadFileCommand.LoadStream(new MemoryStream(bytes, 0, bytes.Length / 2)));
            // Both inputs make LoadStream return null rather than throw: one fails XML parsing,
            // the other parses but has the wrong root element.
            Assert.Null(LoadFileCommand.LoadStream(new MemoryStream(Encoding.UTF8.GetBytes("<ApplicationSettings />"))));
        }

        /// <summary>Writes update.xml naming an installer in the folder; returns its service.</summary>
        private UpdateService Feed(string version, string installer, byte[] content, string checksum = null)
        {
            // The installer sits beside the manifest and Url holds only its file name, so the
            // download only works if the service resolves it against the feed folder.
            File.WriteAllBytes(Path.Combine(_folder, installer), content);
            // With no checksum given, the lower-case hex MD5 of the content is used, so the
            // download verifies; passing one replaces it, as the mismatch fact does.
            var info = new UpdateInformation { Version = version, Url = installer, Checksum = checksum ?? Convert.ToHexString(MD5.HashData(content)).ToLowerInvariant(), Notes = new List<string> { "Faster", "Fixes" } };
            using (var stream = File.Create(Path.Combine(_folder, UpdateService.ManifestName)))
            {
                new XmlSerializer(typeof(UpdateInformation)).Serialize(stream, info);
            }
            var settings = new ApplicationSettingsModel();
            settings.Settings.UpdateFeedUrl = new Uri(_folder + "/").AbsoluteUri;
            return new UpdateService(settings);
        }

        [Fact]
        public async Task UpdaterFindsANewerVersionOnAFileFeedAndDownloadsItsInstaller()
        {
            // A fresh installer name per run matters because the download is saved outside the
            // test folder, under this name.
            var installer = "Setup-" + Guid.NewGuid().ToString("N") + ".exe";
            var content = Encoding.ASCII.GetBytes("installer bytes");
            var service = Feed("999.0.0.0", installer, content);

            var latest = await service.GetLatestUpdateAsync();
            Assert.False(await service.IsLatestVersionAsync(latest));
            // The notes as the update dialog shows them.
            var viewModel = new UpdaterViewModel(service, null) { LatestUpdateVersion = latest };
            Assert.Equal("-Faster" + Environment.NewLine + "-Fixes", viewModel.Notes);

            // The manifest's checksum is in lower case; the hex digits match in either case.
            Assert.Equal(content, await service.DownloadUpdateAsync(latest, null, null));
            // The returned bytes and the file left at FullDownloadedFilePath must both equal what
            // was put in the feed.
            Assert.Equal(content, File.ReadAllBytes(service.FullDownloadedFilePath));
            Assert.Equal(installer, Path.GetFileName(service.FullDownloadedFilePath));
            // Removed here because the download lands outside the folder Dispose deletes.
            File.Delete(service.FullDownloadedFilePath);

            Assert.True(await Feed("0.0.0.1", installer, content).IsLatestVersionAsync(await service.GetLatestUpdateAsync()));
        }

        [Fact]
        public async Task UpdaterRejectsAnInstallerWhoseChecksumDiffers()
        {
            var installer = "Setup-" + Guid.NewGuid().ToString("N") + ".exe";
            // The given checksum does not match the MD5 of these three bytes, so the download must
            // end in ChecksumMismatchException.
            var service = Feed("999.0.0.0", installer, new byte[] { 1, 2, 3 }, "00112233445566778899AABBCCDDEEFF");
            var latest = await service.GetLatestUpdateAsync();
            var completed = false;

            // The completed callback only sets a flag, letting the fact show it still runs when
            // verification fails.
            await Assert.ThrowsAsync<ChecksumMismatchException>(() => service.DownloadUpdateAsync(latest, null, (s, e) => completed = true));
            // The completed handler has already run; nothing is saved.
            Assert.True(completed);
            Assert.False(File.Exists(Path.Combine(Path.GetTempPath(), "SnapOptima", installer)));
        }

        /// <summary>
        /// Records the file name of each SavedSnapshotEventArgs the mediator delivers, in order.
        /// </summary>
        private class SavedRecorder : IAmObserver<SavedSnapshotEventArgs>
        {
            public readonly List<string> Names = new List<string>();
            public void Handle(SavedSnapshotEventArgs eventArgs) => Names.Add(eventArgs.Filename);
        }

        [Fact]
        public void SnapshotRequestThroughTheMediatorSavesALoadableFileAndAnnouncesIt()
        {
            var mediator = new Mediator();
            var settings = new ApplicationSettingsModel();
            // The Saves subfolder is never created here; Directory.GetFiles below would throw if
            // the service did not create it.
            settings.Settings.SaveFolder = Path.Combine(_folder, "Saves");
            var service = new SnapshotService(new EvterexRacerModel { Track = "Bristol" }, settings, mediator);
            var recorder = new SavedRecorder();
            // Subscribing before the request lets the announcement raised during RaiseEvent reach
            // the recorder; the asserts run right after, so the save and announcement must be done
            // when RaiseEvent returns.
            mediator.Subscribe(recorder);

            mediator.RaiseEvent(new SaveSnapshotEventArgs());

            // Assert.Single fails on zero or several files and returns the one path.
            var file = Assert.Single(Directory.GetFiles(settings.Settings.SaveFolder));
            // GetFiles gives full paths, so the announced name must be the full path, not only the
            // file name.
            Assert.Equal(new[] { file }, recorder.Names);
            Assert.EndsWith(".ark", file);
            using (var stream = File.OpenRead(file))
            {
                // The snapshot reads back through the same loader as saved files and keeps the
                // service's track.
                Assert.Equal("Bristol", LoadFileCommand.LoadStream(stream).Track);
            }
        }

        [Fact]
        public async Task TrackedFeaturesAreKeptInTheFileAndSelectedByAge()
        {
            var path = Path.Combine(_folder, "Features.xml");
            // An entry from two days ago already in the file.
            using (var stream = File.Create(path))
            {
                // A time stamp two days back falls inside the three-day window but outside the
                // one-day one, which the last two asserts rely on.
                new XmlSerializer(typeof(List<FeatureEntry>)).Serialize(stream, new List<FeatureEntry> { new FeatureEntry { Feature = Features.LoadFile, TimeStamp = DateTime.Now.AddDays(-2) } });
            }
            var tracker = new FeatureTrackingService { FilePath = path };
            // Fire-and-forget callers can overlap; neither write may be lost.
            await Task.WhenAll(tracker.TrackFeatureAsync(Features.Leanouts), tracker.TrackFeatureAsync(Features.Leanouts));

            // A second instance on the same path shows the entries were written to the file, not
            // only held in memory.
            var reopened = new FeatureTrackingService { FilePath = path };
            // Entries come back in file order, oldest first: the earlier entry, then both new
            // ones.
            Assert.Equal(new[] { Features.LoadFile, Features.Leanouts, Features.Leanouts }, reopened.RetrieveLastTrackedFeatures(TimeSpan.FromDays(3)).Select(e => e.Feature));
            Assert.Equal(new[] { Features.Leanouts, Features.Leanouts }, reopened.RetrieveLastTrackedFeatures(TimeSpan.FromDays(1)).Select(e => e.Feature));
        }
    
        /// <summary>
        /// Runs the evaluation registration against a licence server at port and waits for its
        /// steps to finish.
        /// </summary>
        private async Task<(InitialEvaluationRegistrationViewModel, bool)> RegisterEvaluation(int port)
        {
            var settings = new ApplicationSettingsModel();
            // The port goes into the licence server URL with a trailing slash.
            settings.Settings.LicenseServerUrl = "http://localhost:" + port + "/";
            var closed = false;
            // TrialStorage keeps its data in the test folder; the second argument sets closed,
            // which the facts expect to stay false when registration fails.
            var viewModel = new InitialEvaluationRegistrationViewModel(new LicenseManager(settings, new TrialStorage { StorePath = _folder }), () => closed = true);
            viewModel.ActivateEvaluationCommand.Execute(null);
            // Polls IsBusy every 50 ms for at most 200 rounds, about 10 seconds, then returns the
            // view model as it stands even if still busy.
            for (var i = 0; i < 200 && viewModel.IsBusy; i++)
            {
                await Task.Delay(50);
            }
            return (viewModel, closed);
        }

        [Fact]
        public async Task EvaluationRegistrationStopsAtTheServersRefusalOrAtAnUnreachableServer()
        {
            // Port 0 lets the system pick a free loopback port; stopping the listener frees it, so
            // the first registration finds nothing listening there.
            var listener = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            listener.Start();
            var port = ((System.Net.IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();

            // Nothing listens yet: the first step fails and shows the server error.
            var (unreachable, closedUnreachable) = await RegisterEvaluation(port);
            // The tuple checks, in order: an error shown, the dialog not closed, and the
            // activation button left disabled.
            Assert.Equal((true, false, false), (unreachable.HasErrors, closedUnreachable, unreachable.IsActivationButtonEnabled));
            Assert.Equal(Properties.Resources.STR_LICENSING_ACTIVATION_STATUS_RESPONSE_ERROR_SERVER, unreachable.ErrorMessage);

            // The stand-in answers and reports the machine as new, then refuses the application.
            var server = LicenseServerStandIn.Start(port);
            // The finally stops the server even when an assert fails, freeing the port.
            try
            {
                var (refused, closedRefused) = await RegisterEvaluation(port);
                Assert.Equal((true, false), (refused.HasErrors, closedRefused));
                // The server's refusal text reaches the error message unchanged.
                Assert.Equal(LicenseServerStandIn.Refusal, refused.ErrorMessage);
            }
            finally
            {
                server.Stop();
            }
        }
    }
}
