/*
 * Component, also active in edit mode, that exposes a MonoBehaviour field in the inspector for
 * holding a data container.
 */
using UnityEngine;
using NorneFen;

namespace NorneFen
{
	[ExecuteInEditMode]
	public class ExcelImporter : MonoBehaviour
	{
		#region variables
		public MonoBehaviour dataContainer;
		#endregion

		public static void ReadExcelODBC(string filetoread, string sheetName, object dataContainer)
		{
		}
	}
}
