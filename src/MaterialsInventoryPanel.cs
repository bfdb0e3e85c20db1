/*
 * Shows the player's owned materials as a paged grid that reuses one fixed set of buttons.
 * TurnOnMenu opens the panel, works out totalPages and shows page one. UpdateMenu fills the
 * buttons for currentPage and writes the page label. The next and back handlers wrap currentPage
 * around and redraw. UpdateMenu depends on TurnOnMenu having set totalPages first.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class MaterialsInventoryPanel : MonoBehaviour
{
    public List<MaterialsInventoryButton> inventoryButtons;

    private int currentPage = 1;
    public TextMeshProUGUI pageText;

    private int totalPages;

    public void SwitchActiveState()
    {
        if(gameObject.activeInHierarchy)
        {
            TurnOffMenu();
        }
        else
        {
            TurnOnMenu();
        }
    }

    public void TurnOnMenu()
    {
        gameObject.SetActive(true);
        int materialsAmount = Singleton<SaveFile>.Instance.inventory.materialsInventory.Count;
        totalPages = 1;

        // Takes off one page's worth of buttons at a time: with 25 materials and 10 buttons the
        // amount goes 25, 15, 5, giving 3 pages. An empty inventory still gives 1 page.
        while (materialsAmount > inventoryButtons.Count)
        {
            materialsAmount -= inventoryButtons.Count;
            totalPages++;
        }

        currentPage = 1;
        UpdateMenu();
    }

    public void TurnOffMenu()
    {
        gameObject.SetActive(false);
    }

    public void UpdateMenu()
    {
        foreach (MaterialsInventoryButton inventoryButton in inventoryButtons)
        {
            inventoryButton.TurnOffButton();
        }

        int currentButton = 0;
        // Owned materials shown on earlier pages: on page 2 with 10 buttons this is 10, so the
        // 11th owned material goes in the first button.
        int minID = (currentPage - 1) * inventoryButtons.Count;
        int materialsAmount = Singleton<ItemDatabase>.Instance.itemDatabaseList.Count;
        int materialsCounter = 0;

        for (int materialNumber = 0; materialNumber < materialsAmount; materialNumber++)
        {
            // Walks the whole item database in its own order and counts only materials with a
            // total above zero, so screen order follows the database.
            int quantityOfMaterial = Singleton<SaveFile>.Instance.inventory.GetTotalAmountOfMaterial(Singleton<ItemDatabase>.Instance.itemDatabaseList[materialNumber].itemID);

            if (quantityOfMaterial > 0)
            {
                materialsCounter++;
                if (materialsCounter > minID)
                {
                    inventoryButtons[currentButton].UpdateButton(Singleton<ItemDatabase>.Instance.itemDatabaseList[materialNumber], quantityOfMaterial);
                    currentButton++;

                    // Stops once every button is filled, leaving later materials for the next
                    // page.
                    if (currentButton == inventoryButtons.Count)
                    {
                        break;
                    }
                }
            }
        }

        if(currentButton < inventoryButtons.Count)
        {
            // Buttons left over on the last page get a null item and zero quantity.
            for (int buttonNumber = currentButton; buttonNumber < inventoryButtons.Count; buttonNumber++)
            {
                inventoryButtons[buttonNumber].UpdateButton(null, 0);
            }
        }

        pageText.text = currentPage.ToString("0") + "/" + totalPages.ToString("0");
    }

    public void ButtonPageNext()
    {
        currentPage += 1;
        // Wraps past the last page to page 1, and ButtonPageBack wraps below page 1 to totalPages.
        if(currentPage > totalPages)
        {
            currentPage = 1;
        }

        UpdateMenu();
    }

    public void ButtonPageBack()
    {
        currentPage -= 1;
        if (currentPage < 1)
        {
            currentPage = totalPages;
        }

        UpdateMenu();
    }

    public void ButtonClosePanel()
    {
        TurnOffMenu();
    }
}
