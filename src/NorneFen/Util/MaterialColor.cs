/*
 * Animates one named color property on the renderer's material from fromColor to toColor over
 * duration seconds, with animationCurve giving the blend at each normalized time. Each enable
 * restarts from fromColor; a one-shot run ends on toColor and disables itself, while a looping run
 * wraps the time.
 */
using UnityEngine;
using NorneFen;

namespace NorneFen.Util
{
	public class MaterialColor : MonoBehaviour
	{
		public string materialColorName;
		public bool loop = false;
		public Color fromColor = Color.white;						// the color that the object changes from
		public Color toColor = Color.black;							// the color that the object changes to
		public AnimationCurve animationCurve = new AnimationCurve();
		public float duration = 1.0f;

		private float mElapsedTime = 0.0f;
		protected Material mMaterial = null;

		void Awake()
		{
			if (!GetComponent<Renderer>())
			{
				enabled = false;
				return;
			}
			// Renderer.material gives this renderer its own material instance, so the color change
			// does not reach other objects sharing the material.
			mMaterial = GetComponent<Renderer>().material;
		}
		void OnEnable()
		{
			if (!GetComponent<Renderer>())
			{
				enabled = false;
				return;
			}
			mElapsedTime = 0.0f;
			mMaterial.SetColor(materialColorName, fromColor);
		}
		void Update()
		{
			if (!mMaterial)
			{
				return;
			}

			mElapsedTime += Time.deltaTime;
			if (mElapsedTime >= duration)
			{
				if (loop)
				{
					// The overshoot is carried into the next cycle; for example, duration 1 and
					// 1.2 elapsed resume at 0.2.
					mElapsedTime = mElapsedTime % duration;
					mMaterial.SetColor(materialColorName, Color.Lerp(fromColor, toColor, animationCurve.Evaluate(mElapsedTime / duration)));
				}
				else
				{
					mMaterial.SetColor(materialColorName, toColor);
					// Disabling stops updates; enabling again runs OnEnable, which restarts the
					// animation from fromColor.
					enabled = false;
				}
			}
			else
			{
				mMaterial.SetColor(materialColorName, Color.Lerp(fromColor, toColor, animationCurve.Evaluate(mElapsedTime / duration)));
			}
		}
	}
}
