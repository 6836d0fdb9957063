using System;

namespace NorneFen.Network
{
    /// <summary>
    /// The network code's log calls, passed on to Logger.
    /// </summary>
    public static class _Debug
    {
        public static void Log(object message) { Logger.Log(Convert.ToString(message)); }
        public static void LogWarning(object message) { Logger.LogWarning(Convert.ToString(message)); }
        public static void LogError(object message) { Logger.LogError(Convert.ToString(message)); }
        public static void LogException(Exception exception) { Logger.LogException(exception); }
    }
}
