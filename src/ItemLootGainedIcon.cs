/*
 * Drives one loot-reward slot. It shows either an item's sprite, plus a rarity-tinted background
 * for non-common equipment, or a currency amount. Both display methods call Clear first, so a
 * reused slot never keeps parts of what it showed before.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ItemLootGainedIcon : MonoBehaviour
{
    public Image itemIcon;
    public Image rarityBackground;
    public GameObject highQualityIcon;
    public GameObject currencyIcon;
    public TextMeshProUGUI currencyAmountText;

    public void UpdateIcon(ItemObject itemOnButton)
    {
        Clear();

        gameObject.SetActive(true);
        itemIcon.gameObject.SetActive(true);
        itemIcon.sprite = itemOnButton.GetIcon();

        switch (itemOnButton.GetItemType())
        {
            case ItemType.Consumable:
            case ItemType.Material:
                highQualityIcon.SetActive(false);
                break;
            case ItemType.Equipment:
                EquipItemObject equipItemOnButton = itemOnButton as EquipItemObject;
                // Equipment is cast to EquipItemObject to read its rarityID, and EquipMaker
                // resolves that ID to a rarity with a colour.
                EquipRarity equipRarity = Singleton<EquipMaker>.Instance.GetRarity(equipItemOnButton.rarityID);

                if (equipRarity.rarityID != "common")
                {
                    rarityBackground.gameObject.SetActive(true);
                    // Keeps the rarity's RGB but fixes alpha at 150 of 255, so the background is
                    // partly see-through. Common items leave it hidden.
                    rarityBackground.color = new Color32(equipRarity.rarityColor.r, equipRarity.rarityColor.g, equipRarity.rarityColor.b, 150);
                }
                break;
            case ItemType.Currency:
                break;
        }
    }

    public void CurrencyIcon(int amount)
    {
        Clear();

        gameObject.SetActive(true);
        currencyIcon.SetActive(true);
        // For example, 250 is shown as "250 Dr".
        currencyAmountText.text = amount.ToString() + " Dr";
    }

    public void Clear()
    {
        // Hides the whole slot and every sub-element. The display methods then re-enable only the
        // parts they need.
        gameObject.SetActive(false);
        currencyIcon.SetActive(false);
        itemIcon.gameObject.SetActive(false); ;
        highQualityIcon.SetActive(false);
        rarityBackground.gameObject.SetActive(false);
    }
}
