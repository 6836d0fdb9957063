/*
 * An SNSApi whose only override reports the type string "Facebook".
 */
using UnityEngine;

namespace NorneFen.SNS
{
	[ExecuteInEditMode]
	public class FacebookManager : SNSApi {

#region Override Functions
		
		override public string snsType
		{
			get { return "Facebook"; }
		}

#endregion
	}

}
