/*
 * In-game ranking row that enlarges the player's own row and shows an up or down arrow on other
 * rows, depending on the player's index. When a non-self row is replaced, it plays a sound and
 * slides a pooled explosion object along x to the row's new origin. It then plays the object's
 * particles and returns it to the pool once they finish.
 */
using UnityEngine;
using System.Collections;

using NorneFen;
using NorneFen.FX;

namespace PopStarArcade
{
	public class RankItemInGame : RankItemBase 
	{	
		public GameObject objectExplosion;
		public GameObject objectUp;
		public GameObject objectDown;		
		
		public AudioClip audioChangeRank;
		public AudioClip audioExplosion;
		
		public float selfScale = 1.2f;
		
		protected override void InitItem()
		{
			base.InitItem();
			
			if(friend.selfUser)
			{
				transform.localScale = Vector3.one * selfScale;
			}
			else
			{
				transform.localScale = Vector3.one;
			}
		}
		
		public override void RefreshRank()
		{
			base.RefreshRank ();
			
			if(friend.selfUser)
			{
				if(objectUp && objectUp.activeSelf)
				{
					objectUp.SetActive(false);
				}
				if(objectDown && objectDown.activeSelf)
				{
					objectDown.SetActive(false);
				}
			}
			else
			{
				// For example, selfIndex 5 and index 3 give up = true, so the up arrow shows and
				// the down arrow hides.
				bool up = (mGrid as RankInGame).selfIndex>index;
				
				if(objectUp && objectUp.activeSelf != up)
				{
					objectUp.SetActive(up);
				}
				
				if(objectDown && objectDown.activeSelf == up)
				{
					objectDown.SetActive(!up);
				}
			}
		}			

		public override void OnReplaced (int row, int col)
		{
			base.OnReplaced (row, col);
			
			if (!friend.selfUser)
			{
				StartCoroutine(ProcessExplode());
			}
		}
		
		IEnumerator ProcessExplode()
		{
			GameObject clone = ObjectCacheManager.instance.Instantiate(objectExplosion);
			
			clone.transform.parent = transform.parent;
			
			float currentX = clone.transform.localPosition.x;
			float targetX = mGrid.GetOriginPosition(row, column).x;
			
			UITweener[] tweeners = clone.GetComponents<UITweener>();
			
			ParticleSystem explosionFX = clone.GetComponentInChildren<ParticleSystem>();
			
			// The slide lasts at least 1 second and stretches to the longest tweener duration on
			// the clone.
			float duration = 1.0f;
			
			foreach(UITweener tweener in tweeners)
			{
				tweener.enabled = true;
				
				duration = Mathf.Max(duration, tweener.duration);
			}
			
			if (audioChangeRank)
			{
				SoundManager.instance.PlaySound(audioChangeRank, SoundType.FX);
			}
			
			float elapsed = 0.0f;
			
			while(elapsed<duration)
			{
				yield return null;
				
				elapsed += Time.deltaTime;
				
				// On the last frame elapsed/duration can exceed 1, but Lerp clamps it, so x lands
				// exactly on targetX.
				float x = Mathf.Lerp(currentX, targetX, elapsed / duration);
				
				Vector3 position = clone.transform.localPosition;
				position.x = x;
				
				clone.transform.localPosition = position;
			}
			
			if (explosionFX)
			{
				if (audioExplosion)
				{
					SoundManager.instance.PlaySound(audioExplosion, SoundType.FX);
				}
				
				explosionFX.Play(true);
				
				// Waits until the particle system and its children are no longer alive before the
				// clone is released.
				while(explosionFX.IsAlive(true))
				{
					yield return null;
				}
			}
			
			// The clone goes back to ObjectCacheManager instead of being destroyed; with no
			// particle system, this happens right after the slide.
			ObjectCacheManager.instance.Return(clone);	
		}
	}
}
