/*
 * Static wrappers that pass each message, warning, error or exception unchanged to the matching
 * UnityEngine.Debug call, with or without a context object. Every member is static, so no instance
 * is needed.
 */
using UnityEngine;

public class Logger : MonoBehaviour
{
	public static void Log(string info)
	{
		Debug.Log(info);
	}
	
	public static void Log(string info, Object obj)
	{
		Debug.Log(info, obj);
	}
		
	public static void LogWarning(string info)
	{
		Debug.LogWarning(info);
	}
	
	public static void LogWarning(string info, Object obj)
	{
		Debug.LogWarning(info, obj);
	}
	
	public static void LogError(string info)
	{
		Debug.LogError(info);
	}
	
	public static void LogError(string info, Object obj)
	{
		Debug.LogError(info, obj);
	}
			
	public static void LogException(System.Exception info)
	{
		Debug.LogException(info);
	}
	
	public static void LogException(System.Exception info, Object obj)
	{
		Debug.LogException(info, obj);
	}
}
