using System.Collections.Generic;
using Nirvana;

namespace Diagnostics
{
    /// <summary>
    /// Hands each log item to every appender. Loggers are called from socket threads too, so the
    /// appender list is locked and each item goes to a copy of it.
    /// </summary>
    internal sealed class LogHub
    {
        private readonly List<ILogAppender> appenders = new List<ILogAppender>();

        internal void AddAppender(ILogAppender appender)
        {
            lock (this.appenders)
                this.appenders.Add(appender);
        }

        internal bool RemoveAppender(ILogAppender appender)
        {
            lock (this.appenders)
                return this.appenders.Remove(appender);
        }

        internal void ClearAppenders()
        {
            lock (this.appenders)
                this.appenders.Clear();
        }

        internal void Log(LogItem item)
        {
            ILogAppender[] targets;
            lock (this.appenders)
                targets = this.appenders.ToArray();

            foreach (ILogAppender appender in targets)
                appender.AppendLog(item);
        }
    }
}
