using System.Collections.Generic;
using TMPro;
using UnityEngine;

/// <summary>
/// The dungeon's parts of the main scene, as their inspector sets them: the opponents' cards,
/// the party cards of the dungeon and boss layouts (each layout's cards shown only with it), the
/// plus-five upgrade buttons, a character card's parts hidden until a character fills them, the
/// number texts on their text.
/// </summary>
public static class DungeonScene
{
    public static void Add(MenuManager menuManager, BattleManager battleManager, DungeonManager dungeonManager)
    {
        // The party walks its map's pieces five units apart; stepping into an event's trigger
        // starts the event.
        foreach (GameObject map in dungeonManager.dungeonMapDatabase)
        {
            Space(map);
        }
        foreach (GameObject map in dungeonManager.bossDungeonMapDatabase)
        {
            Space(map);
        }
        Trigger(dungeonManager.dungeonEventObject);
        Trigger(dungeonManager.dungeonRoamer.gameObject).isTrigger = false;
        dungeonManager.dungeonRoamer.gameObject.tag = "Player";
        dungeonManager.dungeonPartyMover = dungeonManager.dungeonRoamer.transform;
        // The camera bob animates the roamer itself: while the party moves, its walk loops a step
        // a half second; stopped, it stands.
        AnimationClip walk = Prefabs.NewClip("Walk", 0.5f, "MakeStepSound", 0.25f);
        walk.isLooping = true;
        RuntimeAnimatorController bob = new RuntimeAnimatorController { name = "roamer", animationClips = new[] { walk }, defaultState = "Stop" };
        bob.boolStates[("Move", true)] = "Walk";
        bob.boolStates[("Move", false)] = "Stop";
        dungeonManager.dungeonRoamer.animator = dungeonManager.dungeonRoamer.gameObject.AddComponent<Animator>();
        dungeonManager.dungeonRoamer.animator.runtimeAnimatorController = bob;
        // Between dungeons the roamer stands inactive, as EndRoamer leaves it; StartRoamer wakes it.
        dungeonManager.dungeonRoamer.gameObject.SetActive(false);
        // The loot panel sends the party on when it closes.
        menuManager.dungeoningMenu.lootAquiredPanel.AddComponent<ItemLootPanel>();
        // The loot bag stays shut until its button opens it (open, new loot would pause the run).
        menuManager.dungeoningMenu.inventoryMenu.SetActive(false);

        // An opponent's card animates on itself: its death clip cries out, then clears the card.
        AnimationClip dead = new AnimationClip { name = "opponent dead", length = 0.5f };
        dead.events = new[] { new AnimationEvent { functionName = "PlayDeathCry", time = 0f }, new AnimationEvent { functionName = "OpponentDeath", time = 0.5f } };
        RuntimeAnimatorController opponentAnimations = new RuntimeAnimatorController { name = "opponent", animationClips = new[] { dead } };
        List<CharacterCard> opponentCards = new List<CharacterCard>(battleManager.dungeoningCharacterCards);
        opponentCards.AddRange(battleManager.bossingCharacterCards);
        foreach (CharacterCard card in opponentCards)
        {
            card.opponentCard = true;
            card.animator = card.gameObject.AddComponent<Animator>();
            card.animator.runtimeAnimatorController = opponentAnimations;
        }

        // Each layout's cards are among the objects the menu shows with that layout, and so are
        // the boss layout's three party names and second utility loadout.
        DungeonViewMenu viewMenu = menuManager.dungeonViewMenu;
        Layout(viewMenu.dungeoningMenuObjects, viewMenu.dungeoningPartyCards, viewMenu.dungeoningPartyCardsOverview);
        Layout(viewMenu.bossingMenuObjects, viewMenu.bossingPartyCards, viewMenu.bossingPartyCardsOverview);
        Layout(viewMenu.bossingMenuObjects, viewMenu.bossingPartyTexts, viewMenu.utilityLoadoutDisplaysBoss);
        viewMenu.bossingMenuObjects.Add(viewMenu.utilityLoadoutDisplaysBossOverview[0].transform.parent.gameObject);
        viewMenu.bossingMenuObjects.Add(viewMenu.currentUtilityLoadoutText2.gameObject);
        viewMenu.dungeoningMenuObjects.Add(viewMenu.dungeoningPartyText.gameObject);
        // Each upgrade has two buttons: one point a press, and five.
        for (int i = 1; i < viewMenu.dungeonUpgradeButtons.Count; i += 2)
        {
            viewMenu.dungeonUpgradeButtons[i].plusFiveButton = true;
        }
        DungeoningMenu dungeoningMenu = menuManager.dungeoningMenu;
        Layout(dungeoningMenu.dungeoningMenuObjects, dungeoningMenu.dungeoningPartyCards, dungeoningMenu.dungeoningUtilityBeltItem);
        Layout(dungeoningMenu.bossingMenuObjects, dungeoningMenu.bossingPartyCards, dungeoningMenu.bossingUtilityBeltItem);

        // A card's abilities, utility and status symbols wait hidden until a character is put on
        // the card.
        foreach (CharacterCard card in Object.FindObjectsOfType<CharacterCard>(true))
        {
            foreach (AbilityCard abilityCard in card.abilityCards)
            {
                abilityCard.gameObject.SetActive(false);
            }
            card.utilityUseCard.gameObject.SetActive(false);
            card.statusEffectSymbol.gameObject.SetActive(false);
        }

        // A number text sits on its text.
        foreach (OptimizedIntTMP number in Object.FindObjectsOfType<OptimizedIntTMP>(true))
        {
            if (number.GetComponent<TextMeshProUGUI>() == null)
            {
                number.gameObject.AddComponent<TextMeshProUGUI>();
            }
        }
    }

    static void Space(GameObject map)
    {
        List<DungeonPieceLocation> locations = map.GetComponent<DungeonMap>().dungeonPieceLocations;
        for (int i = 0; i < locations.Count; i++)
        {
            locations[i].transform.localPosition = new Vector3(0f, 0f, 5f * i);
        }
    }

    static SphereCollider Trigger(GameObject gameObject)
    {
        SphereCollider collider = gameObject.AddComponent<SphereCollider>();
        collider.isTrigger = true;
        return collider;
    }

    static void Layout<A, B>(List<GameObject> layoutObjects, List<A> parts, List<B> otherParts) where A : Component where B : Component
    {
        layoutObjects.Add(parts[0].transform.parent.gameObject);
        layoutObjects.Add(otherParts[0].transform.parent.gameObject);
    }
}
