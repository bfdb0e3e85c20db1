/*
 * Runs the skill training screen for the current character: it lists every skill except "level" on
 * buttons, lets the player pick one, and prices and applies level purchases for it. TurnOnMenu
 * reloads the character, clears the selection and the level snapshot, and rebuilds the per-level
 * cost table; UpdateMenu then redraws everything from that state. A purchase starts at an upgrade
 * button, which pays and calls ButtonUpgrade; that method snapshots levels, applies the gains and
 * calls UpdateMenu, which shows the "+N" gains and reprices the buttons.
 */
using TMPro;
using UnityEngine;
using UnityEngine .UI;
using System.Collections.Generic;

public class SkillTrainingMenu : MainMenu {

    public CharacterDisplayPanel characterDisplayPanel;
    public List<SkillTrainingSkillButton> characterSkillButtons;
    public List<SkillTrainingUpgradeButton> upgradeButtons;

   /// <summary>
   /// Rebuilt on every TurnOnMenu; entry i holds the cost of raising a skill from level i to i+1,
   /// so the list index is the starting level.
   /// </summary>
   private List<TrainingSkillUpgradeCost> trainingSkillUpgradeCosts;
   /// <summary>
   /// Levels taken just before a purchase; it is empty after TurnOnMenu, which keeps the "+N"
   /// level-up labels hidden until something is bought.
   /// </summary>
   public Dictionary<string, int> skillLevelsBefore;


   private Character currentCharacter;
   /// <summary>
   /// Null means no skill is chosen: the upgrade buttons stay hidden and no highlight is applied.
   /// </summary>
   private SkillInfo skillSelected;

    public override void TurnOnMenu() {
      Singleton<GuildManager>.Instance.UpdateStatsOfAllGuildMembers();
      currentCharacter = Singleton<MenuManager>.Instance.GetCurrentCharacter();

      this.gameObject.SetActive(true);
      this.skillSelected = null;
      skillLevelsBefore = new Dictionary<string, int>();
      SetUpTrainingCosts ();

      UpdateMenu();
    }

    public void TurnOffMenu(){
        this.gameObject.SetActive(false);
    }

    public void UpdateMenu()
    {
        characterDisplayPanel.UpdatePanel(currentCharacter);



        //turn off all the skills 
        foreach (SkillTrainingSkillButton skillButton in characterSkillButtons)
        {
            // Buttons the database loop below doesn't reach stay hidden.
            skillButton.gameObject.SetActive(false);
        }

        RaceInfo characterRace = Singleton<CharacterMaker>.Instance.GetRace (currentCharacter.characterRaceID);

        for (int i = 0; i < Singleton<SkillDatabase>.Instance.skillDatabaseList.Count; i++) {
            SkillInfo SI = Singleton<SkillDatabase>.Instance.skillDatabaseList[i];
            if(SI.skillID != "level"){
                // The "level" entry gets no button and the button index is i-1, so this mapping
                // relies on "level" being the first database entry; every other skill lands one
                // slot earlier, e.g. database entry 3 fills button 2. UpdateSkillInfo also
                // reactivates the button and resets its colour.
                characterSkillButtons[i-1].UpdateSkillInfo(SI, currentCharacter.GetSkillLevel(SI.skillID), currentCharacter.GetSkillExp(SI.skillID),
                currentCharacter.GetSkillExpNeeded(SI.skillID), characterRace.GetExpRateBonus(SI.skillID));
            }
        }

        //show level ups if needed
        if (skillLevelsBefore.Count > 0) {


          // This loop shifts the index only after "level" has been seen, so it reaches the same
          // buttons as the loop above when "level" comes first.
          bool foundZero = false;

          for (int i = 0; i < Singleton<SkillDatabase>.Instance.skillDatabaseList.Count; i++) {
            SkillInfo SI = Singleton<SkillDatabase>.Instance.skillDatabaseList[i];
            if(SI.skillID == "level"){
                foundZero = true;
            }
            else{
              int rightButton = i;
              if(foundZero)
                  rightButton--;

                // Levels gained since the snapshot taken in ButtonUpgrade: a skill at 10 before
                // and 13 now shows "+3", and no gain shows a blank label. Every skill ID must be
                // in the snapshot, since the indexer throws on a missing key.
                characterSkillButtons[rightButton].ShowLevelUps(currentCharacter.GetSkillLevel(SI.skillID, false) - skillLevelsBefore[SI.skillID]);
            }
          }
        }


        //turn on the skill
        if(skillSelected != null){
            foreach (SkillTrainingSkillButton skillButton in characterSkillButtons)
            {
                // A button that has never been filled holds null and is skipped.
                if(skillButton.GetSkillOnButton()== null){}
                else{
                if(skillButton.GetSkillOnButton().skillID == skillSelected.skillID)
                    skillButton.SetAsSelected();
                // Green is applied after yellow, so it wins if a skill counts as related to
                // itself.
                if(skillSelected.IsARelatedTrainingSkill(skillButton.GetSkillOnButton())){
                    skillButton.SetAsSubSelected();
                }
                }
            }
        }


        //show either the skill levels or the upgrades
        if(skillSelected == null)
        {
            //turn off the upgrade buttons if need be
            for (int i = 0; i < upgradeButtons.Count; i++)
            {
                upgradeButtons[i].gameObject.SetActive(false);
            }

        }
         else{
            int skillLevel = currentCharacter.GetSkillLevel(skillSelected.skillID);
            for (int i = 0; i < upgradeButtons.Count; i++)
            {
                // Each upgrade button is priced for its own step count, starting at the current
                // level.
                upgradeButtons[i].UpdateButton(GetTrainingCostsInRange(skillLevel, upgradeButtons[i].upgrades));
            }


            Singleton<MenuManager>.Instance.currencyPanel.UpdatePanel (false);

        }
    }

