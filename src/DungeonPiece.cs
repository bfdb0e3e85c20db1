/*
 * Sets up one spawned map piece according to its map role. It may place an event, a boss event
 * with a chest, or an abyss checkpoint at eventPosition, then activates one random visual
 * variation and scatters misc objects over it. All event spawning reads the current dungeon from
 * DungeonManager. The noDungeonEvents flag blocks normal and boss events but not the checkpoint.
 * The last spawned event is stored so the map can collect it.
 */
using System.Collections.Generic;
using UnityEngine;

public class DungeonPiece : MonoBehaviour
{
    public Transform moveWaypoint;
    public List<DungeonPieceVariation> dungeonPieceVariations;
    public Transform eventPosition;
    private GameObject eventObject;
    private DungeonEventObject dungeonEventObject;

    /// <summary>
    /// Map role given by InitializePiece; it stays at the enum default until that call.
    /// </summary>
    private DungeonMapPieceType pieceType;

    public void InitializePiece(DungeonMapPieceType pieceType)
    {
        this.pieceType = pieceType;

        // Only normal pieces with an event anchor roll for an event: 80% on treasure floors, 20%
        // otherwise.
        if (eventPosition != null && pieceType == DungeonMapPieceType.Normal && !Singleton<GameplayManager>.Instance.noDungeonEvents)
        {
            float spawnEventChance = Singleton<DungeonManager>.Instance.IsATreasureFloor() ? 0.8f : 0.2f;
            if (Random.value <= spawnEventChance)
            {
                SpawnEvent(false);
            }
        }

        if(pieceType == DungeonMapPieceType.Boss && Singleton<DungeonManager>.Instance.IsFinalDungeonFloor() && !Singleton<GameplayManager>.Instance.noDungeonEvents)
        {
            SpawnEvent(true);
        }

        // On non-final floors of an endless boss dungeon, the boss piece may get a checkpoint
        // instead; ShouldSpawnGodVein decides for the current floor.
        if(pieceType == DungeonMapPieceType.Boss && !Singleton<DungeonManager>.Instance.IsFinalDungeonFloor() && Singleton<DungeonManager>.Instance.GetCurrentDungeon().bossDungeon && Singleton<DungeonManager>.Instance.GetCurrentDungeon().endlessDungeon)
        {
            SpawnAbyssCheckpointEvent();
        }

        // Events are placed before this return, so a piece without variations still gets them.
        if (dungeonPieceVariations.Count <= 0) return;

        foreach(DungeonPieceVariation variation in dungeonPieceVariations)
        {
            // All variations are hidden first so that only the chosen one ends up active once
            // UpdateVariation runs.
            variation.gameObject.SetActive(false);
        }
        DungeonPieceVariation chosenVariation = dungeonPieceVariations[Random.Range(0, dungeonPieceVariations.Count)];
        chosenVariation.UpdateVariation();

       // Endless dungeons replace the style's misc pool with the shared endless pool.
       List<GameObject> possibleObjects = Singleton<DungeonManager>.Instance.GetCurrentDungeonStyle().miscObjects;
        if(Singleton<DungeonManager>.Instance.GetCurrentDungeon().endlessDungeon)
        {
            possibleObjects = Singleton<DungeonManager>.Instance.endlessDungeonMiscObjects;
        }

        if (possibleObjects.Count <= 0) return;

        foreach (Transform locations in chosenVariation.miscObjectLocations)
        {
            // Each anchor of the chosen variation gets a random misc object with a 50% chance. The
            // object is snapped to the anchor with zero local position and rotation, and
            // registered with DungeonManager.
            if(Random.value <= 0.5f)
            {
                GameObject spawn = GameObject.Instantiate(possibleObjects[Random.Range(0, possibleObjects.Count)], locations);
                spawn.transform.localPosition = new Vector3(0, 0, 0);
                spawn.transform.localEulerAngles = new Vector3(0, 0, 0);
                Singleton<DungeonManager>.Instance.AddMiscObjectToRegistery(spawn);
            }
        }

    }

    public DungeonMapPieceType GetPieceType()
    {
        return this.pieceType;
    }

    private void SpawnEvent(bool bossEvent)
    {
        DungeonInfo info = Singleton<DungeonManager>.Instance.GetCurrentDungeon();

        // A normal event needs the dungeon's event list to be non-empty, while a boss event spawns
        // even when the list is empty.
        if (info.events.Count > 0 || bossEvent)
        {
            eventObject = GameObject.Instantiate(Singleton<DungeonManager>.Instance.dungeonEventObject, eventPosition);
            eventObject.transform.localPosition = new Vector3(0, 0, 0);
            eventObject.GetComponent<DungeonEventObject>().InitializeEventObject(bossEvent ? Singleton<DungeonManager>.Instance.bossEvent : info.GetRandomEvent());
            dungeonEventObject = eventObject.GetComponent<DungeonEventObject>();
        }

        // Boss events add a chest one unit along local z. This overwrites the stored references,
        // so the getters then return the chest rather than the boss event.
        if (bossEvent)
        {
            eventObject = GameObject.Instantiate(Singleton<DungeonManager>.Instance.dungeonEventObject, eventPosition);
            eventObject.transform.localPosition = new Vector3(0, 0, 1);
            eventObject.GetComponent<DungeonEventObject>().InitializeEventObject(Singleton<DungeonManager>.Instance.GetBossChestEvent());
            dungeonEventObject = eventObject.GetComponent<DungeonEventObject>();
        }

    }

    private void SpawnAbyssCheckpointEvent()
    {
        if(Singleton<DungeonManager>.Instance.ShouldSpawnGodVein(Singleton<DungeonManager>.Instance.GetCurrentDungeonFloor()))
        {
            Debug.Log("SPAWNED ABYSS CHECKPOINT!");
            eventObject = GameObject.Instantiate(Singleton<DungeonManager>.Instance.dungeonEventObject, eventPosition);
            eventObject.transform.localPosition = new Vector3(0, 0, 0);
            eventObject.GetComponent<DungeonEventObject>().InitializeEventObject(Singleton<DungeonManager>.Instance.abyssCheckpointEvent);
            dungeonEventObject = eventObject.GetComponent<DungeonEventObject>();
        }
    }

    public GameObject GetEventObject()
    {
        return eventObject;
    }

    public DungeonEventObject GetDungeonEventObject()
    {
        return dungeonEventObject;
    }
}
