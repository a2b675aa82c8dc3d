using System.Collections.Generic;
using Diagnostics;
using UnityEngine;

namespace Nirvana
{
    /// <summary>
    /// The unified log system.
    /// </summary>
    public static class LogSystem
    {
        private static LogHub _manager                   = new LogHub();
        /// <summary>
        /// Ordinal comparison, so module names that differ only in case get separate loggers.
        /// </summary>
        private static Dictionary<string, Logger> _loggers = new Dictionary<string, Logger>(System.StringComparer.Ordinal);

        /// <summary>
        /// Gets the specific logger for the specific module name.
        /// </summary>
        /// <param name="moduleName">The name of a specific module.</param>
        /// <returns>The returned logger.</returns>
        public static Logger GetLogger(string moduleName)
        {
            // Locked so that concurrent first requests for one name create and store a single
            // logger; later calls always return that same instance.
            lock (_loggers)
            {
                Logger logger;
                // A null module name makes the dictionary throw ArgumentNullException.
                if (_loggers.TryGetValue(moduleName, out logger))
                    return logger;

                // Every logger shares the one hub, so appenders added here receive messages from
                // all modules.
                logger = new Logger(_manager, moduleName);
                _loggers.Add(moduleName, logger);
                return logger;
            }
        }

        /// <summary>
        /// Adds an appender for our log system.
        /// </summary>
        /// <param name="appender"></param>
        public static void AddAppender(ILogAppender appender)
        {
            _manager.AddAppender(appender);
        }

        /// <summary>
        /// Removes an appender.
        /// </summary>
        /// <param name="appender"></param>
        /// <returns></returns>
        public static bool RemoveAppender(ILogAppender appender)
        {
            return _manager.RemoveAppender(appender);
        }

        /// <summary>
        /// Clears all the appender.
        /// </summary>
        public static void ClearAppenders()
        {
            _manager.ClearAppenders();
        }
    }
}
