/*
 * Serializable record of an upgrade ID and the amount each point grants.
 */
using UnityEngine;

[System.Serializable]
public class DungeonUpgradeType{
    public string upgradeID;
    public float amountPerPoint;
}
