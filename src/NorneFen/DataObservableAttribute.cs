using System;

namespace NorneFen
{
	/// <summary>
	/// Marks a field or property whose value DataManager publishes to observers.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, Inherited = true)]
	public class DataObservableAttribute : Attribute
	{
	}
}
