using System;
using UnityEngine;
using Teldafen.Services;
using Teldafen.Utility;

namespace Teldafen
{
	/// <summary>
	/// A service asset the stack sets up on its object. Setup fails where the class's
	/// [PlatformSupport] leaves out the running platform.
	/// </summary>
	public class TeldafenService : ScriptableObject
	{
		[EnumMask]
		public LogType loggingMask = (LogType)(1 << (int)LogType.Error | 1 << (int)LogType.Warning | 1 << (int)LogType.Exception);

		protected string LOGTAG { get { return "[" + GetType().Name + "]"; } }

		public virtual bool Setup(GameObject hostGO)
		{
			PlatformSupport support = (PlatformSupport)Attribute.GetCustomAttribute(GetType(), typeof(PlatformSupport));
			if (support != null && (support.supportedPlatformsMask & new PlatformSupport(Application.platform).supportedPlatformsMask) == 0)
			{
				LogEvent(LogType.Warning, LOGTAG + " not supported on " + Application.platform);
				return false;
			}
			return true;
		}

		/// <summary>
		/// Bit n of loggingMask lets LogType n through.
		/// </summary>
		protected void LogEvent(LogType logType, string message)
		{
			if (((int)loggingMask & 1 << (int)logType) == 0)
				return;
			if (logType == LogType.Error)
				Debug.LogError(message);
			else if (logType == LogType.Warning)
				Debug.LogWarning(message);
			else if (logType == LogType.Log)
				Debug.Log(message);
		}

		protected void LogEvent(Exception e)
		{
			if (((int)loggingMask & 1 << (int)LogType.Exception) != 0)
				Debug.LogException(e);
		}
	}
}
