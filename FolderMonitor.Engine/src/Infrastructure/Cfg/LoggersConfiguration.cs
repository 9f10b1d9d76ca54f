/*
 * Sets up NLog with a single file target at PathsManager.LogFileName, capturing every logger at
 * Info and above, or at Trace and above in debug mode.
 */
using System;
using NLog;
using NLog.Config;
using NLog.Targets;
using LogLevel = NLog.LogLevel;

namespace FolderMonitor.Engine.Infrastructure.Cfg
{
    public static class LoggersConfiguration
    {
        public static void Prepare(string[] arguments)
        {
            // Debug mode is on only when the first argument equals "debug" in any letter case;
            // null or empty arguments leave it off.
            var debugMode = arguments?.Length > 0 && arguments[0].ToLower() == "debug";
            var config = new LoggingConfiguration();

            var logfile = new FileTarget();
            config.AddTarget(@"file", logfile);
            logfile.FileName = PathsManager.LogFileName;
            logfile.Layout = @"${longdate} | ${level:uppercase=true} | ${logger} | ${message}${onexception:inner=${newline}${exception:format=tostring}${newline}}";
            // 5242880 bytes is 5 × 1024 × 1024, so the log file is archived once it passes 5 MiB.
            logfile.ArchiveAboveSize = 5242880;
            var logfileRule = new LoggingRule(@"*", debugMode ? LogLevel.Trace : LogLevel.Info, logfile);
            config.LoggingRules.Add(logfileRule);
            LogManager.Configuration = config;
        }
    }
}
