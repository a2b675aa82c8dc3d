namespace Nirvana
{
    /// <summary>
    /// The severity of a log item.
    /// </summary>
    public enum LogSeverity
    {
        Debug,
        Info,
        Warning,
        Error
    }
}
