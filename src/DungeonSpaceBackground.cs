/*
 * Each frame, keeps this background under dungeonRoamer on X and Z while keeping its own height.
 */
using UnityEngine;

public class DungeonSpaceBackground : MonoBehaviour
{
	private void Update()
	{
		base.transform.position = new Vector3(this.dungeonRoamer.position.x, base.transform.position.y, this.dungeonRoamer.position.z);
	}

	public Transform dungeonRoamer;
}
