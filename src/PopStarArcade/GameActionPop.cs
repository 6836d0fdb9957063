using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace PopStarArcade
{
	/// <summary>
	/// A pop, recorded for undo. Recording and undoing belong to the undo issue; here the fall timing
	/// the cells use.
	/// </summary>
	public class GameActionPop : GameAction
	{
		/// <summary>
		/// fallTimes[n]: seconds a cell takes to fall n cells, as the grid moves it.
		/// </summary>
		public static float[] fallTimes = new float[0];

		public override GameActionType actionType
		{
			get { return GameActionType.Pop; }
		}

		/// <summary>
		/// Steps a fall at 60 frames a second with the settings' gravity and speed limit and notes when
		/// each whole cell is passed.
		/// </summary>
		public static void SimulateCellMovement(PSACellInfo.Settings settings, float cellHeight)
		{
			const int maxCells = 32;
			const float step = 1f / 60f;
			var times = new float[maxCells + 1];
			float speed = 0f, distance = 0f, time = 0f;

			for (int cells = 1; cells <= maxCells; cells++) {
				while (distance < cells * cellHeight) {
					speed = Mathf.Min(speed + settings.gravity * step, settings.maxFallSpeed);
					distance += speed * step;
					time += step;
				}
				times[cells] = time;
			}
			fallTimes = times;
		}

		public void AddCellInfo(PSACellInfo cellInfo)
		{
		}

		public void AddLetterCell(PSACellInfo cellInfo)
		{
		}

		public void CompleteAction()
		{
		}

		public override IEnumerator ProcessUndo(AudioClip audioClip)
		{
			yield break;
		}

		public override void MakeJson(Dictionary<string, object> actionDict)
		{
		}

		public override bool ParseJson(Dictionary<string, object> actionDict)
		{
			return false;
		}
	}
}
