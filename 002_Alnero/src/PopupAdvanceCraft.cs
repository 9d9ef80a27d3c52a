/*
 * Shows the premium-currency cost of finishing a timed craft or skill now, recomputed every frame
 * from the time left. The button handlers and the Update loop only set buttonState (-1 undecided,
 * 1 advance, 0 decline or finished), for other code to read.
 */
using UnityEngine;

public class PopupAdvanceCraft : MonoBehaviour
{
    private double curItemTimeStamp;
    public int buttonState = -1;
    public UILabel m_price;
    public UILabel txtItemName;
    public UITexture m_icon;
    public GameObject btnYes;

    public void btnAdvancePressed()
    {
        this.buttonState = 1;
    }

    public void btnNoPressed()
    {
        this.buttonState = 0;
    }
    private void Start()
    {}

    private void Update()
    {
        // Seconds remaining until the stored timestamp, which sets the price.
        float num = (float)(this.curItemTimeStamp - TimeManager.GetTime());
        int craftSkillPrice = Helpers.GetCraftSkillPrice(num);
        this.m_price.text = craftSkillPrice.ToString();
        // When the player cannot pay, the confirm button is hidden and the label shows the
        // shortage message instead.
        if (craftSkillPrice > PlayerManager.CurrencyPremium)
        {
            btnYes.SetActive(false);
            this.txtItemName.text = TextManager.GetText("CRAFT_NOT_ENOUGH_CURRENCY");
        }
        else
        {
            btnYes.SetActive(true);
            this.txtItemName.text = TextManager.GetText("CRAFT_FINISHNOW");
        }
        // Once the price drops to zero or less, the popup reports 0, the same as pressing No.
        if (craftSkillPrice <= 0)
        {
            this.buttonState = 0;
        }
    }

    public void SetupSkillItem(SkillTemplate NewItem, double TimeStamp)
    {
        // Each setup clears any earlier choice back to -1.
        this.buttonState = -1;
        this.curItemTimeStamp = TimeStamp;
        this.m_icon.mainTexture = NewItem.Icon.GetTexture(IconTemplate.IconTextureType.LEARNING_ITEM_POPUP, Category.NA);
    }

    public void SetupInventoryItem(ItemTemplate itemTemplate, double TimeStamp)
    {
        this.buttonState = -1;
        this.curItemTimeStamp = TimeStamp;
        this.m_icon.mainTexture = itemTemplate.IconTemplate.GetTexture(IconTemplate.IconTextureType.CRAFTING_ITEM_POPUP, Category.NA);
    }
}
