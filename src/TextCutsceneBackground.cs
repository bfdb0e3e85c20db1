/*
 * Forwards a turn-off request from the cutscene background to the text cutscene menu.
 */
using UnityEngine;

public class TextCutsceneBackground : MonoBehaviour
{
	public void TurnOffMenu()
	{
		Singleton<MenuManager>.Instance.textCutsceneMenu.TurnOffMenu();
	}
}
