using System;
using System.Collections;
using UnityEngine;

namespace NorneFen.FX
{
	/// <summary>
	/// An effect: a particle system placed at parent and a sound. It plays for duration (until Stop
	/// when duration is 0).
	/// </summary>
	[Serializable]
	public class GameFX
	{
		public ParticleSystem particleSystem;
		public AudioClip audioClip;
		public float volume = 1f;
		public float duration = 1f;
		public Transform parent;

		private FXManager mHost;
		private Coroutine mProcess;
		private bool mIsPlaying;

		public bool isPlaying
		{
			get { return mIsPlaying; }
		}

		public void Play(FXManager host)
		{
			Play(host, volume, 1f);
		}

		protected void Play(FXManager host, float volume, float pitch)
		{
			Stop();
			mHost = host;
			mIsPlaying = true;
			Launch(particleSystem, parent);
			if (audioClip)
				SoundManager.instance.PlaySound(audioClip, SoundType.FX, volume, pitch);
			if (duration > 0f)
				mProcess = host.StartCoroutine(ProcessPlay());
		}

		public virtual void Stop()
		{
			if (mProcess != null && mHost)
				mHost.StopCoroutine(mProcess);
			mProcess = null;
			mIsPlaying = false;
			if (particleSystem)
				particleSystem.Stop(true);
		}

		protected virtual void Launch(ParticleSystem particles, Transform at)
		{
			if (!particles)
				return;
			if (at)
				particles.transform.position = at.position;
			particles.Play(true);
		}

		private IEnumerator ProcessPlay()
		{
			yield return new WaitForSeconds(duration);
			mProcess = null;
			Stop();
		}
	}
}
