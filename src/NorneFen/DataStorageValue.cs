namespace NorneFen
{
	/// <summary>
	/// A stored string value, with its number when it reads as one.
	/// </summary>
	public struct DataStorageValue
	{
		public string rawData;
		public string parsed;
		public double number;
		public bool isValid;

		public static bool TryParseValue(string rawData, ref DataStorageValue value)
		{
			value.rawData = rawData;
			value.parsed = rawData;
			value.isValid = !string.IsNullOrEmpty(rawData);
			if (!value.isValid || !double.TryParse(rawData, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out value.number))
				value.number = 0;
			return value.isValid;
		}
	}
}
