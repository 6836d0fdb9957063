/*
 * Records the tutorial's current step and phase type, starting at step 0 with None.
 */
using UnityEngine;

public class TutorialMission
{
	public enum TutorialType
	{
		Process,
		Wait,
		Yes,
		No,
		None
	};
	
	public TutorialType m_TutorialType;
	public int m_iTutorialStep;
	
	public TutorialMission()
	{
		m_TutorialType = TutorialType.None;
		m_iTutorialStep = 0;
	}
};
