/*
 * Shows the frame rate once a second, taken from one frame's unscaled delta, e.g. 0.016 s reads
 * "FPS 62".
 */
using UnityEngine;
using TMPro;

public class FPSCounter : MonoBehaviour
{
    public TextMeshProUGUI fpsText;

    float FPSTimer;
    int FPS;

    private void OnEnable()
    {
        // Starting at 1 makes the first frame after enabling show a value at once.
        FPSTimer = 1;
    }

    void Update()
    {
        FPSTimer += Time.unscaledDeltaTime;

        if (FPSTimer >= 1)
        {
            FPS = (int)(1f / Time.unscaledDeltaTime);

            fpsText.text = "FPS " + FPS.ToString();
            FPSTimer = 0;
        }
    }
}
