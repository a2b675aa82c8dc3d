using System;

namespace Nirvana
{
    /// <summary>
    /// One message recorded by a logger.
    /// </summary>
    public sealed class LogItem
    {
        public string ModuleName { get; set; }

        public LogSeverity Severity { get; set; }

        public DateTime RecordTime { get; set; }

        public string Message { get; set; }

        public UnityEngine.Object Context { get; set; }
    }
}
