/*
 * Drives a shop popup that switches between heart and sapphire bundles, a scrolling list of style
 * packs, and a detail view for a single avatar or dorm pack. Every Show variant blocks other input
 * through BlockInputEvent, turns on the render camera and the GuiElements child, then hands off to
 * SetState, which toggles the panels and fills the text for the chosen state; Hide reverses this.
 * Style pack data arrives asynchronously: a fetch goes through ServerManager, gettingPackData
 * stops duplicate requests, and the success handler updates StylePacksManager and redraws the list
 * if it is still showing. Real-money bundles lock the view, register PurchaseEventComplete as the
 * IAP callback and credit currency on success, while style packs are paid for directly with
 * in-game currency.
 */
using System;
using System.Collections.Generic;
using JsonFx.Json;
using UnityEngine;

public class PopupShop : MonoBehaviour
{
    /// <summary>
    /// View states handled by SetState; the first five match ShowTab indices 0 to 4, and Hide sets
    /// NULL so pending fetch results do not redraw a hidden popup.
    /// </summary>
    private enum eState
    {
        HEARTS,
        SAPPHIRES,
        STYLE_PACK_LIST,
        STYLE_PACK_BOUTIQUE,
        STYLE_PACK_DORM,
        NUM_STATES,
        NULL
    }

    /// <summary>
    /// Tab numbers for Show and ShowTab: 0 hearts, 1 sapphires, 2 the style pack list.
    /// </summary>
    public enum eShopTabs
    {
        HEARTS,
        SAPPHIRES,
        STYLEPACKS
    }

    /// <summary>
    /// Static handle to the popup, assigned in Awake; if several popups wake, the last one wins.
    /// </summary>
    public static PopupShop instance = null;
  
    /// <summary>
    /// Raised with true by every Show variant and with false by Hide; each raise is null-checked
    /// because the event has no subscribers until someone listens.
    /// </summary>
    public static event Action<bool> BlockInputEvent;
    /// <summary>
    /// Raised after an in-game currency purchase succeeds, with the pack id and true for an avatar
    /// pack or false for a dorm pack.
    /// </summary>
    public static event Action<string, bool> StylePackPurchased;
    
    public GameObject   pfbStylePackGroup;
    public UIScrollList scrollListStylePacks;
    public GameObject   btnsSocial;
    
    public PopupShopItem itemPurse;
    public PopupShopItem itemHandbag;
    public PopupShopItem itemMessengerBag;
    public PopupShopItem itemSuitcase;
    public EMS_UIRadioBtn rBtnHearts;
    public EMS_UIRadioBtn rBtnSapphires;
    public EMS_UIRadioBtn rBtnStylePacks;
    public GameObject fadePanel;

    public Camera renderCamera;
    public GameObject   pfbIAPManager;
    public SpriteText txtDescription;
    /// <summary>
    /// World position of txtDescription captured in Awake; the hearts and sapphires states restore
    /// it.
    /// </summary>
    private Vector3 posDescriptionDefault = Vector3.zero;

    public GameObject containerSPackAvatar;
    public UIEZButton btnBuyAvatar;
    public UIEZButton btnNoThanksAvatar;
    public UIEZButton btnOwnedAvatar;
    public SpriteText txtDescSPackAvatar;
    public SpriteText txtCostSPackAvatar;
    public SimpleSprite sprAvatar;
    public SimpleSprite sprIconHair;
    public SimpleSprite sprIconTop;
    public SimpleSprite sprIconLegs;
    public SimpleSprite sprIconFeet;
    public SimpleSprite sprIconItem01;
    public SimpleSprite sprIconItem02;

    public GameObject containerSPackDorm;
    public UIEZButton btnBuyDorm;
    public UIEZButton btnNoThanksDorm;
    public UIEZButton btnOwnedDorm;
    public SpriteText txtDescSPackDorm;
    public SpriteText txtCostSPackDorm;
    public SimpleSprite sprDormItems;

    private GameObject guiElements;

