/*
 * Fixes the generic toggler to this game's EventType and adds it to the component menu.
 */
using UnityEngine;
using NorneFen;

namespace PopStarArcade
{
	[AddComponentMenu("PopStarArcade/Event Toggler")]
	public class EventToggler : NorneFen.EventToggler<EventType>
	{
		
	}
}
