// Stand-in (not Unity's code): Object.Instantiate. Clones the hierarchy and copies the fields Unity serializes
// (public or [SerializeField], not [NonSerialized]; deep for arrays, List<T> and [Serializable] classes); references to
// objects inside the cloned hierarchy point at the clone's own.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	static class Cloner
	{
		internal static Object Clone(Object original, Transform parent, bool worldPositionStays)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject source = original as GameObject ?? (original is Component ? ((Component)original).gameObject : null);
			if (source == null)
			{
				Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
				map[original] = copy;
				CopyObject(original, copy, map);
				copy.name = original.name + "(Clone)";
				return copy;
			}
			GameObject root = Build(source, map, null);
			root.name = source.name + "(Clone)";
			foreach (KeyValuePair<Object, Object> pair in new List<KeyValuePair<Object, Object>>(map))
			{
				if (!(pair.Key is Component) || pair.Key is Transform) continue;
				if (pair.Key is Behaviour) ((Behaviour)pair.Value).m_Enabled = ((Behaviour)pair.Key).m_Enabled;
				CopyObject(pair.Key, pair.Value, map);
			}
			Transform t = root.transform, s = source.transform;
			if (parent != null) t.Attach(parent);
			if (parent == null || worldPositionStays) { t.position = s.position; t.rotation = s.rotation; }
			List<GameObject> tree = new List<GameObject>();
			EngineHost.Collect(t, tree);
			foreach (GameObject go in tree) if (go.activeInHierarchy) EngineHost.ActivateObject(go);
			return map[original];
		}

		static GameObject Build(GameObject source, Dictionary<Object, Object> map, Transform parent)
		{
			GameObject go = new GameObject(source.name) { tag = source.tag, layer = source.layer, hideFlags = source.hideFlags };
			go.m_ActiveSelf = source.m_ActiveSelf;
			Transform t = go.transform, s = source.transform;
			t.m_LocalPosition = s.m_LocalPosition; t.m_LocalRotation = s.m_LocalRotation; t.m_LocalScale = s.m_LocalScale;
			t.Attach(parent);
			map[source] = go;
			map[s] = t;
			foreach (Component c in source.m_Components) if (!(c is Transform)) map[c] = go.AddRaw(c.GetType());
			foreach (Transform child in s.m_Children) Build(child.m_GameObject, map, t);
			return go;
		}

		static void CopyObject(Object source, Object target, Dictionary<Object, Object> map)
		{
			ISerializationCallbackReceiver receiver = source as ISerializationCallbackReceiver;
			if (receiver != null) receiver.OnBeforeSerialize();
			CopyFields(source, target, map, 0);
			receiver = target as ISerializationCallbackReceiver;
			if (receiver != null) receiver.OnAfterDeserialize();
		}

		static readonly Type[] bases = { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(ScriptableObject), typeof(object) };

		// Engine components (Camera, ParticleSystem...) keep all their settings; scripts and [Serializable] classes the serialized fields.
		static void CopyFields(object source, object target, Dictionary<Object, Object> map, int depth)
		{
			for (Type t = source.GetType(); Array.IndexOf(bases, t) < 0; t = t.BaseType)
			{
				// Fields of engine components are copied as they are, so a reference one holds to
				// an object in the cloned hierarchy still points at the original's, while Unity's
				// Instantiate remaps such references in every component.
				bool engine = t.Assembly == typeof(Object).Assembly && t.Namespace == "UnityEngine";
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly) continue;
					if (engine) f.SetValue(target, f.GetValue(source));
					else if (!f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && Serializable(f.FieldType))
						f.SetValue(target, CopyValue(f.GetValue(source), f.FieldType, map, depth));
				}
			}
		}

		static bool IsList(Type t) { return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>); }

		static bool Serializable(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return t != typeof(IntPtr) && t != typeof(UIntPtr);
			Type element = t.IsArray && t.GetArrayRank() == 1 ? t.GetElementType() : IsList(t) ? t.GetGenericArguments()[0] : null;
			if (element != null) return !element.IsArray && !IsList(element) && Serializable(element);
			// Of the engine's own reference types only AnimationCurve is copied, while Unity also
			// serializes others such as Gradient and RectOffset, which a clone here keeps as it
			// was freshly created.
			if (t.Namespace != null && t.Namespace.StartsWith("UnityEngine") && t.Assembly == typeof(Object).Assembly) return t.IsValueType || t == typeof(AnimationCurve);
			return !t.IsGenericType && !t.IsAbstract && !t.IsInterface && t.Assembly != typeof(object).Assembly
				&& !typeof(Delegate).IsAssignableFrom(t) && t.IsDefined(typeof(SerializableAttribute), false);
		}

		static object CopyValue(object value, Type type, Dictionary<Object, Object> map, int depth)
		{
			if (typeof(Object).IsAssignableFrom(type))
			{
				Object o = value as Object, clone;
				return !ReferenceEquals(o, null) && map.TryGetValue(o, out clone) ? clone : value;
			}
			if (type.IsPrimitive || type.IsEnum || type == typeof(string)) return value;
			if (type.IsArray)
			{
				Array from = value as Array ?? Array.CreateInstance(type.GetElementType(), 0);
				Array to = Array.CreateInstance(type.GetElementType(), from.Length);
				for (int i = 0; i < from.Length; i++) to.SetValue(CopyValue(from.GetValue(i), type.GetElementType(), map, depth), i);
				return to;
			}
			if (IsList(type))
			{
				IList to = (IList)Activator.CreateInstance(type);
				if (value != null) foreach (object item in (IList)value) to.Add(CopyValue(item, type.GetGenericArguments()[0], map, depth));
				return to;
			}
			if (type == typeof(AnimationCurve)) return value == null ? new AnimationCurve() : new AnimationCurve(((AnimationCurve)value).keys);
			if (type.IsValueType && type.Namespace != null && type.Namespace.StartsWith("UnityEngine")) return value;
			if (depth >= 7) return null;
			object copy = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
				? Activator.CreateInstance(type, true) : RuntimeHelpers.GetUninitializedObject(type);
			if (value != null) CopyFields(value, copy, map, depth + 1);
			return copy;
		}
	}
}
