/*
 * Plays audioClip through the SoundManager singleton when the NGUI event chosen by trigger reaches
 * this object.
 */
using UnityEngine;
using NorneFen.FX;

namespace NorneFen.UI
{
	public class UIPlaySound : MonoBehaviour
	{
		public enum Trigger
		{
			OnClick,
			OnMouseOver,
			OnMouseOut,
			OnPress,
			OnRelease,
		}

		public AudioClip audioClip;
		public SoundType soundType = SoundType.UI;

		[Range(0f, 1f)]
		public float volume = 1f;

		[Range(0f, 2f)]
		public float pitch = 1f;
		public Trigger trigger = Trigger.OnClick;

		private bool mIsOver = false;

		/// <summary>
		/// mIsOver stops OnMouseOver from playing again on repeated hover-on messages; OnPress
		/// reuses the same field in the same way for presses.
		/// </summary>
		void OnHover(bool isOver)
		{
			if(trigger == Trigger.OnMouseOver)
			{
				if(mIsOver == isOver) return;
				mIsOver = isOver;
			}

			// Unity's messages also reach disabled components, hence the enabled check.
			if(enabled)
			{
				if( (isOver && trigger == Trigger.OnMouseOver) || (!isOver && trigger == Trigger.OnMouseOut) )
				{
					ManagerBase<SoundManager>.instance.PlaySound(audioClip, soundType, volume, pitch);
				}
			}
		}

		void OnPress(bool isPressed)
		{
			if(trigger == Trigger.OnPress)
			{
				if(mIsOver == isPressed) return;
				mIsOver = isPressed;
			}

			if(enabled)
			{
				if( (isPressed && trigger == Trigger.OnPress) || (!isPressed && trigger == Trigger.OnRelease) )
				{
					ManagerBase<SoundManager>.instance.PlaySound(audioClip, soundType, volume, pitch);
				}
			}
		}

		void OnClick()
		{
			if(enabled && trigger == Trigger.OnClick)
			{
				ManagerBase<SoundManager>.instance.PlaySound(audioClip, soundType, volume, pitch);
			}
		}
	}
}
