using UnityEngine;

/// <summary>
/// One premium shop tile: a real-money bundle, or a video ad offer when no item is set.
/// </summary>
public class UI_PremiumItem : MonoBehaviour {

    // Public Members
    public string m_bundleName;
    public string m_localisationString;
    public UILabel m_lblPurchaseName;
    public UILabel m_lblPurchasePrice;
    public UILabel m_lblAmount;
    public UISprite m_imgProduct;
    public UISprite m_imgPriceBackground;
    public GameObject m_objSpacer;

    // Member cache
    UI_PremiumShop.PremiumShopCategory m_shopCat;
    /// <summary>
    /// Null marks a video ad offer; AttemptBuyItem decides on this.
    /// </summary>
    IAPItem m_itemToBuy = null;

	// Use this for initialization
	void Start () {
	
	}

    internal IAPItem ItemToBuy 
    {
        get { return m_itemToBuy; }
    }
	
	// Update is called once per frame
	void Update () {
	}

    /// <summary>
    /// Create the widget anchor for the item
    /// </summary>
    /// <param name="previousItem"></param>
    internal void SetAnchorFor(UI_PremiumItem previousItem)
    {
        // Get the widget
        UIWidget item = this.gameObject.GetComponent<UIWidget>();

        // cache width
        int widgetWidth = item.width;

        // Define the left anchor
        item.leftAnchor.target = previousItem.transform;
        // Starts 14 units right of the previous item's right edge, keeping the same width and
        // height as that item.
        item.leftAnchor.relative = 1;
        item.leftAnchor.absolute = 14;

        // Define the right anchor
        item.rightAnchor.target = previousItem.transform;
        item.rightAnchor.relative = 1;
        // The right edge is placed from the same point so the cached width is kept.
        item.rightAnchor.absolute = item.leftAnchor.absolute + widgetWidth;

        // Define the top anchor
        item.topAnchor.target = previousItem.transform;
        item.topAnchor.relative = 1;
        item.topAnchor.absolute = 0;

        // Define the bottom anchor
        item.bottomAnchor.target = previousItem.transform;
        item.bottomAnchor.relative = 0;
        item.bottomAnchor.absolute = 0;

        // Make sure the width is unchanged
        item.width = widgetWidth;
    }

    /// <summary>
    /// Frees the widget from the previous item so it can be placed on its own again.
    /// </summary>
    internal void ClearAnchor()
    {
        // Get the widget
        UIWidget item = this.gameObject.GetComponent<UIWidget>();

        // cache width
        int widgetWidth = item.width;

        // Clear Anchors.
        item.leftAnchor.target = null;
        item.rightAnchor.target = null;
        item.topAnchor.target = null;
        item.bottomAnchor.target = null;

        // Reset width.
        item.width = widgetWidth;
    }

    /// <summary>
    /// Set up to show an offer to play a regular video in 
    /// exchange for premium resources
    /// </summary>
    /// <param name="shopCategory"></param>
    internal void SetUpForVideos(UI_PremiumShop.PremiumShopCategory shopCategory)
    {
        string productName = string.Empty;
        string priceBgName = "dec_IAP_blue";
        // Categories not listed keep the current colour and an empty product sprite.
        Color lblCol = m_lblPurchaseName.effectColor;
        switch (shopCategory)
        {
            case UI_PremiumShop.PremiumShopCategory.Sapphires:
                lblCol = new Color(22f / 255f, 68f / 255f, 122f / 255f);
                priceBgName = "dec_IAP_blue";
                productName = "btn_VideoSapphires";
                break;
            case UI_PremiumShop.PremiumShopCategory.Hearts:
                lblCol = new Color(107f / 255f, 6f / 255f, 56f / 255f);
                priceBgName = "dec_IAP_red";
                productName = "btn_VideoHearts";
                break;
        }

        // Store shop category for use on press.
        m_shopCat = shopCategory;

        // Update the Icon
        m_imgProduct.spriteName = productName;

        // Hide numeric specifiers not required for this object type
        m_lblPurchasePrice.gameObject.SetActive(false);
        m_lblAmount.gameObject.SetActive(false);

        m_lblPurchaseName.gameObject.SetActive(false);
        m_lblPurchaseName.effectColor = lblCol;

        m_imgPriceBackground.gameObject.SetActive(false);
    }

