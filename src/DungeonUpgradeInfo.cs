/*
 * Asset data for one dungeon upgrade: its amount per point, a point cap, and flags for appearing
 * in boss and expedition-only dungeons.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "DungeonUpgradeInfo", menuName = "ScriptableObjects/DungeonUpgradeInfo")]
public class DungeonUpgradeInfo : ScriptableObject
{
	public string upgradeID;

	public float amountPerPoint;

	public int maxPoints;

	public bool appearInBossDungeons;

	public bool appearInExpeditionOnlyDungeons;
}
