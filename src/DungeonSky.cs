/*
 * Each frame, scrolls the main texture of two sky renderers by Scroll per second and moves the
 * object under dungeonRoamer on X and Z, keeping its own height.
 */
using UnityEngine;

public class DungeonSky : MonoBehaviour
{
	private void Update()
	{
		// The offset keeps growing; at the default 0.05 per second it reaches (0.5, 0.5) after 10
		// seconds.
		this.Offset += this.Scroll * Time.deltaTime;
		this.skyRenderer.material.SetTextureOffset("_MainTex", this.Offset);
		this.skyRenderer2.material.SetTextureOffset("_MainTex", this.Offset);
		base.transform.position = new Vector3(this.dungeonRoamer.position.x, base.transform.position.y, this.dungeonRoamer.position.z);
	}

	public Vector2 Scroll = new Vector2(0.05f, 0.05f);

	private Vector2 Offset = new Vector2(0f, 0f);

	public Renderer skyRenderer;

	public Renderer skyRenderer2;

	[Space]
	public Transform dungeonRoamer;
}
