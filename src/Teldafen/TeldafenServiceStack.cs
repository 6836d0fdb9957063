using System;
using System.Collections.Generic;
using UnityEngine;
using Teldafen.Services;
using Teldafen.Utility;

namespace Teldafen
{
	/// <summary>
	/// The services of the game, kept across scene loads: sets up each service asset on its own
	/// object and shares analytics and ads among those that set up.
	/// </summary>
	public class TeldafenServiceStack : MonoBehaviour
	{
		private static TeldafenServiceStack mInstance;
		public static TeldafenServiceStack instance { get { return mInstance; } }

		[EnumMask]
		public LogType loggingMask = (LogType)(1 << (int)LogType.Error | 1 << (int)LogType.Warning | 1 << (int)LogType.Exception);

		public List<TeldafenService> serviceAssets = new List<TeldafenService>();

		private List<TeldafenService> mServices = new List<TeldafenService>();
		public List<TeldafenService> services { get { return mServices; } }

		public event Action<TeldafenService> onServiceInitialized;

		public SharedAnalytics sharedAnalytics { get; private set; }
		public SharedAdvertisements sharedAdvertisements { get; private set; }

		void Awake()
		{
			NorneFen.Util.Generic.KeepFirst(ref mInstance, this);
			if (mInstance != this)
				return;

			// Built while no service is set up, so each one reaches them once, through the event.
			sharedAnalytics = new SharedAnalytics(this);
			sharedAdvertisements = new SharedAdvertisements(this, loggingMask);
			foreach (TeldafenService service in serviceAssets)
			{
				if (!service.Setup(gameObject))
					continue;
				mServices.Add(service);
				if (onServiceInitialized != null)
					onServiceInitialized(service);
			}
		}

		public T GetService<T>() where T : TeldafenService
		{
			foreach (TeldafenService service in mServices)
				if (service is T)
					return (T)service;
			return null;
		}
	}
}
