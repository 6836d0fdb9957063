using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using NorneFen;
using NorneFen.FX;
using Random = UnityEngine.Random;

namespace PopStarArcade
{
	/// <summary>
	/// A running weather (Rain or Snow). For duration seconds (the time left; setting it to 0 ends it)
	/// it falls on one more star every PSALogic.weatherAffectTime (affectedWeather, so their pops look
	/// of it) and each second scores scorePerSecond with a UIWeatherScore rising from one of them. At its
	/// end the ambient weather comes back and GameFXManager adds the weather score. A weather of another
	/// kind started meanwhile takes over: this one then ends silently.
	/// </summary>
	[Serializable]
	public class WeatherFX : GameFX
	{
		public WeatherEffect weather;
		public float scorePerSecond;
		public UIWeatherScore scoreFX;

		private bool mAlive;

		public bool isAlive
		{
			get { return mAlive; }
		}

		public new void Play(FXManager host)
		{
			if (audioClip)
				SoundManager.instance.PlaySound(audioClip, SoundType.FX, volume, 1f);
			if (!mAlive) {
				mAlive = true;
				GameFXManager.instance.weatherScore = 0;
				host.StartCoroutine(ProcessWeather());
			}
		}

		private IEnumerator ProcessWeather()
		{
			var logic = PSALogic.instance;
			float affectTime = 0f, scoreTime = 0f;

			while (duration > 0f && !replaced) {
				yield return null;
				duration -= Time.deltaTime;
				affectTime += Time.deltaTime;
				scoreTime += Time.deltaTime;
				for (; affectTime >= logic.weatherAffectTime; affectTime -= logic.weatherAffectTime)
					Affect(logic);
				if (scoreTime >= 1f) {
					scoreTime -= 1f;
					Score(logic);
				}
			}

			foreach (PSACellInfo cellInfo in logic.weatherCells)
				cellInfo.affectedWeather = WeatherEffect.None;
			logic.weatherCells.Clear();
			mAlive = false;
			if (!replaced) {
				GameFXManager.instance.PlayDefaultWeather();
				GameFXManager.instance.PlayWeatherScore();
			}
		}

		private bool replaced
		{
			get { return GameFXManager.instance.currentWeatherFX != this && GameFXManager.instance.currentWeatherFX != null; }
		}

		private void Affect(PSALogic logic)
		{
			var stars = new List<PSACellInfo>();

			foreach (PSACellInfo cellInfo in logic.gameGrid.dataArray) {
				if (cellInfo.isStar && !logic.weatherCells.Contains(cellInfo))
					stars.Add(cellInfo);
			}
			if (stars.Count == 0)
				return;
			var star = stars[Random.Range(0, stars.Count)];
			star.affectedWeather = weather;
			logic.weatherCells.Add(star);
		}

		private void Score(PSALogic logic)
		{
			if (!scoreFX)
				return;
			var cells = new List<PSACellInfo>();

			foreach (PSACellInfo cellInfo in logic.weatherCells)
				cells.Add(cellInfo);
			Vector3 position = cells.Count > 0 ? cells[Random.Range(0, cells.Count)].cell.transform.position : scoreFX.transform.position;
			ObjectCacheManager.instance.Instantiate(scoreFX).Play(position, Mathf.RoundToInt(scorePerSecond));
		}
	}
}
