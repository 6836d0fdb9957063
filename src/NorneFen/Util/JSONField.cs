/*
 * Attribute that tags a field or property with the URLs it applies to. HasURL matches when the
 * given url is empty, when no URLs were listed, or when one of them is an exact match.
 */
using System;

namespace NorneFen.Util
{
	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
	public class JSONField : Attribute
	{
		public readonly string[] urls;

		public JSONField(params string[] urls)
		{
			this.urls = urls;
		}

		public bool HasURL(string url)
		{
			if (url == string.Empty)
				return true;
			if (urls == null || urls.Length == 0)
				return true;
			foreach (string s in urls)
			{
				if (url == s)
					return true;
			}

			return false;
		}
	}
}
