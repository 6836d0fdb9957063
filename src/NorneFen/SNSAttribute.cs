/*
 * Empty PropertyAttribute subclass with no fields or behaviour of its own.
 */
using UnityEngine;

namespace NorneFen
{
	public class SNSAttribute : PropertyAttribute
	{

	}
}