    /// <summary>
    /// Last state given to SetState; the fetch success handler reads it to decide whether to
    /// redraw, and OnItemSelectedEvent reads it to choose the currency category.
    /// </summary>
    private eState      currentState;
    /// <summary>
    /// Pack shown by the boutique and dorm views and bought by OnPurchaseStylePack; only
    /// ShowStylePack sets it, so ShowTab 3 or 4 show whatever id was set last.
    /// </summary>
    private string      currentIdSPack      = string.Empty;
    private List<object> alneroStylePacks = null;
    /// <summary>
    /// Set after a successful fetch; cleared when a fetch fails or when the list of available packs
    /// comes back empty.
    /// </summary>
    private bool        isPackDataAvailable = false;
    /// <summary>
    /// True while a pack fetch is outstanding; both fetch handlers reset it, so exactly one request
    /// runs at a time.
    /// </summary>
    private bool        gettingPackData     = false;

    /// <summary>
    /// A shopArea of 1 opens sapphires; any other value, 2 included, opens hearts.
    /// </summary>
    public void Show(int shopArea = 0)
    {
        // Block input to vewport panels
        if (BlockInputEvent != null)
        {
            BlockInputEvent(true);
        }

        // Set camera
        renderCamera.gameObject.SetActive(true);
        guiElements.SetActive(true);

        // Update state
        if (shopArea == 1)
        {
            SetState(eState.SAPPHIRES);
        }
        else
        {
            SetState(eState.HEARTS);
        }

        // Prefetches pack data in the background on first open, so the style pack tab can fill
        // later without waiting; skipped while a request is already running.
        if (!isPackDataAvailable && ServerManager.instance != null && !gettingPackData )
        {
            gettingPackData = true;
            ServerManager.instance.FetchStylePacksList();
        }


    }

    /// <summary>
    /// Switches tabs without blocking input or enabling the camera, so the popup must already be
    /// shown; indices outside 0 to 4 leave the state unchanged.
    /// </summary>
    public void ShowTab( int TabIndex )
    {
        switch (TabIndex)
        {
            case 0:
                SetState(eState.HEARTS);
                break;
            case 1:
                SetState(eState.SAPPHIRES);
                break;
            case 2:
                SetState(eState.STYLE_PACK_LIST);
                break;
            case 3:
                SetState(eState.STYLE_PACK_BOUTIQUE);
                break;
            case 4:
                SetState(eState.STYLE_PACK_DORM);
                break;
            default:
                break;
        }
    }


    public void ShowStylePacks()
    {
        // Block input to vewport panels
        if (BlockInputEvent != null)
        {
            BlockInputEvent(true);
        }

        // Set camera
        renderCamera.gameObject.SetActive(true);
        guiElements.SetActive(true);

        // Update state
        SetState(eState.STYLE_PACK_LIST);

    }

    /// <summary>
    /// The id is stored before SetState because both detail states read currentIdSPack; a category
    /// of exactly "avatar" opens the boutique view, and any other category opens the dorm view.
    /// </summary>
    public void ShowStylePack(string itemId)
    {
        // Block input to vewport panels
        if (BlockInputEvent != null)
        {
            BlockInputEvent(true);
        }

        // Set camera
        renderCamera.gameObject.SetActive(true);
        guiElements.SetActive(true);

        currentIdSPack = itemId;
        if (StylePacksManager.GetPackCategory(currentIdSPack) == "avatar")
        {
            SetState(eState.STYLE_PACK_BOUTIQUE);
        }
        else
        {
            SetState(eState.STYLE_PACK_DORM);
        }
    }


    /// <summary>
    /// Does the same as ShowStylePacks and opens the pack list.
    /// </summary>
    public void ShowNews()
    {
        // Block input to vewport panels
        if (BlockInputEvent != null)
        {
            BlockInputEvent(true);
        }

        // Set camera
        renderCamera.gameObject.SetActive(true);
        guiElements.SetActive(true);

        // Update state
        SetState(eState.STYLE_PACK_LIST);
    }
    
