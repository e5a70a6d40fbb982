/*
 * Tests LicenseManager, TrialStorage and TrialTracker against a temporary folder that belongs to
 * one test instance and is deleted in Dispose. Fresh TrialStorage objects on the same folder are
 * used to reload what earlier ones saved, and trial records are written directly with TrialRecord
 * to set up past usage. The manager tests run against either a local license server on a free port
 * or a port with no listener. These tests show that failures come back as answers or returned
 * exceptions, not thrown ones. The crypto helpers are checked separately on fixed inputs.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using JalvoTo.Models;
using JalvoTo.Services.License;
using JalvoTo.Shared;
using JalvoTo.Stubs.LicenseServer;
using Xunit;
using ServiceResources = JalvoTo.Services.Properties.Resources;

namespace JalvoTo.Tests
{
    public class LicensingTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so every test gets its own empty folder.
        /// </summary>
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "LicensingTests-" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            if (Directory.Exists(_folder)) Directory.Delete(_folder, true);
        }

        /// <summary>
        /// Each call gives a separate storage object on the shared folder, which is how the tests
        /// read back what was saved before.
        /// </summary>
        private TrialStorage NewStorage() => new TrialStorage { StorePath = _folder };

        private LicenseManager NewManager(int port)
        {
            var settings = new ApplicationSettingsModel();
            settings.Settings.LicenseServerUrl = "http://localhost:" + port + "/";
            return new LicenseManager(settings, NewStorage());
        }

        private static int FreePort()
        {
            // Binding to port 0 lets the system choose an unused port. Once the probe stops, the
            // port is free for the test to use.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        /// <summary>The 28-byte record TrialTracker writes: first and last use, days, runs, uses.</summary>
        private static byte[] TrialRecord(DateTime firstUse, DateTime lastUse, int days, int runs)
        {
            // Two 8-byte file times followed by three 4-byte integers make the 28 bytes, and the
            // uses field is written as 0.
            return BitConverter.GetBytes(firstUse.ToFileTime()).Concat(BitConverter.GetBytes(lastUse.ToFileTime()))
                .Concat(BitConverter.GetBytes(days)).Concat(BitConverter.GetBytes(runs)).Concat(BitConverter.GetBytes(0)).ToArray();
        }

        [Fact]
        public async Task StandInAnswersButRefusesSoTheProgramHasNoValidLicence()
        {
            int port = FreePort();
            HttpListener server = LicenseServerStandIn.Start(port);
            try
            {
                var manager = NewManager(port);
                // The server answers a ping but refuses activation and application, and
                // ApplyLicenseAsync returns its refusal as an exception instead of throwing.
                Assert.True(await manager.PingLicenseServiceAsync());
                Assert.False(await manager.CheckIsCurrentMachineActivatedAsync(ServiceResources.TrialLicenseKey));
                Exception refused = await manager.ApplyLicenseAsync(ServiceResources.TrialLicenseKey, manager.GetMachineId(), "Evaluation", "Evaluation");
                Assert.Equal(LicenseServerStandIn.Refusal, refused.Message);

                Assert.False(manager.IsValid());
                Assert.False(manager.HasLicenseCodeEntered());
                Assert.True(manager.IsEvaluation());
                Assert.False(manager.IsEvaluationExpired());
                Assert.Equal(OptionFlags.InvalidKey, manager.GetRawStatus());
                // First day of the evaluation, today included.
                Assert.Equal(TrialStorage.EvaluationDays, manager.GetDaysRemaining());

                var expired = new TaskCompletionSource<bool>();
                manager.LicenseExpired += (s, e) => expired.TrySetResult(true);
                // A plain SynchronizationContext posts to the thread pool, so the LicenseExpired
                // event arrives off this thread. The 10-second WaitAsync keeps a missing event
                // from hanging the test.
                manager.CheckExpiry(new SynchronizationContext());
                Assert.True(await expired.Task.WaitAsync(TimeSpan.FromSeconds(10)));
            }
            finally
            {
                // Stopping the server in finally releases the port even when an assertion fails.
                server.Stop();
            }
        }

        [Fact]
        public async Task UnreachableServerGivesAnswersNotExceptions()
        {
            // Nothing listens on the fresh port, so every call fails to connect.
            var manager = NewManager(FreePort());
            Assert.False(await manager.PingLicenseServiceAsync());
            Assert.False(await manager.CheckIsCurrentMachineActivatedAsync(ServiceResources.TrialLicenseKey));
            // The connection failure comes back as a returned exception with a message.
            Assert.NotNull((await manager.ApplyLicenseAsync("code", "user", "team", "mail")).Message);
            Assert.False(manager.IsValid());
        }

        [Fact]
        public void ForgedOrDamagedKeysAreRejected()
        {
            // Pipe-separated text followed by 256 bytes computed as i × 7 + 1, wrapping past 255,
            // all Base64-encoded.
            var forged = Convert.ToBase64String(Encoding.UTF8.GetBytes("Full|Forger|2020-01-01||0|0|0").Concat(new byte[256].Select((b, i) => (byte)(i * 7 + 1))).ToArray());
            // A wrong signature, text that is not Base64, and a key shorter than a signature.
            foreach (var key in new[] { forged, "not a key!", "AAAA" })
            {
                var storage = NewStorage();
                Assert.Equal(Stage.First, storage.Validate(key, string.Empty));
                Assert.NotNull(storage.GetError(OptionFlags.InvalidKey));
                Assert.Equal(OptionFlags.InvalidKey, storage.Status & OptionFlags.InvalidKey);
            }

            // Saved with the evaluation's days used up: the program loads it and still refuses.
            Directory.CreateDirectory(_folder);
            File.WriteAllText(Path.Combine(_folder, "Licence.key"), forged);
            // First use 40 days back and one day more than the evaluation allows.
            NewStorage().Save(TrialRecord(DateTime.Now.AddDays(-40), DateTime.Now, TrialStorage.EvaluationDays + 1, 5));
            var manager = NewManager(FreePort());
            // A key file on disk counts as entered even though it does not validate.
            Assert.True(manager.HasLicenseCodeEntered());
            Assert.False(manager.IsValid());
            Assert.True(manager.IsEvaluationExpired());
            Assert.Equal(OptionFlags.InvalidKey | OptionFlags.TrialExpired, manager.GetRawStatus());
            Assert.Equal(0, manager.GetDaysRemaining());
        }

        [Fact]
        public void TrackerCountsEveryRunAndEachDateOnce()
        {
            var tracker = new TrialTracker(NewStorage());
            // Two runs on the same date count as two runs but one day.
            tracker.RecordUsage();
            tracker.RecordUsage();
            var reloaded = new TrialTracker(NewStorage());
            Assert.Equal(2, reloaded.RunCount);
            Assert.Equal(1, reloaded.DaysUsed);

            // Last used yesterday with one day and one run recorded, so today's run adds both a
            // day and a run.
            NewStorage().Save(TrialRecord(DateTime.Now.AddDays(-2), DateTime.Now.AddDays(-1), 1, 1));
            var nextDay = new TrialTracker(NewStorage());
            nextDay.RecordUsage();
            Assert.Equal(2, nextDay.DaysUsed);
            Assert.Equal(2, nextDay.RunCount);
        }

        [Fact]
        public void ClockSetBackExpiresTheTrial()
        {
            // Last used two days ahead of the clock: the clock was set back since.
            NewStorage().Save(TrialRecord(DateTime.Now.AddDays(-5), DateTime.Now.AddDays(2), 3, 3));
            var storage = NewStorage();
            Assert.True(storage.IsLocked());
            Assert.Equal(32767, storage.DaysUsed);
            Assert.Equal(OptionFlags.InvalidKey | OptionFlags.TrialExpired, storage.Status);
        }

        [Fact]
        public void Md5OfKnownInputs()
        {
            Assert.Equal("900150983CD24FB0D6963F7D28E17F72", Convert.ToHexString(CryptoHelper.ComputeHash("abc", 32771)));
            // RFC 1321's 80-digit input, fed in two parts across a block boundary.
            byte[] digits = Encoding.ASCII.GetBytes(string.Concat(Enumerable.Repeat("1234567890", 8)));
            // The 80 ASCII digits are split after 70 bytes, so the second array holds the last 10.
            Assert.Equal("57EDF4A22BE3C955AC49DA2E2107B67A", Convert.ToHexString(CryptoHelper.ComputeHash(new[] { digits.Take(70).ToArray(), digits.Skip(70).ToArray() }, 32771)));
        }

        [Fact]
        public void InvertingStreamInvertsWhatPassesAndLeavesTheCallersBufferAlone()
        {
            var inner = new MemoryStream();
            byte[] buffer = { 1, 2, 3 };
            new InvertingStream(inner).Write(buffer, 0, 3);
            Assert.Equal(new byte[] { 1, 2, 3 }, buffer);
            // Each byte is written as its bitwise complement, 255 − b, so 1, 2, 3 become 254, 253,
            // 252.
            Assert.Equal(new byte[] { 254, 253, 252 }, inner.ToArray());
        }
    }
}
