using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The prefabs that the code instantiates, each a GameObject with the components that the code
/// gets from its clones. They wait under an inactive holder, out of play, as prefab assets do.
/// </summary>
public static class Prefabs
{
    static GameObject holder;

    public static void Add(GameData data, GameplayManager gameplayManager, BattleManager battleManager, DungeonManager dungeonManager)
    {
        holder = new GameObject("Prefabs");
        holder.SetActive(false);

        gameplayManager.skillIncreasePanelPrefab = Make("SkillIncreasePanel", typeof(SkillIncreasePanel));
        gameplayManager.expNumberPopupDisplayPrefab = Make("ExpNumberPopup", typeof(DisplayExpNumberPopup));
        battleManager.numberPopupDisplayPrefab = Make("NumberPopup", typeof(DisplayPopupNumber));
        battleManager.stealEffectPrefab = Make("StealEffect", typeof(StealUIEffect));
        battleManager.normalityFailEffectPrefab = Make("NormalityFailEffect");
        dungeonManager.dungeonEventObject = Make("DungeonEventObject", typeof(DungeonEventObject));

        foreach (DungeonStyle style in data.dungeonStyles)
        {
            style.dungeonHallPiece = Piece(style.name + "Hall");
            style.dungeonCornerPiece = Piece(style.name + "Corner");
            style.dungeonBossPiece = Piece(style.name + "Boss");
            style.dungeonEndPiece = Piece(style.name + "End");
        }
        dungeonManager.dungeonMapDatabase = new List<GameObject>
        {
            Map("DungeonMap", DungeonPieceStyleType.Hall, DungeonMapPieceType.Start, DungeonPieceStyleType.Hall, DungeonMapPieceType.Normal,
                DungeonPieceStyleType.Hall, DungeonMapPieceType.Normal, DungeonPieceStyleType.Turn, DungeonMapPieceType.Normal,
                DungeonPieceStyleType.Hall, DungeonMapPieceType.Normal, DungeonPieceStyleType.Turn, DungeonMapPieceType.Normal,
                DungeonPieceStyleType.Boss, DungeonMapPieceType.Boss, DungeonPieceStyleType.End, DungeonMapPieceType.End),
        };
        dungeonManager.bossDungeonMapDatabase = new List<GameObject>
        {
            Map("BossDungeonMap", DungeonPieceStyleType.Hall, DungeonMapPieceType.Start, DungeonPieceStyleType.Hall, DungeonMapPieceType.Normal,
                DungeonPieceStyleType.Boss, DungeonMapPieceType.Boss),
        };
    }

    /// <summary>
    /// The quest menu's boards, one a rank in rank order, each with a ticket for every quest of
    /// its rank.
    /// </summary>
    public static void AddQuestBoards(QuestMenu questMenu, List<QuestInfo> quests, int ranks)
    {
        for (int rank = 0; rank < ranks; rank++)
        {
            QuestMenuBoard board = Make("QuestBoard" + rank, typeof(QuestMenuBoard)).GetComponent<QuestMenuBoard>();
            board.questRank = (QuestRank)rank;
            SceneLinker.FillList(board, "questTicketButtons", quests.FindAll(quest => (int)quest.questRank == rank).Count, board.transform);
            questMenu.questBoardObjects.Add(board.gameObject);
        }
    }

    static GameObject Make(string name, params Type[] components)
    {
        GameObject prefab = new GameObject(name);
        prefab.transform.SetParent(holder.transform);
        foreach (Type type in components)
        {
            SceneLinker.Link(prefab.AddComponent(type));
        }
        return prefab;
    }

    /// <summary>
    /// A dungeon piece with one look (variation) and a place for its event.
    /// </summary>
    static GameObject Piece(string name)
    {
        GameObject piece = Make(name, typeof(DungeonPiece));
        SceneLinker.FillList(piece.GetComponent<DungeonPiece>(), "dungeonPieceVariations", 1);
        return piece;
    }

    /// <summary>
    /// A map of piece locations, given as pairs of style and place in the map.
    /// </summary>
    static GameObject Map(string name, params object[] pieces)
    {
        GameObject map = Make(name, typeof(DungeonMap));
        DungeonMap dungeonMap = map.GetComponent<DungeonMap>();
        for (int i = 0; i < pieces.Length; i += 2)
        {
            GameObject location = new GameObject("DungeonPieceLocation (" + i / 2 + ")");
            location.transform.SetParent(map.transform);
            DungeonPieceLocation pieceLocation = location.AddComponent<DungeonPieceLocation>();
            pieceLocation.pieceStyleType = (DungeonPieceStyleType)pieces[i];
            pieceLocation.mapPieceType = (DungeonMapPieceType)pieces[i + 1];
            dungeonMap.dungeonPieceLocations.Add(pieceLocation);
        }
        return map;
    }
}
