/*
 * Fills one errand requirement row with an icon, a title, progress text and a go or collected
 * button, and remembers where that button should send the player. SetUpForRequirements stores the
 * goal data and runs SetUpGameObjects, which branches on the goal category, reads player and
 * errand state to decide whether the goal is met, writes the labels and picks m_taskLocation.
 * ActionPressed later uses that location. For dorm and avatar item goals inside an errand,
 * progress is measured against item counts recorded when the errand started, and those counts are
 * lowered and saved when the player now owns fewer.
 */
using UnityEngine;

public class UI_RequirementDisplay : MonoBehaviour {

    // Public Members
    public UITexture m_iconTex;
    public UIButton m_actionButton;
    public UILabel m_lblTitle;
    /// <summary>
    /// Shows progress as "have / need", as a level line or as empty text, depending on the goal
    /// category.
    /// </summary>
    public UILabel m_quantity;

    // Private Members
    eAlfeaLocation m_taskLocation = eAlfeaLocation.NULL;

    /// <summary>
    /// Goal data copied in by SetUpForRequirements; the NULL and -1 values mark a row not yet set
    /// up, and a NULL category hides the row.
    /// </summary>
    eErrandGoalCategory m_goalCategory = eErrandGoalCategory.NULL;
    string m_errandId = string.Empty;
    string m_goalId = string.Empty;
    int m_goalAmount = -1;
    /// <summary>
    /// Selects which of the errand's three recorded start counts (1 to 3) an item goal is measured
    /// against.
    /// </summary>
    int m_goalIndex = -1;
    
    // Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    /// <summary>
    /// Action display pressed
    /// </summary>
    public void ActionPressed()
    {
        // NULL means SetUpGameObjects chose no destination, so the press does nothing.
        if (m_taskLocation != eAlfeaLocation.NULL)
        {
            UI_MenuMap.GoToScreen(m_taskLocation);
        }
    }

    /// <summary>
    /// Set Up for Requirements
    /// </summary>
    /// <param name="errandId"></param>
    /// <param name="goalCategory"></param>
    /// <param name="goalId"></param>
    /// <param name="goalAmount"></param>
    internal void SetUpForRequirements(string errandId,
        eErrandGoalCategory goalCategory,
        string goalId,
        int goalAmount, int goalIndex)
    {
        // Every field is stored before SetUpGameObjects runs because it reads them all; calling
        // this again with new data re-evaluates the row.
        m_goalCategory = goalCategory;
        m_goalId = goalId;
        m_goalAmount = goalAmount;
        m_errandId = errandId;
        m_goalIndex = goalIndex;

        SetUpGameObjects();
    }

