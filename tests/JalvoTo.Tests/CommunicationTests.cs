/*
 * Drives CommunicationStateMachine against a folder of station files and a serial source backed by
 * a memory stream. The Run helper subscribes to every event and records them as strings, with each
 * reading written as Fahrenheit/RelativeHumidity/PBar. It stops the machine on the first Error and
 * returns that exception, so each test ends either with the no-data error after the readings run
 * out or with a validation failure. The tests then check the order of the recorded events and the
 * type and details of the error.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using Jalvoto.Communication.Communication;
using Jalvoto.Communication.Exceptions;
using Xunit;

namespace JalvoTo.Tests
{
    public class CommunicationTests
    {
        /// <summary>
        /// Short enough that the no-data error arrives quickly. The folder test expects it reported
        /// as 0.1 seconds.
        /// </summary>
        private static readonly TimeSpan Interval = TimeSpan.FromMilliseconds(100);

        /// <summary>
        /// A serial source whose port is a stream holding what the station sent.
        /// </summary>
        private class StreamSerialSource : SerialWeatherSource
        {
            private readonly string _sent;

            public StreamSerialSource(string sent) : base("COM9", Interval)
            {
                _sent = sent;
            }

            /// <summary>
            /// The station's text is served once from memory, so after it is read the stream is at
            /// its end and no further reading arrives.
            /// </summary>
            protected override Stream Open(string portName) => new MemoryStream(Encoding.ASCII.GetBytes(_sent));
        }

        /// <summary>
        /// Runs the machine until its first error and returns the events it raised; onData runs
        /// after each reading. It awaits rather than blocks, so the timer's pool thread is free.
        /// </summary>
        private static async Task<(List<string> Seen, Exception Error)> Run(CommunicationStateMachine machine, Action onData = null)
        {
            var seen = new List<string>();
            // Continuations run asynchronously, so the awaiting test does not resume on the thread
            // that raised Error inside the machine.
            var failed = new TaskCompletionSource<Exception>(TaskCreationOptions.RunContinuationsAsynchronously);
            machine.Validating += (s, e) => seen.Add("Validating");
            machine.Validated += (s, e) => seen.Add("Validated");
            machine.DataReceived += (s, e) =>
            {
                // Invariant formatting keeps the decimal point a dot whatever the test machine's
                // culture.
                seen.Add(FormattableString.Invariant($"{e.Fahrenheit}/{e.RelativeHumidity}/{e.PBar}"));
                onData?.Invoke();
            };
            // Stops on the first error, as the weather view model does, so no later tick adds events.
            machine.Error += (s, e) =>
            {
                machine.Stop();
                failed.TrySetResult(e.UnderlyingException);
            };
            machine.Stopped += (s, e) => seen.Add("Stopped");
            machine.Start();
            // The 2-second delay turns a machine that never errors into a failed assertion instead
            // of a hung test.
            Assert.Same(failed.Task, await Task.WhenAny(failed.Task, Task.Delay(2000)));
            // The task has completed by this point, so Result does not block.
            return (seen, failed.Task.Result);
        }

        [Fact]
        public async Task FolderStationGivesEachNewestFileThenReportsWhenNothingNewArrives()
        {
            var folder = Directory.CreateTempSubdirectory().FullName;
            void Write(string name, string line, int minutes)
            {
                File.WriteAllText(Path.Combine(folder, name), line);
                // The last-write time decides which file is newest. Offsetting it by whole minutes
                // makes the order certain.
                File.SetLastWriteTimeUtc(Path.Combine(folder, name), DateTime.UtcNow.AddMinutes(minutes));
            }
            Write("old.txt", "50,10,28\n", -1);
            // Spaces around the commas are accepted, as the expected 71.6/40/29.92 shows.
            Write("new.txt", "71.6, 40, 29.92\n", 0);
            var written = false;

            // The station writes one more file after the first reading, before the next timed read.
            var (seen, error) = await Run(CommunicationStateMachineFactory.CreateInstance(CommunicationPortType.Folder, Interval, "", folder),
                () => { if (!written) Write("newer.txt", "72 41 29.9", 1); written = true; });

            // The older file is never reported. After the newer one no new file appears, so the
            // next tick reports no data.
            Assert.Equal(new[] { "Validating", "Validated", "71.6/40/29.92", "72/41/29.9", "Stopped" }, seen);
            Assert.Equal(0.1, Assert.IsType<NoDataReceivedInIntervalException>(error).IntervalTimeInSeconds);
            Directory.Delete(folder, true);
        }

        [Fact]
        public async Task EmptyOrMissingFolderReportsNoDataFile()
        {
            var folder = Directory.CreateTempSubdirectory().FullName;
            foreach (var path in new[] { folder, Path.Combine(folder, "missing") })
            {
                var (seen, error) = await Run(CommunicationStateMachineFactory.CreateInstance(CommunicationPortType.Folder, Interval, "", path));

                // An empty folder and a path that does not exist both fail during validation, so
                // Validated is never raised.
                Assert.Equal(new[] { "Validating", "Stopped" }, seen);
                Assert.Equal(path, Assert.IsType<NoWeatherDataFileFoundException>(error).FolderName);
            }
            Directory.Delete(folder, true);
        }

        [Fact]
        public async Task SerialStationDropsThePartFirstLineAndRejectsAMalformedOne()
        {
            // The first line, "9.92", is incomplete and is dropped. The full second line is
            // validated and reported.
            var (seen, error) = await Run(new CommunicationStateMachine(new StreamSerialSource("9.92\r\n71.6,40,29.92\r\n"), Interval));
            Assert.Equal(new[] { "Validating", "Validated", "71.6/40/29.92", "Stopped" }, seen);
            Assert.IsType<NoDataReceivedInIntervalException>(error);

            (seen, error) = await Run(new CommunicationStateMachine(new StreamSerialSource("9.92\r\n71.6;40\r\n"), Interval));
            Assert.Equal(new[] { "Validating", "Stopped" }, seen);
            Assert.IsType<UnableToReadDataFromWeatherStationException>(
                Assert.IsType<UnableToValidateWeatherStationException>(error).InnerException);
        }
    }
}
