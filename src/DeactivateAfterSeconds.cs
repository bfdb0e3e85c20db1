/*
 * Hides its GameObject once secondsToTurnOff have passed since it was last enabled, restarting the
 * countdown on each enable.
 */
using UnityEngine;

public class DeactivateAfterSeconds : MonoBehaviour
{
    public float secondsToTurnOff; //How many seconds to wait before deactivating
    float turnOffTimer;

    void OnEnable()
    {
        turnOffTimer = secondsToTurnOff;
    }

    void Update()
    {
        turnOffTimer -= Time.deltaTime;

        if (turnOffTimer <= 0f)
        {
            turnOffTimer = 0f;
            gameObject.SetActive(false);
        }
    }
}
