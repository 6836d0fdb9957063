/*
 * Play stops any earlier run, plays the clip as a one-shot of type FX through SoundManager, and
 * for a positive duration starts a timer on the host that clears isPlaying when it runs out. With
 * duration 0 no timer runs, so only Stop clears isPlaying.
 */
using System;
using System.Collections;
using UnityEngine;

namespace NorneFen.FX
{
	/// <summary>
	/// An effect at parent: its sound, and its time (duration; until Stop when 0). Nothing is drawn.
	/// </summary>
	[Serializable]
	public class GameFX
	{
		public AudioClip audioClip;
		public float volume = 1f;
		public float duration = 1f;
		public Transform parent;
		public UIPanel fxPanel;

		/// <summary>
		/// The host is kept so Stop can stop the coroutine on the same MonoBehaviour that started
		/// it.
		/// </summary>
		private FXManager mHost;
		private UnityEngine.Coroutine mProcess;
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
			// Stopping first keeps an earlier timer from clearing isPlaying during a replay.
			Stop();
			mHost = host;
			mIsPlaying = true;
			if (audioClip)
				SoundManager.instance.PlaySound(audioClip, SoundType.FX, volume, pitch);
			if (duration > 0f)
				mProcess = host.StartCoroutine(ProcessPlay());
		}

		public void Stop()
		{
			if (mProcess != null && mHost)
				mHost.StopCoroutine(mProcess);
			mProcess = null;
			mIsPlaying = false;
		}

		private IEnumerator ProcessPlay()
		{
			yield return new WaitForSeconds(duration);
			mProcess = null;
			mIsPlaying = false;
		}
	}
}
