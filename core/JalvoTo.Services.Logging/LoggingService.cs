using System;
using System.IO;
using JalvoTo.Models;
using NLog;
using NLog.Config;
using NLog.Targets;

namespace JalvoTo.Services.Logging
{
    /// <summary>
    /// The application log: one file a day in LogFolder, configured here rather than in a config file.
    /// </summary>
    public static class LoggingService
    {
        /// <summary>
        /// %AppData%\SnapOptima\Logs.
        /// </summary>
        public static string LogFolder { get; } = Path.Combine(ApplicationSettingsModel.Folder, "Logs");

        public static Logger Logger { get; } = CreateLogger();

        private static Logger CreateLogger()
        {
            var config = new LoggingConfiguration();
            config.AddRuleForAllLevels(new FileTarget("file")
            {
                FileName = Path.Combine(LogFolder, "${shortdate}.log"),
                Layout = "${longdate} ${level:uppercase=true} ${message} ${all-event-properties} ${exception:format=tostring}"
            });
            return new LogFactory(config).GetLogger("SnapOptima");
        }
    }
}
