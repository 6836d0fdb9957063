/*
 * Inspector property attribute that carries a description string set by its constructor.
 */
using UnityEngine;

namespace NorneFen
{
	public class DescriptionAttribute : PropertyAttribute
	{
		public string description = string.Empty;

		public DescriptionAttribute(string description)
		{
			this.description = description;
		}
	}
}
