/*
 * Colour picker dialog that records the chosen star cell type and sets done, with cancel recording
 * Star0. Callers poll done and then read starType. Nothing here resets done, so later clicks only
 * overwrite starType.
 */
using UnityEngine;
using NorneFen;
using NorneFen.UI;
using NorneFen.Constant;
using Teldafen;
using Teldafen.FWBase;

namespace PopStarArcade
{
	public class UIDlgSelectPainter : UIDialogBase
	{
		private bool mDone = false;
		
		private int mStarType;
		
		public bool done {
			get { return mDone; }
		}
		
		public int starType {
			get { return mStarType; }
		}
		
		protected override void Start()
		{
			base.Start ();
		}
		
		public void OnCanceled()
		{
			mStarType = (int)PSAConstant.GameCell.Star0;
			mDone = true;
		}

		public void OnStar1()
		{
			mStarType = (int)PSAConstant.GameCell.Star1;
			mDone = true;
		}
		
		public void OnStar2()
		{
			mStarType = (int)PSAConstant.GameCell.Star2;
			mDone = true;
		}

		public void OnStar3()
		{
			mStarType = (int)PSAConstant.GameCell.Star3;
			mDone = true;
		}

		public void OnStar4()
		{
			mStarType = (int)PSAConstant.GameCell.Star4;
			mDone = true;
		}

		public void OnStar5()
		{
			mStarType = (int)PSAConstant.GameCell.Star5;
			mDone = true;
		}
	}
}
