/*
 * Shows either the purchase popup for a shop item or the locked-pack notice for a style pack. It
 * uses three child containers, of which at most one is visible at a time. Every Show and Hide
 * raises BlockInputEvent so listeners can block or release other input. The result leaves through
 * static events: confirming a purchase with in-game currency, or declining. Awake stores the
 * instance and finds the child objects by name, so those names must exist and Awake must run
 * before any Show.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PopupBuyItem : MonoBehaviour
{
    public enum eBuyItemType
    {
        AvatarItem,
        DormItem
    }

    /// <summary>
    /// Set in Awake to the most recently awakened popup.
    /// </summary>
    public static PopupBuyItem instance = null;

    /// <summary>
    /// Raised with true by each Show overload and with false by Hide.
    /// </summary>
    public static event Action<bool> BlockInputEvent;

    /// <summary>
    /// The popup only raises these events; it doesn't change any currency itself.
    /// </summary>
    public static event Action BuyItemWithInGameCurrency;
    public static event Action BuyItemWithPremiumCurrency;
    public static event Action DontBuyItem;
    
    public SpriteText txtMessage;
    public GameObject btnBuy;
    public GameObject btnNo;
    private GameObject containerBuyItem;
    private GameObject containerAvatarPack;
    private GameObject containerDormPack;
    private SimpleSprite sprAvatarPack;
    private SimpleSprite sprDormPack;
    private SimpleSprite sprItemIcon;
    private SpriteText txtInGameCost;
    private SpriteText txtAvatarFairyLevel;
    private SpriteText txtDormFairyLevel;
    private SpriteText txtAvatarPadlockLevel;
    private SpriteText txtDormPadlockLevel;
    private static Dictionary <string, int> gp;

    /// <summary>
    /// Shows the buy container with whatever icon and cost it held last.
    /// </summary>
    public void Show ()
    {
        if (BlockInputEvent != null)
        {
            BlockInputEvent(true);
        }
        containerBuyItem.SetActive(true);
        containerAvatarPack.SetActive(false);
        containerDormPack.SetActive(false);
    }

    // Single avatar / dorm item in the pack
    public void Show (Texture2D tex, string inGameCost, string premiumCost, eBuyItemType Type)
    {
        if (BlockInputEvent != null)
        {
            BlockInputEvent(true);
        }
        containerBuyItem.SetActive(true);
        containerAvatarPack.SetActive(false);
        containerDormPack.SetActive(false);
        sprItemIcon.SetTexture(tex);
        txtInGameCost.Text = inGameCost;
        // Choose the right message and buttons
        if (PlayerManager.CurrencyInGame >= int.Parse(inGameCost))
        {
            txtMessage.SetCharacterSize(46f);
            txtMessage.Text = TextManager.GetText("POPUP_BUYITEM_PURCHASE");
            btnBuy.SetActive(true);
            btnNo.SetActive(true);
        }
        else 
        {   
            txtMessage.SetCharacterSize(30f);
            txtMessage.Text = TextManager.GetText("POPUP_BUYITEM_NOCURRENCYHEARTS");
            btnBuy.SetActive(false);
            btnNo.SetActive(false);
        }
        switch (Type) //Change the sprite slightly depending upon the type of buy
        {
            case eBuyItemType.AvatarItem:
                sprItemIcon.Setup(195f, 150f);
                sprItemIcon.transform.localScale = new Vector3(1f, 1.335f, 1f);
                break;
            case eBuyItemType.DormItem:
                sprItemIcon.Setup(190f, 190f);
                sprItemIcon.transform.localScale = new Vector3(1.03f, 1.03f, 1f);
                break;               
        }
    }

    // Locked item
    public void Show(string packId)
    {
        if (BlockInputEvent != null)
        {
            BlockInputEvent(true);
        }
        containerBuyItem.SetActive(false);
        containerAvatarPack.SetActive(false);
        containerDormPack.SetActive(false);
        // All containers are hidden first; a category other than "avatar" or "dorm" leaves nothing
        // visible, although input has already been blocked.
        int fairyLevel = StylePacksManager.GetPackFairyLevel(packId);
        switch (StylePacksManager.GetPackCategory(packId))
        {
            case "avatar":
                containerAvatarPack.SetActive(true);
                // The sprite is looked up again if the reference cached in Awake compares as null,
                // as a destroyed Unity object does.
                if(sprAvatarPack == null)
                {
                    sprAvatarPack = containerAvatarPack.GetComponentInChildren<SimpleSprite>();
                }
                sprAvatarPack.SetTexture(StylePacksManager.GetPackArt(packId));
                // Example: fairy level 5 shows the level text followed by " 5", and the padlock
                // shows "5".
                txtAvatarFairyLevel.Text = TextManager.GetText("POPUP_LEVEL") + " " + fairyLevel;
                txtAvatarPadlockLevel.Text = fairyLevel.ToString();
                break;
            case "dorm":
                containerDormPack.SetActive(true);
                if (sprDormPack == null)
                {
                    sprDormPack = containerDormPack.GetComponentInChildren<SimpleSprite>();
                }
                sprDormPack.SetTexture(StylePacksManager.GetPackArt(packId));
                txtDormFairyLevel.Text = TextManager.GetText("POPUP_PACK_DORM_UNLOCK") + " " + TextManager.GetText("POPUP_LEVEL") + " " + fairyLevel;
                txtDormPadlockLevel.Text = fairyLevel.ToString();
                break;
        }
    }

    /// <summary>
    /// Also the delayed Invoke target after a purchase.
    /// </summary>
    public void Hide()
    {
        if (BlockInputEvent != null)
        {
            BlockInputEvent(false);
        }
        containerBuyItem.SetActive(false);
        containerAvatarPack.SetActive(false);
        containerDormPack.SetActive(false);
    }

    private void Awake()
    {
        instance = this;
        // FindChild searches direct children by name; a missing child makes the .gameObject or
        // GetComponent access throw, so these names must match the hierarchy.
        containerBuyItem = transform.FindChild("ContainerBuyItem").gameObject;
        containerAvatarPack = transform.FindChild("ContainerAvatarPack").gameObject;
        containerDormPack = transform.FindChild("ContainerDormPack").gameObject;
        sprAvatarPack = containerAvatarPack.transform.FindChild("sprAvatar").GetComponent<SimpleSprite>();
        sprDormPack = containerDormPack.transform.FindChild("sprDorm").GetComponent<SimpleSprite>();
        txtAvatarFairyLevel = containerAvatarPack.transform.FindChild("txtMessage02").GetComponent<SpriteText>();
        txtDormFairyLevel = containerDormPack.transform.FindChild("txtMessage01").GetComponent<SpriteText>();
        txtAvatarPadlockLevel = containerAvatarPack.transform.FindChild("txtFairyLevel").GetComponent<SpriteText>();
        txtDormPadlockLevel = containerDormPack.transform.FindChild("txtFairyLevel").GetComponent<SpriteText>();
        containerAvatarPack.SetActive(false);
        containerDormPack.SetActive(false);

        // The buy container is switched on briefly because GetComponentsInChildren skips inactive
        // objects by default, then switched off again. If several children share a name, the last
        // match is kept.
        if (null != containerBuyItem)
        {
            containerBuyItem.SetActive(true);
            SimpleSprite[] comps = containerBuyItem.transform.GetComponentsInChildren<SimpleSprite>();
            foreach (SimpleSprite spr in comps)
            {
                if ("sprBgItemIcon" == spr.name)
                {
                    sprItemIcon = spr;
                }
            }

            SpriteText[] comps2 = containerBuyItem.transform.GetComponentsInChildren<SpriteText>();
            foreach (SpriteText txt in comps2)
            {
                if ("txtCurrencyInGame" == txt.name)
                {
                    txtInGameCost = txt;
                }
            }
            containerBuyItem.SetActive(false);
        }
    }

    private void OnInGamePurchaseEvent()
    {
        if (null != SoundFXManager.instance)
        {
            SoundFXManager.instance.PlaySound("Buy");
        }
        if (BuyItemWithInGameCurrency != null)
        {
            BuyItemWithInGameCurrency();
        }
        // The popup stays up for 0.1 s after the purchase event before hiding and releasing input.
        Invoke("Hide", 0.1f);
    }

    /// <summary>
    /// Declining raises DontBuyItem and hides at once, releasing input.
    /// </summary>
    private void OnTapOutsidePanelEvent()
    {
        if (null != SoundFXManager.instance)
        {
            SoundFXManager.instance.PlaySound("Back");
        }
        if (DontBuyItem != null)
        {
            DontBuyItem();
        }
        Hide();
    }
}
