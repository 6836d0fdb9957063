/*
 * Empty subclass of Unity's PropertyAttribute with no fields or logic of its own.
 */
using UnityEngine;

namespace NorneFen
{
	public class ItemAttribute : PropertyAttribute
	{
	}
}