    public void SelectSkillToTrain(SkillInfo skillToTrain)
    {
        this.skillSelected = skillToTrain;
        UpdateMenu();
    }
    /// <summary>
    /// Called by an upgrade button that has already paid; upgrades is the number of levels that
    /// were priced, which can be lower than the button's setting near the cap.
    /// </summary>
    public void ButtonUpgrade(int upgrades, float bonusChance){
        //need to add skill for the upgrades, then add experience for the upgrades, then random chance for bonus skills

        int fellySoulBefore = this.currentCharacter.GetTotalExpeditionPoints();

        // Every skill, "level" included, is recorded before anything changes; Dictionary.Add
        // throws on a repeated key, so skill IDs in the database must be unique.
        skillLevelsBefore.Clear();
        foreach (SkillInfo SI in Singleton<SkillDatabase>.Instance.skillDatabaseList){
          skillLevelsBefore.Add(SI.skillID, currentCharacter.GetSkillLevel(SI.skillID));
        }


        for (int i = 0; i < upgrades; ++i)
        {
          // Each step adds one level to the chosen skill and one "level" exp gain.
          this.currentCharacter.AddSkillLevel(this.skillSelected.skillID, 1);
          this.currentCharacter.GainSkillExp("level", ExpGainAmountType.Normal, 1, 1, 1f, true);
          // With bonusChance 0.25, about one step in four also raises a random non-level skill,
          // and a success earns one more "level" exp gain.
          if (Random.value <= bonusChance)
          {
        	 if (this.currentCharacter.AddRandomNonLevelSkillLevel())
        		this.currentCharacter.GainSkillExp("level", ExpGainAmountType.Normal, 1, 1, 1f, true);
          }
        }

        // The totals from before and after the purchase let the panel show the change in
        // expedition points.
        Singleton<MenuManager>.Instance.epChangePanel.Display(fellySoulBefore, currentCharacter.GetTotalExpeditionPoints());

        Singleton<AudioManager>.Instance.PlaySound("buy");
        // The snapshot now has entries, so this redraw shows the "+N" labels and reprices the
        // upgrade buttons from the new level.
        UpdateMenu();
    }

