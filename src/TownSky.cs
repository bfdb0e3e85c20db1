/*
 * Scrolls the town, market and world map sky textures by moving each renderer's main texture
 * offset every frame at its own rate.
 */
using UnityEngine;

public class TownSky : MonoBehaviour {
    public Vector2 townSkyScroll = new Vector2(0.05f, 0.05f);
    public Vector2 marketSkyScroll = new Vector2(0.05f, 0.05f);
    public Vector2 worldMapSkyScroll = new Vector2(0.05f, 0.05f);

    public Renderer townSkyRenderer;
    [Space]
    public Renderer marketSkyRenderer;
    [Space]
    public Renderer worldMapSkyRenderer;

    private Vector2 townSkyOffset = new Vector2(0, 0);
    private Vector2 marketSkyOffset = new Vector2(0, 0);
    private Vector2 worldMapSkyOffset = new Vector2(0, 0);

    void Update() {
        // Scaling by Time.deltaTime keeps the rate frame-rate independent: at 0.05 per second, the
        // texture moves one full tile every 20 seconds.
        townSkyOffset += townSkyScroll * Time.deltaTime;
        marketSkyOffset += marketSkyScroll * Time.deltaTime;
        worldMapSkyOffset += worldMapSkyScroll * Time.deltaTime;

        // Renderer.material gives this renderer its own material instance, so only this sky
        // scrolls.
        townSkyRenderer.material.SetTextureOffset("_MainTex", townSkyOffset);
        marketSkyRenderer.material.SetTextureOffset("_MainTex", marketSkyOffset);
        worldMapSkyRenderer.material.SetTextureOffset("_MainTex", worldMapSkyOffset);
    }
}
