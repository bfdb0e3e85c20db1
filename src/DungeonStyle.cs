/*
 * Holds a dungeon's look and sound: hall, corner, boss and end prefabs, material and misc-object
 * lists, lighting, fog and sky colors, bottom-sky and lightning toggles, and a song ID.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "DungeonStyle", menuName = "ScriptableObjects/DungeonStyle")]
public class DungeonStyle : ScriptableObject
{
    public GameObject dungeonHallPiece;
    public GameObject dungeonCornerPiece;
    public GameObject dungeonBossPiece;
    public GameObject dungeonEndPiece;

    public List<Material> dungeonMaterials;
    public List<GameObject> miscObjects;

    public Color lightingColor;
    public Color fogColor;
    public Color skyColor;

    public bool enableBottomSky;
    public bool enableLightningFlashes;

    [Space(20)]
    public string songID;
}
