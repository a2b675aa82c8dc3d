/*
 * Turns calls into LogItem records stamped with the module name and creation time, and hands each
 * one to the hub given at construction. Every overload ends in one of the two core Log methods,
 * one with and one without a context object; the format overloads run string.Format first. The
 * LogDebug overloads are conditional on DEBUG, while the Exception overloads log the exception's
 * full text at Error severity.
 */
using System;
using Diagnostics;
using UnityEngine;
using System.Diagnostics;

namespace Nirvana
{
    /// <summary>
    /// The logger used in log system.
    /// </summary>
    public sealed class Logger
    {
        /// <summary>
        /// Hub that receives each item this logger builds; LogSystem.GetLogger passes its single
        /// hub here.
        /// </summary>
        private LogHub _manager;
        private string _moduleName;

        internal Logger(LogHub manager, string moduleName)
        {
            _manager    = manager;
            _moduleName = moduleName;
        }

        public void Log(LogSeverity severity, string message)
        {
            LogItem item = new LogItem();
            item.ModuleName = _moduleName;
            item.Severity   = severity;
            // Local wall-clock time, taken when the item is created rather than when an appender
            // writes it.
            item.RecordTime = System.DateTime.Now;
            item.Message    = message;

            _manager.Log(item);
        }

        public void Log(LogSeverity severity, UnityEngine.Object context, string message)
        {
            LogItem item = new LogItem();
            item.ModuleName = _moduleName;
            item.Severity   = severity;
            item.RecordTime = System.DateTime.Now;
            item.Message    = message;
            // Only the context overloads set Context; the others leave it at its default.
            item.Context    = context;

            _manager.Log(item);
        }

        /// <summary>
        /// string.Format runs before anything reaches the hub, so a malformed format string or too
        /// few args throws here.
        /// </summary>
        public void Log(LogSeverity severity, string format, params object[] args)
        {
            Log(severity, string.Format(format, args));
        }

        public void Log(LogSeverity severity, UnityEngine.Object context, string format, params object[] args)
        {
            Log(severity, context, string.Format(format, args));
        }

        /// <summary>
        /// Call sites compiled without DEBUG drop the call and its argument evaluation entirely.
        /// </summary>
        [Conditional("DEBUG")]
        public void LogDebug(string message)
        {
            Log(LogSeverity.Debug, message);
        }

        [Conditional("DEBUG")]
        public void LogDebug(UnityEngine.Object context, string message)
        {
            Log(LogSeverity.Debug, context, message);
        }

        [Conditional("DEBUG")]
        public void LogDebug(string format, params object[] args)
        {
            Log(LogSeverity.Debug, format, args);
        }

        [Conditional("DEBUG")]
        public void LogDebug(UnityEngine.Object context, string format, params object[] args)
        {
            Log(LogSeverity.Debug, context, format, args);
        }

        /// <summary>
        /// The Info, Warning and Error helpers are always compiled in, unlike LogDebug.
        /// </summary>
        public void LogInfo(string message)
        {
            Log(LogSeverity.Info, message);
        }

        public void LogInfo(UnityEngine.Object context, string message)
        {
            Log(LogSeverity.Info, context, message);
        }

        public void LogInfo(string format, params object[] args)
        {
            Log(LogSeverity.Info, format, args);
        }

        public void LogInfo(UnityEngine.Object context, string format, params object[] args)
        {
            Log(LogSeverity.Info, context, format, args);
        }

        public void LogWarning(string message)
        {
            Log(LogSeverity.Warning, message);
        }

        public void LogWarning(UnityEngine.Object context, string message)
        {
            Log(LogSeverity.Warning, context, message);
        }

        public void LogWarning(string format, params object[] args)
        {
            Log(LogSeverity.Warning, format, args);
        }

        public void LogWarning(UnityEngine.Object context, string format, params object[] args)
        {
            Log(LogSeverity.Warning, context, format, args);
        }

        public void LogError(string message)
        {
            Log(LogSeverity.Error, message);
        }

        public void LogError(UnityEngine.Object context, string message)
        {
            Log(LogSeverity.Error, context, message);
        }

        public void LogError(string format, params object[] args)
        {
            Log(LogSeverity.Error, format, args);
        }

        public void LogError(UnityEngine.Object context, string format, params object[] args)
        {
            Log(LogSeverity.Error, context, format, args);
        }

        /// <summary>
        /// ToString gives the exception type, message and stack trace.
        /// </summary>
        public void LogError(Exception e)
        {
            Log(LogSeverity.Error, e.ToString());
        }

        public void LogError(UnityEngine.Object context, Exception e)
        {
            Log(LogSeverity.Error, context, e.ToString());
        }
    }
}
