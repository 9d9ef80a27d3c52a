/*
 * A purchase popup that shows an icon, a price and a buy message for a crafting template, a shop
 * item or a skill. The caller fills it with one SetUpObject overload, plus SetUpForArea for
 * crafting locations, and sets ConfirmCallback and CancelCallback. When a task id is set, Update
 * reprices it every frame from the task's remaining time. Buy, cancel and HUD close only pass the
 * popup's game object to those callbacks.
 */
using UnityEngine;

public class UI_BuyPopup : MonoBehaviour, IHudManagedPanel
{
	public	UILabel		m_lblPrice;
	public	UILabel		m_lblBuyMessage;
	
	public	UISprite	m_imgBackground;
	public	UISprite	m_imgIconBackground;
	public	UISprite	m_imgCurrency;
	
	public	UITexture	m_imgIcon;

    public  UIButton    m_buyButton;
	
	/// <summary>
	/// Empty means no running task; any other value makes UpdatePrice price the remaining time of
	/// that task.
	/// </summary>
	private string		m_taskID = string.Empty;
	
	internal UIEventListener.VoidDelegate	ConfirmCallback;
	internal UIEventListener.VoidDelegate 	CancelCallback;
	
	internal object			m_refObject;

	internal object RefObject
	{
		get { return m_refObject; }
	}
	
	void Start () 
	{	
	}	
	
	internal void SetUpForArea(eAlfeaLocation location)
	{
        string backGround = UI_CraftingList.GetStandardBackgroundForLocation(location);
        // Boutique and dormitory use the heart sprite and keep the current buy message; all other
        // locations get the finish-now text with the sapphire sprite.
        if (location == eAlfeaLocation.BOUTIQUE || location == eAlfeaLocation.DORMITORY)
        {
            m_imgCurrency.spriteName = "dec_heart";
        }
        else
        {
            m_lblBuyMessage.text = TextManager.GetText("CRAFT_FINISHNOW");
            m_imgCurrency.spriteName = "dec_sapphire";
        }
        m_imgCurrency.MarkAsChanged();
        
        m_imgBackground.spriteName      = backGround;
        m_imgIconBackground.spriteName  = backGround;
	}
  
	
	internal void SetUpObject(Texture iconTexture, CraftTemplate refObject, string taskID)
	{
        m_imgIcon.mainTexture = iconTexture;
		m_refObject = refObject;
		m_taskID = taskID;
		
		Utils.DebugLog("UI_BuyPopup::SetUpObject m_taskID:" + m_taskID);
		if (m_taskID == string.Empty)
		{
			// skillBonusMod is not used: the price comes from the time less the skill bonus, as the
			// purchase charges it.
			float skillBonusMod = Mathf.Clamp( 100f - PlayerManager.GetSkillBonus(refObject.Item.ItemCategory) / 100f,0,1);
			float currentCost = CraftTemplate.GetInventoryItemCraftTime(refObject);
			int priceOfSkillUp = Helpers.GetCraftSkillPrice(currentCost);
			m_lblPrice.text = priceOfSkillUp.ToString();
		}
		else
		{
			Utils.DebugLog("SetUpObject:m_taskID != null");
		}
		
		// With a task id set, this replaces the label with the live remaining-time price.
		UpdatePrice();
	}
	
	internal void SetUpObject(Texture iconTexture, ItemTemplate refObject)
	{
        m_imgIcon.mainTexture = iconTexture;
		m_refObject = refObject;

        m_imgCurrency.spriteName = "dec_heart";
        m_imgCurrency.MarkAsChanged();

        m_lblBuyMessage.text = TextManager.GetText("POPUP_BUYITEM_PURCHASE");
		int itemQuan = PlayerManager.PlayerInventory.getQuantity(refObject);
		// Any owned copy switches to the wording for buying an extra one.
		if (itemQuan > 0)
		{
			m_lblBuyMessage.text = TextManager.GetText("POPUP_BUYITEM_PURCHASE_EXTRA");
		}

        int priceOfItem = refObject.Cost;
        m_lblPrice.text = priceOfItem.ToString();
        
        // The price is reset to white first, so it is greyed only when the check below fails.
        m_lblPrice.color = Color.white;
        // Shop items compare against in-game currency, while task prices in UpdatePrice compare
        // against premium currency; without a button the price stays white and the message
        // unchanged.
        if (priceOfItem > PlayerManager.CurrencyInGame && m_buyButton != null)
        {
            m_buyButton.isEnabled = false;
            
            m_lblBuyMessage.text = TextManager.GetText("POPUP_BUYITEM_NOCURRENCYHEARTS");
            float inactiveText = 0.75f;
            m_lblPrice.color = new Color(inactiveText, inactiveText, inactiveText, 1.00f);
        }
		
		UpdatePrice();
	}
	
	internal void SetUpObject(Texture iconTexture, SkillTemplate refObject, string taskID)
	{
        m_imgIcon.mainTexture = iconTexture;
        m_refObject = refObject;
        m_taskID = taskID;
		
		// Here UpdatePrice runs before the branch, so with no task the skill-level price below
		// sets the final label.
		UpdatePrice();
		
		Utils.DebugLog("UI_BuyPopup::SetUpObject m_taskID:" + m_taskID);
		if (m_taskID == string.Empty)
		{
			int currentSkillLevel = PlayerManager.GetSkillLevel(refObject);
			// The setting is read for the next level, e.g. a skill at level 2 looks up level 3; an
			// empty result falls back to a time of 10.
			string priceOfSkill = SettingsManager.GetSettingsItem("SKILL_COMPLETION_TIME", currentSkillLevel + 1, null);
			int COMPLETION_TIME = int.Parse(priceOfSkill != string.Empty ? priceOfSkill : "10");
			int skillPrice = Helpers.GetCraftSkillPrice(COMPLETION_TIME);
			m_lblPrice.text = skillPrice.ToString();
		}
	}
	
	// update the heart price based on the time left and update
	// the buy button incase the user hasnt got enough currency
	private void UpdatePrice()
	{
		if (m_taskID != string.Empty)
		{
			double timeDone = TaskManager.GetTaskTimestamp(m_taskID);
        	// E.g. a task ending at 1000 with the clock at 940 leaves 60, which GetCraftSkillPrice
        	// turns into the shown price.
        	float timeLeft = (float)(timeDone - TimeManager.GetTime());
	    	int priceOfChange = Helpers.GetCraftSkillPrice(timeLeft);
			if(priceOfChange > 0)
			{
				m_lblPrice.text = priceOfChange.ToString();
				if( priceOfChange > PlayerManager.CurrencyPremium && m_buyButton != null)
				{
					m_buyButton.isEnabled = false;
				}
			}else if(CancelCallback != null)
			{
				CancelCallback(gameObject);
			}
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
		UpdatePrice();
	}
	
	public void BuyPressed()
	{
		if (ConfirmCallback != null)
		{
			ConfirmCallback(this.gameObject);
		}
	}
	
	public void CancelPressed()
	{	
		if (CancelCallback != null)
		{
			CancelCallback(this.gameObject);
		}
	}

	internal void Destroy()
	{
        if (gameObject != null)
        {
            // This calls UnityEngine.Object.Destroy with the game object, not this parameterless
            // method, so it does not recurse.
            Destroy(this.gameObject);
        }
	}


    public void ClosedByHud()
    {
        if (CancelCallback != null)
        {
            CancelCallback(this.gameObject);
        }
    }
}
