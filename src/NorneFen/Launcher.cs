/*
 * When the object is enabled, spawns one copy of objectToLaunch through the object cache beside
 * itself, on its own layer, and then returns itself to the cache unless destroyAfterLaunch is
 * cleared.
 */
using UnityEngine;
using NorneFen;

namespace NorneFen
{
	public class Launcher : MonoBehaviour
	{
		public Toggler toggler;
		public GameObject objectToLaunch;

		/// <summary>
		/// Stops a second launch within one enabled period; OnDisable resets it so the next enable
		/// launches again.
		/// </summary>
		private bool mLaunched;
		public bool destroyAfterLaunch = true;

		#region virtual methods
		protected virtual void OnLaunched(GameObject launched)
		{
		}
		#endregion

		#region protected methods
		protected virtual void Launch()
		{
			if (gameObject.activeInHierarchy && objectToLaunch)
			{
				var launched = ManagerBase<ObjectCacheManager>.instance.Instantiate(objectToLaunch, transform.parent, true);
				NGUITools.SetLayer(launched, gameObject.layer);
				OnLaunched(launched);
			}

			// Returning to the cache does not depend on whether an object was spawned.
			if (destroyAfterLaunch == true)
			{
				ManagerBase<ObjectCacheManager>.instance.Return(gameObject);
			}
		}
		#endregion

		#region MonoBehaviour
		protected virtual void OnEnable()
		{
			if (mLaunched == true)
			{
				return;
			}
			mLaunched = true;
			Launch();
		}
		protected virtual void OnDisable()
		{
			mLaunched = false;
		}
		#endregion
	}
}
