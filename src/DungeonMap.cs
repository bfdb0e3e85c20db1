/*
 * Spawns every piece location of a map and collects the event objects held by the spawned pieces.
 * The locations fill in the start, end and boss pieces themselves while they spawn.
 */
using System.Collections.Generic;
using UnityEngine;

public class DungeonMap : MonoBehaviour
{
    public List<DungeonPieceLocation> dungeonPieceLocations;
    [HideInInspector]public DungeonPiece startPiece;
    [HideInInspector]public DungeonPiece endPiece;
    [HideInInspector] public DungeonPiece bossPiece;

    public void BuildMap()
    {
        foreach(DungeonPieceLocation location in dungeonPieceLocations)
        {
            location.SpawnPiece();
        }
    }

    /// <summary>
    /// This must run after BuildMap, because each location's piece is only set once it has spawned.
    /// Pieces that got no event are skipped.
    /// </summary>
    public List<DungeonEventObject> GetDungeonEventObjects()
    {
        List<DungeonEventObject> events = new List<DungeonEventObject>();
        for(int i = 0; i < dungeonPieceLocations.Count; i++)
        {
            DungeonEventObject piece = dungeonPieceLocations[i].GetDungeonPiece().GetDungeonEventObject();
            if (piece == null) continue;
                events.Add(piece);
        }

        return events;
    }
}
