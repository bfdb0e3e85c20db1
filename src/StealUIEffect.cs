/*
 * Fills a steal-result popup with either an amount of currency or a stolen item, and shows a red
 * nothing-to-steal message when nothing was taken. For equipment, the item's rarity color, or the
 * unique legendary rarity, tints a background. DestroyUIObject removes the popup.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Assets.SimpleLocalization.Scripts;

public class StealUIEffect : MonoBehaviour
{
    public Image itemIcon;
    public Image rarityBackground;
    public TextMeshProUGUI stealText;

    public void UpdateEffect(int currencyAmount)
    {
        // Zero and negative amounts both count as nothing stolen and hide the icon.
        if (currencyAmount <= 0)
        {
            itemIcon.gameObject.SetActive(false);
            stealText.text = LocalizationManager.Localize("StealEffectNothingToSteal");
            stealText.color = Color.red;
        }
        else
        {
            itemIcon.gameObject.SetActive(true);

            itemIcon.sprite = MenuManager.Instance.currencySprite;
            stealText.text = LocalizationManager.Localize("StealEffectStole") + "\n" + currencyAmount + " Dr";
            stealText.color = Color.yellow;
        }
    }

    public void UpdateEffect(ItemObject itemObject)
    {
        //nothing to steal or steal failed
        if (itemObject == null)
        {
            itemIcon.gameObject.SetActive(false);
            stealText.text = LocalizationManager.Localize("StealEffectNothingToSteal");
            stealText.color = Color.red;
        }
        else
        {
            itemIcon.gameObject.SetActive(true);

            itemIcon.sprite = itemObject.GetIcon();
            stealText.text = LocalizationManager.Localize("StealEffectStole");
            stealText.color = Color.yellow;


            // Only equipment gets a rarity background; other item types leave it as it was.
            switch (itemObject.GetItemType())
            {
                case ItemType.Equipment:

                    EquipItemObject equipItemObject = itemObject as EquipItemObject;

                    EquipRarity itemRarity = EquipMaker.Instance.GetRarity(equipItemObject.rarityID);

                    // A unique legendary uses the shared unique legendary rarity in place of its
                    // own rarityID.
                    if (equipItemObject.IsUniqueLegendary())
                    {
                        itemRarity = EquipMaker.Instance.GetUniqueLegendaryRarity();
                    }


                    if (!(itemRarity.rarityID == "common"))
                    {
                        rarityBackground.gameObject.SetActive(true);

                        // Common rarity leaves the background untouched. Other rarities keep their
                        // RGB with alpha fixed at 150 of 255, so the tint is partly see-through.
                        rarityBackground.color = new Color32(itemRarity.rarityColor.r, itemRarity.rarityColor.g, itemRarity.rarityColor.b, 150);
                    }
                    break;
            }
        }
    }

    public void DestroyUIObject()
    {
        Destroy(gameObject);
    }
}
