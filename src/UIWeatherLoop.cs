/*
 * Plays this object's ParticleSystem one second after Start. On every frame where
 * PSAWeather.bSingleWeather is true, it logs a warning and starts another delayed Play.
 */
using UnityEngine;
using System.Collections;
using PopStarArcade;
using NorneFen.FX;
public class UIWeatherLoop : MonoBehaviour
{
    void Start()
    {
        StartCoroutine(PlayFX());
    }
   
    IEnumerator PlayFX()
    {
        yield return new WaitForSeconds(1.0f);

        GetComponent<ParticleSystem>().Play();
    }

    void Update()
    {
        if (PSAWeather.bSingleWeather == true)
        {
            Debug.LogWarning("bSingleWeather   " + PSAWeather.bSingleWeather);
            StartCoroutine(PlayFX());
        }
    }
}
