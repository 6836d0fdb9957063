using System;

namespace NorneFen
{
	/// <summary>
	/// Marks a field or property saved by the serializer, optionally in named groups.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, Inherited = true)]
	public class DataSerializableAttribute : Attribute
	{
		public readonly string[] groups;

		public DataSerializableAttribute(params string[] groups)
		{
			this.groups = groups;
		}
	}
}
