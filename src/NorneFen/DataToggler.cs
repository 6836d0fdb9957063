/*
 * Shows or hides its Toggler target by comparing one observed data value against a target string.
 * OnInitialize registers with the data container at play time, each update converts the target to
 * the value's type, compares the two and calls Toggle with the outcome, and OnDestroy unregisters
 * from the DataManager.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using NorneFen;

namespace NorneFen
{
	public class DataToggler : Toggler, IDataObserver
	{
		/// <summary>
		/// Max has no case in OnUpdateData, so selecting it always hides the target.
		/// </summary>
		public enum Comparer
		{
			Equal,
			NotEqual,
			Less,
			LessOrEqual,
			More,
			MoreOrEqual,
			Max,
		}

		#region variables
		public DataContainer dataContainer;

		[HideInInspector]
		public string dataName;

		public Comparer comparer;
		public string targetValue;
		#endregion

		protected override void OnInitialize()
		{
			base.OnInitialize();

			if (!Application.isPlaying)
			{
				return;
			}

			if (dataContainer != null)
			{
				dataContainer.RegisterObserver(dataName, this);
			}
		}

		protected virtual void OnDestroy()
		{
			if (!(Application.isPlaying))
			{
				return;
			}

			if (ManagerBase<DataManager>.instance)
			{
				ManagerBase<DataManager>.instance.UnregisterObserver(this);
			}
		}

		#region IDataObserver implementation
		public void OnUpdateData(IDataContainer container, string dataName, object dataValue, System.Type dataType)
		{
			if (!Application.isPlaying)
			{
				return;
			}

			if (debug)
			{
				Logger.Log("DataToggler.OnUpdateData (" + name.ToString() + ") : '" + dataName + "' - '" + (dataValue == null ? "null" : dataValue.ToString()) + "'");
			}

			// A null value falls back to the toggler's default visibility instead of comparing.
			if (dataValue == null)
			{
				Toggle(defaultShow);
				return;
			}

			// Enum values are compared by name as strings, so targetValue must hold the enum
			// member's name.
			if (dataType.IsSubclassOf(typeof(System.Enum)))
			{
				dataValue = dataValue.ToString();
				dataType = dataValue.GetType();
			}

			var comparable = dataValue as IComparable;
			// The target string is converted to the value's own type; for example, int data 5 with
			// targetValue "3" gives cmp > 0, so More shows and Less hides.
			IComparable target = Convert.ChangeType(targetValue, dataType) as IComparable;
			int cmp = comparable.CompareTo(target);

			bool show = false;

			switch (comparer)
			{
			case Comparer.Equal:
				show = cmp == 0;
				break;

			case Comparer.NotEqual:
				show = cmp != 0;
				break;

			case Comparer.Less:
				show = cmp < 0;
				break;

			case Comparer.LessOrEqual:
				show = cmp <= 0;
				break;

			case Comparer.More:
				show = cmp > 0;
				break;

			case Comparer.MoreOrEqual:
				show = cmp >= 0;
				break;
			}

			Toggle(show);
		}
		#endregion
	}
}
