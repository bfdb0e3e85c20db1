/*
 * Base menu tracking a layer: TurnOnMenu resets it to 1, and GoBackOneStep at layer 1 or below
 * leaves through MenuManager.
 */
using UnityEngine;

public class MainMenu : MonoBehaviour
{
	[HideInInspector]
	public int currentMenuLayer;

	public virtual void TurnOnMenu()
	{
		currentMenuLayer = 1;
	}

	public virtual void UpdateLayers()
	{
	}

	public virtual void GoBackOneStep()
	{
		if (currentMenuLayer <= 1)
		{
			Singleton<MenuManager>.Instance.GoToBackMenu();
		}
	}
}
