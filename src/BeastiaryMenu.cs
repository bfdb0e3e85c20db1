/*
 * Drives a two-mode bestiary book: an index page of monster buttons, paged by how many buttons
 * there are, and a detail page for one monster whose content is revealed in steps as the guild's
 * defeat count for that monster grows. TurnOnMenu tallies kills and completion through
 * SetUpBeastiaryList before anything is drawn. After that, each input handler changes menuState,
 * monsterState, a page counter or currentMonsterToView and then calls UpdateMenu, which rebuilds
 * every visible text and image from scratch. Defeat counts, thresholds and the monster list are
 * read from the GuildManager and CharacterMaker singletons on each redraw. Between calls the class
 * keeps only the page counters, the two totals, the two state enums and the viewed monster.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using Assets.SimpleLocalization.Scripts;
using System.Collections.Generic;

/// <summary>
/// TurnOnMenu must run before any paging or redraw, because it sets the page counters and totals
/// that every other method reads.
/// </summary>
public class BeastiaryMenu : MainMenu
{
    public GameObject noMonstersDefeatedMessage;
    public TextMeshProUGUI titleText;
    public TextMeshProUGUI totalMonstersKilledText;
    public TextMeshProUGUI totalCompletionText;
    /// <summary>
    /// The number of entries sets how many monsters fit on one index page; both UpdateMenu and
    /// SetUpBeastiaryList use its Count as the page size.
    /// </summary>
    public List<MonsterViewButton> monsterViewButtons;
    public Image monsterImageIcon;
    public Image monsterDefeatedAmountBar;
    public TextMeshProUGUI monsterPageButtonText;
    public TextMeshProUGUI monsterNameText;
    public TextMeshProUGUI monstersDefeatedText;
    public TextMeshProUGUI monsterDefeatedUpgradeText;
    /// <summary>
    /// Pips up to the reached reveal level are coloured yellow and the rest black.
    /// </summary>
    public List<Image> monsterDefeatThresholdPips;
    public Image monsterLocationIconImage;
    public TextMeshProUGUI monsterLocationInfoText;
    /// <summary>
    /// UpdateMenu writes indexes 0 to 20 of this list and of monsterStatNumberTexts, so both need
    /// at least 21 entries, paired row by row.
    /// </summary>
    public List<TextMeshProUGUI> monsterStatNameTexts;
    public List<TextMeshProUGUI> monsterStatNumberTexts;
    /// <summary>
    /// Indexed by each starting ability's position, so it needs at least as many entries as the
    /// viewed monster has starting abilities.
    /// </summary>
    public List<AbilityViewButton> monsterAbilityButtons;
    public Sprite questionMarkSprite;
    public TextMeshProUGUI monsterExtraInfoNamesText;
    public TextMeshProUGUI monsterExtraInfoStatsText;
    public Image monsterExtraInfoMonsterSizeImage;
    public Image monsterExtraInfoPartySizeImage;
    public Sprite monsterExtraInfoHiddenIcon;

    public GameObject beastiaryIndexPanel;
    public GameObject beastiaryMonsterPanel;
    public GameObject beastiaryMonsterDefaultInfo;
    public GameObject beastiaryMonsterExtraInfo;

    /// <summary>
    /// One-based: page 1 shows database entries starting from 0.
    /// </summary>
    private int currentIndexPage;
    private int totalIndexPages;
    /// <summary>
    /// Zero-based index into monsterRaceDatabase of the viewed monster; the title shows it plus
    /// one.
    /// </summary>
    private int currentMonsterPage;
    /// <summary>
    /// Set equal to the database count, giving one detail page per monster race.
    /// </summary>
    private int totalMonsterPages;
    private int totalMonstersKilled;
    /// <summary>
    /// Mean of each monster's completion fraction, each clamped to 0..1, so the result also lies in
    /// 0..1.
    /// </summary>
    private float beastiaryCompletionRate;
    private BeastiaryMenuState menuState;
    /// <summary>
    /// Chooses info page 1 or 2 on the detail view; TurnOnMenu doesn't reset it, so the last choice
    /// carries over.
    /// </summary>
    private BeastiaryMonsterState monsterState;
    private MonsterInfo currentMonsterToView;

    public override void TurnOnMenu()
    {
        gameObject.SetActive(true);

        // Opening always starts on the index, whatever mode the menu was last left in.
        menuState = BeastiaryMenuState.ViewingIndex;
        Singleton<AudioManager>.Instance.PlaySong("guild");
        Singleton<AudioManager>.Instance.PlaySound("openbook", 1f);
        // Defeat-based upgrades are refreshed before the totals are counted and shown.
        Singleton<GuildManager>.Instance.UpdateDefeatedEnemyStatUpgrades();
        SetUpBeastiaryList();

        // These two texts read totals that SetUpBeastiaryList has just computed, so it has to run
        // first.
        totalMonstersKilledText.text = LocalizationManager.Localize("BeastiaryMenuTotalMonstersKilled") + "\n" + totalMonstersKilled.ToString("0");
        // Completion is stored as a fraction; e.g. 0.4261 prints as 42.6%.
        totalCompletionText.text = LocalizationManager.Localize("BeastiaryMenuTotalCompletionRate") + "\n" + (beastiaryCompletionRate * 100f).ToString("0.0") + "%";
        UpdateMenu();
    }

    public void TurnOffMenu()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Callers set the state first and then call this. It expects currentMonsterToView to be set
    /// whenever the state is ViewingMonsters.
    /// </summary>
    public void UpdateMenu()
    {
        // Exactly one of the two panels is active, matching menuState.
        beastiaryIndexPanel.SetActive(menuState == BeastiaryMenuState.ViewingIndex);
        beastiaryMonsterPanel.SetActive(menuState == BeastiaryMenuState.ViewingMonsters);

        if (menuState == BeastiaryMenuState.ViewingIndex)
        {
            titleText.text = LocalizationManager.Localize("BeastiaryMenuBeastiaryIndex") + "\n" + currentIndexPage.ToString("0") + "/" + totalIndexPages.ToString("0");
            noMonstersDefeatedMessage.SetActive(totalMonstersKilled <= 0);

            // Clearing every button first leaves slots past the end of the database empty on the
            // last page.
            foreach (MonsterViewButton monsterButton in monsterViewButtons)
            {
                monsterButton.UpdateButton(null, 0);
            }

            // The first database index on a page is (page - 1) * buttonsPerPage. With 8 buttons,
            // page 2 covers indexes 8..15.
            int buttonsPerPage = monsterViewButtons.Count;
            int firstIndex = ((currentIndexPage - 1) * buttonsPerPage);
            int lastIndex = firstIndex + (buttonsPerPage - 1);

            for (int i = firstIndex; i <= lastIndex; i++)
            {
                // Guards the last page, which can hold fewer monsters than there are buttons.
                if (i < Singleton<CharacterMaker>.Instance.monsterRaceDatabase.Count)
                {
                    monsterViewButtons[i - firstIndex].UpdateButton(Singleton<CharacterMaker>.Instance.monsterRaceDatabase[i], Singleton<GuildManager>.Instance.GetAmountOfMonsterDefeated(Singleton<CharacterMaker>.Instance.monsterRaceDatabase[i].GetID()));
                }
            }
        }
        if (menuState == BeastiaryMenuState.ViewingMonsters)
        {
            titleText.text = LocalizationManager.Localize("BeastiaryMenuBeastiaryMonster") + "\n" + (currentMonsterPage + 1).ToString("0") + "/" + totalMonsterPages.ToString("0");

            int monsterDefeatedCount = Singleton<GuildManager>.Instance.GetAmountOfMonsterDefeated(currentMonsterToView.GetID());
            int monsterDefeatedMax = Singleton<GuildManager>.Instance.GetMonsterDefeatedBonusMax();

            monstersDefeatedText.text = LocalizationManager.Localize("DescriptionMenuMonsterInfoDefeated") + " " + monsterDefeatedCount.ToString("0") + "/" + monsterDefeatedMax.ToString("0");

            string monsterDefeatedBonusStat = currentMonsterToView.statDefeatBonus.GetName();
            // Reveal level: defeats capped at the bonus max, then integer-divided by the per-step
            // threshold. E.g. if the max were 100 and the threshold 10, 37 defeats give 3 and 150
            // defeats give 10. Every reveal gate below compares against this number.
            int monsterDefeatedThreshold = Mathf.Clamp(monsterDefeatedCount, 0, monsterDefeatedMax) / Singleton<GuildManager>.Instance.GetMonsterDefeatedBonusThreshold();
            if (Singleton<GameplayManager>.Instance.completedBeastiary)
            {
                //If the player completed the beastiary, give them max defeated counts for free
                monsterDefeatedThreshold = 10;
                // The large count passes every "count > 0" and "count >= max" check below, so the
                // name, the coloured icon and a full yellow bar are shown.
                monsterDefeatedCount = 99999;
            }
            // The bonus shown is the per-step bonus times the reveal level. For Percent stats the
            // fraction becomes a percentage: e.g. 0.02 per step at level 3 gives 0.06, shown as
            // +6%.
            float monsterDefeatedBonusStatValue = currentMonsterToView.statPerDefeatBonus * monsterDefeatedThreshold;
            if (currentMonsterToView.statDefeatBonus.statDisplayType == StatDisplayType.Percent)
            {
                monsterDefeatedBonusStatValue *= 100f;
            }
            string monsterDefeatedStatPercentSign = currentMonsterToView.statDefeatBonus.statDisplayType == StatDisplayType.Percent ? "%" : "";

            monsterDefeatedUpgradeText.text = "+" + monsterDefeatedBonusStatValue.ToString("0") + monsterDefeatedStatPercentSign + " " + monsterDefeatedBonusStat;
            // With no defeats the bonus line is masked, but the "to all guild members" line below
            // is still appended.
            if (monsterDefeatedCount <= 0)
            {
                monsterDefeatedUpgradeText.text = "+??????????????";
            }
            monsterDefeatedUpgradeText.text += "\n<size=16>" + LocalizationManager.Localize("DescriptionMenuMonsterInfoToAllGuildMembers");

            monsterNameText.text = monsterDefeatedCount > 0 ? currentMonsterToView.GetName().ToUpper() : "??????????";

            // Fraction of the cap reached, from 0 to 1; the bar turns yellow once the count
            // reaches the cap.
            monsterDefeatedAmountBar.fillAmount = (float)Mathf.Clamp(monsterDefeatedCount, 0, monsterDefeatedMax) / (float)monsterDefeatedMax;
            monsterDefeatedAmountBar.color = monsterDefeatedCount >= monsterDefeatedMax ? Color.yellow : Color.white;
            for (int i = 0; i < monsterDefeatThresholdPips.Count; i++)
            {
                monsterDefeatThresholdPips[i].color = i < monsterDefeatedThreshold ? Color.yellow : Color.black;
            }

            monsterImageIcon.sprite = currentMonsterToView.raceIcon;
            // The icon is drawn at twice the sprite's pixel size, and stays black as a silhouette
            // until the first defeat.
            monsterImageIcon.rectTransform.sizeDelta = new Vector2(currentMonsterToView.raceIcon.textureRect.width * 2f, currentMonsterToView.raceIcon.textureRect.height * 2f);
            monsterImageIcon.color = monsterDefeatedCount > 0 ? Color.white : Color.black;

            // Reveal level 1 names the dungeon; level 2 adds the floor.
            if (monsterDefeatedThreshold >= 1)
            {
                DungeonInfo dungeon = Singleton<DungeonManager>.Instance.GetDungeonMonsterCanBeFoundAt(currentMonsterToView.GetID());

                monsterLocationIconImage.sprite = dungeon.dungeonIcon;
                monsterLocationInfoText.text = dungeon.GetName();

                if (monsterDefeatedThreshold >= 2)
                {
                    int monsterFloorLevel = 1;
                    // The floor is the monster's one-based position in the dungeon's monster list,
                    // taken from the last match. If the monster isn't in the list, it stays 1.
                    for (int i = 0; i < dungeon.monsters.Count; i++)
                    {
                        if (dungeon.monsters[i].GetID() == currentMonsterToView.GetID())
                        {
                            monsterFloorLevel = i + 1;
                        }
                    }
                    // Shows a range when the monster's floor is below the dungeon's floor count;
                    // e.g. position 3 in a 5-floor dungeon reads "3 To 5", while the last floor
                    // shows only its number.
                    string monsterFloorMaxText = monsterFloorLevel < dungeon.floors ? " To " + dungeon.floors.ToString("0") : "";
                    monsterLocationInfoText.text += "\n" + LocalizationManager.Localize("DescriptionMenuMonsterInfoDungeonFloors") + " " + monsterFloorLevel.ToString("0") + monsterFloorMaxText;
                }
                else
                {
                    monsterLocationInfoText.text += "\n" + LocalizationManager.Localize("DescriptionMenuMonsterInfoDungeonFloors") + " ?? To ??";
                }
            }
            else
            {
                monsterLocationIconImage.sprite = questionMarkSprite;
                monsterLocationInfoText.text = "????????????????";
                monsterLocationInfoText.text += "\n" + LocalizationManager.Localize("DescriptionMenuMonsterInfoDungeonFloors") + " ?? To ??";
            }

            // Every ability button is hidden first, so buttons left over from a monster with more
            // abilities don't stay on screen.
            for (int i = 0; i < monsterAbilityButtons.Count; i++)
            {
                monsterAbilityButtons[i].TurnOffButton();
            }

            if (monsterDefeatedThreshold >= 1)
            {
                // Builds a monster Character from the race info, passing 0, only to read its
                // computed total stats and its weapon ability for display.
                Character monster = Singleton<CharacterMaker>.Instance.CreateMonster(currentMonsterToView, 0);

                int skillLevel = monster.GetSkillLevel("level", false);
                int maximumLife = monster.GetTotalStatInt("maximumlife");
                int maximumBarrier = monster.GetTotalStatInt("maximumbarrier");
                int meleeAttack = monster.GetTotalStatInt("meleeattack");
                int meleeAccuracy = monster.GetTotalStatInt("meleeaccuracy");
                // Fractional stats are multiplied by 100 so they print as percentages with one
                // decimal.
                float meleeSpeed = monster.GetTotalStatFloat("meleespeedbonus") * 100f;
                float meleeCrit = monster.GetTotalStatFloat("meleecritchance") * 100f;
                int magicPower = monster.GetTotalStatInt("magicpower");
                int magicAccuracy = monster.GetTotalStatInt("magicaccuracy");
                float magicSpeed = monster.GetTotalStatFloat("magicspeedbonus") * 100f;
                float magicCrit = monster.GetTotalStatFloat("magiccritchance") * 100f;
                int agility = monster.GetTotalStatInt("agility");
                int physicalDefense = monster.GetTotalStatInt("physicaldefense");
                int magicalDefense = monster.GetTotalStatInt("magicaldefense");
                float ailmentResist = monster.GetTotalStatFloat("ailmentresistance") * 100f;
                float controlResist = monster.GetTotalStatFloat("controlresistance") * 100f;
                int lifeSteal = monster.GetTotalStatInt("lifesteal");
                int barrierSteal = monster.GetTotalStatInt("barriersteal");
                float thorns = monster.GetTotalStatFloat("thorns") * 100f;
                float reflect = monster.GetTotalStatFloat("reflect") * 100f;
                int xPoints = monster.GetTotalExpeditionPoints();

                // Rows unlock in tiers. Level 1 shows expedition power, life and barrier. Level 2
                // adds melee and magic attack and accuracy. Level 3 adds speeds and crits. Level 4
                // adds agility, the defenses and the resistances. Level 5 adds skill level, the
                // steals, thorns and reflect. Name and number rows with the same index use the
                // same gate.
                monsterStatNameTexts[0].text = LocalizationManager.Localize("StatExpeditionPowerName") + "\n";
                monsterStatNameTexts[1].text = monsterDefeatedThreshold >= 5 ? LocalizationManager.Localize("SkillLevelName") + "\n" : "?????\n";
                monsterStatNameTexts[2].text = LocalizationManager.Localize("StatMaximumLifeName") + "\n";
                monsterStatNameTexts[3].text = LocalizationManager.Localize("StatMaximumBarrierName") + "\n";
                monsterStatNameTexts[4].text = monsterDefeatedThreshold >= 2 ? LocalizationManager.Localize("StatMeleeAttackName") + "\n" : "?????\n";
                monsterStatNameTexts[5].text = monsterDefeatedThreshold >= 2 ? LocalizationManager.Localize("StatMeleeAccuracyName") + "\n" : "?????\n";
                monsterStatNameTexts[6].text = monsterDefeatedThreshold >= 3 ? LocalizationManager.Localize("StatMeleeSpeedBonusName") + "\n" : "?????\n";
                monsterStatNameTexts[7].text = monsterDefeatedThreshold >= 3 ? LocalizationManager.Localize("StatMeleeCritChanceName") + "\n" : "?????\n";
                monsterStatNameTexts[8].text = monsterDefeatedThreshold >= 2 ? LocalizationManager.Localize("StatMagicPowerName") + "\n" : "?????\n";
                monsterStatNameTexts[9].text = monsterDefeatedThreshold >= 2 ? LocalizationManager.Localize("StatMagicAccuracyName") + "\n" : "?????\n";
                monsterStatNameTexts[10].text = monsterDefeatedThreshold >= 3 ? LocalizationManager.Localize("StatMagicSpeedBonusName") + "\n" : "?????\n";
                monsterStatNameTexts[11].text = monsterDefeatedThreshold >= 3 ? LocalizationManager.Localize("StatMagicCritChanceName") + "\n" : "?????\n";
                monsterStatNameTexts[12].text = monsterDefeatedThreshold >= 4 ? LocalizationManager.Localize("StatAgilityName") + "\n" : "?????\n";
                monsterStatNameTexts[13].text = monsterDefeatedThreshold >= 4 ? LocalizationManager.Localize("StatPhysicalDefenseName") + "\n" : "?????\n";
                monsterStatNameTexts[14].text = monsterDefeatedThreshold >= 4 ? LocalizationManager.Localize("StatMagicalDefenseName") + "\n" : "?????\n";
                monsterStatNameTexts[15].text = monsterDefeatedThreshold >= 4 ? LocalizationManager.Localize("StatAilmentResistanceName") + "\n" : "?????\n";
                monsterStatNameTexts[16].text = monsterDefeatedThreshold >= 4 ? LocalizationManager.Localize("StatControlResistanceName") + "\n" : "?????\n";
                monsterStatNameTexts[17].text = monsterDefeatedThreshold >= 5 ? LocalizationManager.Localize("StatLifeStealName") + "\n" : "?????\n";
                monsterStatNameTexts[18].text = monsterDefeatedThreshold >= 5 ? LocalizationManager.Localize("StatBarrierStealName") + "\n" : "?????\n";
                monsterStatNameTexts[19].text = monsterDefeatedThreshold >= 5 ? LocalizationManager.Localize("StatThornsName") + "\n" : "?????\n";
                monsterStatNameTexts[20].text = monsterDefeatedThreshold >= 5 ? LocalizationManager.Localize("StatReflectName") + "\n" : "?????\n";
                monsterStatNumberTexts[0].text = xPoints.ToString("0") + "\n";
                monsterStatNumberTexts[1].text = monsterDefeatedThreshold >= 5 ? skillLevel.ToString("0") + "\n" : "?????\n";
                monsterStatNumberTexts[2].text = maximumLife.ToString("0") + "\n";
                monsterStatNumberTexts[3].text = maximumBarrier.ToString("0") + "\n";
                monsterStatNumberTexts[4].text = monsterDefeatedThreshold >= 2 ? meleeAttack.ToString("0") + "\n" : "?????\n";
                monsterStatNumberTexts[5].text = monsterDefeatedThreshold >= 2 ? meleeAccuracy.ToString("0") + "\n" : "?????\n";
                monsterStatNumberTexts[6].text = monsterDefeatedThreshold >= 3 ? meleeSpeed.ToString("0.0") + "%\n" : "?????\n";
                monsterStatNumberTexts[7].text = monsterDefeatedThreshold >= 3 ? meleeCrit.ToString("0.0") + "%\n" : "?????\n";
                monsterStatNumberTexts[8].text = monsterDefeatedThreshold >= 2 ? magicPower.ToString("0") + "\n" : "?????\n";
                monsterStatNumberTexts[9].text = monsterDefeatedThreshold >= 2 ? magicAccuracy.ToString("0") + "\n" : "?????\n";
                monsterStatNumberTexts[10].text = monsterDefeatedThreshold >= 3 ? magicSpeed.ToString("0.0") + "%\n" : "?????\n";
                monsterStatNumberTexts[11].text = monsterDefeatedThreshold >= 3 ? magicCrit.ToString("0.0") + "%\n" : "?????\n";
                monsterStatNumberTexts[12].text = monsterDefeatedThreshold >= 4 ? agility.ToString("0") + "\n" : "?????\n";
                monsterStatNumberTexts[13].text = monsterDefeatedThreshold >= 4 ? physicalDefense.ToString("0") + "\n" : "?????\n";
                monsterStatNumberTexts[14].text = monsterDefeatedThreshold >= 4 ? magicalDefense.ToString("0") + "\n" : "?????\n";
                monsterStatNumberTexts[15].text = monsterDefeatedThreshold >= 4 ? ailmentResist.ToString("0.0") + "%\n" : "?????\n";
                monsterStatNumberTexts[16].text = monsterDefeatedThreshold >= 4 ? controlResist.ToString("0.0") + "%\n" : "?????\n";
                monsterStatNumberTexts[17].text = monsterDefeatedThreshold >= 5 ? lifeSteal.ToString("0") + "\n" : "?????\n";
                monsterStatNumberTexts[18].text = monsterDefeatedThreshold >= 5 ? barrierSteal.ToString("0") + "\n" : "?????\n";
                monsterStatNumberTexts[19].text = monsterDefeatedThreshold >= 5 ? thorns.ToString("0.0") + "%\n" : "?????\n";
                monsterStatNumberTexts[20].text = monsterDefeatedThreshold >= 5 ? reflect.ToString("0.0") + "%\n" : "?????\n";

                for (int i = 0; i < currentMonsterToView.startingAbilities.Count; i++)
                {
                    AbilityInfo ability = currentMonsterToView.startingAbilities[i].abilityInfo;
                    if (ability.basicWeaponAttack)
                    {
                        // A basic weapon attack is replaced by the created monster's weapon
                        // ability, so the button shows the attack that monster actually uses.
                        ability = monster.GetWeaponAbility();
                    }

                    // Ability i unlocks at reveal level i. Since this branch needs level 1, the
                    // first two abilities show at level 1, the first three at level 2, and so on.
                    bool abilityIsUnlocked = monsterDefeatedThreshold >= i;

                    monsterAbilityButtons[i].gameObject.SetActive(true);
                    if (abilityIsUnlocked)
                    {
                        monsterAbilityButtons[i].UpdateButton(ability, monster, true);
                    }
                    else
                    {
                        monsterAbilityButtons[i].SetAsUnknown();
                    }
                }
            }
            else
            {
                // Below level 1 every stat row is masked, and each ability slot up to the
                // monster's ability count is marked unknown.
                for (int i = 0; i < monsterStatNameTexts.Count; i++)
                {
                    monsterStatNameTexts[i].text = "?????\n";
                }
                for (int i = 0; i < monsterStatNumberTexts.Count; i++)
                {
                    monsterStatNumberTexts[i].text = "?????\n";
                }
                for (int i = 0; i < currentMonsterToView.startingAbilities.Count; i++)
                {
                    monsterAbilityButtons[i].SetAsUnknown();
                }
            }

            monsterExtraInfoNamesText.text = LocalizationManager.Localize("BeastiaryMenuInfoStatsText");

            // Builds one newline-separated block with one line per reveal level from 1 to 9, in
            // that order; lines not yet reached are masked.
            monsterExtraInfoStatsText.text = "";
            monsterExtraInfoStatsText.text += monsterDefeatedThreshold >= 1 ? currentMonsterToView.GetMonsterType() + "\n" : "????????\n";
            monsterExtraInfoStatsText.text += monsterDefeatedThreshold >= 2 ? currentMonsterToView.GetMonsterDiet() + "\n" : "????????\n";
            monsterExtraInfoStatsText.text += monsterDefeatedThreshold >= 3 ? currentMonsterToView.GetMonsterFavoredClimate() + "\n" : "????????\n";
            monsterExtraInfoStatsText.text += monsterDefeatedThreshold >= 4 ? currentMonsterToView.GetMonsterWeight() + "\n" : "????????\n";
            monsterExtraInfoStatsText.text += monsterDefeatedThreshold >= 5 ? currentMonsterToView.GetMonsterHeight() + "\n" : "????????\n";
            monsterExtraInfoStatsText.text += monsterDefeatedThreshold >= 6 ? currentMonsterToView.GetMonsterLifeSpan() + "\n" : "????????\n";
            monsterExtraInfoStatsText.text += monsterDefeatedThreshold >= 7 ? currentMonsterToView.GetMonsterPopulation() + "\n" : "????????\n";
            monsterExtraInfoStatsText.text += monsterDefeatedThreshold >= 8 ? currentMonsterToView.GetMonsterPopulationTrend() + "\n" : "????????\n";
            monsterExtraInfoStatsText.text += monsterDefeatedThreshold >= 9 ? currentMonsterToView.GetMonsterPopulationStatus() + "\n" : "????????\n";

            // Level 10 reveals the size comparison images.
            if (monsterDefeatedThreshold >= 10)
            {
                monsterExtraInfoMonsterSizeImage.sprite = currentMonsterToView.raceIcon;
                // Relative size plus one, clamped to 0..2, scales the sprite's pixel rect; e.g. a
                // relative size of 0.5 draws the sprite at 1.5 times its pixel size.
                float monsterSize = Mathf.Clamp(currentMonsterToView.monsterRelativeSize + 1f, 0f, 2f);
                monsterExtraInfoMonsterSizeImage.rectTransform.sizeDelta = new Vector2(currentMonsterToView.raceIcon.textureRect.width * monsterSize, currentMonsterToView.raceIcon.textureRect.height * monsterSize);
                monsterExtraInfoMonsterSizeImage.transform.localScale = new Vector2(currentMonsterToView.monsterSpriteSize, currentMonsterToView.monsterSpriteSize);

                // The divisor is the relative size clamped to 2..10, minus one, so it lies between
                // 1 and 9. The 178x108 party image shrinks as the monster grows: relative size 4
                // gives 3, so the image is about 59.3 by 36. Any size at or below 2 keeps the full
                // image.
                float partySize = Mathf.Clamp(currentMonsterToView.monsterRelativeSize, 2f, 10f) - 1f;
                monsterExtraInfoPartySizeImage.rectTransform.sizeDelta = new Vector2((178f/partySize), (108f / partySize));
            }
            else
            {
                // The hidden state uses a fixed 64x64 placeholder and a full-size party image.
                monsterExtraInfoMonsterSizeImage.sprite = monsterExtraInfoHiddenIcon;
                monsterExtraInfoMonsterSizeImage.rectTransform.sizeDelta = new Vector2(64f, 64f);
                monsterExtraInfoPartySizeImage.rectTransform.sizeDelta = new Vector2(178f, 108f);
            }

            // Only the sub-panel matching monsterState is active, and the page button text below
            // reports which one.
            beastiaryMonsterDefaultInfo.SetActive(monsterState == BeastiaryMonsterState.DefaultInfo);
            beastiaryMonsterExtraInfo.SetActive(monsterState == BeastiaryMonsterState.ExtraInfo);

            if (monsterState == BeastiaryMonsterState.DefaultInfo)
            {
                monsterPageButtonText.text = LocalizationManager.Localize("WordInfo") + " 1/2";
            }

            if (monsterState == BeastiaryMonsterState.ExtraInfo)
            {
                monsterPageButtonText.text = LocalizationManager.Localize("WordInfo") + " 2/2";
            }
        }
    }

    public BeastiaryMenuState GetMenuState()
    {
        return menuState;
    }

    /// <summary>
    /// Lets other code switch mode; the menu redraws at once.
    /// </summary>
    public void SetMenuState(BeastiaryMenuState newMenuState)
    {
        menuState = newMenuState;
        UpdateMenu();
    }

    /// <summary>
    /// Resets both page counters. It then walks the monster database once to sum all defeats and
    /// work out each monster's completion fraction. From these it derives the index page count and
    /// the overall completion rate, and grants the achievement when the rate reaches 1.
    /// </summary>
    void SetUpBeastiaryList()
    {
        currentIndexPage = 1;
        currentMonsterPage = 1;

        totalMonstersKilled = 0;
        int monsterDefeatedMax = Singleton<GuildManager>.Instance.GetMonsterDefeatedBonusMax();

        List<float> completionRates = new List<float>();

        for (int i = 0; i < Singleton<CharacterMaker>.Instance.monsterRaceDatabase.Count; i++)
        {
            int monsterDefeatedCount = Singleton<GuildManager>.Instance.GetAmountOfMonsterDefeated(Singleton<CharacterMaker>.Instance.monsterRaceDatabase[i].GetID());
            totalMonstersKilled += monsterDefeatedCount;

            // Defeats beyond the cap don't raise a monster's fraction above 1.
            float percentComplete = (float)Mathf.Clamp(monsterDefeatedCount, 0, monsterDefeatedMax) / (float)monsterDefeatedMax;

            completionRates.Add(percentComplete);
        }

        totalMonsterPages = Singleton<CharacterMaker>.Instance.monsterRaceDatabase.Count;

        //Set up total index pages
        int tempPages = totalMonsterPages;
        // Computes the ceiling of monsters over buttons per page, with a minimum of 1. E.g. 20
        // monsters with 8 buttons leaves 12, then 4, giving 3 pages; exactly 16 gives 2.
        totalIndexPages = 1;
        int buttonsPerPage = monsterViewButtons.Count;
        while (tempPages > buttonsPerPage)
        {
            tempPages -= buttonsPerPage;
            totalIndexPages++;
        }

        //Get beastiary completion rate
        beastiaryCompletionRate = 0f;
        for (int i = 0; i < completionRates.Count; i++)
        {
            beastiaryCompletionRate += completionRates[i];
        }
        // The average reaches 1 only when every monster's defeats are at or above the cap.
        beastiaryCompletionRate /= completionRates.Count;

        if (beastiaryCompletionRate >= 1f)
        {
            Singleton<AchievementManager>.Instance.CompleteAchievement("MonsterExpert");
        }
    }

    /// <summary>
    /// Switches to the detail view for the given monster and looks up its database index, so left
    /// and right paging continues from it. The last matching ID wins; if none matches, the page
    /// counter keeps its previous value.
    /// </summary>
    public void ViewMonster(MonsterInfo monster)
    {
        currentMonsterToView = monster;
        menuState = BeastiaryMenuState.ViewingMonsters;

        for (int i = 0; i < Singleton<CharacterMaker>.Instance.monsterRaceDatabase.Count; i++)
        {
            if (Singleton<CharacterMaker>.Instance.monsterRaceDatabase[i].GetID() == monster.GetID())
            {
                currentMonsterPage = i;
            }
        }

        Singleton<AudioManager>.Instance.PlaySound("openbook", 1f);
        UpdateMenu();
    }

    /// <summary>
    /// Index pages wrap from the last page back to 1. Monster pages wrap from the last database
    /// index to 0, and currentMonsterToView is reloaded from the database, so paging walks through
    /// the races in database order.
    /// </summary>
    public void ButtonNextPageRight()
    {
        if (menuState == BeastiaryMenuState.ViewingIndex)
        {
            currentIndexPage += 1;
            if (currentIndexPage > totalIndexPages)
            {
                currentIndexPage = 1;
            }
        }
        if (menuState == BeastiaryMenuState.ViewingMonsters)
        {
            currentMonsterPage += 1;
            if (currentMonsterPage >= totalMonsterPages)
            {
                currentMonsterPage = 0;
            }
            currentMonsterToView = Singleton<CharacterMaker>.Instance.monsterRaceDatabase[currentMonsterPage];
        }

        Singleton<AudioManager>.Instance.PlaySound("turnpage", 1f);
        UpdateMenu();
    }

    /// <summary>
    /// Works like ButtonNextPageRight in reverse: index page 1 wraps to the last page, and monster
    /// index 0 wraps to the last race.
    /// </summary>
    public void ButtonNextPageLeft()
    {
        if (menuState == BeastiaryMenuState.ViewingIndex)
        {
            currentIndexPage -= 1;
            if (currentIndexPage <= 0)
            {
                currentIndexPage = totalIndexPages;
            }
        }
        if (menuState == BeastiaryMenuState.ViewingMonsters)
        {
            currentMonsterPage -= 1;
            if (currentMonsterPage < 0)
            {
                currentMonsterPage = totalMonsterPages - 1;
            }
            currentMonsterToView = Singleton<CharacterMaker>.Instance.monsterRaceDatabase[currentMonsterPage];
        }

        Singleton<AudioManager>.Instance.PlaySound("turnpage", 1f);
        UpdateMenu();
    }

    public void ButtonChangeToIndex()
    {
        Singleton<AudioManager>.Instance.PlaySound("openbook", 1f);
        menuState = BeastiaryMenuState.ViewingIndex;
        UpdateMenu();
    }

    /// <summary>
    /// Toggles between the two detail sub-pages; the choice is kept while paging between monsters.
    /// </summary>
    public void ButtonChangeMonsterInfoPage()
    {
        if (monsterState == BeastiaryMonsterState.DefaultInfo)
        {
            monsterState = BeastiaryMonsterState.ExtraInfo;
        }
        else if (monsterState == BeastiaryMonsterState.ExtraInfo)
        {
            monsterState = BeastiaryMonsterState.DefaultInfo;
        }

        Singleton<AudioManager>.Instance.PlaySound("turnpage", 1f);
        UpdateMenu();
    }

    /// <summary>
    /// Back from the index goes to the home menu, and back from a monster page returns to the
    /// index. Any other state throws.
    /// </summary>
    public void ButtonHandleBackPress()
    {
        switch (menuState)
        {
            case BeastiaryMenuState.ViewingIndex:
                Singleton<AudioManager>.Instance.PlaySound("menupress", 1f);
                Singleton<MenuManager>.Instance.GoToMenu("HomeMenu", transform.GetSiblingIndex());
                break;
            case BeastiaryMenuState.ViewingMonsters:
                ButtonChangeToIndex();
                break;
            default:
                throw new System.Exception("Mode " + menuState + " is not set up.");
        }
    }
}
