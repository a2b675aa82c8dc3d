/*
 * Formats each log item as "[module][time]: message" and sends it to the Unity console by
 * severity: Debug and Info to Debug.Log, Warning to LogWarning. The item's Context is not passed
 * on.
 */
using UnityEngine;

namespace Nirvana
{
    /// <summary>
    /// A log appender which serializes log into UnityEngine.Debug.Log()
    /// </summary>
    public sealed class LogUnity : ILogAppender
    {
        public LogUnity() { }

        public void AppendLog(LogItem item)
        {
            string finalMessage = string.Format("[{0}][{1}]: {2}", item.ModuleName, item.RecordTime, item.Message);

            switch(item.Severity)
            {
                case LogSeverity.Debug:
                case LogSeverity.Info:
                    Debug.Log(finalMessage);
                    break;
                case LogSeverity.Warning:
                    Debug.LogWarning(finalMessage);
                    break;
                case LogSeverity.Error:
                // Error and any unlisted severity value go to LogError.
                default:
                    Debug.LogError(finalMessage);
                    break;
            }
        }
    }
}