    private void SetUpTrainingCosts(){
      trainingSkillUpgradeCosts = new List<TrainingSkillUpgradeCost>();
      trainingSkillUpgradeCosts.Clear();

      // 999 entries, for levels 1 through 999.
      for (int i = 0; i < 999; ++i)
      {
        TrainingSkillUpgradeCost upgradeCost = new TrainingSkillUpgradeCost();

        int level = i+1;

        // Level 1 costs 1000 and level 999 costs 999000.
        upgradeCost.currencyCost = level * 1000;

        if(level >= 50){
          // level/50 is integer division, so the ceiling has nothing to round up: levels 50–99
          // cost 1, 100–149 cost 2, up to 9 at level 499. Below 50 both material costs keep their
          // default of 0.
          upgradeCost.material1Cost = Mathf.CeilToInt(level/50);
          upgradeCost.material2Cost = 0;
        }
        if(level >= 500){
          // From level 500, material1 drops to 0 and material2 is charged instead: 500–599 cost 1,
          // up to 5 for 900–999.
          upgradeCost.material1Cost = 0;
          upgradeCost.material2Cost = Mathf.FloorToInt(level/100-4);
        }
        trainingSkillUpgradeCosts.Add(upgradeCost);
      }
    }


    /// <summary>
    /// Returns four values: [0] material1 total, [1] material2 total, [2] currency total, [3] the
    /// number of levels actually priced.
    /// </summary>
    private List<int> GetTrainingCostsInRange(int startingRange, int amount){

      int endRange = startingRange + amount;

      // The clamp keeps indexing inside the 999-entry table, so fewer levels are priced near the
      // cap: a start of 997 with an amount of 5 ends at 999 with 2 levels priced. From a start of
      // 999 up, the count is zero or less and the upgrade button hides itself.
      endRange = Mathf.Clamp(endRange, 1, 999);

      int actualAmount = endRange - startingRange;

      List<int> totalCosts = new List<int>();

      for (int i = 0; i < 4; ++i)
      {
        totalCosts.Add(0);
      }

      // Sums entries start through end-1. Example: a start of 48 and an amount of 5 cover levels
      // 49–53, giving currency (49+50+51+52+53)*1000 = 255000, material1 4 (level 49 is below 50)
      // and material2 0.
      for (int i = startingRange; i < endRange; ++i)
      {
        totalCosts[0] += trainingSkillUpgradeCosts[i].material1Cost;
        totalCosts[1] += trainingSkillUpgradeCosts[i].material2Cost;
        totalCosts[2] += trainingSkillUpgradeCosts[i].currencyCost;

      }

      totalCosts[3] = actualAmount;


      return totalCosts;

    }


    public void ButtonChangeCharacter(){
        Singleton<MenuManager>.Instance.changeCharacterMenu.TurnOnMenu();
    }
    public void ButtonNextCharacter(){
        // If the current character isn't in the roster this stays 0, so the first character is
        // picked.
        int nextSlot = 0;
        for (int i = 0; i < Singleton<SaveFile>.Instance.characterRoster.Count; i++) {
            if (Singleton<SaveFile>.Instance.characterRoster [i].characterID ==
                Singleton<MenuManager>.Instance.GetCurrentCharacter ().characterID) {
                nextSlot = i+1;
            }
        }

        // Moving past the last character wraps around to the first.
        if (nextSlot >= Singleton<SaveFile>.Instance.characterRoster.Count) {
            nextSlot = 0;
        }

        Singleton<MenuManager>.Instance.SetCurrentCharacter(Singleton<SaveFile>.Instance.characterRoster[nextSlot]);
        // Reloads the menu for the new character, clearing the selection and the level snapshot.
        TurnOnMenu ();


    }
    public void ButtonBackCharacter(){
        // If the current character isn't found this stays 0; a match at slot 0 gives -1, which
        // wraps to the last character below.
        int previousSlot = 0;
        for (int i = 0; i < Singleton<SaveFile>.Instance.characterRoster.Count; i++) {
            if (Singleton<SaveFile>.Instance.characterRoster [i].characterID ==
                Singleton<MenuManager>.Instance.GetCurrentCharacter ().characterID) {
                previousSlot = i - 1;
            }
        }

        if (previousSlot < 0)
        {
            previousSlot = Singleton<SaveFile>.Instance.characterRoster.Count - 1;
        }

        Singleton<MenuManager>.Instance.SetCurrentCharacter(Singleton<SaveFile>.Instance.characterRoster[previousSlot]);
        TurnOnMenu ();
    }


}

/// <summary>
/// One row of the per-level cost table, priced in currency and two materials.
/// </summary>
[System.Serializable]
public class TrainingSkillUpgradeCost {
    public int currencyCost;
    public int material1Cost;
    public int material2Cost;
}
