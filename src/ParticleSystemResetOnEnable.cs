/*
 * Restarts the attached particle system and its children from empty whenever the object is
 * enabled.
 */
using UnityEngine;

public class ParticleSystemResetOnEnable : MonoBehaviour
{
    void OnEnable()
    {
        GetComponent<ParticleSystem>().Clear(true);
        GetComponent<ParticleSystem>().Play(true);
    }
}
