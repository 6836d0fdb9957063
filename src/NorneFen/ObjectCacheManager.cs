/*
 * Reuses clones of prefabs instead of making new ones. Instantiate takes a live clone from the
 * pool of its original, or makes a fresh clone and records that original. It then copies the
 * original's placement, scale and active flag onto the clone. Return deactivates a clone and
 * pushes it onto its original's stack, either at once or after a delay. mOriginals links each
 * clone to its original, and mPools holds the clones waiting for reuse.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace NorneFen
{
	/// <summary>
	/// Pool of clones: Instantiate reuses a returned clone of the same original (placed and activated
	/// as Object.Instantiate would give it), Return deactivates a clone and keeps it for reuse.
	/// </summary>
	public class ObjectCacheManager : ManagerBase<ObjectCacheManager>
	{
		private Dictionary<GameObject, Stack<GameObject>> mPools = new Dictionary<GameObject, Stack<GameObject>>();
		private Dictionary<GameObject, GameObject> mOriginals = new Dictionary<GameObject, GameObject>();

		public T Instantiate<T>(T original) where T : Object
		{
			return Instantiate(original, null, true);
		}

		public T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
		{
			GameObject originalObject = original is Component ? ((Component)(Object)original).gameObject : original as GameObject;
			GameObject clone = null;
			Stack<GameObject> pool;
			if (mPools.TryGetValue(originalObject, out pool))
			{
				// Pops until it finds a live clone, so clones destroyed while pooled are dropped
				// along the way.
				while (pool.Count > 0 && !clone)
					clone = pool.Pop();
			}
			if (!clone)
			{
				clone = Object.Instantiate(originalObject);
				// Only clones made here are recorded, and Return pools only recorded clones.
				mOriginals[clone] = originalObject;
			}

			Transform from = originalObject.transform;
			clone.transform.SetParent(parent, worldPositionStays);
			if (worldPositionStays)
			{
				clone.transform.position = from.position;
				clone.transform.rotation = from.rotation;
			}
			else
			{
				clone.transform.localPosition = from.localPosition;
				clone.transform.localRotation = from.localRotation;
			}
			clone.transform.localScale = from.localScale;
			clone.SetActive(originalObject.activeSelf);

			// A GameObject request gets the clone itself; a component request gets that component
			// of the clone.
			if (clone is T)
				return clone as T;
			return clone.GetComponent(typeof(T)) as T;
		}

		public void Return(GameObject go)
		{
			if (!go)
				return;
			go.SetActive(false);
			GameObject original;
			// Objects this manager did not make are deactivated but never pooled.
			if (!mOriginals.TryGetValue(go, out original))
				return;
			Stack<GameObject> pool;
			if (!mPools.TryGetValue(original, out pool))
				mPools.Add(original, pool = new Stack<GameObject>());
			// Returning the same clone twice still leaves a single entry in the pool.
			if (!pool.Contains(go))
				pool.Push(go);
		}

		public void Return(GameObject go, float delay)
		{
			StartCoroutine(ProcessReturn(go, delay));
		}

		private IEnumerator ProcessReturn(GameObject go, float delay)
		{
			yield return new WaitForSeconds(delay);
			Return(go);
		}
	}
}
