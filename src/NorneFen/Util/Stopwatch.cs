/*
 * Wall-clock stopwatch on DateTime.UtcNow that runs from construction. An endTime of
 * DateTime.MinValue means running, so elapsed time is measured to now. Stop fixes endTime, and
 * Start and Reset both restart from now.
 */
using UnityEngine;
using System;

namespace NorneFen.Util
{
	public class Stopwatch
	{		
		[NonSerialized]
		public DateTime	startTime = DateTime.UtcNow;
		
		[NonSerialized]
		public DateTime	endTime	  = DateTime.MinValue;
		
		public long ElapsedMilliseconds
		{
			get
			{
				if (endTime == DateTime.MinValue)
					return (long)((DateTime.UtcNow - startTime).TotalMilliseconds);
				
				return (long)((endTime - startTime).TotalMilliseconds);
			}
		}
		
		public void	Start()
		{
			startTime	= DateTime.UtcNow;
			endTime		= DateTime.MinValue;	
		}
		
		public void	Reset()
		{
			startTime	= DateTime.UtcNow;
			endTime		= DateTime.MinValue;
		}

		public void Stop()
		{
			endTime = DateTime.UtcNow;
		}
	}
}
