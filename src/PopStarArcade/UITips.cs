using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using NorneFen;
#if !MICon && !cocos
namespace PopStarArcade
{
	public class UITips : MonoBehaviour
	{
		public UILabel labelTips;
		public TweenAlpha tweenAlpha;

		public string tipsKey = "Tips/{0}";
		public float displayTime = 10.0f;

		protected List<string> mTipList = new List<string>();

		void Awake()
		{
			if (!labelTips)
				labelTips = GetComponent<UILabel>();
			if (!tweenAlpha)
				tweenAlpha = GetComponent<TweenAlpha>();
		}

		void Start()
		{
			int index = 1;
			while (true)
			{
				string tipText = LocalizationManager.instance.Get(string.Format(tipsKey, index.ToString()), false);
				if (string.IsNullOrEmpty(tipText)) break;
				mTipList.Add(tipText);
				index++;
			}
			StartCoroutine(ProcessDisplay());
		}

		IEnumerator ProcessDisplay()
		{
			tweenAlpha.enabled = false;
			labelTips.alpha = 0.0f;

			yield return new WaitForSeconds(1.0f);

			tweenAlpha.enabled = true;
			while (true)
			{
				labelTips.text = mTipList[Random.Range(0, mTipList.Count)];

				tweenAlpha.PlayForward();
				yield return new WaitForSeconds(displayTime);

				tweenAlpha.PlayReverse();
				yield return new WaitForSeconds(tweenAlpha.duration);
			}
		}
	}
}
#endif
