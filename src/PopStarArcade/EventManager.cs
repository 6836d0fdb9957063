/*
 * Specialises the generic EventManagerBase to this game's EventType enum.
 */
using NorneFen;

namespace PopStarArcade
{
	public class EventManager : EventManagerBase<EventType>
	{
	}
}