    public void Hide()
    {
        // Unlock input to vewport panels
        if (BlockInputEvent != null)
        {
            BlockInputEvent(false);
        }

        // Clearing the state means a fetch that finishes after closing does not rebuild the list,
        // because the success handler redraws only in STYLE_PACK_LIST.
        currentState = eState.NULL;
        
        // Unset camera
        renderCamera.gameObject.SetActive(false);
        guiElements.SetActive(false);
        
        if ( null != SoundFXManager.instance )
		    SoundFXManager.instance.PlaySound( "ClosePanel", 1.0f );	// playDiaryCloseSnd
    }

    //**************************************************
    void OnEnable()
    {
        // Subscribes only while enabled; OnDisable removes the same handlers so a disabled popup
        // stops reacting to fetch results.
        ServerManager.FetchPacksSuccessEvent += OnFetchPacksSuccessEvent;
        ServerManager.FetchPacksFailEvent += OnFetchPacksFailEvent;
    }
    void OnDisable()
    {
        ServerManager.FetchPacksSuccessEvent -= OnFetchPacksSuccessEvent;
        ServerManager.FetchPacksFailEvent -= OnFetchPacksFailEvent;
    }

    private void Awake()
    {
        // Creates the IAP manager from its prefab when none exists, which is needed because
        // SetState and purchases call IAPManager.instance directly.
        instance = this;
        if (IAPManager.instance == null)
        {
            Instantiate(pfbIAPManager);
        }
        // Captured before any state moves the text, so it holds the layout position.
        posDescriptionDefault = txtDescription.transform.position;

        // The child named GuiElements holds the visible UI; it stays hidden until a Show variant
        // enables it.
        guiElements = transform.FindChild("GuiElements").gameObject;
        if (null != guiElements)
        {
            guiElements.SetActive(false);
        }

    }

    //**************************************************
    private void OnFetchPacksSuccessEvent( List<object> stylePacks )
    {
        // A null list leaves availability unchanged, but gettingPackData is still reset below so a
        // later request can run.
        if ( stylePacks != null )
        {
            StylePacksManager.UpdatePacksWithServerData(stylePacks);
            isPackDataAvailable = true;

            // Needs a refresh on new data?
            if (currentState == eState.STYLE_PACK_LIST)
            {
                SetState(eState.STYLE_PACK_LIST);
            }
        }

        gettingPackData = false;
    }

    /// <summary>
    /// Clears availability so the next list view or Show call starts a new fetch.
    /// </summary>
    private void OnFetchPacksFailEvent()
    {
        Utils.DebugLog("PopupShop - OnFetchPacksFailEvent");


        if (alneroStylePacks != null)
        {
            alneroStylePacks.Clear();
        }
        isPackDataAvailable = false;
        
        gettingPackData = false;
    }

    //**************************************************
    private void CategorySelected(int shopCategory)
    {
        switch (shopCategory)
        {
            case 0:
                SetState(eState.HEARTS);
                break;
            case 1:
                SetState(eState.SAPPHIRES);
                break;
            case 2:
                SetState(eState.STYLE_PACK_LIST);
                break;
            default:
                break;
        }
        
        if ( null != SoundFXManager.instance )
		    SoundFXManager.instance.PlaySound( "OpenDiaryShop", 1.0f );	// playDiaryShopSnd
    }

    /// <summary>
    /// The four tiles are in a fixed order, and index i is cast to IAPInfo.Size, so the purse is
    /// size 0 and the suitcase size 3; category is ignored when isActive is false.
    /// </summary>
    private void SetConsumables(bool isActive, IAPInfo.Category category = IAPInfo.Category.HEARTS)
    {
        PopupShopItem[] aItems = { itemPurse, itemHandbag, itemMessengerBag, itemSuitcase};
        for(int i = 0; i < aItems.Length; ++i)
        {
            aItems[i].gameObject.SetActive(isActive);
        }
        
        if(isActive)
        {
            for (int i = 0; i < aItems.Length; ++i)
            {
                IAPInfo.Size size   = (IAPInfo.Size)i;
              
                IAPItem iapItem = IAPManager.instance.GetIAPItem(category, size);
                // A tile whose IAP lookup returns null stays active and keeps whatever it showed
                // before.
                if(iapItem != null)
                {
                    // The bundle quantity goes into the tile's in-game figure, which PopupShopItem
                    // shows as txtPriceInGame.
                    aItems[i].Init(category, size, iapItem.Quantity, iapItem.ItemPrice);
                }
            }
        }
    }

