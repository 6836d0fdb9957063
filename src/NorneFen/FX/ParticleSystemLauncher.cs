/*
 * Post-launch hook that rescales the launched object's particle systems and points its UI particle
 * systems at a panel, each step running only when its field is set.
 */
using UnityEngine;

namespace NorneFen.FX
{
    public class ParticleSystemLauncher : Launcher
    {
        public Transform particleScaler = null;

        public UIPanel panel;

        protected override void OnLaunched(GameObject launched)
        {
            if (particleScaler)
            {
                foreach (ParticleSystem ps in launched.GetComponentsInChildren<ParticleSystem>())
                {
                    // The factor is the mean of the scaler's x and y scale: a scale of (2, 4)
                    // gives 3, so a start size of 0.5 becomes 1.5.
                    ps.startSize *= (particleScaler.localScale.x + particleScaler.localScale.y) / 2.0f;
                }
            }
            if (panel)
            {
                foreach (UIParticleSystem ps in launched.GetComponentsInChildren<UIParticleSystem>())
                {
                    ps.SetFXPanel(panel);
                }
            }
        }
    }
}
