// Stand-in for UnityEngine.Debug (not Unity's code): messages go to Application.logMessageReceived; errors and
// exceptions are also kept in EngineHost.loggedErrors.
using System;
using System.Reflection;

namespace UnityEngine
{
	public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

	public static class Debug
	{
		public static bool isDebugBuild { get { return false; } }

		public static void Log(object message) { Write(LogType.Log, message, ""); }
		public static void Log(object message, Object context) { Write(LogType.Log, message, ""); }
		public static void LogFormat(string format, params object[] args) { Write(LogType.Log, string.Format(format, args), ""); }
		public static void LogWarning(object message) { Write(LogType.Warning, message, ""); }
		public static void LogWarning(object message, Object context) { Write(LogType.Warning, message, ""); }
		public static void LogError(object message) { Write(LogType.Error, message, Environment.StackTrace); }
		public static void LogError(object message, Object context) { Write(LogType.Error, message, Environment.StackTrace); }
		public static void LogException(Exception exception) { LogException(exception, null); }
		/// <summary>
		/// Unlike Unity, TargetInvocationException wrappers are peeled off before logging, and the
		/// logged message gets the first stack-trace line appended in brackets.
		/// </summary>
		public static void LogException(Exception exception, Object context)
		{
			while (exception is TargetInvocationException && exception.InnerException != null) exception = exception.InnerException;
			string trace = exception.StackTrace ?? "";
			int end = trace.IndexOf('\n');
			Write(LogType.Exception, exception.GetType().Name + ": " + exception.Message + " [" + (end < 0 ? trace : trace.Substring(0, end)).Trim() + "]", trace);
		}

		static void Write(LogType type, object message, string stackTrace)
		{
			string text = message == null ? "Null" : message.ToString();
			if (type == LogType.Error || type == LogType.Exception || type == LogType.Assert) EngineHost.loggedErrors.Add(text);
			Application.Raise(text, stackTrace, type);
		}
	}
}
