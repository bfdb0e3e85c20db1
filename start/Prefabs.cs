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
        // The number popups end themselves by their clip's last event: a damage number goes back
        // to its pool (hidden, so a number taken out again is enabled and plays anew).
        gameplayManager.expNumberPopupDisplayPrefab = Clip(Make("ExpNumberPopup", typeof(DisplayExpNumberPopup)), "popup", 1f, "DestroyDisplay", 1f);
        battleManager.numberPopupDisplayPrefab = Clip(Make("NumberPopup", typeof(DisplayPopupNumber)), "popup", 1f, "DestroyDisplay", 1f);
        gameplayManager.effectsParentManager.damageNumberPoolParent.gameObject.SetActive(false);
        dungeonManager.dungeonEventObject = Make("DungeonEventObject", typeof(DungeonEventObject));

        // An ability's or status effect's animation, and the steal popup, join the effects' count:
        // each is a blank frame that fades, then leaves the count and is gone (the effects in half
        // a second, the popup, to be read, in five).
        battleManager.stealEffectPrefab = Effect(data, "StealEffect", 1f, typeof(StealUIEffect));
        GameObject effect = Effect(data, "EffectAnimation", 10f);
        battleManager.normalityFailEffectPrefab = effect;
        foreach (AbilityInfo ability in data.abilities)
        {
            ability.AbilityEffectAnimation = effect;
        }
        foreach (StatusEffectInfo statusEffect in data.statusEffects)
        {
            statusEffect.effectAnimation = effect;
        }
        // A god ability's animation sets off its effect halfway and ends at one second.
        foreach (GodAbilityInfo godAbility in data.godAbilities)
        {
            godAbility.animationPrefab = Clip(Make(godAbility.abilityID + "Animation", typeof(GodAbilityAnimation)), "god ability", 1f, "TriggerGodEffect", 0.5f, "FinishAnimation", 1f);
        }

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
    /// A prefab whose sprite animation of one blank frame ends it, at the given frames a second.
    /// </summary>
    static GameObject Effect(GameData data, string name, float speed, params Type[] components)
    {
        GameObject prefab = Make(name, components);
        SpriteAnimation animation = prefab.AddComponent<SpriteAnimation>();
        animation.spriteAnimation.Add(data.sprites[0]);
        animation.animationSpeed = speed;
        animation.destroyWhenFinished = true;
        return prefab;
    }

    /// <summary>
    /// Gives the prefab an Animator whose one clip is its default state, played each time the
    /// object is enabled and sending the given events, as pairs of method name and time.
    /// </summary>
    static GameObject Clip(GameObject prefab, string name, float length, params object[] events)
    {
        prefab.AddComponent<Animator>().runtimeAnimatorController = new RuntimeAnimatorController { name = name, animationClips = new[] { NewClip(name, length, events) }, defaultState = name };
        return prefab;
    }

    /// <summary>
    /// A clip of the given length sending the given events, as pairs of method name and time.
    /// </summary>
    public static AnimationClip NewClip(string name, float length, params object[] events)
    {
        AnimationEvent[] animationEvents = new AnimationEvent[events.Length / 2];
        for (int i = 0; i < events.Length; i += 2)
        {
            animationEvents[i / 2] = new AnimationEvent { functionName = (string)events[i], time = (float)events[i + 1] };
        }
        return new AnimationClip { name = name, length = length, events = animationEvents };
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