    /// <summary>
    /// Each branch sets the visibility of every panel, so the result does not depend on which state
    /// came before.
    /// </summary>
    private void SetState(eState nextState)
    {
        currentState = nextState;
        switch (currentState)
        {
            case eState.HEARTS:
                // With the store unavailable the bundles are hidden and an unavailable message
                // replaces the description.
                if (IAPManager.instance.IsStoreAvailable())
                {
                    SetConsumables(true, IAPInfo.Category.HEARTS);
                    txtDescription.transform.position = posDescriptionDefault;
                    txtDescription.Text = TextManager.GetText("POPUP_SHOP_HEARTS_DESC");
                }
                else
                {
                    SetConsumables(false, IAPInfo.Category.HEARTS);
                    txtDescription.transform.position = posDescriptionDefault;
                    txtDescription.Text = TextManager.GetText("POPUP_SHOP_UNAVAILABLE");
                    txtDescription.gameObject.SetActive(true);
                    
                }
                rBtnHearts.SetState(0);
                rBtnHearts.ResetRadioButtonsInGroup();
                btnsSocial.SetActive(false);
                // The list is cleared and hidden so pack rows from an earlier list view do not
                // stay behind the bundles.
                scrollListStylePacks.ClearList(true);
                scrollListStylePacks.gameObject.SetActive(false);
                containerSPackAvatar.SetActive(false);
                containerSPackDorm.SetActive(false);
                break;

            case eState.SAPPHIRES:
                if (IAPManager.instance.IsStoreAvailable())
                {
                    SetConsumables(true, IAPInfo.Category.SAPPHIRES);
                    txtDescription.transform.position = posDescriptionDefault;
                    txtDescription.Text = TextManager.GetText("POPUP_SHOP_SAPHIRES_DESC");
                }
                else
                {
                    SetConsumables(false, IAPInfo.Category.SAPPHIRES);
                    txtDescription.transform.position = posDescriptionDefault;
                    txtDescription.Text = TextManager.GetText("POPUP_SHOP_UNAVAILABLE");
                    txtDescription.gameObject.SetActive(true);  
                }
                rBtnSapphires.SetState(0);
                rBtnSapphires.ResetRadioButtonsInGroup();
                btnsSocial.SetActive(false);
                scrollListStylePacks.ClearList(true);
                scrollListStylePacks.gameObject.SetActive(false);
                containerSPackAvatar.SetActive(false);
                containerSPackDorm.SetActive(false);
                break;
            
            case eState.STYLE_PACK_LIST:
                //----------------------------------------------
                SetConsumables(false);
                containerSPackAvatar.SetActive(false);
                containerSPackDorm.SetActive(false);

                // Locked test
                if( PlayerManager.FairyLevel < 1 )
                {
                    scrollListStylePacks.ClearList(true);
                    scrollListStylePacks.gameObject.SetActive(false);
                    txtDescription.Text = TextManager.GetText("POPUP_SHOP_PACKS_UNAVAILABLE");
                }
                else
                {
                    bool bShowPacks = true;
                    if (!isPackDataAvailable)
                    {
                        bShowPacks = false;
                    }

                    if (bShowPacks)
                    {
                        txtDescription.Text = TextManager.GetText("POPUP_SHOP_PACKS_DESC");
                        rBtnStylePacks.SetState(0);
                        rBtnStylePacks.ResetRadioButtonsInGroup();

                        scrollListStylePacks.gameObject.SetActive(true);

                        scrollListStylePacks.ClearList(true);
                        // Rebuilt from PlayerManager on every entry, so the rows match the current
                        // data each time the tab opens.
                        List<PlayerManager.PlayerStylePackData> packsAvailable = PlayerManager.GetStylePacksAvailable();

                        // An empty list is treated like missing data: availability is cleared and
                        // a new fetch is started unless one is running.
                        if (packsAvailable.Count == 0)
                        {
                            Utils.DebugLog("PACKLIST EMPTY");

                            isPackDataAvailable = false;
                            scrollListStylePacks.gameObject.SetActive(false);
                            txtDescription.Text = TextManager.GetText("POPUP_SHOP_UNAVAILABLE");

                            // Request packs?
                            if (ServerManager.instance != null && !gettingPackData)
                            {
                                gettingPackData = true;
                                ServerManager.instance.FetchStylePacksList();
                            }
                        }
                        else
                        {
                            UIListItemContainer uiItem = null;
                            PopupStylePackGroup packGroup = null;

                            // Each pass uses two entries because the index is decremented again
                            // inside; with 5 packs, rows pair entries 4 and 3, then 2 and 1, then
                            // entry 0 alone with an empty partner.
                            for (int i = packsAvailable.Count - 1; i >= 0; --i)
                            {
                                string idPrev = string.Empty;
                                string idCurrent = string.Empty;
                                idCurrent = packsAvailable[i].Id;
                                // When the count is odd this leaves idPrev empty for the last row
                                // and ends the loop on the next check.
                                if (--i >= 0)
                                {
                                    idPrev = packsAvailable[i].Id;
                                }

                                // A row is created only when both ids have pack type COSMETIC
                                // (an empty partner is a slot the row hides); otherwise both
                                // entries of the pair are left out.
                                if ((idPrev == string.Empty || StylePacksManager.GetPackType(idPrev) == ePackType.COSMETIC)
                                    && StylePacksManager.GetPackType(idCurrent) == ePackType.COSMETIC)
                                {
                                    uiItem = (UIListItemContainer)scrollListStylePacks.CreateItem(pfbStylePackGroup);
                                    packGroup = uiItem.transform.GetComponent<PopupStylePackGroup>();
                                    packGroup.Init(idPrev, idCurrent);

                                }
                            }
                        }
                    }
                    else
                    {
                        scrollListStylePacks.ClearList(true);
                        scrollListStylePacks.gameObject.SetActive(false);
                        txtDescription.Text = TextManager.GetText("POPUP_SHOP_UNAVAILABLE");

                        // Request packs?
                        if (ServerManager.instance != null && !gettingPackData)
                        {
                            gettingPackData = true;
                            ServerManager.instance.FetchStylePacksList();
                        }
                    }
                }

                
                break;

            // The avatar detail view keeps the style pack tab selected and hides every other
            // container.
            case eState.STYLE_PACK_BOUTIQUE:
                // Set tabs
                rBtnStylePacks.SetState(0);
                rBtnStylePacks.ResetRadioButtonsInGroup();

                // Set containers
                SetConsumables(false);
                containerSPackDorm.SetActive(false);
                scrollListStylePacks.ClearList(true);
                scrollListStylePacks.gameObject.SetActive(false);
                containerSPackAvatar.SetActive(true);

                txtDescription.Text = StylePacksManager.GetPackName(currentIdSPack);
                txtDescSPackAvatar.Text = StylePacksManager.GetPackDescription(currentIdSPack);
                
                // Owned packs show only the owned button and no cost; otherwise buy and decline
                // buttons appear with the in-game price.
                if (PlayerManager.GetStylePackState(currentIdSPack) == eItemState.OWNED)
                {
                    btnBuyAvatar.gameObject.SetActive(false);
                    btnNoThanksAvatar.gameObject.SetActive(false);
                    btnOwnedAvatar.gameObject.SetActive(true);
                    txtCostSPackAvatar.Text = string.Empty;
                }
                else
                {
                    btnBuyAvatar.gameObject.SetActive(true);
                    btnNoThanksAvatar.gameObject.SetActive(true);
                    btnOwnedAvatar.gameObject.SetActive(false);
                    txtCostSPackAvatar.Text = StylePacksManager.GetPackInGameCost(currentIdSPack).ToString();
                }

                sprAvatar.SetTexture(StylePacksManager.GetPackArt(currentIdSPack));


                // Set parts
                bool isSlot01Set = false;
                bool isSlot02Set = false;

                // Disable all slots
                sprIconHair.transform.parent.gameObject.SetActive(false);
                sprIconTop.transform.parent.gameObject.SetActive(false);
                sprIconLegs.transform.parent.gameObject.SetActive(false);
                sprIconFeet.transform.parent.gameObject.SetActive(false);
                sprIconItem01.transform.parent.gameObject.SetActive(false);
                sprIconItem02.transform.parent.gameObject.SetActive(false);

                // Slots were all hidden just above, so only categories present in this pack end up
                // visible.
                List<AvatarItemData> items = AvatarItemsManager.GetItemsByStylePackId(currentIdSPack);
                foreach (AvatarItemData item in items)
                {
                    switch (item.type)
                    {
                        case eBodyCategory.HAIR:
                            sprIconHair.transform.parent.gameObject.SetActive(true);
                            sprIconHair.SetTexture(ResourcesAvatar.instance.GetIconTexture(eBodyCategory.HAIR, item.texture2D));
                            break;
                        
                        case eBodyCategory.TOP:
                            sprIconTop.transform.parent.gameObject.SetActive(true);
                            sprIconTop.SetTexture(ResourcesAvatar.instance.GetIconTexture(eBodyCategory.TOP, item.texture2D));
                            break;

                        case eBodyCategory.LEGS:
                            sprIconLegs.transform.parent.gameObject.SetActive(true);
                            sprIconLegs.SetTexture(ResourcesAvatar.instance.GetIconTexture(eBodyCategory.LEGS, item.texture2D));
                            break;

                        // Skirts share the legs slot with trousers.
                        case eBodyCategory.SKIRT:
                            sprIconLegs.transform.parent.gameObject.SetActive(true);
                            sprIconLegs.SetTexture(ResourcesAvatar.instance.GetIconTexture(eBodyCategory.SKIRT, item.texture2D));
                            break;

                        case eBodyCategory.FEET:
                            sprIconFeet.transform.parent.gameObject.SetActive(true);
                            sprIconFeet.SetTexture(ResourcesAvatar.instance.GetIconTexture(eBodyCategory.FEET, item.texture2D));
                            break;

                        case eBodyCategory.BRACELET:
                            // Only bracelets whose texture name contains "right" in any case are
                            // shown, so a left and right pair takes one slot.
                            if (item.texture2D.ToLower().Contains("right"))
                            {
                                if (!isSlot01Set)
                                {
                                    sprIconItem01.transform.parent.gameObject.SetActive(true);
                                    sprIconItem01.SetTexture(ResourcesAvatar.instance.GetIconTexture(eBodyCategory.BRACELET, item.texture2D));
                                    isSlot01Set = true;
                                }
                                else if (!isSlot02Set)
                                {
                                    sprIconItem02.transform.parent.gameObject.SetActive(true);
                                    sprIconItem02.SetTexture(ResourcesAvatar.instance.GetIconTexture(eBodyCategory.BRACELET, item.texture2D));
                                    isSlot02Set = true;
                                }
                            }
                            break;
                        
                        case eBodyCategory.GLASSES:
                            if (!isSlot01Set)
                            {
                                sprIconItem01.transform.parent.gameObject.SetActive(true);
                                sprIconItem01.SetTexture(ResourcesAvatar.instance.GetIconTexture(eBodyCategory.GLASSES, item.texture2D));
                                isSlot01Set = true;
                            }
                            else if (!isSlot02Set)
                            {
                                sprIconItem02.transform.parent.gameObject.SetActive(true);
                                sprIconItem02.SetTexture(ResourcesAvatar.instance.GetIconTexture(eBodyCategory.GLASSES, item.texture2D));
                                isSlot02Set = true;
                            }
                            break;

                        case eBodyCategory.NECKLACE:
                            if (!isSlot01Set)
                            {
                                sprIconItem01.transform.parent.gameObject.SetActive(true);
                                sprIconItem01.SetTexture(ResourcesAvatar.instance.GetIconTexture(eBodyCategory.NECKLACE, item.texture2D));
                                isSlot01Set = true;
                            }
                            else if (!isSlot02Set)
                            {
                                sprIconItem02.transform.parent.gameObject.SetActive(true);
                                sprIconItem02.SetTexture(ResourcesAvatar.instance.GetIconTexture(eBodyCategory.NECKLACE, item.texture2D));
                                isSlot02Set = true;
                            }
                            break;

                        case eBodyCategory.WATCH:
                            // Watches follow the same rule as bracelets: only the "right" texture
                            // is shown.
                            if (item.texture2D.ToLower().Contains("right"))
                            {
                                if (!isSlot01Set)
                                {
                                    sprIconItem01.transform.parent.gameObject.SetActive(true);
                                    sprIconItem01.SetTexture(ResourcesAvatar.instance.GetIconTexture(eBodyCategory.WATCH, item.texture2D));
                                    isSlot01Set = true;
                                }
                                else if (!isSlot02Set)
                                {
                                    sprIconItem02.transform.parent.gameObject.SetActive(true);
                                    sprIconItem02.SetTexture(ResourcesAvatar.instance.GetIconTexture(eBodyCategory.WATCH, item.texture2D));
                                    isSlot02Set = true;
                                }
                            }
                            break;
                        default:
                            break;
                    }
                }

                break;

            // The dorm detail view uses a single art sprite for all items instead of per-part
            // icons.
            case eState.STYLE_PACK_DORM:
                // Set tabs
                rBtnStylePacks.SetState(0);
                rBtnStylePacks.ResetRadioButtonsInGroup();

                // Set containers
                SetConsumables(false);
                containerSPackAvatar.SetActive(false);
                scrollListStylePacks.ClearList(true);
                scrollListStylePacks.gameObject.SetActive(false);
                containerSPackDorm.SetActive(true);

                txtDescription.Text = StylePacksManager.GetPackName(currentIdSPack);
                txtDescSPackDorm.Text = StylePacksManager.GetPackDescription(currentIdSPack);

                // Same owned or buyable button logic as the avatar view, applied to the dorm
                // controls.
                if (PlayerManager.GetStylePackState(currentIdSPack) == eItemState.OWNED)
                {
                    btnBuyDorm.gameObject.SetActive(false);
                    btnNoThanksDorm.gameObject.SetActive(false);
                    btnOwnedDorm.gameObject.SetActive(true);
                    txtCostSPackDorm.Text = string.Empty;
                }
                else
                {
                    btnBuyDorm.gameObject.SetActive(true);
                    btnNoThanksDorm.gameObject.SetActive(true);
                    btnOwnedDorm.gameObject.SetActive(false);
                    txtCostSPackDorm.Text = StylePacksManager.GetPackInGameCost(currentIdSPack).ToString();
                }

                sprDormItems.SetTexture(StylePacksManager.GetPackArt(currentIdSPack));

                break;

            default:
                break;
        }
    }