    /// <summary>
    /// Set up this item based on the data of the provided IAP Item
    /// </summary>
    /// <param name="item"></param>
    internal void SetUpForIAP(IAPItem item, UI_PremiumShop.PremiumShopCategory shopCategory)
    {

        // Store the item to purchase against
        m_itemToBuy = item;
        
        string productName = string.Empty;
        switch (item.Category)
        {
            case IAPInfo.Category.SAPPHIRES:
                // Sprite name from the bundle size number, e.g. size 2 gives "Heart_Pack_2".
                productName = "Sapphire_Pack_" + (int)item.Size;
                break;
            case IAPInfo.Category.HEARTS:
                productName = "Heart_Pack_" + (int)item.Size;
                break;
            case IAPInfo.Category.UNLOCK:
                productName = "btn_WFSpro";
                // Unlock items show no quantity.
                m_lblAmount.gameObject.SetActive(false);
                break;
        }

        // Update the Icon
        m_imgProduct.spriteName = productName;

        // Update the price
        m_lblPurchasePrice.text = item.ItemPrice;

        // Update the quantity
        m_lblAmount.text = item.Quantity.ToString();

        // Update name
        if (item.Category != IAPInfo.Category.UNLOCK)
        {
            // Show the correct category label
            string locString = "POPUP_" + item.Category + "_" + item.Size;
            m_lblPurchaseName.text = TextManager.GetText(locString);
        }
        else
            m_lblPurchaseName.text = item.ItemTitle;

        // Evaluate the price/name label background and the name effect color
        string priceBgName = "dec_IAP_blue";
        Color lblCol = m_lblPurchaseName.effectColor;
        switch (shopCategory)
        {
            case UI_PremiumShop.PremiumShopCategory.Sapphires:
                lblCol = new Color(22f/255f, 68f/255f, 122f/255f);
                priceBgName = "dec_IAP_blue";
                break;
            case UI_PremiumShop.PremiumShopCategory.Hearts:
                lblCol = new Color(107f/255f, 6f/255f, 56f/255f);
                priceBgName = "dec_IAP_red";
                break;
        }

        // Update the effect color;
        m_lblPurchaseName.effectColor = lblCol;
        // Update Background
        m_imgPriceBackground.spriteName = priceBgName;
    }

    /// <summary>
    /// Attempt to purchase this item
    /// </summary>
    public void AttemptBuyItem()
    {
        // Video offers never set ItemToBuy, so they go to the ad path.
        if (ItemToBuy != null)
            AttemptPurchase();
        else
            TryToPlayRewardVideo();
    }    
    
    /// <summary>
    /// Attempt purchase
    /// </summary>
    void AttemptPurchase()
    {
        // Hide view while processing
        if (UI_PremiumShop.instance != null)
            UI_PremiumShop.instance.LockView(true);

        // Register purchase flags
        UI_PremiumShop.PurchasePending = true;

        // Make sure delegate is defined
        if (IAPManager.DelegatePurchaseCompleted == null)
            IAPManager.DelegatePurchaseCompleted = new IAPManager.IAPManagerPurchaseEventDelegate(UI_PremiumShop.PurchaseEventComplete);

        // Attempt the item purchase
        IAPManager.instance.PurchaseProduct(ItemToBuy.Category, ItemToBuy.Size);
    }

    private void TryToPlayRewardVideo()
    {
        if (VideoAdManager.Instance != null)
        {
            // Plays an ad only if one is ready for this tile's currency; otherwise the player is
            // told none are left.
            if (m_shopCat == UI_PremiumShop.PremiumShopCategory.Sapphires
                && VideoAdManager.Instance.IsAdReadyPremium())
                VideoAdManager.Instance.PlayAdVideoPremium();
            else if (m_shopCat == UI_PremiumShop.PremiumShopCategory.Hearts
                && VideoAdManager.Instance.IsAdReadyInGame())
                VideoAdManager.Instance.PlayAdVideoInGame();
            else// Inform the player they are out of rewards
                Utils.showMessage(UI_PremiumShop.instance.gameObject, string.Empty, TextManager.GetText("NO_MORE_VIDEO"));
        }
        else
        {
            Utils.DebugLog("VideoAdManager.Instance!=null ");
        }
    }

    internal void Destroy()
    {
        if (this.gameObject != null)
            Destroy(this.gameObject);
    }
}
