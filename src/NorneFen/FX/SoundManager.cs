/*
 * Each SoundType lazily gets its own AudioSource on this object. That source's volume is the last
 * ChangeSound volume times the current fade times the ScaleVolume factor, each 1 until set, or 0
 * while the type is switched off. ApplyVolume recomputes it whenever one of these changes. A new
 * ChangeSound stops any change of the same type still running.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace NorneFen.FX
{
	/// <summary>
	/// One AudioSource a SoundType: PlaySound plays one shot, ChangeSound fades to a looping clip
	/// (BGM). Each type can be switched off (kept in PlayerPrefs) and scaled in volume.
	/// </summary>
	public class SoundManager : ManagerBase<SoundManager>
	{
		/// <summary>
		/// Joined with the enum name, as in "SoundOff/BGM"; a stored 1 means off, and a missing key
		/// reads as 0, meaning on.
		/// </summary>
		public const string KEY_SoundOff = "SoundOff/";

		private Dictionary<SoundType, AudioSource> mSources = new Dictionary<SoundType, AudioSource>();
		private Dictionary<SoundType, float> mScales = new Dictionary<SoundType, float>();
		private Dictionary<SoundType, float> mLoopVolumes = new Dictionary<SoundType, float>();
		private Dictionary<SoundType, float> mFades = new Dictionary<SoundType, float>();
		private Dictionary<SoundType, UnityEngine.Coroutine> mChanges = new Dictionary<SoundType, UnityEngine.Coroutine>();
		private Dictionary<AudioClip, float> mMinIntervals = new Dictionary<AudioClip, float>();
		private Dictionary<AudioClip, float> mLastPlayTimes = new Dictionary<AudioClip, float>();

		public bool IsSoundOn(SoundType type)
		{
			return PlayerPrefs.GetInt(KEY_SoundOff + type, 0) == 0;
		}

		public void ToggleSound(SoundType type, bool on)
		{
			PlayerPrefs.SetInt(KEY_SoundOff + type, on ? 0 : 1);
			ApplyVolume(type);
		}

		public void ScaleVolume(SoundType type, float scale)
		{
			mScales[type] = scale;
			ApplyVolume(type);
		}

		/// <summary>
		/// The clip is not played again sooner than seconds after it last started.
		/// </summary>
		public void SetMinInterval(AudioClip clip, float seconds)
		{
			mMinIntervals[clip] = seconds;
		}

		public void PlaySound(AudioClip clip, SoundType type = SoundType.FX, float volume = 1, float pitch = 1)
		{
			if (!clip || !IsSoundOn(type))
				return;
			float interval, lastTime;
			// A skipped call leaves the last start time as it was. For example, with interval 0.2
			// and the last start at 3.0, calls at 3.1 are dropped and calls from 3.2 on play.
			if (mMinIntervals.TryGetValue(clip, out interval) && mLastPlayTimes.TryGetValue(clip, out lastTime) && Time.time - lastTime < interval)
				return;
			mLastPlayTimes[clip] = Time.time;

			AudioSource source = GetSource(type);
			// Pitch is set on the shared source, so it also changes whatever else plays on this
			// type's source.
			source.pitch = pitch;
			source.PlayOneShot(clip, volume);
		}

		/// <summary>
		/// Fades the looping clip of type out over fadeTime, then plays clip (none when null) at volume.
		/// </summary>
		public void ChangeSound(AudioClip clip, SoundType type, float fadeTime, float volume, float pitch = 1)
		{
			UnityEngine.Coroutine change;
			if (mChanges.TryGetValue(type, out change) && change != null)
				StopCoroutine(change);
			mChanges[type] = StartCoroutine(ProcessChangeSound(clip, type, fadeTime, volume, pitch));
		}

		private IEnumerator ProcessChangeSound(AudioClip clip, SoundType type, float fadeTime, float volume, float pitch)
		{
			AudioSource source = GetSource(type);
			// The fade runs only when a different clip is set; with the same clip or none, the new
			// volume applies at once.
			if (source.clip && source.clip != clip)
			{
				for (float elapsed = 0; elapsed < fadeTime; elapsed += Time.deltaTime)
				{
					// For example, fadeTime 2 and elapsed 0.5 give fade 0.75; with fadeTime 0 the
					// loop is skipped.
					mFades[type] = 1 - elapsed / fadeTime;
					ApplyVolume(type);
					yield return null;
				}
				source.Stop();
				source.clip = null;
			}
			// This also undoes a fade left partway by an earlier change that a newer one stopped.
			mFades[type] = 1;
			mLoopVolumes[type] = volume;
			source.pitch = pitch;
			ApplyVolume(type);
			// When the clip is already set, it keeps playing without a restart.
			if (clip && source.clip != clip)
			{
				source.clip = clip;
				source.loop = true;
				source.Play();
			}
		}

		private AudioSource GetSource(SoundType type)
		{
			AudioSource source;
			// A source that was destroyed is replaced with a new one.
			if (!mSources.TryGetValue(type, out source) || !source)
			{
				mSources[type] = source = gameObject.AddComponent<AudioSource>();
				ApplyVolume(type);
			}
			return source;
		}

		private float GetScale(SoundType type)
		{
			float scale;
			return mScales.TryGetValue(type, out scale) ? scale : 1;
		}

		private void ApplyVolume(SoundType type)
		{
			float volume, fade;
			if (!mLoopVolumes.TryGetValue(type, out volume))
				volume = 1;
			if (!mFades.TryGetValue(type, out fade))
				fade = 1;
			GetSource(type).volume = IsSoundOn(type) ? volume * fade * GetScale(type) : 0;
		}
	}
}
