/*
 * Editor-only debug keys for testing progress: shrine selection, god experience and levels, stacks
 * of every item, preset equipment, maxed skills and jumps to certain menus. Outside the editor,
 * Start deactivates the object and Update returns at once.
 */
using System.Collections.Generic;
using UnityEngine;

public class CheatManager : MonoBehaviour
{
    public List<EquipItemInfo> equipsToCheatIn;
    int trailerShrineSelect = 0;
    void Start()
    {
        if (!Application.isEditor)
        {
            gameObject.SetActive(false);
        }
    }

    void Update()
    {
        // Checked every frame, so the keys do nothing outside the editor even if the object is
        // active.
        if (!Application.isEditor)
        {
            return;
        }


        if (Input.GetKeyDown(KeyCode.Y))
        {
            // Each press selects the next shrine index, counting up from 0.
            Singleton<MenuManager>.Instance.godsShrineMenu.SelectGodShrine(trailerShrineSelect);
            trailerShrineSelect++;
        }

        if (Input.GetKeyDown(KeyCode.Alpha4))
        {
            Singleton<GodsManager>.Instance.GainGodExp("godlife", ExpGainAmountType.High, 100000, true);
        }


        if (Input.GetKeyDown(KeyCode.Alpha5))
        {
            Debug.Log("get material items");
            // Adds 999 of every item in the database, then converts the materials in the
            // inventory.
            for (int i = 0; i < Singleton<ItemDatabase>.Instance.itemDatabaseList.Count; i++)
            {
                Singleton<SaveFile>.Instance.inventory.AddItem(Singleton<ItemDatabase>.Instance.CreateItem(Singleton<ItemDatabase>.Instance.itemDatabaseList[i].itemID), 999);
            }

            Singleton<SaveFile>.Instance.inventory.ConvertMaterialsInInventory();
        }

        if (Input.GetKeyDown(KeyCode.Alpha6))
        {
            for (int i = 0; i < equipsToCheatIn.Count; i++)
            {
                // Generates each listed equip with fixed arguments and adds one copy.
                Singleton<SaveFile>.Instance.inventory.AddItem(Singleton<EquipMaker>.Instance.GenerateNewEquipFromSpecificEquip(equipsToCheatIn[i], true, 0f, 13, 0), 1);
            }
        }

        if (Input.GetKeyDown(KeyCode.Alpha7))
        {
            foreach (GodInfo i in Singleton<GodsManager>.Instance.godDatabaseList)
            {
                Singleton<GodsManager>.Instance.AddGodLevel(i.godID, 500);
            }
        }

        if (Input.GetKeyDown(KeyCode.Alpha8))
        {
            Character character = Singleton<MenuManager>.Instance.GetCurrentCharacter();

            // Adds 999 levels to every skill of the current character except the overall level
            // skill.
            foreach (SkillInfo i in Singleton<SkillDatabase>.Instance.skillDatabaseList)
            {
                if (i.skillID != "level")
                {
                    character.AddSkillLevel(i.skillID, 999);
                }
            }
        }

        if (Input.GetKeyDown(KeyCode.Alpha9))
        {
            Singleton<MenuManager>.Instance.GoToMenu("SKILLTRAINING", 0);
        }

        if (Input.GetKeyDown(KeyCode.Comma))
        {
            Singleton<MenuManager>.Instance.GoToMenu("GodsShrineMenu", 0);
        }
    }

    void CheatEnabled()
    {
        Singleton<AudioManager>.Instance.PlaySound("facilitydooropen", 1f);
    }
}