    /// <summary>
    /// isAvatarPack 1 means an avatar pack and any other value a dorm pack; a cost of 50 against a
    /// balance of 40 only shows the message in the matching view, while a cost equal to the balance
    /// is allowed.
    /// </summary>
    private void OnPurchaseStylePack( int isAvatarPack )
    {
        int     inGameCost  = StylePacksManager.GetPackInGameCost( currentIdSPack );
        bool    isAvatar    = (isAvatarPack == 1) ? true : false;

        // can afford the product
        if ( inGameCost > PlayerManager.CurrencyInGame )
        {
            if( isAvatar )
                txtDescSPackAvatar.Text = "Sorry, you need more hearts to purchase this Style Boost";
            else
                txtDescSPackDorm.Text = "Sorry, you need more hearts to purchase this Style Boost";
        }
        else
        {
            int     balance = inGameCost;
            float   value   = PlayerManager.CurrencyInGame;
            // value is forced to at least 1 before it is read.
            if (value <= 0)
                value = 1;

            // The pack id is sent to analytics as the label, with the cost as the event value.
            string  item    = currentIdSPack;

            // Analytics
            GoogleAnalytics.LogEvent( "Spend", "Pack", item, balance );

            // player accepted the cost
            PlayerManager.StylePackPurchased( currentIdSPack, eCurrencyType.IN_GAME, inGameCost, true );

            // Pack purchased event
            if ( StylePackPurchased != null )
            {
                StylePackPurchased( currentIdSPack, isAvatar );
            }

            Hide();
        }
    }

