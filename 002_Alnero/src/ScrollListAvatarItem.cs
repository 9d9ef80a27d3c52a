/*
 * Drives one avatar item cell in a scrolling purchase list. Awake finds sibling sprites and texts
 * under the parent by GameObject name. Init sets the icon and shows the tick, padlock, price or
 * new badge for the item's state. OnSelectedEvent then applies the item, opens the purchase popup,
 * or reports the level lock. While the popup is open the cell listens to PopupBuyItem's static buy
 * and cancel events, and both handlers and OnDisable remove both subscriptions.
 */
using UnityEngine;

public class ScrollListAvatarItem : MonoBehaviour
{
    public Shader shader;

	private SimpleSprite sprBackground;
    private SpriteText txtCurrencyInGame;
    private SpriteText txtLockedFairyLevel;
    private PackedSprite sprCurrencyIcon;
    private PackedSprite sprTick;
    private PackedSprite sprPadlock;
    private PackedSprite sprNew;

    private AvatarItemData item;
    private Texture2D texItemIcon;
	private int itemIndex;
    private string itemMaterial = string.Empty;		

    /// <summary>
    /// Awake must have run first, since Init uses the components it found, and the shader field
    /// must be set. The displayed state is a local copy, so forcing LOCKED for a low level leaves
    /// item.state unchanged.
    /// </summary>
    public void Init(AvatarItemData itemData, Texture2D texIcon, string itemMaterialName, int index = -1)
    {
        item = itemData;
        texItemIcon = texIcon;

        // Every call creates a new Material from the shader field, with the icon as its main
        // texture.
        Material background = new Material (shader);
		background.SetTexture("_MainTex", texItemIcon);
        sprBackground.SetMaterial(background);
        
        itemMaterial = itemMaterialName;
        itemIndex = index;
        
        eItemState state = item.state;

        // items above the player's fairy level are shown as locked
        int nFairyLevel = PlayerManager.GetFairyLevel();
	    if (nFairyLevel < itemData.fairyLevelRequired)
        {
                state = eItemState.LOCKED;
        }

        switch (state)
        {
            // The default branch covers every state except OWNED and LOCKED and shows the price.
            // The new badge appears only when the player's level exactly equals the requirement,
            // for example at level 5 for an item that requires 5 but not at level 6.
            default:
                sprTick.gameObject.SetActive(false);
                sprPadlock.gameObject.SetActive(false);
                txtLockedFairyLevel.gameObject.SetActive(false);

                txtCurrencyInGame.gameObject.SetActive(true);
                sprCurrencyIcon.gameObject.SetActive(true);

                if(nFairyLevel == itemData.fairyLevelRequired)
                {
                    sprNew.gameObject.SetActive(true);
                }
                else
                {
                    sprNew.gameObject.SetActive(false);
                }


                txtCurrencyInGame.Text = item.costInGame.ToString();       
            break;

            case eItemState.OWNED:
                sprTick.gameObject.SetActive(true);
                sprPadlock.gameObject.SetActive(false);
                txtLockedFairyLevel.gameObject.SetActive(false);
            
                txtCurrencyInGame.gameObject.SetActive(false);
                sprCurrencyIcon.gameObject.SetActive(false);
                sprNew.gameObject.SetActive(false);
            break;

            case eItemState.LOCKED:
                sprTick.gameObject.SetActive(false);
                sprPadlock.gameObject.SetActive(true);
                txtLockedFairyLevel.gameObject.SetActive(true);
            
                txtCurrencyInGame.gameObject.SetActive(false);
                sprCurrencyIcon.gameObject.SetActive(false);
                sprNew.gameObject.SetActive(false);
                txtLockedFairyLevel.Text = item.fairyLevelRequired.ToString();
            break;
        }


    }

    /// <summary>
    /// Searches the parent's children rather than this object's, so these components sit on
    /// siblings. When several share a name, the last one found is kept, and a name that is not
    /// found leaves its field null.
    /// </summary>
    void Awake()
    {
        sprBackground = this.transform.parent.GetComponentInChildren<SimpleSprite>();

        PackedSprite[] sprites = this.transform.parent.GetComponentsInChildren<PackedSprite>();
        foreach (PackedSprite sprite in sprites)
        {
            if(sprite.gameObject.name == "sprFgTick")
            {
                sprTick = sprite;
            }
            else if(sprite.gameObject.name == "sprFgPadlock")
            {
                sprPadlock = sprite;
            }
            else if (sprite.gameObject.name == "sprCurrencyIcon")
            {
                sprCurrencyIcon = sprite;
            }
            else if (sprite.gameObject.name == "sprNewIcon")
            {
                sprNew = sprite;
            }
        }

        SpriteText[] texts = this.transform.parent.GetComponentsInChildren<SpriteText>();
        foreach (SpriteText text in texts)
        {
            if (text.gameObject.name == "txtCurrencyInGame")
            {
                txtCurrencyInGame = text;
            }
            else if (text.gameObject.name == "txtLockedFairyLevel")
            {
                txtLockedFairyLevel = text;
            }
        }
    }

