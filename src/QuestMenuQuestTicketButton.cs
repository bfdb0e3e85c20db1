/*
 * Shows one quest as a ticket in the quest menu and handles presses on it, both steered by the
 * quest menu's state. In state 0 it shows quests that are neither accepted nor completed, in state
 * 1 quests that are accepted or completed, and in state 2 completed quests that have a monster
 * target. UpdateTicket hides the ticket when the quest does not belong in the current state.
 * Otherwise it stores the quest and fills in the name, reward, rank, objective, colours, sticky
 * sprite and stamp. ButtonPress acts on that stored quest, so UpdateTicket must have shown a quest
 * before a press.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class QuestMenuQuestTicketButton : MonoBehaviour
{
	public Animator animator;

	public Outline paperOutline;
	public Image questIconImage;
	public Image stickySpriteImage1;
	public TextMeshProUGUI questNameText;
	public TextMeshProUGUI questRewardText;
	public TextMeshProUGUI questRankText;

	public GameObject objectivePanel;
	public TextMeshProUGUI objectiveText;

	public GameObject completeStamp;
	public Animator completeStampAnimated;

	public Sprite questBoardNailSprite;
	public Sprite candleWaxSprite;

	/// <summary>
	/// Set only by UpdateTicket once a quest passes the visibility checks, and cleared by
	/// TurnOffTicket; ButtonPress reads it.
	/// </summary>
	QuestInfo questOnButton;

	public void UpdateTicket(QuestInfo quest)
	{
		// The state is read once here, and every branch below uses this value.
		int menuState = Singleton<MenuManager>.Instance.questMenu.GetMenuState();

		// Quest Accepting; if accepted and state is already past accepting quests
		if (menuState == 0 && (Singleton<QuestManager>.Instance.HasQuestBeenAccepted(quest) || Singleton<QuestManager>.Instance.HasQuestBeenCompleted(quest.questID)))
		{
			this.gameObject.SetActive(false);
			return;
		}

		// Quest Limbo; if not already accepted and player is on limbo
		if (menuState == 1 && !Singleton<QuestManager>.Instance.HasQuestBeenAccepted(quest) &&!Singleton<QuestManager>.Instance.HasQuestBeenCompleted(quest.questID))
		{
			this.gameObject.SetActive(false);
			return;
		}

		// Quest Dispatch
		if (menuState == 2)
		{
			// Dispatch lists only quests that have a monster target and have already been
			// completed at least once.
			if (quest.monsterToDispatch == null)
			{
				this.gameObject.SetActive(false);
				return;
			}

			if (Singleton<QuestManager>.Instance.HasQuestBeenCompleted(quest.questID) == false)
			{
				this.gameObject.SetActive(false);
				return;
			}
		}

		// Set quest
		this.gameObject.SetActive(true);
		// This is stored only after the filters above pass, so the stored quest is one that the
		// current state shows.
		questOnButton = quest;

		questNameText.text = quest.GetName();
		questIconImage.sprite = quest.questIcon;

		// Worked example for the reward line: a currency reward of 150 and an exp reward of 40
		// show "150 Dr" and then "40 Rp" on a new line. A big boss quest shows "1 Gp" instead of
		// the Rp line. A completed repeatable quest in dispatch shows only the currency line,
		// using GetCurrencyReward(false).
		string rewardString = quest.GetCurrencyReward(true).ToString("0");
		string expString = "\n" + quest.GetExpReward().ToString("0") + " Rp";

		if (quest.bigBossQuest)
		{
			expString = "\n1 Gp";
		}

		// Repeatable quests dont give exp
		if (menuState == 2 && quest.repeatable && Singleton<QuestManager>.Instance.HasQuestBeenCompleted(quest.questID))
		{
			expString = "";
			rewardString = quest.GetCurrencyReward(false).ToString("0");
		}

		questRewardText.text = rewardString + " Dr" + expString;

		questRankText.text = Singleton<QuestManager>.Instance.GetQuestRankString(quest.questRank);

		// The rank text is green when the player meets the quest's rank requirement and red
		// otherwise.
		questRankText.color = Singleton<QuestManager>.Instance.DoesPlayerMeetQuestRankRequirements((int)questOnButton.questRank) ? Color.green : Color.red;

		// Objective panel
		objectivePanel.SetActive(menuState > 0);

		// On the board, the outline colour shows whether the quest can be accepted at the player's
		// rank, and the sticky uses the nail sprite.
		if (menuState == 0)
		{
			if(Singleton<QuestManager>.Instance.DoesPlayerMeetQuestRankRequirements((int)questOnButton.questRank))
			{
				paperOutline.effectColor = Singleton<MenuManager>.Instance.questMenu.paperOutlineAcceptable;
			}
			else
			{
				paperOutline.effectColor = Singleton<MenuManager>.Instance.questMenu.paperOutlineNotAcceptable;
			}

			UpdateStickies(true);
		}

		// Each objective block below overwrites objectiveText. If a quest has several targets, the
		// later block wins, in the order kill, skill, building, endless dungeon.
		if (menuState == 1)
		{
			if (quest.monsterToDispatch != null)
			{
				// Limbo counts the guild's total defeats of the monster, whereas dispatch uses the
				// quest's own progress.
				int killAmount = Singleton<GuildManager>.Instance.GetAmountOfMonsterDefeated(quest.monsterToDispatch.GetID());
				// The count is clamped so it never shows more than the target; for example, 12
				// defeats against a target of 10 show 10 against 10.
				killAmount = Mathf.Clamp(killAmount, 0, quest.GetTargetAmount());

				string objectiveString = Assets.SimpleLocalization.Scripts.LocalizationManager.Localize("QuestMenuKillObjective");
				objectiveString = objectiveString.Replace("{amount}", killAmount.ToString("0"));
				objectiveString = objectiveString.Replace("{targetAmount}", quest.GetTargetAmount().ToString("0"));
				objectiveString = objectiveString.Replace("{monsterName}", quest.monsterToDispatch.GetName());

				objectiveText.text = objectiveString;
			}

			if (quest.requiredSkillLevel != null)
			{
				string objectiveString = Assets.SimpleLocalization.Scripts.LocalizationManager.Localize("QuestMenuSkillObjective");
				// The skill target comes from GetTargetAmount(), while the building and endless
				// dungeon texts read the targetAmount field directly.
				objectiveString = objectiveString.Replace("{skillLevel}", quest.GetTargetAmount().ToString("0"));
				objectiveString = objectiveString.Replace("{skillName}", quest.requiredSkillLevel.GetName());
				objectiveText.text = objectiveString;
			}

			if (quest.locationToLevel != null)
			{
				string objectiveString = Assets.SimpleLocalization.Scripts.LocalizationManager.Localize("QuestMenuBuildingObjective");
				objectiveString = objectiveString.Replace("{buildingLevel}", quest.targetAmount.ToString("0"));
				objectiveString = objectiveString.Replace("{buildingName}", quest.locationToLevel.GetName());
				objectiveText.text = objectiveString;
			}

			if (quest.endlessDungeonQuest)
			{
				string objectiveString = Assets.SimpleLocalization.Scripts.LocalizationManager.Localize("QuestMenuEndlessDungeonObjective");
				objectiveString = objectiveString.Replace("{x}", quest.targetAmount.ToString("0"));
				objectiveText.text = objectiveString;
			}

			// Color
			if (Singleton<QuestManager>.Instance.HasQuestBeenCompleted(questOnButton.questID))
			{
				// A completed quest hides its objective panel and shows the complete stamp below.
				objectivePanel.SetActive(false);
				objectiveText.color = Singleton<MenuManager>.Instance.questMenu.objectiveTextGreen;
				paperOutline.effectColor = Singleton<MenuManager>.Instance.questMenu.paperOutlineCompleted;
			}
			else if (Singleton<QuestManager>.Instance.MeetsRequirementsToCompleteQuest(questOnButton))
			{
				objectiveText.color = Singleton<MenuManager>.Instance.questMenu.objectiveTextGreen;
				paperOutline.effectColor = Singleton<MenuManager>.Instance.questMenu.paperOutlineClaimable;
			}
			else
			{
				objectiveText.color = Singleton<MenuManager>.Instance.questMenu.objectiveTextRed;
				// A quest whose requirements are not yet met gets the same outline colour as a
				// completed one, with red objective text.
				paperOutline.effectColor = Singleton<MenuManager>.Instance.questMenu.paperOutlineCompleted;
			}

			UpdateStickies(false);

			// In limbo, the stamp is shown only for completed quests.
			completeStamp.SetActive(Singleton<QuestManager>.Instance.HasQuestBeenCompleted(quest.questID));
		}

		if (menuState == 2)
		{
			if (quest.monsterToDispatch != null)
			{
				// Dispatch shows the quest's own progress value, without clamping it to the
				// target.
				int killAmount = Singleton<QuestManager>.Instance.GetProgressOfQuest(quest.questID);

				string objectiveString = Assets.SimpleLocalization.Scripts.LocalizationManager.Localize("QuestMenuKillObjective");
				objectiveString = objectiveString.Replace("{amount}", killAmount.ToString("0"));
				objectiveString = objectiveString.Replace("{targetAmount}", quest.GetTargetAmount().ToString("0"));
				objectiveString = objectiveString.Replace("{monsterName}", quest.monsterToDispatch.GetName());

				objectiveText.text = objectiveString;
			}

			// The outline turns to the acceptable colour when the requirements for another turn-in
			// are met.
			if (Singleton<QuestManager>.Instance.MeetsRequirementsToCompleteQuest(questOnButton))
			{
				objectiveText.color = Singleton<MenuManager>.Instance.questMenu.objectiveTextGreen;
				paperOutline.effectColor = Singleton<MenuManager>.Instance.questMenu.paperOutlineAcceptable;
			}
			else
			{
				objectiveText.color = Singleton<MenuManager>.Instance.questMenu.objectiveTextRed;
				paperOutline.effectColor = Singleton<MenuManager>.Instance.questMenu.paperOutlineCompleted;
			}

			UpdateStickies(false);

			// The static stamp stays hidden in dispatch; ButtonPress plays the animated stamp
			// instead.
			completeStamp.SetActive(false);
		}
	}

    /// <summary>
    /// Clears the stored quest and hides the ticket.
    /// </summary>
    public void TurnOffTicket()
	{
		questOnButton = null;
		this.gameObject.SetActive(false);
	}

	/// <summary>
	/// Board tickets use the nail sprite; taken or dispatch tickets use candle wax.
	/// </summary>
	void UpdateStickies(bool questBoardTicket)
	{
		stickySpriteImage1.sprite = questBoardTicket ? questBoardNailSprite : candleWaxSprite;
	}

	/// <summary>
	/// The menu state is read again before each block, and the press does nothing unless that
	/// block's own conditions hold.
	/// </summary>
	public void ButtonPress()
	{
		// Accept quest
		if (Singleton<MenuManager>.Instance.questMenu.GetMenuState() == 0)
		{
			if (!Singleton<QuestManager>.Instance.HasQuestBeenAccepted(questOnButton) && Singleton<QuestManager>.Instance.DoesPlayerMeetQuestRankRequirements((int)questOnButton.questRank))
			{
				// Making the ticket the last sibling draws it above the other tickets while the
				// pull animation plays from its start.
				this.transform.SetAsLastSibling();
				animator.Play("pull", 0, 0);
				Singleton<QuestManager>.Instance.AcceptQuest(questOnButton);

				Singleton<AudioManager>.Instance.PlaySound("takequest", 1f);

				Singleton<MenuManager>.Instance.overviewPanel.UpdatePanel();

				Singleton<MenuManager>.Instance.questMenu.UpdateNotifications();

				// Accept Quest anim, if any
				if (questOnButton.acceptQuestTextCutscene != null)
				{
					Singleton<MenuManager>.Instance.textCutsceneMenu.StartCutscene(questOnButton.acceptQuestTextCutscene);
				}
			}
		}

		// Complete quest
		if(Singleton<MenuManager>.Instance.questMenu.GetMenuState() == 1)
		{
			// Only complete quest if it's not already completed
			if (!Singleton<QuestManager>.Instance.HasQuestBeenCompleted(questOnButton.questID))
			{
				// The quest is queued first. If finishQuestTextCutsceneYou is set, the cutscene
				// from GetCompletedCutscene() starts and CompleteQuest is not called here;
				// otherwise the quest is completed once at once.
				if (Singleton<QuestManager>.Instance.MeetsRequirementsToCompleteQuest(questOnButton))
				{
					Singleton<MenuManager>.Instance.questMenu.QueueToCompleteQuest(questOnButton);

					if(questOnButton.finishQuestTextCutsceneYou != null)
					{
						Singleton<MenuManager>.Instance.textCutsceneMenu.StartCutscene(questOnButton.GetCompletedCutscene());
					}
					else
					{
						Singleton<MenuManager>.Instance.questMenu.CompleteQuest(1);
					}
				}
			}
		}

		// Dispatch quest
		if (Singleton<MenuManager>.Instance.questMenu.GetMenuState() == 2)
		{
			if (Singleton<QuestManager>.Instance.HasQuestBeenCompleted(questOnButton.questID))
			{
				// If quest is completed: complete repeatably
				if(Singleton<QuestManager>.Instance.MeetsRequirementsToCompleteQuest(questOnButton))
				{
					// All the turn-ins the player can afford happen in one press; for example, if
					// the check returns 3, CompleteQuest(3) is called.
					int timesToTurnIn = Singleton<QuestManager>.Instance.CheckHowManyTimesCanCompleteQuest(questOnButton);

					Singleton<MenuManager>.Instance.questMenu.QueueToCompleteQuest(questOnButton);
					Singleton<MenuManager>.Instance.questMenu.CompleteQuest(timesToTurnIn);

					// The animated stamp is switched on and its "stamp" animation restarts from
					// time 0 on each dispatch.
					completeStampAnimated.gameObject.SetActive(true);
					completeStampAnimated.Play("stamp", 0, 0f);
				}
			}
		}
	}
}
