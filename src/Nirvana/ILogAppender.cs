namespace Nirvana
{
    /// <summary>
    /// Writes the log items of the log system somewhere.
    /// </summary>
    public interface ILogAppender
    {
        void AppendLog(LogItem item);
    }
}
