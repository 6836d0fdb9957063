/*
 * Keeps one star's view in step with its PSACellInfo, read from itemData. UpdateCell redraws
 * everything at once: the colour sprite, the text, the selection mark, the weather icon and the
 * letter child. It runs on init, on each status change and whenever the info's setters call it.
 * OnChangeStatus raises the pop or bonus event before redrawing. Presses are forwarded to
 * PSALogic, and Flash runs at most one blink coroutine per cell.
 */
using System;
using System.Collections;
using UnityEngine;
using NorneFen;
using NorneFen.GGame;

namespace PopStarArcade
{
	/// <summary>
	/// View of a star: its colour sprite, its text, the selection mark, the weather icon of a weather cell
	/// and the letter of a letter cell (a copy of letterTemplate). A press goes to PSALogic.OnPressCell.
	/// </summary>
	public class PSACell : GameCell
	{
		public UISprite cellSprite;
		public UILabel labelText;
		public GameObject objectSelected;
		public AudioClip audioLanding;
		public PSACellLetter letter;
		public PSACellLetter letterTemplate;
		public UISprite spriteWeather;
		public string[] weatherSpriteNames = { "Icon_Rain", "Icon_Snow" };
		public string[] starSpriteNames = { "block_blue", "block_green", "block_purple", "block_red", "block_yellow" };

		[NonSerialized] public float moveSpeed;
		[NonSerialized] public float moveStartTime;
		private Coroutine mFlash;

		public PSACellInfo cellInfo
		{
			get { return itemData as PSACellInfo; }
		}

		public bool moving
		{
			set { mIsMoving = value; }
		}

		protected override void InitItem()
		{
			moveSpeed = 0f;
			moveStartTime = 0f;
			mIsMoving = false;
			UpdateCell();
		}

		public void UpdateCell()
		{
			var info = cellInfo;

			if (info == null)
				return;
			if (cellSprite) {
				cellSprite.gameObject.SetActive(!info.isEmpty);
				// starType is 1-based, so starType 3 picks index 2 ("block_purple"). A value
				// outside 1..length leaves the previous sprite in place.
				if (info.starType >= 1 && info.starType <= starSpriteNames.Length)
					cellSprite.spriteName = starSpriteNames[info.starType - 1];
			}
			if (labelText)
				labelText.text = info.isEmpty ? string.Empty : info.text;
			if (objectSelected)
				objectSelected.SetActive(info.isSelected && !info.isEmpty);
			UpdateWeather();
			// A letter view exists only while the cell is a non-empty letter cell; otherwise any
			// copy is destroyed.
			if (info.cellType != GameCellType.Letter || info.isEmpty) {
				if (letter)
					Destroy(letter.gameObject);
				letter = null;
			} else if (letter || letterTemplate) {
				// The copy is made once and reused, so repeated updates do not stack duplicates.
				if (!letter) {
					letter = Instantiate(letterTemplate, letterTemplate.transform.parent, false);
					letter.gameObject.SetActive(true);
				}
				letter.Show(info.letter);
			}
		}

		public void UpdateWeather()
		{
			var info = cellInfo;
			bool show = info.cellType == GameCellType.Weather && !info.isEmpty && info.weather != WeatherEffect.None;

			if (spriteWeather) {
				spriteWeather.gameObject.SetActive(show);
				if (show)
					spriteWeather.spriteName = weatherSpriteNames[(int)info.weather - 1];
			}
		}

		public void OnChangeStatus()
		{
			if (cellInfo.cellStatus == GameCellStatus.Pop)
				EventManager.instance.ThrowEvent(EventType.Game_CellPop, this);
			else if (cellInfo.cellStatus == GameCellStatus.Bonus)
				EventManager.instance.ThrowEvent(EventType.Game_CellBonus, this);
			UpdateCell();
		}

		protected override void OnPressItem(bool pressed)
		{
			if (pressed && PSALogic.instance)
				PSALogic.instance.OnPressCell(cellInfo);
		}

		/// <summary>
		/// Blinks the sprite between color and its own colour every loopTime for duration.
		/// </summary>
		public void Flash(Color color, float loopTime, float duration)
		{
			if (!cellSprite || !gameObject.activeInHierarchy)
				return;
			// Stopping the running blink keeps two coroutines from fighting over the colour; the
			// new one restores white when it ends.
			if (mFlash != null)
				StopCoroutine(mFlash);
			mFlash = StartCoroutine(ProcessFlash(color, loopTime, duration));
		}

		private IEnumerator ProcessFlash(Color color, float loopTime, float duration)
		{
			float endTime = Time.time + duration;
			bool flashed = false;

			// With loopTime 0.1 and duration 0.5 the sprite toggles about five times, starting on
			// color.
			while (Time.time < endTime) {
				flashed = !flashed;
				cellSprite.color = flashed ? color : Color.white;
				yield return new WaitForSeconds(loopTime);
			}
			cellSprite.color = Color.white;
		}
	}
}
