/*
 * A crafting or learning tab for one location. It lists craftable item templates or learnable
 * skill templates for the location's category, opens an info panel when an entry is selected,
 * shows a countdown for the location's running task, and offers a premium-currency purchase to
 * finish or start a task. SetOpenState and UpdateOpenState hand the fade to MenuTabStatics, and
 * every move into Opening rebuilds the list for the current location. While a task is running,
 * selecting an entry opens a buy popup instead of the info panel. That popup closes this tab and
 * the info panel at once and reports back through PurchasePressed or CancelPressed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UI_CraftingList : MonoBehaviour, IHudManagedPanel, IMenuTabPage
{
    /// <summary>
    /// Loaded on first use and shared by every instance of this class.
    /// </summary>
    private static UnityEngine.Object pfbCraftBuyPopup;
    
    public eAlfeaLocation m_location = eAlfeaLocation.HERBOLOGY;
    public UI_Hud m_hudRoot;
    public UIPanel m_pnlCraftItems;
    public UIScrollView m_scrollCraftItems;
    public UI_CraftInfoPanel m_infoPanel;
    public UISprite m_imgBackground;
    public GameObject m_timerRoot;
    public UILabel m_timerLabel;
    public UIButton m_btnCloseToggle;

    /// <summary>
    /// True when the tab lists skills to learn and false when it lists items to craft.
    /// SetUpForLocation sets it together with the category.
    /// </summary>
    private bool m_skills;
    /// <summary>
    /// If this is assigned, MenuTabStatics fades this widget. If it is left empty, the UIWidget on
    /// this game object is looked up and cached here.
    /// </summary>
    public UIWidget m_panelContents;
    
    /// <summary>
    /// State and progress are owned here and passed by ref into MenuTabStatics on every change and
    /// every frame.
    /// </summary>
    private UI_Menu.MenuState m_currentOpenState;
    private float m_openTransition;

    /// <summary>
    /// Entries in display order. Each rebuild reuses entries whose template is still listed and
    /// destroys the rest.
    /// </summary>
    private List<UI_CraftableItem> m_craftItems = new List<UI_CraftableItem>();
    private Category m_itemCategory = Category.NA;

    /// <summary>
    /// Set by OpenBuyPopup. PurchasePressed compares these with the popup's RefObject before
    /// spending anything.
    /// </summary>
    private CraftTemplate m_currentPotentialItem = null;
    private SkillTemplate m_currentPotentialSkill = null;
    UI_BuyPopup m_buyPopup = null;

    private static UnityEngine.Object pfbCraftSelectionEntry = null;
    /// <summary>
    /// The list is built once here, then the info panel and the tab are both asked for Closed.
    /// </summary>
    void Start()
    {
        SetUpForLocation(m_location);

        m_infoPanel.SetOpenState(UI_Menu.MenuState.Closed);
        m_infoPanel.SetUpForLocation(m_location);
        SetOpenState(UI_Menu.MenuState.Closed);
    }

    void Update()
    {
        UpdateOpenState();
        UpdateTimer();
    }

    /// <summary>
    /// Only the first task at this location is shown. The timer is hidden when there is no task or
    /// when the task's end time has passed.
    /// </summary>
    void UpdateTimer()
    {
        //update timer values
        List<String> m_currentlyCraftingTasks = TaskManager.GetTaskIdsByLocation(m_location);
        if (m_currentlyCraftingTasks.Count > 0)
        {
            String m_npctaskId = m_currentlyCraftingTasks[0];

            double dbl = TaskManager.GetTaskTimestamp(m_npctaskId);
            // The task timestamp is read as an end time, so an end of 1000 at a current time of
            // 940 leaves 60 to show.
            float timeLeftForTask = (float)(dbl - TimeManager.GetTime());
            if (timeLeftForTask > 0)
            {
                if (!m_timerRoot.activeSelf)
                    m_timerRoot.SetActive(true);

                m_timerLabel.text = Helpers.GetTimeDuration(timeLeftForTask, false);
            }
            else
            {
                if (m_timerRoot.activeSelf)
                    m_timerRoot.SetActive(false);
            }
        }
        else
        {
            if (m_timerRoot.activeSelf)
                m_timerRoot.SetActive(false);
        }
    }

    void FillForCategory()
    {
        List<SkillTemplate> learningItems = SkillTemplateManager.GetTemplatesByCategory(Category.Herb);
        for (int i = 0; i < learningItems.Count; i++)
        {
            SkillTemplate sTemplate = learningItems[i];
        }
    }

    private void AddSkillLevel(PlayerManager.PlayerSkill playerSkill)
    {
    }

    /// <summary>
    /// Each location pairs a category with a list mode. Greenhouse, potions lab, elemental spells
    /// and Tecna lab list items to craft. Herbology, Palladium lab, magic archive and history of
    /// magic list skills. Any other location keeps the previous category and mode.
    /// </summary>
    private void SetUpForLocation(eAlfeaLocation location)
    {
        m_location = location;

        switch (location)
        {
            case eAlfeaLocation.GREENHOUSE:
                m_itemCategory = Category.Herb;
                m_skills = false;
                break;
            case eAlfeaLocation.HERBOLOGY:
                m_itemCategory = Category.Herb;
                m_skills = true;
                break;
            case eAlfeaLocation.POTIONS_LAB:
                m_itemCategory = Category.Potion;
                m_skills = false;
                break;
            case eAlfeaLocation.PALLADIUM_LAB:				
                m_itemCategory = Category.Potion;
                m_skills = true;
                break;
            case eAlfeaLocation.ELEMENTAL_SPELLS:
                m_itemCategory = Category.Spell;
                m_skills = false;
                break;
            case eAlfeaLocation.MAGIC_ARCHIVE:
                m_itemCategory = Category.Spell;
                m_skills = true;
                break;
            case eAlfeaLocation.TECNA_LAB:
                m_itemCategory = Category.Artifact;
                m_skills = false;
                break;
            case eAlfeaLocation.HISTORY_OF_MAGIC:
                m_itemCategory = Category.Artifact;
                m_skills = true;
                break;
        }
        BuildBagItems();        
    }

    /// <summary>
    /// The sprite is chosen in two steps, so a location outside the eight falls to Misc and then to
    /// the cyan background.
    /// </summary>
    internal static string GetStandardBackgroundForLocation(eAlfeaLocation itemCat)
    {
        return GetStandardBackgroundForCategory(GetCategoryForLocation(itemCat));
    }
    /// <summary>
    /// Each category is shared by a craft location and a learning location. Any location not listed
    /// falls back to Misc.
    /// </summary>
    internal static Category GetCategoryForLocation(eAlfeaLocation itemCat)
    {
        switch (itemCat)
        {
            case eAlfeaLocation.GREENHOUSE:
            case eAlfeaLocation.HERBOLOGY:
                return Category.Herb;
            case eAlfeaLocation.POTIONS_LAB:
            case eAlfeaLocation.PALLADIUM_LAB:
                return Category.Potion;
            case eAlfeaLocation.MAGIC_ARCHIVE:
            case eAlfeaLocation.ELEMENTAL_SPELLS:
                return Category.Spell;
            case eAlfeaLocation.HISTORY_OF_MAGIC:
            case eAlfeaLocation.TECNA_LAB:
                return Category.Artifact;
            default:
                return Category.Misc;
        }
    }
    /// <summary>
    /// Anything other than the four main categories, including Misc and NA, gets the cyan
    /// background.
    /// </summary>
    internal static string GetStandardBackgroundForCategory(Category itemCat)
    {        
        switch (itemCat)
        {
            case Category.Herb:
                return "dec_greenBagBG";
            case Category.Potion:
                return "dec_blueBagBG";
            case Category.Spell:
                return "dec_yellowBagBG";
            case Category.Artifact:
                return "dec_pinkBagBG";
            default:
                return "dec_cyanBagBG";
        }
    }

    private void BuildBagItems()
    {
        string newTypeString = string.Empty;

        string colString = string.Empty;
        Color textCol = Color.black;

        // For the four main categories this builds the same sprite name that
        // GetStandardBackgroundForCategory returns.
        switch (m_itemCategory)
        {
            case Category.Herb:
                newTypeString = "green";
                break;
            case Category.Spell:
                newTypeString = "yellow";
                break;
            case Category.Potion:
                newTypeString = "blue";
                break;
            case Category.Artifact:
                newTypeString = "pink";
                break;
        }

        colString = "dec_" + newTypeString + "BagBG";
        m_imgBackground.spriteName = colString;
        m_imgBackground.MarkAsChanged();

        // Which list is filled depends on the mode chosen for the location.
        if (m_skills)
            AddSkills();
        else
            AddItemTemplates();
    }

    /// <summary>
    /// Rebuilds by recycling. Current entries are moved into a working list. Each template in turn
    /// either claims its old entry, removing it from that list, or gets a newly created one.
    /// Entries are positioned by their index in the template list.
    /// </summary>
    private void AddItemTemplates()
    {
        List<Item> playerInv = PlayerManager.PlayerInventory.m_items;

        List<UI_CraftableItem> newRefList = new List<UI_CraftableItem>(m_craftItems);
        m_craftItems.Clear();

        int c = 0;
        List<CraftTemplate> potions = CraftTemplateManager.GetTemplatesByType(m_itemCategory);
        for (int i = 0; i < potions.Count; i++)
        {
            CraftTemplate craftTemp = potions[i];

            UI_CraftableItem entryForStringID = GetEntryForStringID(craftTemp, newRefList, true);
            entryForStringID.PositionForIndex(c);
            m_craftItems.Add(entryForStringID);
            c++;
        }
        int numRows = 1 + Mathf.FloorToInt(c / 2.0f);

        // Whatever is still in the working list belongs to templates that were not listed this
        // time, so it is destroyed.
        for (int i = 0; i < newRefList.Count; i++)
        {
            UI_CraftableItem uiCraftableItem = newRefList[i];
            uiCraftableItem.Destroy();
        }
        newRefList.Clear();

        // The scroll view is reset after the rebuild so the view starts from its start position.
        m_scrollCraftItems.ResetPosition();
    }

    /// <summary>
    /// Same recycling pass as AddItemTemplates, run over the category's skill templates.
    /// </summary>
    private void AddSkills()
    {
        List<Item> playerInv = PlayerManager.PlayerInventory.m_items;

        List<UI_CraftableItem> newRefList = new List<UI_CraftableItem>(m_craftItems);
        m_craftItems.Clear();

        int c = 0;
        List<SkillTemplate> sTemplates = SkillTemplateManager.GetTemplatesByCategory(m_itemCategory);
        for (int i = 0; i < sTemplates.Count; i++)
        {
            SkillTemplate sTemplate = sTemplates[i];

            UI_CraftableItem entryForStringID = GetEntryForStringID(sTemplate, newRefList, true);
            entryForStringID.PositionForIndex(c);
            m_craftItems.Add(entryForStringID);
            c++;
        }
        int numRows = 1 + Mathf.FloorToInt(c / 2.0f);

        for (int i = 0; i < newRefList.Count; i++)
        {
            UI_CraftableItem uiCraftableItem = newRefList[i];
            uiCraftableItem.Destroy();
        }
        newRefList.Clear();
        
        m_scrollCraftItems.ResetPosition();
    }

    /// <summary>
    /// Matching is by template reference, so an entry is reused only for the very same template
    /// object. Removing it from refList stops it from being destroyed and from matching a second
    /// template.
    /// </summary>
    private UI_CraftableItem GetEntryForStringID(SkillTemplate playerItem, List<UI_CraftableItem> refList, bool removeOnDiscovery)
    {
        for (int i = 0; i < refList.Count; i++)
        {
            UI_CraftableItem uiCraftableItem = refList[i];
            if (uiCraftableItem.BaseSkillTemplate == playerItem)
            {
                if (removeOnDiscovery)
                    refList.Remove(uiCraftableItem);

                uiCraftableItem.SetData(playerItem, this);
                return uiCraftableItem;
            }
        }

        return CreateEntryForStringID(playerItem);
    }

    /// <summary>
    /// Instantiates the shared entry prefab under the list panel and resets its local position,
    /// rotation and scale. It sits at the panel origin until PositionForIndex places it.
    /// </summary>
    private UI_CraftableItem CreateEntryForStringID(SkillTemplate playerItem)
    {
        if (pfbCraftSelectionEntry == null)
            pfbCraftSelectionEntry = Resources.Load("UI/pfbCraftSelectionEntry");

        UI_CraftableItem uiCraftItem = ((GameObject)UnityEngine.Object.Instantiate(pfbCraftSelectionEntry)).GetComponent<UI_CraftableItem>();
        uiCraftItem.gameObject.transform.parent = m_pnlCraftItems.transform;
        uiCraftItem.gameObject.transform.localPosition = new Vector3(0, 0, 0);
        uiCraftItem.gameObject.transform.localEulerAngles = new Vector3(0, 0, 0);
        uiCraftItem.gameObject.transform.localScale = new Vector3(1, 1, 1);
                
        uiCraftItem.SetData(playerItem, this);
        return uiCraftItem;
    }

        /// <summary>
        /// Same lookup as the skill overload, but matched on BaseItemTemplate.
        /// </summary>
        private UI_CraftableItem GetEntryForStringID(CraftTemplate playerItem, List<UI_CraftableItem> refList, bool removeOnDiscovery)
    {
        for (int i = 0; i < refList.Count; i++)
        {
            UI_CraftableItem uiCraftableItem = refList[i];
            if (uiCraftableItem.BaseItemTemplate == playerItem)
            {
                if (removeOnDiscovery)
                    refList.Remove(uiCraftableItem);

                uiCraftableItem.SetData(playerItem, this);
                return uiCraftableItem;
            }
        }

        return CreateEntryForStringID(playerItem);
    }

    /// <summary>
    /// Same creation steps as the skill overload, filled with a craft template.
    /// </summary>
    private UI_CraftableItem CreateEntryForStringID(CraftTemplate playerItem)
    {
        if (pfbCraftSelectionEntry == null)
            pfbCraftSelectionEntry = Resources.Load("UI/pfbCraftSelectionEntry");

        UI_CraftableItem uiCraftItem = ((GameObject)UnityEngine.Object.Instantiate(pfbCraftSelectionEntry)).GetComponent<UI_CraftableItem>();
        uiCraftItem.gameObject.transform.parent = m_pnlCraftItems.transform;
        uiCraftItem.gameObject.transform.localPosition = new Vector3(0, 0, 0);
        uiCraftItem.gameObject.transform.localEulerAngles = new Vector3(0, 0, 0);
        uiCraftItem.gameObject.transform.localScale = new Vector3(1, 1, 1);

        uiCraftItem.SetData(playerItem, this);
        return uiCraftItem;
    }

    public void OpenCraftInfoFor(UI_CraftableItem craftItem)
    {
        List<String> m_currentlyCraftingTasks = TaskManager.GetTaskIdsByLocation(m_location);
        string m_npctaskId = string.Empty;
        // Any task at this location takes over the click, and the clicked entry itself is not
        // used. The popup is for the task's own item, looked up as a craft or a skill template
        // according to the tab's mode.
        if (m_currentlyCraftingTasks.Count > 0)
        {
            m_npctaskId = m_currentlyCraftingTasks[0];
            // If the first task has no time left, the click does nothing.
            if (TaskManager.GetTaskTimeRemaining(m_npctaskId) > 0)
            {
                if (!m_skills)
                {
                    CraftTemplate currentTemp = CraftTemplateManager.GetTemplateByName(TaskManager.GetTaskItemId(m_npctaskId));
                    if (currentTemp != null)
                        OpenBuyPopup(currentTemp, null);
                    else
                        Utils.DebugLog("currentTemp == null for task:" + TaskManager.GetTaskItemId(m_npctaskId));
                }
                else
                {
                    SkillTemplate currentTemp = SkillTemplateManager.GetTemplateByName(TaskManager.GetTaskItemId(m_npctaskId));
                    if (currentTemp != null)
                        OpenBuyPopup(null, currentTemp);
                }
            }
        }
        else
        {
            // With no task, a closed info panel opens for the entry. An open panel closes when the
            // same entry is clicked again and otherwise switches to the new entry. A panel in the
            // middle of a transition ignores the click.
            if (m_infoPanel.CurrentOpenState == UI_Menu.MenuState.Closed)
            {
                m_infoPanel.SetUpForData(craftItem.BaseSkillTemplate, craftItem.BaseItemTemplate);
                m_infoPanel.SetOpenState(UI_Menu.MenuState.Opening);
            }
            else if(m_infoPanel.CurrentOpenState == UI_Menu.MenuState.Open)
            {
                if (m_infoPanel.BaseSkillTemplate == craftItem.BaseSkillTemplate && m_infoPanel.BaseItemTemplate == craftItem.BaseItemTemplate)
                    m_infoPanel.SetOpenState(UI_Menu.MenuState.Closing);
                else
                    m_infoPanel.SetUpForData(craftItem.BaseSkillTemplate, craftItem.BaseItemTemplate);
            }
        }                    
    }

    /// <summary>
    /// Acts only from a settled state, so clicks during Opening or Closing are ignored. The HUD may
    /// refuse to open this panel, which leaves the tab closed. Without a HUD the tab opens
    /// directly.
    /// </summary>
    public void ToggleCraft()
    {
        if (m_currentOpenState == UI_Menu.MenuState.Closed)
        {
            if (m_hudRoot == null || m_hudRoot.OpenPanel(this))
                SetOpenState(UI_Menu.MenuState.Opening);
        }
        else if(m_currentOpenState == UI_Menu.MenuState.Open)
        {
            SetOpenState(UI_Menu.MenuState.Closing);
        }
    }

    #region IHudManagedPanel Implementation

    public UI_Menu.MenuState CurrentOpenState
    {
        get { return m_currentOpenState; }
    }
    #endregion

    #region Buy Popup Logic

    /// <summary>
    /// Handles the popup's confirm. Anything is bought only if the popup still refers to the
    /// remembered craft or skill template. After that the popup is reported closed and destroyed,
    /// whether or not a purchase happened.
    /// </summary>
    private void PurchasePressed(GameObject popupRoot)
    {
        if (m_buyPopup != null)
        {
            if ((m_currentPotentialItem != null && m_currentPotentialItem == (CraftTemplate)m_buyPopup.RefObject) ||
                 (m_currentPotentialSkill != null && m_currentPotentialSkill == (SkillTemplate)m_buyPopup.RefObject))
            {
                List<String> m_currentlyCraftingTasks = TaskManager.GetTaskIdsByLocation(m_location);
                if (m_currentlyCraftingTasks.Count > 0)
                {
                    String m_npctaskId = m_currentlyCraftingTasks[0];

                    double endTime = TaskManager.GetTaskTimestamp(m_npctaskId);
                    float timeToEnd = (float)(endTime - TimeManager.GetTime());
                    // The price comes from the time left on the running task.
                    int cost = Helpers.GetCraftSkillPrice(timeToEnd);
                    if (PlayerManager.CurrencyPremium >= cost)
                    {
                        // Moving the end time to now brings the time left to zero, so the task
                        // counts as finished and the timer hides on a following frame.
                        TaskManager.SetTaskTimestamp(m_npctaskId, TimeManager.GetTime());

                        //set room editor state if it exists..
                        if (RoomEditor.instance != null)
                        {
                            RoomEditor.instance.m_RoomEditorState = RoomEditor.eRoomEditorState.RES_EDITING;
                            RoomEditor.instance.m_CurrentRoomTimestamp = TimeManager.GetTime();
                        }

                        // The currency is charged after the task and any room editor state have
                        // been updated.
                        PlayerManager.UsePremiumCurrency(cost, true);
                    }
                    else
                    {						
						Utils.showMessage(transform.parent.gameObject, string.Empty, TextManager.GetText("POPUP_BUYITEM_NOCURRENCY"));
					}
                }
                else
                {
                    // With no running task, the remembered item or skill is started instead. Only
                    // the affordability check is done here, and the start itself is handed to the
                    // info panel.
                    if (m_currentPotentialItem != null)
                    {                        
                        int cost = CraftTemplate.GetItemCraftCost(m_currentPotentialItem);                        
                        if (PlayerManager.CurrencyPremium >= cost)
                        {
                            m_infoPanel.AddCurrentCraftingItemTask(m_currentPotentialItem,false,0 - 0.00001f,true);
                        }
                        else
                        {
							Utils.showMessage(transform.parent.gameObject, string.Empty, TextManager.GetText("POPUP_BUYITEM_NOCURRENCY"));
						}
                    }
                    else if (m_currentPotentialSkill != null)
                    {
                        int cost = SkillTemplate.GetSkillLearnCost(m_currentPotentialSkill);
                        if (PlayerManager.CurrencyPremium >= cost)
                        {
                            m_infoPanel.AddCurrentLearningItemTask(m_currentPotentialSkill, false, 0 - 0.00001f, true);
                        }
                        else
                        {
							Utils.showMessage(transform.parent.gameObject, string.Empty, TextManager.GetText("POPUP_BUYITEM_NOCURRENCY"));
						}
                    }
                }
            }
            // The HUD is told before the popup is destroyed and the reference cleared.
            if (m_hudRoot != null)
                m_hudRoot.PanelClosed(m_buyPopup);
            m_buyPopup.Destroy();
            m_buyPopup = null;
        }
    }

    /// <summary>
    /// Closes the popup without buying anything.
    /// </summary>
    private void CancelPressed(GameObject popupRoot)
    {
        if (m_buyPopup != null)
        {
            if (m_hudRoot != null)
                m_hudRoot.PanelClosed(m_buyPopup);
            m_buyPopup.Destroy();
            m_buyPopup = null;
        }
    }

    internal void OpenBuyPopup(CraftTemplate craftTemp, SkillTemplate skillTemp)
    {
        // A popup is created only when none exists, and a later call only refreshes the open one.
        // Creating it wires both callbacks, parents it beside this tab, and closes this tab and
        // the info panel at once, with no fade.
        if (m_buyPopup == null)
        {
            if (pfbCraftBuyPopup == null)
                pfbCraftBuyPopup = Resources.Load("UI/pfbPurchasePopup");

            m_buyPopup = ((GameObject)UnityEngine.Object.Instantiate(pfbCraftBuyPopup)).GetComponent<UI_BuyPopup>();
            m_buyPopup.CancelCallback += CancelPressed;
            m_buyPopup.ConfirmCallback += PurchasePressed;

            m_buyPopup.SetUpForArea(m_location);
            m_buyPopup.transform.parent = gameObject.transform.parent;
            m_buyPopup.transform.localScale = new Vector3(1, 1, 1);

            //close both since popup is taking over.
            m_infoPanel.SetOpenState(UI_Menu.MenuState.Closed);
            SetOpenState(UI_Menu.MenuState.Closed);

            if (m_hudRoot != null)
                m_hudRoot.OpenPanel(m_buyPopup);
        }
        
        // The first task id at this location is passed on, or an empty string when there is none.
        List<String> m_currentlyCraftingTasks = TaskManager.GetTaskIdsByLocation(m_location);
        string m_npctaskId = string.Empty;
        if (m_currentlyCraftingTasks.Count > 0)
        {
            m_npctaskId = m_currentlyCraftingTasks[0];
        }

        // A craft template takes priority when both are given. With both null, the popup gets no
        // content and neither remembered template changes.
        if (craftTemp != null)
        {
            m_buyPopup.SetUpObject(craftTemp.Item.IconTemplate.GetTexture(IconTemplate.IconTextureType.CRAFTING_ITEM_LIST, Category.NA),
                craftTemp,m_npctaskId);
            m_currentPotentialItem = craftTemp;
        }
        else if (skillTemp != null)
        {
            m_buyPopup.SetUpObject(skillTemp.Icon.GetTexture(IconTemplate.IconTextureType.LEARNING_ITEM_LIST, Category.NA),
                skillTemp, m_npctaskId);
            m_currentPotentialSkill = skillTemp;
        }
    }
    #endregion

    public void SetOpenState(UI_Menu.MenuState newState)
    {
        MenuTabStatics.ChangeState(this, newState, ref m_currentOpenState, ref m_panelContents, ref m_openTransition);


        // Every Opening rebuilds the list, so it reflects the current templates for the location.
        if (newState == UI_Menu.MenuState.Opening) 
            SetUpForLocation(m_location);

        // The button shows the close sprite in every state except Closed, where it shows the craft
        // and learn sprite.
        string nextSprite = "btn_closePopup";
        switch (newState)
        {
            // Main-menu input is blocked only once the tab is fully Open and released on Closed.
            // Opening and Closing leave the blocking as it was.
            case UI_Menu.MenuState.Closed:
                if (InputManagerMainMenu.instance != null)
                    InputManagerMainMenu.instance.BlockInput(false);
                nextSprite = "btn_craftLearn";
                break;
            case UI_Menu.MenuState.Open:

                if (InputManagerMainMenu.instance != null)
                    InputManagerMainMenu.instance.BlockInput(true);

                break;
        }

        // All four button sprites are set together, and only when the sprite actually changes.
        if (m_btnCloseToggle.normalSprite != nextSprite)
        {
            m_btnCloseToggle.normalSprite = nextSprite;
            m_btnCloseToggle.disabledSprite = nextSprite;
            m_btnCloseToggle.hoverSprite = nextSprite;
            m_btnCloseToggle.pressedSprite = nextSprite;
        }
    }

    /// <summary>
    /// Called every frame from Update. When a fade finishes, MenuTabStatics calls SetOpenState, so
    /// the Open and Closed side effects above still run.
    /// </summary>
    public void UpdateOpenState()
    {
        MenuTabStatics.UpdateOpenState(this, ref m_currentOpenState, ref m_panelContents, ref m_openTransition);
    }

    #region IMenuTabPage Implementation

    /// <summary>
    /// The page is this whole game object, so MenuTabStatics looks up the UIWidget here unless
    /// m_panelContents is already set.
    /// </summary>
    public UnityEngine.GameObject PageObject
    {
        get { return gameObject; }
    }

    /// <summary>
    /// Closes at once with no fade, info panel first, and releases input and resets the button
    /// through SetOpenState.
    /// </summary>
    public void ClosedByHud()
    {
        m_infoPanel.SetOpenState(UI_Menu.MenuState.Closed);
        SetOpenState(UI_Menu.MenuState.Closed);
    }
    #endregion
}
