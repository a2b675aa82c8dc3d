/*
 * Tests LogSystem: per-module loggers from GetLogger, custom ILogAppender instances that receive
 * each LogItem, and the LogUnity appender that forwards items into the engine's log with a
 * matching LogType.
 */
using System.Collections.Generic;
using Nirvana;
using UnityEngine;
using Xunit;

// The engine stand-in is one static scene, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Nirvana.Tests
{
    public class LoggingTests
    {
        /// <summary>
        /// Records "module: message" for every item it is given, so tests can see what reached a
        /// particular appender.
        /// </summary>
        private sealed class RecordingAppender : ILogAppender
        {
            public readonly List<string> Messages = new List<string>();

            public void AppendLog(LogItem item)
            {
                this.Messages.Add(item.ModuleName + ": " + item.Message);
            }
        }

        /// <summary>
        /// Attaches a LogUnity appender and an engine log handler only while the action runs;
        /// finally detaches both even if it throws, because LogSystem's appenders are shared by all
        /// tests.
        /// </summary>
        private static List<KeyValuePair<string, LogType>> EngineLogWhile(System.Action action)
        {
            List<KeyValuePair<string, LogType>> logged = new List<KeyValuePair<string, LogType>>();
            Application.LogCallback record = (message, stackTrace, type) => logged.Add(new KeyValuePair<string, LogType>(message, type));
            LogUnity appender = new LogUnity();
            LogSystem.AddAppender(appender);
            Application.logMessageReceived += record;
            try
            {
                action();
            }
            finally
            {
                Application.logMessageReceived -= record;
                LogSystem.RemoveAppender(appender);
            }
            return logged;
        }

        [Fact]
        public void LoggerWarningReachesTheEngineLogAsAWarning()
        {
            var logged = EngineLogWhile(() => LogSystem.GetLogger("Net").LogWarning("lost {0}", 3));

            var entry = Assert.Single(logged);
            Assert.Equal(LogType.Warning, entry.Value);
            // The module name comes first in brackets, then a second non-empty bracketed field,
            // then the message with its format argument filled in.
            Assert.Matches(@"^\[Net\]\[[^\]]+\]: lost 3$", entry.Key);
        }

        [Fact]
        public void DebugAndInfoGoToThePlainLogAndErrorToTheErrorLog()
        {
            var logged = EngineLogWhile(() =>
            {
                Logger logger = LogSystem.GetLogger("Audio");
                logger.LogDebug("debug");
                logger.LogInfo("info");
                logger.LogError("error");
            });

            // Debug and Info both map to LogType.Log; only Error maps to LogType.Error.
            Assert.Equal(new[] { LogType.Log, LogType.Log, LogType.Error }, logged.ConvertAll(e => e.Value));
        }

        [Fact]
        public void RemovedAndClearedAppendersGetNothing()
        {
            RecordingAppender kept = new RecordingAppender();
            RecordingAppender removed = new RecordingAppender();
            LogSystem.AddAppender(kept);
            LogSystem.AddAppender(removed);

            Assert.True(LogSystem.RemoveAppender(removed));
            // Removing an appender that is already gone returns false instead of throwing.
            Assert.False(LogSystem.RemoveAppender(removed));
            LogSystem.GetLogger("UI").LogInfo("one");
            LogSystem.ClearAppenders();
            // Cleared appenders include the kept one, so "two" reaches nobody.
            LogSystem.GetLogger("UI").LogInfo("two");

            Assert.Equal(new[] { "UI: one" }, kept.Messages);
            Assert.Empty(removed.Messages);
        }

        [Fact]
        public void GetLoggerGivesOneLoggerPerCaseSensitiveModuleName()
        {
            Assert.Same(LogSystem.GetLogger("Scene"), LogSystem.GetLogger("Scene"));
            // Equal names give the same logger, while names differing only in case give two
            // separate ones.
            Assert.NotSame(LogSystem.GetLogger("Scene"), LogSystem.GetLogger("scene"));
        }
    }
}
