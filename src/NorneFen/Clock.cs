/*
 * Gives the current UTC time through one shared static property.
 */
using System;

namespace NorneFen
{
	public static class Clock
	{
		public static DateTime UtcNow
		{
			get { return DateTime.UtcNow; }
		}
	}
}
