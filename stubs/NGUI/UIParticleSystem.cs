// Stand-in for the third-party UIParticleSystem (draws a ParticleSystem in an NGUI panel's order): holds the panel it is given.
using UnityEngine;

public class UIParticleSystem : MonoBehaviour
{
	public UIPanel panel;

	public void SetFXPanel(UIPanel fxPanel) { panel = fxPanel; }
}