    /// <summary>
    /// Removes both popup handlers in case the cell is disabled while the popup is open. Removing a
    /// handler that was never added has no effect.
    /// </summary>
    void OnDisable()
    {
        PopupBuyItem.BuyItemWithInGameCurrency -= OnBuyItemWithInGameCurrency;
        PopupBuyItem.DontBuyItem -= OnDontBuyItem;
    }

    void OnSelectedEvent()
    {
        // Returns early only when both the material name is empty and the index is negative, so
        // either one alone is enough to continue.
        if (string.Empty == this.itemMaterial && itemIndex < 0)
        {
            Utils.DebugLog("ScrollListAvatarItem: Button data not assigned");
            return;
        }

        eItemState state = item.state;

        // items above the player's fairy level are treated as locked
        int nFairyLevel = PlayerManager.GetFairyLevel();
	    if (nFairyLevel < item.fairyLevelRequired)
        {
                state = eItemState.LOCKED;
        }


        // UNDEFINED and OWNED items are applied directly, with no purchase step.
        if (state == eItemState.UNDEFINED || state == eItemState.OWNED)
        {
            SlidingMenuAvatar.instance.OnChangeItemEvent(item.type, this.itemMaterial,string.Empty,itemIndex);
        }
        else if (state == eItemState.AVAILABLE)
        {
            // AVAILABLE marks the item selected, shows the popup with both the in-game and premium
            // prices, and then waits for the popup to raise an event.
            SlidingMenuAvatar.instance.OnItemSelected(itemIndex);
            PopupBuyItem.instance.Show(SlidingMenuAvatar.instance.GetTexture(item.type,item.texture2D), item.costInGame.ToString(), item.costPremium.ToString(), PopupBuyItem.eBuyItemType.AvatarItem);
            // Added after Show, and removed again by whichever of the two handlers runs, so a
            // later popup answer does not reach this cell.
            PopupBuyItem.BuyItemWithInGameCurrency += OnBuyItemWithInGameCurrency;
            PopupBuyItem.DontBuyItem += OnDontBuyItem;
        }
        else
        {
            // Every remaining state, including a LOCKED forced by level, only reports the required
            // level.
            SlidingMenuAvatar.instance.OnChangeItemLockedEvent(item.fairyLevelRequired);
        }
    }

    /// <summary>
    /// Logs the spend under a name built from the item type's enum name, an underscore and the
    /// material name. It then marks the item owned, records the purchase with PlayerManager,
    /// applies the item and switches the cell to the owned look.
    /// </summary>
    void OnBuyItemWithInGameCurrency()
    {
        int spendInApp = item.costInGame;          
        string itemName = item.type.ToString() + "_" + this.itemMaterial;
        GoogleAnalytics.LogEvent("Spend", "Style",itemName , spendInApp);

        item.state = eItemState.OWNED;
        PlayerManager.AvatarItemPurchased(item.id, item.type, eCurrencyType.IN_GAME, item.costInGame, true);
        SlidingMenuAvatar.instance.OnChangeItemEvent(item.type, this.itemMaterial,string.Empty,itemIndex);

        // These four toggles match the OWNED branch of Init, and the other elements keep the state
        // Init gave them.
        sprTick.gameObject.SetActive(true);
        sprPadlock.gameObject.SetActive(false);
        txtCurrencyInGame.gameObject.SetActive(false);
        sprCurrencyIcon.gameObject.SetActive(false);

        PopupBuyItem.BuyItemWithInGameCurrency -= OnBuyItemWithInGameCurrency;
        PopupBuyItem.DontBuyItem -= OnDontBuyItem;

    }

    /// <summary>
    /// A declined purchase only unsubscribes, leaving the item unowned and the cell unchanged.
    /// </summary>
    void OnDontBuyItem()
    {
        PopupBuyItem.BuyItemWithInGameCurrency -= OnBuyItemWithInGameCurrency;
        PopupBuyItem.DontBuyItem -= OnDontBuyItem;

    }
}
