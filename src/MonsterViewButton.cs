/*
 * Shows one monster on a bestiary button, sets its icon and count, and opens the monster's details
 * when pressed.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class MonsterViewButton : MonoBehaviour
{
    public Image iconImage;
    public TextMeshProUGUI numberText;
    MonsterInfo monster;

    public void UpdateButton(MonsterInfo monster, int number = 0)
    {
        if (monster == null)
        {
            gameObject.SetActive(false);
            return;
        }

        gameObject.SetActive(true);

        iconImage.sprite = monster.beastiaryIcon;

        // A completed bestiary forces 9999, so every monster shows lit with a number. Otherwise a
        // count of 0 shows a black silhouette and no number.
        if (Singleton<GameplayManager>.Instance.completedBeastiary)
        {
            number = 9999;
        }

        iconImage.color = number > 0 ? Color.white : Color.black;
        this.monster = monster;
        numberText.text = number > 0 ? number.ToString("0") : "";
    }

    public void ButtonPress()
    {
        // Opens the monster in the bestiary menu if that menu is open, else in the description
        // menu.
        if (Singleton<MenuManager>.Instance.beastiaryMenu.gameObject.activeInHierarchy)
        {
            Singleton<MenuManager>.Instance.beastiaryMenu.ViewMonster(monster);
        }
        else
        {
            Singleton<MenuManager>.Instance.descriptionMenu.DisplayMonsterDescription(monster);
        }
    }
}