    /// <summary>
    /// Opens an external page only outside the editor; in the editor the handler just logs.
    /// </summary>
    private void OnWinxClubEvent()
    {
        Utils.DebugLog( "WinxClub ..." );
        if ( !Application.isEditor )
            Application.OpenURL( "http://www.fairies.example" );
    }

    private void OnFacebookEvent()
    {
        Utils.DebugLog( "Facebook ..." );
        if ( !Application.isEditor )
            Application.OpenURL( "https://www.facebook.com/examplefairies" );
    }

    private void OnTwitterEvent()
    {
        Utils.DebugLog( "Twitter ..." );
        if ( !Application.isEditor )
            Application.OpenURL( "https://twitter.com/examplefairies" );
    }

    private void OnYouTubeEvent()
    {
        Utils.DebugLog( "YouTube ..." );
        if ( !Application.isEditor )
            Application.OpenURL( "http://www.youtube.com/user/examplefairies" );
    }

    /// <summary>
    /// Tapping outside the panel closes it like any other Hide call.
    /// </summary>
    private void OnTapOutsidePanelEvent()
    {
        Hide();
    }

    //**********************************************
    //
    //

    private void OnItemSelectedEvent( int index )
    {
        // Purchase index

        // 1. Get item info
        IAPInfo.Category category       = IAPInfo.Category.HEARTS;
        // The index follows the same tile order as SetConsumables, so index 0 buys the purse size;
        // any state other than SAPPHIRES buys hearts.
        IAPInfo.Size     size           = (IAPInfo.Size)index;
        switch( currentState )
        {
        case eState.HEARTS:
            category = IAPInfo.Category.HEARTS;
            break;

        case eState.SAPPHIRES:
            category = IAPInfo.Category.SAPPHIRES;
            break;
        }
		
		// Lock view
		LockView( true );

        // 2. Register callback once, order is important
        IAPManager.DelegatePurchaseCompleted = PurchaseEventComplete;

        // 3. Run the purchase product command
        IAPManager.instance.PurchaseProduct(category, size);    
    }

