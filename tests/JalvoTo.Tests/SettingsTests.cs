/*
 * ApplicationSettingsModel.Folder is static. The constructor points it at a new temporary folder
 * for each test, and Dispose deletes that folder. The tests cover first-run defaults, a save and
 * load round trip, a Save that cannot create its folder, and Range.IsInExclusive.
 */
using System;
using System.IO;
using JalvoTo.Models;
using Xunit;
using Range = JalvoTo.Models.Range;

namespace JalvoTo.Tests
{
    public class SettingsTests : IDisposable
    {
        public SettingsTests()
        {
            ApplicationSettingsModel.Folder = Path.Combine(Path.GetTempPath(), "SettingsTests-" + Guid.NewGuid().ToString("N"));
        }

        public void Dispose()
        {
            if (Directory.Exists(ApplicationSettingsModel.Folder)) Directory.Delete(ApplicationSettingsModel.Folder, true);
        }

        [Fact]
        public void FirstRunDefaultsThenSavedValuesLoadBack()
        {
            var model = new ApplicationSettingsModel();
            // With no settings file in the new folder, Load gives the first-run defaults.
            model.Load();
            Assert.True(model.Settings.IsFirstRun);
            Assert.Equal(9000, model.Settings.CustomRpm);
            Assert.Equal("http://localhost:8731/", model.Settings.LicenseServerUrl);

            model.Settings.IsFirstRun = false;
            model.Settings.SaveFolder = Path.Combine(ApplicationSettingsModel.Folder, "Saves");
            model.Settings.LastFile = "race.ark";
            model.Settings.CustomRpm = 8500;
            model.Settings.Email = "driver@example.com";
            Assert.True(model.Save());

            var loaded = new ApplicationSettingsModel();
            loaded.Load();
            Assert.False(loaded.Settings.IsFirstRun);
            Assert.Equal(8500, loaded.Settings.CustomRpm);
            Assert.Equal("driver@example.com", loaded.Settings.Email);
            // FullLastFilePath joins SaveFolder and LastFile.
            Assert.Equal(Path.Combine(ApplicationSettingsModel.Folder, "Saves", "race.ark"), loaded.Settings.FullLastFilePath);
        }

        [Fact]
        public void SaveReturnsFalseWhenTheFolderCannotBeMade()
        {
            // A file where the folder should be.
            var blocker = Path.GetTempFileName();
            // The parent of this path is a file, so the folder cannot be created and Save returns
            // false instead of throwing.
            ApplicationSettingsModel.Folder = Path.Combine(blocker, "SnapOptima");
            Assert.False(new ApplicationSettingsModel().Save());
            // The folder was never created, so Dispose finds nothing to delete.
            File.Delete(blocker);
        }

        [Fact]
        public void RangeExcludesItsBounds()
        {
            var range = new Range { Minimum = 0, Maximum = 100 };
            // Both bounds are excluded, so 0 and 100 fail while 0.5 passes.
            Assert.True(range.IsInExclusive(0.5));
            Assert.False(range.IsInExclusive(0));
            Assert.False(range.IsInExclusive(100));
            Assert.False(range.IsInExclusive(-1));
        }
    }
}
