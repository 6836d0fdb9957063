// Stand-in for UnityEngine.ScriptableObject and ISerializationCallbackReceiver (not Unity's code).
using System;

namespace UnityEngine
{
	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
		public static ScriptableObject CreateInstance(Type type)
		{
			ScriptableObject so = (ScriptableObject)Activator.CreateInstance(type, true);
			EngineHost.Send(so, "Awake");
			EngineHost.Send(so, "OnEnable");
			return so;
		}
	}

	public interface ISerializationCallbackReceiver
	{
		void OnBeforeSerialize();
		void OnAfterDeserialize();
	}
}
