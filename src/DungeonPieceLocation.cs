/*
 * Marks one slot of the map. SpawnPiece hides the placeholder cube, instantiates the current
 * style's prefab for this slot's shape and initializes it with the slot's map role. It then
 * records the piece as the start, end or boss piece of the current map.
 */
using UnityEngine;

public class DungeonPieceLocation : MonoBehaviour
{
    public DungeonPieceStyleType pieceStyleType;
    public DungeonMapPieceType mapPieceType;
    public MeshRenderer testCube;
    private DungeonPiece dungeonPiece;

    public void SpawnPiece()
    {
        testCube.enabled = false;
        // The prefab shape comes from pieceStyleType independently of mapPieceType, which only
        // drives initialization and registration.
        switch(pieceStyleType)
        {
            case DungeonPieceStyleType.Hall:
                CreateDungeonPieceObject(Singleton<DungeonManager>.Instance.GetCurrentDungeonStyle().dungeonHallPiece);
                break;
            case DungeonPieceStyleType.Turn:
                CreateDungeonPieceObject(Singleton<DungeonManager>.Instance.GetCurrentDungeonStyle().dungeonCornerPiece);
                break;
            case DungeonPieceStyleType.Boss:
                CreateDungeonPieceObject(Singleton<DungeonManager>.Instance.GetCurrentDungeonStyle().dungeonBossPiece);
                break;
            case DungeonPieceStyleType.End:
                CreateDungeonPieceObject(Singleton<DungeonManager>.Instance.GetCurrentDungeonStyle().dungeonEndPiece);
                break;
        }

        // Initialization runs right after creation and before role registration, so the map's
        // start, end and boss fields are only set to pieces that have been initialized.
        dungeonPiece.InitializePiece(mapPieceType);
        switch(mapPieceType)
        {
            case DungeonMapPieceType.Start:
                Singleton<DungeonManager>.Instance.GetCurrentDungeonMap().startPiece = dungeonPiece;
                break;
            case DungeonMapPieceType.End:
                Singleton<DungeonManager>.Instance.GetCurrentDungeonMap().endPiece = dungeonPiece;
                break;
            case DungeonMapPieceType.Boss:
                Singleton<DungeonManager>.Instance.GetCurrentDungeonMap().bossPiece = dungeonPiece;
                break;
        }
    }

    public DungeonPiece GetDungeonPiece()
    {
        return dungeonPiece;
    }

    private void CreateDungeonPieceObject(GameObject dungeonPiecePrefab)
    {
        GameObject newPiece = GameObject.Instantiate(dungeonPiecePrefab);
        newPiece.transform.localScale = Vector3.one;
        // Assigning parent keeps the world placement, so local position and rotation are reset
        // afterwards to sit the piece exactly on this slot.
        newPiece.transform.parent = transform;
        newPiece.transform.localPosition = Vector3.zero;
        newPiece.transform.localRotation = Quaternion.identity;

        dungeonPiece = newPiece.GetComponent<DungeonPiece>();
    }

}