	/// <summary>
	/// Locks UI input and shows the fade panel together, or undoes both, so the two always stay in
	/// the same state.
	/// </summary>
	private void LockView( bool bLock )
	{
		if( bLock )
		{
			// Disable input at UI
			UIManager.instance.LockInput();
			
			// Enable fade panel
			fadePanel.SetActive( true );	
		}
		else
		{
			// Enable input at UI
			UIManager.instance.UnlockInput();
			
			// Disable fade panel
			fadePanel.SetActive( false );	
		}
	}

    /// <summary>
    /// Unlocks first so input returns whether the purchase succeeded or not; on success the
    /// quantity is credited to hearts or sapphires by the item's category, and other categories are
    /// only logged.
    /// </summary>
    public void PurchaseEventComplete(bool bSuccess, IAPItem PurchasedItem, eIAPReturnCode ErrorCode )
    {
		// Unlock view
		LockView( false );
		
        if ( bSuccess )
        {
            if (PurchasedItem != null )
            {
                // Say we bought this
                Utils.DebugLog("Product Purchased: " + PurchasedItem.ItemTitle + "  (" + PurchasedItem.Quantity + ")");

                switch (PurchasedItem.Category)
                {
                    case IAPInfo.Category.HEARTS:
                        PlayerManager.AddInGameCurrency(PurchasedItem.Quantity, true);
                        break;

                    case IAPInfo.Category.SAPPHIRES:
                        PlayerManager.AddPremiumCurrency(PurchasedItem.Quantity, true);
                        break;
                }

                GoogleAnalytics.LogEvent("Pack", "Purchase", PurchasedItem.Sku, 0);
            }
        }
        else
        {
            // A failed purchase is logged as a cancel only when the item is known.
            if ( null != PurchasedItem )
                GoogleAnalytics.LogEvent( "Pack", "Cancel", PurchasedItem.Sku, 0 );                         

            Utils.DebugLog("Purchase failed!");
        }
    }
}
