/*
 * Animates a "+score" label from a given position to a target transform and fades it out. It then
 * returns the object to ObjectCacheManager, plays an optional sound, and only then adds the score
 * to GameFXManager.weatherScore. The static playingInstances counter is shared by all popups.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using NorneFen;
using NorneFen.FX;

namespace PopStarArcade
{
    public class UIWeatherScore : MonoBehaviour
    {
        /// <summary>
        /// Count of popups between start and finish; raised on entry and lowered after the score is
        /// added, or when the popup is destroyed before.
        /// </summary>
        public static int playingInstances = 0;

        public UILabel labelScore;
        public Transform target;

        public iTween.EaseType easeType = iTween.EaseType.linear;

        public AudioClip audioScore;
        public float scoreVolume = 0.7f;

        public float moveDuration = 1.0f;
        public float fadeDuration = 0.2f;

        Transform mTransform;
        bool mPlaying;

        void Awake()
        {
            if (!labelScore)
            {
                labelScore = GetComponent<UILabel>();
            }

            mTransform = transform;
        }

        public void Play(Vector3 position, int score)
        {
            // A coroutine cannot be started on an inactive GameObject, so the object is activated
            // before StartCoroutine.
            gameObject.SetActive(true);
            StartCoroutine(ProcessPlay(position, score));
        }

        IEnumerator ProcessPlay(Vector3 position, int score)
        {
            playingInstances++;
            mPlaying = true;

            gameObject.SetActive(true);
            mTransform.position = position;
            mTransform.localScale = new Vector3(1.0f, 1.0f, 1.0f);

            labelScore.text = "+" + score.ToString();
            // Restores opaque white, because the previous play of this cached object ended with
            // alpha faded to 0.
            labelScore.color = Color.white;

            iTween.ScaleFrom(gameObject, iTween.Hash("scale", new Vector3(0.5f, 0.5f, 0.5f), "time", moveDuration, "islocal", true));
            iTween.MoveTo(gameObject, iTween.Hash("position", target.position, "time", moveDuration, "islocal", false, "easetype", easeType.ToString()));

            // With the defaults 1.0 and 0.2, the fade starts at 0.8 s and ends at 1.0 s, together
            // with the move.
            yield return new WaitForSeconds(moveDuration - fadeDuration);

            TweenColor tweenColor = TweenColor.Begin(gameObject, fadeDuration, new Color(1.0f, 1.0f, 1.0f, 0.0f));

            yield return new WaitForSeconds(fadeDuration);

            // Removes the color tween so that the next Play starts from the white set above.
            Destroy(tweenColor);

            ObjectCacheManager.instance.Return(gameObject);

            if (audioScore)
            {
                SoundManager.instance.PlaySound(audioScore, SoundType.FX, scoreVolume);
            }

		    // The score is added only after the popup finishes, so a popup destroyed mid-flight
		    // adds nothing.
		    GameFXManager.instance.weatherScore += score;

            playingInstances--;
            mPlaying = false;
        }

        // A popup destroyed before it finished (e.g. by a scene change) no longer counts as playing.
        void OnDestroy()
        {
            if (mPlaying)
                playingInstances--;
        }
    }
}
