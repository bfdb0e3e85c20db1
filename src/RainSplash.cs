/*
 * SetSplash puts the splash on the ground plane at y 0 with the first material. Update switches to
 * the second material after 0.1 seconds and hides the object once activeTime is reached.
 */
using UnityEngine;

public class RainSplash : MonoBehaviour
{
    public Renderer splashRenderer;
    public Material material1;
    public Material material2;

    public float activeTime = 0.2f;
    private float activeTimer = 0f;

    public void SetSplash(Vector3 splashPosition)
    {
        activeTimer = 0f;

        this.gameObject.SetActive(true);
        this.transform.position = new Vector3(splashPosition.x, 0f, splashPosition.z);
        splashRenderer.sharedMaterial = material1;
    }

    void Update()
    {
        activeTimer += Time.deltaTime;

        // With the default activeTime of 0.2, the first material shows for about 0.1 seconds and
        // the second for the rest.
        if (activeTimer > 0.1f)
        {
            splashRenderer.sharedMaterial = material2;
        }

        if (activeTimer >= activeTime)
        {
            activeTimer = 0f;
            this.gameObject.SetActive(false);
        }
    }
}
