namespace NorneFen.GGame
{
	/// <summary>
	/// Cell data with a status and a type; subType is the type's variant (a star's colour).
	/// </summary>
	[System.Serializable]
	public class GameCellInfoBase<S, T> : GameCellInfo
	{
		protected S mCellStatus;
		protected T mCellType;
		public int subType;

		public S cellStatus
		{
			get { return mCellStatus; }
			set
			{
				mCellStatus = value;
				OnChangeStatus();
			}
		}

		public T cellType
		{
			get { return mCellType; }
			set
			{
				mCellType = value;
				OnChangeType();
			}
		}

		protected virtual void OnChangeStatus()
		{
		}

		protected virtual void OnChangeType()
		{
		}
	}
}
