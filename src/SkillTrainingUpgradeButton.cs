/*
 * Buys a fixed number of levels of the selected skill. The menu passes summed costs to
 * UpdateButton, which stores them, shows owned and needed amounts for chromatic dust, golden
 * acorns and currency, and hides the button when no levels can be bought. On press, the stored
 * costs are checked against the inventory and deducted, then the purchase goes to the menu's
 * ButtonUpgrade with the number of levels priced and the bonus chance.
 */
using Assets.SimpleLocalization.Scripts;
using TMPro;
using UnityEngine;
using UnityEngine .UI;
using System.Collections.Generic;

public class SkillTrainingUpgradeButton : MonoBehaviour {
    public  int buttonNumber;
    /// <summary>
    /// Levels requested per press; fewer may be priced near the level cap, see finalUpgrades.
    /// </summary>
    public  int upgrades;
    /// <summary>
    /// A fraction: 0.1 shows as "10" in the chance text.
    /// </summary>
    public float extraSkillUpChance;
    public TextMeshProUGUI skillNameText;
    public TextMeshProUGUI extraSkillUpChanceText;
    public List<GameObject> costs ;
    public List < TextMeshProUGUI > costTexts;
      private int cost1;
      private int cost2;
      private int cost3;
      /// <summary>
      /// Stored by the last UpdateButton; ButtonPress charges these values, not freshly computed
      /// ones.
      /// </summary>
      private int finalUpgrades;

  /// <summary>
  /// upgradeCosts holds [0] material1, [1] material2, [2] currency, [3] levels priced.
  /// </summary>
  public void UpdateButton(List<int> upgradeCosts){
    // Zero or fewer levels left to buy, as at the cap, hides the button.
    if(upgradeCosts[3] <= 0)
    {
        gameObject.SetActive(false);
        return;
    }

    gameObject.SetActive(true);

    skillNameText.text = string.Format("{0}\n+{1}", LocalizationManager.Localize("WordSkill"), upgradeCosts[3]);

    extraSkillUpChanceText.text = LocalizationManager.Localize("SkillTrainingMenuExtraSkillChance").Replace("{x}", (extraSkillUpChance*100).ToString("0"));


    SetTotalCosts(upgradeCosts[0], upgradeCosts[1], upgradeCosts[2], upgradeCosts[3]);

    // A material row is hidden when its cost is zero.
    costs[0].SetActive(cost1 > 0);
    int material = Singleton<SaveFile>.Instance.inventory.GetTotalAmountOfMaterial("chromaticdust");
    string plus = "";
    // Only the display is capped: owning 12000 against a cost of 3 reads "9999+/3", and the colour
    // check below uses the uncapped amount.
    if(material > 9999)
    {
        material = 9999;
        plus = "+";
    }
    costTexts[0].text = string.Format("{0}{1}/{2}", material, plus, cost1);
    costTexts[0].color = Color.white;
    if(Singleton<SaveFile>.Instance.inventory.GetTotalAmountOfMaterial("chromaticdust") < cost1){
      costTexts[0].color = Color.red;
    }

    costs[1].SetActive(cost2 > 0);
    int material2 = Singleton<SaveFile>.Instance.inventory.GetTotalAmountOfMaterial("goldenacorn");
    string plus2 = "";
    if(material2 > 9999)
    {
        material2 = 9999;
        plus2 = "+";
    }
    costTexts[1].text = string.Format("{0}{1}/{2}", material2, plus2, cost2);
    costTexts[1].color = Color.white;
    if(Singleton<SaveFile>.Instance.inventory.GetTotalAmountOfMaterial("goldenacorn") < cost2){
      costTexts[1].color = Color.red;
    }


    costs[2].SetActive(cost3 > 0);
    costTexts[2].text = string.Format("{0}", cost3);
    costTexts[2].color = Color.white;
    if(Singleton<SaveFile>.Instance.inventory.GetCurrencyAmount() < cost3)
    {
      costTexts[2].color = Color.red;
    }




  }

  private void SetTotalCosts(int cost1, int cost2, int cost3, int finalUpgrades){
    this.cost1 = cost1;
    this.cost2 = cost2;
    this.cost3 = cost3;

    this.finalUpgrades = finalUpgrades;
  }

  /// <summary>
  /// Each of the three costs must be covered; any shortfall blocks the purchase.
  /// </summary>
  private bool CanAffordUpgrade()
  {
    bool canAfford = true;

    if (Singleton<SaveFile>.Instance.inventory.GetTotalAmountOfMaterial("chromaticdust") < this.cost1)
    {
      canAfford = false;
    }
    //tier 2
    if (Singleton<SaveFile>.Instance.inventory.GetTotalAmountOfMaterial("goldenacorn") < this.cost2)
    {
        canAfford = false;
    }
    if(Singleton<SaveFile>.Instance.inventory.GetCurrencyAmount() < this.cost3)
    {
        canAfford = false;
    }
    return canAfford;
  }

  public void ButtonPress() {

    if(this.CanAffordUpgrade() == false)
    {
      return;
    }
    // Payment comes before ButtonUpgrade, whose redraw reprices this button from the new level.
    Singleton<SaveFile>.Instance.inventory.RemoveFromMaterialsInventory("chromaticdust", this.cost1);
    Singleton<SaveFile>.Instance.inventory.RemoveFromMaterialsInventory("goldenacorn", this.cost2);
    Singleton<SaveFile>.Instance.inventory.ChangeCurrencyAmount(-this.cost3);

    Singleton<MenuManager>.Instance.skillTrainingMenu.ButtonUpgrade(this.finalUpgrades, this.extraSkillUpChance);
  }
}
