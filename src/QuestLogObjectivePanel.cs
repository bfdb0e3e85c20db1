using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Assets.SimpleLocalization.Scripts;

// Controls the objective panel on the quest log

public class QuestLogObjectivePanel : MonoBehaviour {

	public Image objectiveIcon; // The icon of the monster
	public Image objectiveBar; // Progress bar

	public TextMeshProUGUI objectiveTitleText; // The text title of the objective
	public TextMeshProUGUI objectiveProgressText; // The text progress on the objective

	/* ---------------------------------------------------------------------------------- */

	// Update the objective panel
	public void UpdateLog(QuestInfo quest){

		// Turn off if there's no quest here
		if (quest == null){
			// A null quest hides this panel, so an empty log entry shows no objective.
			gameObject.SetActive(false);
			return;
		}

		// Turn on if there is a quest here
		gameObject.SetActive(true);

		// Update objective icon
		objectiveIcon.sprite = quest.monsterToDispatch.beastiaryIcon;

		// Update title
		objectiveTitleText.text = quest.monsterToDispatch.GetName() ?? "";

		// Update progress text
		int currentProgress = Singleton<QuestManager>.Instance.GetProgressOfQuest(quest.questID);
		int targetAmount = quest.GetTargetAmount();
		objectiveProgressText.text = string.Format("{0} {1}/{2}", LocalizationManager.Localize("DescriptionMenuMonsterInfoDefeated"), currentProgress, targetAmount);

		// Update progress bar
		objectiveBar.fillAmount = (float)currentProgress / (float)targetAmount;

		// If its over put it in yellow
		if (currentProgress >= targetAmount){
			objectiveProgressText.color = Color.yellow;
			objectiveBar.color = Color.yellow;
		} else {
			objectiveProgressText.color = Color.green;
			objectiveBar.color = Color.green;
		}

	}

	/* ---------------------------------------------------------------------------------- */
}
