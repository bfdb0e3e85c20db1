/*
 * Flickers the lantern light by toggling its object on nearly every frame, since the frame time
 * almost always passes the tiny threshold.
 */
using UnityEngine;

public class TitlescreenLogo : MonoBehaviour
{
    public GameObject lanternLightRadius;
    float lanternLightRadiusTimer;

    void Update()
    {
        lanternLightRadiusTimer += Time.deltaTime;
        if(lanternLightRadiusTimer >= 0.0001f)
        {
            lanternLightRadius.SetActive(!lanternLightRadius.activeInHierarchy);
            lanternLightRadiusTimer = 0;
        }
    }
}
