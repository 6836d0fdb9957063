using UnityEngine;

namespace Teldafen.Utility
{
	/// <summary>
	/// Attribute used to expose Unity inspector tooltips to localization system
	/// </summary>
	[System.AttributeUsage(System.AttributeTargets.All, AllowMultiple = true)]
	public class LocalizedTooltipAttribute : PropertyAttribute
	{ 
		private string	_tooltip;
		
		public string tooltip
		{
			// The system language is appended, e.g. "Speed" becomes "Speed - English".
			get { return _tooltip + " - " + Application.systemLanguage; }
		}
		
		public LocalizedTooltipAttribute(string tooltip)
		{
			this._tooltip = tooltip;
		}
	   
	}
}
