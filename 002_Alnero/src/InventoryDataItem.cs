/*
 * Holds one serializable record describing a craftable item or avatar: identity and display text,
 * a texture reference, fairy level gate, premium and in-game costs, craft time, holding limit, up
 * to three required skills with levels, up to three required items with quantities, and the
 * currency and experience rewards. The constructor fills every string with an empty string and
 * every number with zero, so a fresh record has no null fields.
 */
using System;

/// <summary>
/// Inventory data item for craftable item/avatar data
/// </summary>
[System.Serializable]
public class InventoryDataItem
{
    /// <summary>
    /// Item data used to spawn craftable items/avatars
    /// </summary>
    public InventoryDataItem()
    {
        this.id = string.Empty;
        this.type = eInventoryItemType.NULL;
        this.name = string.Empty;
        this.description = string.Empty;
        this.texture2D = string.Empty;
        this.fairyLevelRequired = 0;
        this.costPremium = 0;
        this.costInGame = 0;
        this.craftDuration = 0;
        this.maxNumHeld = 0;

        this.skillId01Required = string.Empty;
        this.skillId01LevelRequired = 0;

        this.skillId02Required = string.Empty;
        this.skillId02LevelRequired = 0;

        this.skillId03Required = string.Empty;
        this.skillId03LevelRequired = 0;

        this.itemId01Required = string.Empty;
        this.itemId01QtyRequired = 0;

        this.itemId02Required = string.Empty;
        this.itemId02QtyRequired = 0;

        this.itemId03Required = string.Empty;
        this.itemId03QtyRequired = 0;

        this.rewardInGameCurrency = 0;
        this.rewardPremiumCurrency = 0;
        this.rewardExperience = 0;
    }

    /// <summary>
    /// Names three places in the UI where an item's texture can appear.
    /// </summary>
    public enum eInventoryDataItemTextureType
    {
        INVENTORY_POPUP,
        CRAFTING_ITEM_LIST,
        CRAFTING_ITEM_POPUP
    }

    public string id;
    public eInventoryItemType type;
    public string name;
    public string description;
    public string texture2D;
    public int fairyLevelRequired;
    public int costPremium;
    public int costInGame;
    public int craftDuration;
    public int maxNumHeld;

    /// <summary>
    /// Skill and item requirements come as three numbered slots, each an id paired with the level
    /// or quantity needed.
    /// </summary>
    public string skillId01Required;
    public int skillId01LevelRequired;

    public string skillId02Required;
    public int skillId02LevelRequired;

    public string skillId03Required;
    public int skillId03LevelRequired;

    public string itemId01Required;
    public int itemId01QtyRequired;

    public string itemId02Required;
    public int itemId02QtyRequired;

    public string itemId03Required;
    public int itemId03QtyRequired;

    public int rewardInGameCurrency;
    public int rewardPremiumCurrency;
    public int rewardExperience;
}
