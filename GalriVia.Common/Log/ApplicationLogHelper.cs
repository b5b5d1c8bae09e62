/*
 * Sets up log4net once, in the static constructor, and exposes three writers: Info and Error go to
 * the "GalriVia" logger, and Englog goes to "GalriVia.Engine" at Debug level. If the static
 * constructor throws, every later call fails with TypeInitializationException.
 */
using System;
using System.IO;
using log4net;
using log4net.Appender;
using log4net.Config;
using log4net.Layout;
using log4net.Repository;

namespace GalriVia.Common
{
    /// <summary>
    /// 日志（log4net）：Info/Error 写程序日志，Englog 写引擎调试日志。
    /// 配置取自程序配置文件的 log4net 节；没有时写到程序目录下的 logs/GalriVia.log。
    /// </summary>
    public static class ApplicationLogHelper
    {
        private static readonly ILog AppLog;
        private static readonly ILog EngineLog;

        static ApplicationLogHelper()
        {
            ILoggerRepository repository = LogManager.GetRepository(typeof(ApplicationLogHelper).Assembly);
            string configFile = AppDomain.CurrentDomain.SetupInformation.ConfigurationFile;
            // XML configuration loads only when the config file exists and its text contains
            // "<log4net". Otherwise the repository stays unconfigured and the fallback below runs.
            if (!repository.Configured && File.Exists(configFile) && File.ReadAllText(configFile).Contains("<log4net"))
                XmlConfigurator.Configure(repository);
            if (!repository.Configured)
            {
                PatternLayout layout = new PatternLayout("%date [%thread] %-5level %logger - %message%newline");
                layout.ActivateOptions();
                // MinimalLock opens the file only for each write, so other processes can read or
                // write it between entries.
                FileAppender appender = new FileAppender
                {
                    File = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "logs", "GalriVia.log"),
                    AppendToFile = true,
                    Layout = layout,
                    LockingModel = new FileAppender.MinimalLock(),
                };
                appender.ActivateOptions();
                BasicConfigurator.Configure(repository, appender);
            }
            AppLog = LogManager.GetLogger(typeof(ApplicationLogHelper).Assembly, "GalriVia");
            // Appenders are additive up log4net's dot-separated hierarchy, so engine messages
            // reach the same appenders as GalriVia unless configuration routes them apart.
            EngineLog = LogManager.GetLogger(typeof(ApplicationLogHelper).Assembly, "GalriVia.Engine");
        }

        public static void Info(string message)
        {
            AppLog.Info(message);
        }

        public static void Error(Exception exception)
        {
            AppLog.Error(exception.Message, exception);
        }

        /// <summary>引擎调试日志</summary>
        public static void Englog(string message)
        {
            EngineLog.Debug(message);
        }
    }
}