    /// <summary>
    /// Set up the game objects
    /// for the current requirement goal
    /// </summary>
    void SetUpGameObjects()
    {
        // Without an errand id errandData stays null, so dorm, avatar and dorm category goals skip
        // the start-count checks below and are never marked complete.
        Errand errandData = null;
        if (m_errandId != string.Empty)
            errandData = ErrandManager.GetSavedErrandData(m_errandId);
        
        // Track if task is compete
        bool taskComplete = false;

        // Categories not listed here leave taskComplete false and the labels unchanged; only the
        // button and the visibility at the end are updated.
        switch (m_goalCategory)
        {
            // Treasure tasks only get a destination; no completion check or label text is set for
            // them.
            case eErrandGoalCategory.TREASURE_TASK:
                m_taskLocation = eAlfeaLocation.ALFEA_CASTLE;
                break;
            case eErrandGoalCategory.INVENTORY_ITEM:
            case eErrandGoalCategory.DORM_ITEM:
            case eErrandGoalCategory.AVATAR_ITEM:
            case eErrandGoalCategory.DORM_CATEGORY:

                // The player's current count, used by all four item categories for both the
                // completion test and the quantity label.
                int numItems = PlayerManager.GetNumItems(m_goalCategory, m_goalId);
                // Inventory goals compare the absolute count: owning 5 with a goal of 3 completes
                // the goal, whether or not an errand is attached.
                if (m_goalCategory == eErrandGoalCategory.INVENTORY_ITEM)
                {
                    // Potions, herbs, spells and artifacts can't be taken away, so check if the goal has been reached
                    if (numItems >= m_goalAmount)
                        taskComplete = true;
                }

                // If this is part of an errand, cue up data storage
                if (m_goalCategory != eErrandGoalCategory.INVENTORY_ITEM && errandData != null)
                {
                    // Test for weird anomalies with flooring...
                    if (m_goalCategory == eErrandGoalCategory.DORM_CATEGORY)
                    {
                        // Flooring and wallpaper goals count as done when the count differs from
                        // the recorded start count in either direction, for example start 1 and
                        // now 2 or 0; an index outside 1 to 3 uses goal 1's start count, and the
                        // goto skips the gain check below.
                        if (m_goalId == Category.DecorationFlooring.ToString() || m_goalId == Category.DecorationWallpaper.ToString())
                        {
                            int valCheck = errandData.NumItemsAtStartGoal01;
                            switch (m_goalIndex)
                            {
                                case 1: valCheck = errandData.NumItemsAtStartGoal01; break;
                                case 2: valCheck = errandData.NumItemsAtStartGoal02; break;
                                case 3: valCheck = errandData.NumItemsAtStartGoal03; break;
                            }

                            // Not equals because flooring must be REPLACED to count as collected
                            if (numItems != valCheck)
                                taskComplete = true;
                            else
                                taskComplete = false;

                            // Skip the rest of the processing
                            goto EndTest;
                        }
                    }

                    // Other dorm and avatar goals need a gain since the errand began; an index
                    // outside 1 to 3 matches no case and leaves the goal incomplete.
                    switch (m_goalIndex)
                    {
                        case 1: // Goal 1
                            {
                                // If the count fell below the recorded start, the baseline is
                                // lowered and saved so later gains count from the new level; this
                                // pass stays incomplete.
                                if (numItems < errandData.NumItemsAtStartGoal01)
                                {
                                    // The player must have lost/used some items since starting the task...
                                    errandData.NumItemsAtStartGoal01 = numItems;
                                    ErrandManager.SavePlayerData();
                                }
                                else
                                {
                                    // Example: start 4, now 7, goal 3 gives gotExtra 3, which
                                    // meets the goal; now 6 gives 2 and does not.
                                    int gotExtra = numItems - errandData.NumItemsAtStartGoal01;
                                    if (gotExtra >= m_goalAmount)
                                        taskComplete = true;
                                }
                                break;
                            }
                        case 2: // Goal 2
                            {
                                // Same rule as goal 1, against the second recorded start count.
                                if (numItems < errandData.NumItemsAtStartGoal02)
                                {
                                    // The player must have lost/used some items since starting the task...
                                    errandData.NumItemsAtStartGoal02 = numItems;
                                    ErrandManager.SavePlayerData();
                                }
                                else
                                {
                                    int gotExtra = numItems - errandData.NumItemsAtStartGoal02;
                                    if (gotExtra >= m_goalAmount)
                                        taskComplete = true;
                                }
                                break;
                            }
                        case 3: // Goal 3
                            {
                                // Same rule as goal 1, against the third recorded start count.
                                if (numItems < errandData.NumItemsAtStartGoal03)
                                {
                                    // The player must have lost/used some items since starting the task...
                                    errandData.NumItemsAtStartGoal03 = numItems;
                                    ErrandManager.SavePlayerData();
                                }
                                else
                                {
                                    int gotExtra = numItems - errandData.NumItemsAtStartGoal03;
                                    if (gotExtra >= m_goalAmount)
                                        taskComplete = true;
                                }
                                break;
                            }
                    }
                }

            // All four item categories reach this shared display code, either by falling out of
            // the checks above or through the goto.
            EndTest:
                // Set up the title
                m_lblTitle.text = TextManager.GetText(PlayerManager.GetItemName(m_goalCategory, m_goalId));

                // Update quantity
                int displayAmount = numItems;
                // The shown count is the total from GetNumItems clamped to the goal, so owning 7
                // with a goal of 3 reads "3 / 3".
                if (displayAmount > m_goalAmount)
                    displayAmount = m_goalAmount;
                m_quantity.text = displayAmount + " / " + m_goalAmount;

                // Set the icon
                ItemTemplate iT = ItemTemplateManager.getTemplateFromName(m_goalId);
                // If no template matches the goal id, the icon texture is left as it was.
                if (iT != null)
                    m_iconTex.mainTexture = iT.IconTemplate.GetTexture(IconTemplate.IconTextureType.CRAFTING_ITEM_LIST, Category.NA);

                // Set action target data  
                switch (m_goalCategory)
                {
                    // Avatar items lead to the boutique and both dorm categories to the dormitory;
                    // inventory goals pick a location from the item's type.
                    case eErrandGoalCategory.AVATAR_ITEM:
                        m_taskLocation = eAlfeaLocation.BOUTIQUE;
                        break;
                    case eErrandGoalCategory.DORM_ITEM:
                        m_taskLocation = eAlfeaLocation.DORMITORY;
                        break;
                    case eErrandGoalCategory.DORM_CATEGORY:
                        m_taskLocation = eAlfeaLocation.DORMITORY;
                        break;
                    case eErrandGoalCategory.INVENTORY_ITEM:
                        // An item type not listed here leaves m_taskLocation unchanged.
                        switch (InventoryManager.GetItemType(m_goalId))
                        {
                            case eInventoryItemType.ARTIFACT:
                                m_taskLocation = eAlfeaLocation.TECNA_LAB;
                                break;
                            case eInventoryItemType.HERB:
                                m_taskLocation = eAlfeaLocation.GREENHOUSE;
                                break;
                            case eInventoryItemType.POTION:
                                m_taskLocation = eAlfeaLocation.POTIONS_LAB;
                                break;
                            case eInventoryItemType.SPELL:
                                m_taskLocation = eAlfeaLocation.ELEMENTAL_SPELLS;
                                break;
                        }
                        break;
                }
                break;
            // Skill goals are met when the player's level for the named skill reaches the goal
            // amount; the quantity label then shows only the target level, otherwise current and
            // target, for example 3 / 5.
            case eErrandGoalCategory.SKILL_LEVEL:

                // Get required skill template
                SkillTemplate skillTemplate = SkillTemplateManager.GetTemplateByName(m_goalId);
                // GetTemplateByName gives null for an unknown skill; the icon and destination are
                // then left unset.
                int playerSkillLevel = PlayerManager.GetSkillLevel(skillTemplate);

                // Evaluate condition of the task
                if (playerSkillLevel >= m_goalAmount)
                    taskComplete = true;

                // Set up the title
                m_lblTitle.text = TextManager.GetText(PlayerManager.GetSkillNameKey(m_goalId));

                // Update quantity
                if (playerSkillLevel >= m_goalAmount)
                    m_quantity.text = TextManager.GetText("POPUP_LEVEL_SHORT") + ": " + m_goalAmount;
                else
                    m_quantity.text = TextManager.GetText("POPUP_LEVEL_SHORT") + ": " + playerSkillLevel + " / " + m_goalAmount;

                if (skillTemplate == null)
                    break;

                // Set up the icon
                m_iconTex.mainTexture = skillTemplate.Icon.GetTexture(IconTemplate.IconTextureType.LEARNING_ITEM_LIST, Category.NA);

                // Set goal destination
                switch (skillTemplate.SkillCategory)
                {
                    // The destination follows the skill's category; a category not listed leaves
                    // m_taskLocation unchanged.
                    case Category.Artifact:
                        m_taskLocation = eAlfeaLocation.HISTORY_OF_MAGIC;
                        break;
                    case Category.Herb:
                        m_taskLocation = eAlfeaLocation.HERBOLOGY;
                        break;
                    case Category.Potion:
                        m_taskLocation = eAlfeaLocation.PALLADIUM_LAB;
                        break;
                    case Category.Spell:
                        m_taskLocation = eAlfeaLocation.MAGIC_ARCHIVE;
                        break;
                }
                break;
            case eErrandGoalCategory.FASHION_TASK:

                // The goal id must name an eErrandFashionId member; Enum.Parse throws otherwise,
                // the catch logs and falls back to NULL, and the row then gets no title, quantity
                // or destination from this case.
                eErrandFashionId fashionId;
                try
                {
                    fashionId = (eErrandFashionId) System.Enum.Parse(typeof(eErrandFashionId), m_goalId);
                }
                catch
                {
                    Utils.DebugLog("Warning: Item category / type not recognised!");
                    fashionId = eErrandFashionId.NULL;
                }
      
                bool isClothesChanged = false;
                if (fashionId != eErrandFashionId.NULL)
                {
                    switch (fashionId)
                    {
                        // Only this case compares a counter against the goal amount; the others
                        // complete on a single change or visit, and the clothing cases leave the
                        // quantity label untouched.
                        case eErrandFashionId.CHANGE_CLOTHES:
                            if (PlayerManager.NumClothesChanged >= m_goalAmount)
                                taskComplete = true;
                            m_lblTitle.text = TextManager.GetText("POPUP_CHANGE") + " " + TextManager.GetText("POPUP_CLOTHES");
                            isClothesChanged = true;
                            break;
                        // The visit goal keeps its title, clears the quantity text and points the
                        // button at the location to visit.
                        case eErrandFashionId.VISIT_BLOOMS_DORM:
                            if (PlayerManager.IsLocationVisited(eAlfeaLocation.BLOOMS_DORMITORY))
                                taskComplete = true;
                            m_lblTitle.text = TextManager.GetText("POPUP_VISIT_LOCATION");
                            m_quantity.text = string.Empty;
                            m_taskLocation = eAlfeaLocation.BLOOMS_DORMITORY;
                            break;
                        case eErrandFashionId.CHANGE_TOP:
                            if (PlayerManager.HasClothingCategoryChanged(Category.Top))
                                taskComplete = true;
                            m_lblTitle.text = TextManager.GetText("POPUP_CHANGE") + " " + TextManager.GetText("POPUP_TOP");
                            isClothesChanged = true;
                            break;
                        case eErrandFashionId.CHANGE_LEGS:
                            if (PlayerManager.HasClothingCategoryChanged(Category.Trousers))
                                taskComplete = true;

                            m_lblTitle.text = TextManager.GetText("POPUP_CHANGE") + " " + TextManager.GetText("POPUP_LEGS");
                            isClothesChanged = true;
                            break;
                        case eErrandFashionId.CHANGE_SKIRT:
                            if (PlayerManager.HasClothingCategoryChanged(Category.Skirt))
                                taskComplete = true;

                            m_lblTitle.text = TextManager.GetText("POPUP_CHANGE") + " " + TextManager.GetText("POPUP_SKIRT");
                            isClothesChanged = true;
                            break;
                        case eErrandFashionId.CHANGE_FEET:
                            if (PlayerManager.HasClothingCategoryChanged(Category.Feet))
                                taskComplete = true;

                            m_lblTitle.text = TextManager.GetText("POPUP_CHANGE") + " " + TextManager.GetText("POPUP_SHOES");
                            isClothesChanged = true;
                            break;
                        case eErrandFashionId.CHANGE_EYES:
                            if (PlayerManager.HasClothingCategoryChanged(Category.Eyes))
                                taskComplete = true;

                            m_lblTitle.text = TextManager.GetText("POPUP_CHANGE") + " " + TextManager.GetText("POPUP_EYES");
                            isClothesChanged = true;
                            break;
                        case eErrandFashionId.CHANGE_HAIR:
                            if (PlayerManager.HasClothingCategoryChanged(Category.Hair))
                                taskComplete = true;

                            m_lblTitle.text = TextManager.GetText("POPUP_CHANGE") + " " + TextManager.GetText("POPUP_HAIR");
                            isClothesChanged = true;
                            break;
                        // The bracelet, watch, necklace and glasses goals all test the same
                        // Accessory category, so any accessory change completes each of them.
                        case eErrandFashionId.CHANGE_BRACELET:
                            if (PlayerManager.HasClothingCategoryChanged(Category.Accessory))
                                taskComplete = true;
                            m_lblTitle.text = TextManager.GetText("POPUP_CHANGE") + " " + TextManager.GetText("POPUP_BRACELET");
                            isClothesChanged = true;
                            break;
                        case eErrandFashionId.CHANGE_WATCH:
                            if (PlayerManager.HasClothingCategoryChanged(Category.Accessory))
                                taskComplete = true;
                            m_lblTitle.text = TextManager.GetText("POPUP_CHANGE") + " " + TextManager.GetText("POPUP_WATCH");
                            isClothesChanged = true;
                            break;
                        case eErrandFashionId.CHANGE_NECKLACE:
                            if (PlayerManager.HasClothingCategoryChanged(Category.Accessory))
                                taskComplete = true;
                            m_lblTitle.text = TextManager.GetText("POPUP_CHANGE") + " " + TextManager.GetText("POPUP_NECKLACE");
                            isClothesChanged = true;
                            break;
                        case eErrandFashionId.CHANGE_GLASSES:
                            if (PlayerManager.HasClothingCategoryChanged(Category.Accessory))
                                taskComplete = true;
                            m_lblTitle.text = TextManager.GetText("POPUP_CHANGE") + " " + TextManager.GetText("POPUP_GLASSES");
                            isClothesChanged = true;
                            break;
                    }

                    // For every clothing goal the title built above is replaced by empty text and
                    // the button leads to the boutique; the visit goal is not affected.
                    if (isClothesChanged)
                    {
                        m_lblTitle.text = string.Empty;
                        m_taskLocation = eAlfeaLocation.BOUTIQUE;
                    }
                }
                
                break;
            case eErrandGoalCategory.SOCIAL_TASK:

                // Social ids go through the same parse with a NULL fallback as fashion ids.
                eErrandSocialId socialId;
                try
                {
                    socialId = (eErrandSocialId)System.Enum.Parse(typeof(eErrandSocialId), m_goalId);
                }
                catch
                {
                    Utils.DebugLog("Warning: Social task category not recognised!");
                    socialId = eErrandSocialId.NULL;
                }

                // Clear target location variable
                m_taskLocation = eAlfeaLocation.NULL;

                // Check for progress in task
                if (socialId != eErrandSocialId.NULL)
                {
                    // Only these three ids get a destination, the club screen; any other id keeps
                    // the NULL set above, so the button does nothing. Social goals are never
                    // marked complete here.
                    switch (socialId)
                    {
                        case eErrandSocialId.INVITE_FRIEND:
                        case eErrandSocialId.LIKE_FRIEND_DORM:
                        case eErrandSocialId.SEND_MESSAGE:
                            m_taskLocation = eAlfeaLocation.NON_LOCALE_OPEN_MY_CLUB;
                            break;
                    }
                }

                break;
        }
        
        // Set up the action button
        string actionSpriteName = "btn_go_sqr";
        // A met goal shows the collected sprite and disables the button; otherwise the go sprite
        // is shown and the button is enabled again, which matters when a row that was complete is
        // set up anew.
        if (taskComplete)
        {
            actionSpriteName = "btn_collected_sqr";
            m_actionButton.isEnabled = false;            
        }
        else
        {
            m_actionButton.isEnabled = true;
        }

        // The same sprite name is given to every button state, so normal, hover, pressed and
        // disabled all look alike.
        m_actionButton.disabledSprite = actionSpriteName;
        m_actionButton.hoverSprite = actionSpriteName;
        m_actionButton.normalSprite = actionSpriteName;
        m_actionButton.pressedSprite = actionSpriteName;

        // The button's own UISprite also gets the name and is marked changed so NGUI redraws it;
        // afterwards the whole row is hidden only when the goal category is NULL.
        UISprite temp = m_actionButton.gameObject.GetComponent<UISprite>();
        temp.spriteName = actionSpriteName;
        temp.MarkAsChanged();

        // Toggle object visibility based on visibility state
        if (m_goalCategory == eErrandGoalCategory.NULL)
            this.gameObject.SetActive(false);
        else
            this.gameObject.SetActive(true);
    }

}
