using System;
using System.Collections;
using UnityEngine;
using NorneFen.Logic;

namespace NorneFen.GGame
{
	/// <summary>
	/// A grid game run as a status machine: Intro, Init (builds the grid), Playing, Scoring, Checkout,
	/// then Success or Failure, which end the logic through EndProcessing.
	/// </summary>
	public class GameLogic : LogicStatusBase<GameLogicStatus>
	{
		public GameGrid gameGrid;
		public float successDelay = 1.0f;

		[NonSerialized] public string level;
		private bool mGameSuccess;

		public bool gameSuccess
		{
			get { return mGameSuccess; }
		}

		/// <summary>
		/// Success and Failure are final: the logic stays there until it is entered again.
		/// </summary>
		public override GameLogicStatus GetNextStatus(GameLogicStatus status)
		{
			if (status == GameLogicStatus.Success || status == GameLogicStatus.Failure)
				return status;
			return base.GetNextStatus(status);
		}

		/// <summary>
		/// Leaves the logic, so a parent logic running it as a sub logic goes on.
		/// </summary>
		public void EndProcessing()
		{
			LeaveLogic();
		}

		protected virtual void OnEnterIntro()
		{
			mGameSuccess = false;
		}

		protected virtual IEnumerator ProcessIntro()
		{
			yield break;
		}

		protected virtual void OnEnterInit()
		{
			gameGrid.InitList();
		}

		protected virtual IEnumerator ProcessInit()
		{
			yield break;
		}

		protected virtual void OnEnterPlaying()
		{
		}

		protected virtual IEnumerator ProcessPlaying()
		{
			yield break;
		}

		protected virtual IEnumerator ProcessScoring()
		{
			yield break;
		}

		protected virtual IEnumerator ProcessCheckout()
		{
			yield break;
		}

		protected virtual void OnEnterSuccess()
		{
			mGameSuccess = true;
		}

		protected virtual IEnumerator ProcessSuccess()
		{
			yield return new WaitForSeconds(successDelay);
		}

		protected virtual void OnEnterFailure()
		{
			mGameSuccess = false;
		}
	}
}
