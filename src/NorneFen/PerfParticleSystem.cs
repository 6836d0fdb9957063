/*
 * Shows or hides particle-system objects by the manager's level, with each option active only
 * while minLevel ≤ level ≤ maxLevel. In play mode the component registers with PerfManager in
 * Awake and unregisters in OnDestroy. In edit mode an empty options list is filled with every
 * ParticleSystem in its hierarchy, inactive ones included. With noChangeInPlaying set, a change
 * that arrives while its own system is playing or alive is deferred, and Update applies it once
 * the system has fully finished.
 */
using UnityEngine;
using System.Collections.Generic;

namespace NorneFen
{
	[ExecuteInEditMode]
	public class PerfParticleSystem : MonoBehaviour, IPerfHandler
	{
		private ParticleSystem mParticleSystem;

		public bool noChangeInPlaying;
		private bool mPendingChange;

		[System.Serializable]
		public class Option
		{
			public ParticleSystem particleSystem;
			public int minLevel;
			public int maxLevel = 100;
		}

		public List<Option> options = new List<Option>();

		void Awake()
		{
			this.mParticleSystem = this.GetComponent<ParticleSystem>();
			if (Application.isPlaying && ManagerBase<PerfManager>.instance) {
				ManagerBase<PerfManager>.instance.RegisterHandler(this);
			}

			if(Application.isPlaying == false && this.options.Count == 0) {
				ParticleSystem[] list = this.GetComponentsInChildren<ParticleSystem>(true);

				foreach(ParticleSystem ps in list) {
					Option option = new Option();
					option.particleSystem = ps;

					this.options.Add(option);
				}
			}
		}

		void OnDestroy()
		{
			if (Application.isPlaying && ManagerBase<PerfManager>.instance) {
				ManagerBase<PerfManager>.instance.UnregisterHandler(this);
			}
		}

		void Update ()
		{
			if(this.mPendingChange && this.mParticleSystem.isPlaying == false  && (this.mParticleSystem.IsAlive(true) == false)) {

				this.mPendingChange = false;

				// Reads the manager's level now, so only the latest of several deferred changes is
				// applied.
				this.OnOptionChanged(ManagerBase<PerfManager>.instance.optionLevel);
			}
		}

		public void OnOptionChanged(int level)
		{
			if (this.noChangeInPlaying) {
				if(this.mParticleSystem.isPlaying || this.mParticleSystem.IsAlive(true)) {
					this.mPendingChange = true;
					return;
				}
			}

			this.mPendingChange = false;

			foreach (Option option in this.options) {
				if(option.particleSystem == null)
					continue;

				bool visible = (option.minLevel <= level && level <= option.maxLevel);

				if ( visible == option.particleSystem.gameObject.activeSelf)
					continue;

				option.particleSystem.gameObject.SetActive (visible);

				// Activating an object does not restart emission, so a newly shown child is played
				// with its children when the owner is already playing.
				if (visible && this.mParticleSystem.isPlaying) {
					option.particleSystem.Play (true);
				}
			}
		}
	}
}
