/*
 * Field-only Unity PropertyAttribute, allowed more than once, carrying no data.
 */
using UnityEngine;

namespace Teldafen.Utility
{
	[System.AttributeUsage( System.AttributeTargets.Field, AllowMultiple = true )]
	public class EnumMaskAttribute : PropertyAttribute
	{
		public EnumMaskAttribute() {}
	}
}
