/*
 * Waits on a pre-menu screen until an optional countdown ends or a key is pressed after 0.2
 * seconds. It then stops the optional audio and loads the scene with the given build index.
 */
using UnityEngine;

public class BeforeMainMenuScreen : MonoBehaviour
{
    public float nextScreenTimer;
    public int nextSceneToLoad;
    public AudioSource audioSource;

    private bool hasATimer;
    private bool pressed;
    private float delayTimer;

    void Start()
    {
        if (nextScreenTimer > 0f)
        {
            hasATimer = true;
        }
    }

    void Update()
    {
        delayTimer += Time.deltaTime;

        if (hasATimer)
        {
            nextScreenTimer -= Time.deltaTime;

            if (nextScreenTimer <= 0f)
            {
                GoToNextScreen();
            }
        }

        if (Input.anyKey && delayTimer >= 0.2f)
        {
            GoToNextScreen();
        }
    }

    void GoToNextScreen()
    {
        if (audioSource != null)
        {
            audioSource.Stop();
        }

        // The flag blocks a second load if the timer or later frames call this again before the
        // scene changes.
        if (pressed)
            return;

        UnityEngine.SceneManagement.SceneManager.LoadScene(nextSceneToLoad);
        pressed = true;
    }
}
