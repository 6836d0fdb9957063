/*
 * Applies each stage's settings from a comma-separated table. The table is read once, on the first
 * LoadStage call. The row for the stage is then chosen, and every column after the first is
 * applied to PSALogic.instance. The targetScore column gets a computed value; every other column
 * is set by reflection onto the member of the same name. Row selection relies on the rows being in
 * ascending order of the stage number in column 0.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using UnityEngine;
using NorneFen;

namespace PopStarArcade
{
	/// <summary>
	/// Reads the stage table (Resources/&lt;stageFile&gt;, a header line of names, then one stage a line)
	/// and applies a stage: its target score, and each column named after a [DataSerializable] member
	/// of PSALogic.
	/// </summary>
	public class PSASerializer : MonoBehaviour
	{
		public string stageFile = "Stages.txt";

		/// <summary>
		/// Header cells, matched by position: mStages[r][k] is the value for the column named
		/// mNames[k], and column 0 is each row's stage number.
		/// </summary>
		private string[] mNames;
		private List<string[]> mStages;

		public void LoadStage(int stage)
		{
			if (mStages == null)
				ReadTable();

			int index = 0;

			// Keeps the last row whose stage number is at or below stage. With rows for stages 1,
			// 5 and 10, stage 7 gives index 1. A stage below the first row's number still gets row
			// 0.
			while (index + 1 < mStages.Count && int.Parse(mStages[index + 1][0]) <= stage)
				index++;

			var values = mStages[index];
			var logic = PSALogic.instance;

			for (int i = 1; i < mNames.Length; i++) {
				if (mNames[i] == "targetScore")
					logic.gameFactors.targetScore = GetTargetScore(index, stage);
				else
					SetMember(logic, mNames[i], values[i]);
			}
		}

		private int GetTargetScore(int index, int stage)
		{
			int column = Array.IndexOf(mNames, "targetScore");
			int target = int.Parse(mStages[index][column]);
			int lastStage = int.Parse(mStages[index][0]);

			// Above the row's own stage, the target grows by the step between this row and the
			// previous one for each extra stage. Rows 1→1000 and 5→3000 give stage 7 a target of
			// 3000 + 2 × 2000 = 7000. Row 0 is never extrapolated.
			if (stage > lastStage && index > 0)
				target += (stage - lastStage) * (target - int.Parse(mStages[index - 1][column]));
			return target;
		}

		private void SetMember(object target, string name, string value)
		{
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
			// A field takes precedence over a property of the same name; public and non-public
			// instance members are both searched.
			MemberInfo member = (MemberInfo)target.GetType().GetField(name, flags) ?? target.GetType().GetProperty(name, flags);
			var attribute = member == null ? null : (DataSerializableAttribute)Attribute.GetCustomAttribute(member, typeof(DataSerializableAttribute));

			// Only members marked [DataSerializable] with an empty groups list can be set from the
			// table; any other column is logged and skipped.
			if (attribute == null || attribute.groups.Length > 0) {
				Debug.LogError("PSASerializer.LoadStage() error : no stage setting '" + name + "' !!!");
				return;
			}

			var field = member as FieldInfo;
			var property = member as PropertyInfo;
			var type = field != null ? field.FieldType : property.PropertyType;
			// The invariant culture makes decimal points in the table parse the same on every
			// device locale.
			object parsed = Convert.ChangeType(value, type, CultureInfo.InvariantCulture);

			if (field != null)
				field.SetValue(target, parsed);
			else
				property.SetValue(target, parsed, null);
		}

		private void ReadTable()
		{
			mStages = new List<string[]>();
			foreach (string line in File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "Resources", stageFile))) {
				// Blank lines and lines starting with # are skipped; the first line left becomes
				// the header.
				if (line.Trim().Length == 0 || line.StartsWith("#"))
					continue;
				var values = line.Split(',');
				if (mNames == null)
					mNames = values;
				else
					mStages.Add(values);
			}
		}
	}
}
