/*
 * Reports screenID to the shared analytics as a screen view each time the object is enabled.
 */
using UnityEngine;

using NorneFen.SNS;

using Teldafen;

public class LogScreenOnEnable : MonoBehaviour 
{
	public string screenID;

    public void OnEnable()
    {

        TeldafenServiceStack.instance.sharedAnalytics.LogScreen(screenID);
    }
}
