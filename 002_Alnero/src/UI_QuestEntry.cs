/*
 * Drives one row in the quest list. SetUpForErrand records an errand id, and once Start has run,
 * SetUpGameObject looks the errand up and fills the row: title, a shortened one-line subtitle, up
 * to two reward slots, an icon or texture and colours chosen from the location of the errand's
 * first goal, and an action button sprite for its state. ActionPressed later uses the same
 * location mapping to send the player there, to open the narrative or social screens, or to open
 * the completion popup through the parent quests menu. MoveToIndexPos and Destroy let the parent
 * place and remove rows.
 */
using UnityEngine;

public partial class UI_QuestEntry : UnityEngine.MonoBehaviour
{
    /// <summary>
    /// Kinds of reward a slot can show; None hides the slot. UI_QuestComplete uses this enum for
    /// its own slots too.
    /// </summary>
    internal enum RewardType
    {
        None,
        Exp,
        InGame,
        Premium
    }
    
    private UI_MenuQuests m_questsRoot;

    public UILabel m_lblTitle;
    public UILabel m_lblSubtitle;

    public UILabel m_lblRewardTitle;

    public UILabel m_lblReward1;
    public UISprite m_imgReward1;
    public UILabel m_lblReward2;
    public UISprite m_imgReward2;

    public UISprite m_imgQuestType;
    public UITexture m_imgQuestSubType;
    public UISprite m_imgActionType;
    public UIButton m_btnActionType;
    public UISprite m_imgBackground;
    public UISprite m_imgRewardBackground;
    
    private ErrandData m_errand;
    private bool m_startUpComplete = false;

    /// <summary>
    /// An empty id means no errand has been assigned yet; Start relies on this to decide whether to
    /// build the row.
    /// </summary>
    private string m_errandId = string.Empty;
    internal string ErrandId
    {
        get
        {
            return m_errandId;
        }
    }

    private void Start()
    {
        m_startUpComplete = true;

        if (m_errandId != string.Empty)
        {
            SetUpGameObject();
        }
    }

    private void Update()
    {

    }

    internal void SetUpForErrand(UI_MenuQuests questRoot, string errandID)
    {
        m_errandId = errandID;
        
        // Before Start, the id is only stored and Start builds the row later. After Start, the row
        // is rebuilt immediately.
        if (m_startUpComplete)
        {
            SetUpGameObject();
        }

        // The parent menu is only needed later by ActionPressed, so it is stored after the row is
        // built.
        m_questsRoot = questRoot;
    }

    private void SetUpGameObject()
    {
        ErrandData tmpErrand = ErrandManager.GetErrandData(m_errandId);

        m_errand = tmpErrand;
        
        m_lblTitle.text = TextManager.GetText(tmpErrand.title);
        
        string questSubtitle = TextManager.GetText(tmpErrand.textOpening);
        questSubtitle = questSubtitle.Replace("(Player)", PlayerManager.Name);
        // Only the text before the first newline is kept; a newline at position 0 leaves the text
        // whole. Text over 45 characters is cut to 45, trimmed back to the last space and given
        // "...". For example, a 60-character line whose last space within the first 45 is at index
        // 40 becomes its first 40 characters plus "...".
        int indexOfNextLine = questSubtitle.IndexOf("\n");
        if (indexOfNextLine > 0)
        {
            questSubtitle = questSubtitle.Substring(0, indexOfNextLine);
        }
        if (questSubtitle.Length > 45)
        {
            questSubtitle = questSubtitle.Substring(0, 45);
            int indexOfLastSpace = questSubtitle.LastIndexOf(" ");
            if (indexOfLastSpace > 0)
            {
                questSubtitle = questSubtitle.Substring(0, indexOfLastSpace);
            }
            questSubtitle += "...";
        }
        m_lblSubtitle.text = questSubtitle;

        // Handle SHOWING the right rewards
        int rewardIndex = 0;

        if (tmpErrand.rewardExperience > 0)
        {
            SetUpForReward(rewardIndex, RewardType.Exp, tmpErrand.rewardExperience);
            rewardIndex++;
        }

        if (tmpErrand.rewardInGameCurrency > 0)
        {
            SetUpForReward(rewardIndex, RewardType.InGame, tmpErrand.rewardInGameCurrency);
            rewardIndex++;
        }

        // Same slot rules as the completion popup: premium always lands in slot 1, replacing
        // in-game currency when all three rewards exist, and slot 0 stays hidden when premium is
        // the only reward.
        if (tmpErrand.rewardPremiumCurrency > 0)
        {
            if (rewardIndex >= 2)
            {
                rewardIndex = 1;
            }
            else if (rewardIndex == 0)
            {
                SetUpForReward(rewardIndex, RewardType.None, 0);
                rewardIndex++;
            }

            SetUpForReward(rewardIndex, RewardType.Premium, tmpErrand.rewardPremiumCurrency);
            rewardIndex++;
        }

        for (; rewardIndex < 2; rewardIndex++)
        {
            SetUpForReward(rewardIndex, RewardType.None, 0);
        }


        string backgroundImageName = string.Empty;
        string backgroundRewardImageName = string.Empty;
        // These defaults are passed by ref to GetInfoForLocation, which can overwrite them with
        // the background sprite names and colours for the location.
        Color rewardColor = Color.white;
        Color textColor = Color.grey;

        eAlfeaLocation errandLocation = GetLocationForErrand(tmpErrand);

        GetInfoForLocation(errandLocation,
                           ref backgroundImageName, ref backgroundRewardImageName,
                           ref rewardColor, ref textColor);

        // Castle, boutique and dormitory errands show a texture from Resources instead of the
        // sprite icon. In every case, only one of the two image objects stays active.
        switch (errandLocation)
        {
            case eAlfeaLocation.BOUTIQUE:
                // For a boutique goal id X, the path is the Boutique folder's "btn_quest" followed
                // by X. The dormitory case builds its path the same way from the Dorm folder.
                Texture2D boutiqueTexture = Resources.Load<Texture2D>("UI/Textures/Quests/Boutique/btn_quest" + tmpErrand.goal01Id);
                m_imgQuestSubType.mainTexture = boutiqueTexture;
                m_imgQuestType.gameObject.SetActive(false);
                m_imgQuestSubType.gameObject.SetActive(true);
                break;

            case eAlfeaLocation.DORMITORY:
                Texture2D dormTexture = Resources.Load<Texture2D>("UI/Textures/Quests/Dorm/btn_quest" + tmpErrand.goal01Id);
                m_imgQuestSubType.mainTexture = dormTexture;
                m_imgQuestType.gameObject.SetActive(false);
                m_imgQuestSubType.gameObject.SetActive(true);
                break;

            case eAlfeaLocation.ALFEA_CASTLE:
                // The treasure texture is chosen by fairy level, not by goal: level 2 gives
                // "btn_questsTreasure_02".
                Texture2D treasureTexture = Resources.Load<Texture2D>("UI/Textures/Quests/Treasure/btn_questsTreasure_0" + PlayerManager.FairyLevel);
                m_imgQuestSubType.mainTexture = treasureTexture;
                m_imgQuestType.gameObject.SetActive(false);
                m_imgQuestSubType.gameObject.SetActive(true);
                break;

            default:
                // Every other location, including NULL for social errands, takes its sprite from
                // GetImageForLocation.
                string iconImageName = GetImageForLocation(errandLocation);
                m_imgQuestType.spriteName = iconImageName;
                m_imgQuestType.MarkAsChanged();
                m_imgQuestType.gameObject.SetActive(true);
                m_imgQuestSubType.gameObject.SetActive(false);
                break;
        }

        m_imgBackground.spriteName = backgroundImageName;
        m_imgBackground.MarkAsChanged();

        m_imgRewardBackground.spriteName = backgroundRewardImageName;
        m_imgRewardBackground.MarkAsChanged();

        m_lblRewardTitle.gradientBottom = rewardColor;
        // Using the same colour for the top and bottom of the gradient gives the label a flat
        // colour.
        m_lblRewardTitle.gradientTop = rewardColor;

        m_lblTitle.gradientBottom = textColor;
        m_lblTitle.gradientTop = textColor;

        m_lblSubtitle.gradientBottom = textColor;
        m_lblSubtitle.gradientTop = textColor;

        string btnImage= string.Empty;

        switch (tmpErrand.state)
        {
            // Any state other than READY_TO_COLLECT falls through to the AVAILABLE look: narrative
            // errands get "btn_more" and all others get "btn_go".
            default:
            case Errand.eState.AVAILABLE:

                if (tmpErrand.category == eErrandCategory.NARRATIVE)
                {
                    btnImage = "btn_more";
                }
                else
                {
                    btnImage = "btn_go";
                }

                break;

            case Errand.eState.READY_TO_COLLECT:
                btnImage = "btn_collect";
                break;
        }

        m_imgActionType.spriteName = btnImage;
        // All four button states use the same sprite, so the image does not change on hover or
        // press.
        m_btnActionType.normalSprite = btnImage;
        m_btnActionType.pressedSprite = btnImage;
        m_btnActionType.disabledSprite = btnImage;
        m_btnActionType.hoverSprite = btnImage;
        m_imgActionType.MarkAsChanged();
    }

    internal void Destroy()
    {
        // Passing gameObject makes this call Unity's Object.Destroy rather than this method
        // calling itself. Unity then removes the row's whole GameObject at the end of the frame.
        Destroy(gameObject);
    }

    internal void MoveToIndexPos(int indexPos)
    {
        // Rows stack downward 160 units apart: index 0 sits at y 0 and index 3 at y -480.
        gameObject.transform.localPosition = new Vector3(0, -160 * indexPos, 0);
    }

    public void ActionPressed()
    {
        // Uses the errand captured by SetUpGameObject, so the row must be built before the button
        // is pressed.
        if (m_errand.state == Errand.eState.AVAILABLE)
        {
            eAlfeaLocation errandLocation = GetLocationForErrand(m_errand);

            // Narrative errands always open the narrative view, whatever location their goal maps
            // to.
            if (m_errand.category == eErrandCategory.NARRATIVE)
            {
                m_questsRoot.m_menuRoot.OpenNarrativeQuest(m_errand);
            }
            else if (errandLocation != eAlfeaLocation.NULL)
            {
                // If the castle manager or avatar manager for the target exists, or the room
                // editor is showing that location, the open menu is only closed. Any other
                // location is reached through UI_MenuMap.GoToScreen.
                if (errandLocation == eAlfeaLocation.ALFEA_CASTLE && CastleManager.instance != null)
                {
                    if (UI_Hud.instance != null && UI_Hud.instance.m_menu != null && UI_Hud.instance.m_menu.CurrentState == UI_Menu.MenuState.Open)
                    {
                        UI_Hud.instance.MenuToggle();
                    }
                }
                else if (errandLocation == eAlfeaLocation.BOUTIQUE && AvatarManager.instance != null)
                {
                    if (UI_Hud.instance != null && UI_Hud.instance.m_menu != null && UI_Hud.instance.m_menu.CurrentState == UI_Menu.MenuState.Open)
                    {
                        UI_Hud.instance.MenuToggle();
                    }
                }
                else if (RoomEditor.instance != null &&
                         errandLocation == RoomEditor.instance.GetCurrentLocation())
                {
                    if (UI_Hud.instance != null && UI_Hud.instance.m_menu != null && UI_Hud.instance.m_menu.CurrentState == UI_Menu.MenuState.Open)
                    {
                        UI_Hud.instance.MenuToggle();
                    }
                }
                else
                {
                    UI_MenuMap.GoToScreen(errandLocation);
                }
            }
            else if (m_errand.category == eErrandCategory.SOCIAL &&
                     UI_Hud.instance != null && UI_Hud.instance.m_social != null)
            {
                if (UI_Hud.instance.m_social.CurrentState == UI_Menu.MenuState.Closed)
                {
                    // This branch is reached only when the location is NULL. A closed social menu
                    // is opened on the Friends page; an open one switches to that page.
                    UI_Social.PageOnOpen = UI_Social.MenuPage.Friends;
                    UI_Hud.instance.toggleSocial();
                }
                else
                {
                    UI_Hud.instance.m_social.btnFriendsPressed();
                }
            }
        }

        // This is a separate check from the AVAILABLE block. A ready errand opens the completion
        // popup through the parent menu's HUD, with a sound when a sound manager exists.
        if (m_errand.state == Errand.eState.READY_TO_COLLECT)
        {
            m_questsRoot.m_menuRoot.m_hudRoot.OpenCompletePopupForErrand(m_errand);
            if (null != SoundFXManager.instance)
            {
                SoundFXManager.instance.PlaySound("OpenErrandCompletePopup", 1f);
            }
        }
    }

    private void SetUpForReward(int rewardToSet, RewardType rewardType, int rewardAmount)
    {
        // Choose which reward object
        UISprite imgReward = m_imgReward1;
        UILabel lblReward = m_lblReward1;
        // Index 0 uses the first image and label, index 1 the second, and indexes of 2 or more are
        // ignored.
        if (rewardToSet == 1)
        {
            imgReward = m_imgReward2;
            lblReward = m_lblReward2;
        }
        else if (rewardToSet >= 2)
        {
            return;
        }

        string rewardImage = string.Empty;
        Color rewardColor = Color.white;

        switch (rewardType)
        {
            case RewardType.Exp:
                rewardImage = "dec_starXP";
                rewardColor = new Color(198f / 255f, 89f / 255f, 000f / 255f);
                break;
            case RewardType.InGame:
                rewardImage = "dec_heart";
                rewardColor = new Color(127f / 255f, 36f / 255f, 90f / 255f);
                break;
            case RewardType.Premium:
                rewardImage = "dec_sapphire";
                rewardColor = new Color(46f / 255f, 49f / 255f, 145f / 255f);
                break;
        }

        // RewardType.None leaves the image name empty, which hides both the image and the label of
        // the slot.
        if (rewardImage == string.Empty)
        {
            imgReward.gameObject.SetActive(false);
            lblReward.gameObject.SetActive(false);
        }
        else
        {
            if (!imgReward.gameObject.activeSelf)
            {
                imgReward.gameObject.SetActive(true);
            }

            if (!lblReward.gameObject.activeSelf)
            {
                lblReward.gameObject.SetActive(true);
            }

            imgReward.spriteName = rewardImage;
            imgReward.MarkAsChanged();


            // Add any reward label text
            lblReward.text = rewardAmount.ToString();

            
            // The colour is set on the label's effect rather than its main text colour.
            lblReward.effectColor = rewardColor;
        }

    }

    private string GetImageForLocation(eAlfeaLocation location)
    {
        Utils.DebugLog("GetImageForLocation:" + location);

        string locationImage = string.Empty;

        // NULL shares the office icon. A location with no case, such as ALFEA_CASTLE, returns an
        // empty name. SetUpGameObject only calls this for locations other than castle, boutique
        // and dormitory.
        switch (location)
        {
            case eAlfeaLocation.DORMITORY:
            case eAlfeaLocation.BLOOMS_DORMITORY:
                locationImage = "btn_dormatory";
                break;
            case eAlfeaLocation.BOUTIQUE:
                locationImage = "btn_boutique_06";
                break;
            case eAlfeaLocation.ELEMENTAL_SPELLS:
                locationImage = "btn_spells";
                break;
            case eAlfeaLocation.FARAGONDAS_OFFICE:
            case eAlfeaLocation.NULL:
                locationImage = "btn_faragonda";
                break;
            case eAlfeaLocation.GREENHOUSE:
                locationImage = "btn_greenhouse";
                break;
            case eAlfeaLocation.HERBOLOGY:
                locationImage = "btn_herbology";
                break;
            case eAlfeaLocation.HISTORY_OF_MAGIC:
                locationImage = "btn_history";
                break;
            case eAlfeaLocation.MAGIC_ARCHIVE:
                locationImage = "btn_archive";
                break;
            case eAlfeaLocation.PALLADIUM_LAB:
                locationImage = "btn_palladium";
                break;
            case eAlfeaLocation.POTIONS_LAB:
                locationImage = "btn_potions";
                break;
            case eAlfeaLocation.SIMULATOR_ROOM:
                locationImage = "btn_simulator";
                break;
            case eAlfeaLocation.TECNA_LAB:
                locationImage = "btn_laboratory";
                break;
        }

        return locationImage;
    }

    private string GetBackgroundImageForLocation(eAlfeaLocation location)
    {
        Utils.DebugLog("GetImageForLocation:" + location);

        // Colours pair each inventory location with the skill location for the same category:
        // Elemental Spells with Magic Archive, Greenhouse with Herbology, Tecna Lab with History
        // of Magic, and Potions Lab with Palladium Lab. Every other location keeps the blue
        // default.
        string locationBackgroundImage = "dec_blueBG";

        switch (location)
        {
            case eAlfeaLocation.MAGIC_ARCHIVE:
            case eAlfeaLocation.ELEMENTAL_SPELLS:
                locationBackgroundImage = "dec_yellowBG";
                break;
            case eAlfeaLocation.GREENHOUSE:
            case eAlfeaLocation.HERBOLOGY:
                locationBackgroundImage = "dec_greenBG";
                break;
            case eAlfeaLocation.HISTORY_OF_MAGIC:
            case eAlfeaLocation.TECNA_LAB:
                locationBackgroundImage = "dec_pinkBG";
                break;
            case eAlfeaLocation.POTIONS_LAB:
            case eAlfeaLocation.PALLADIUM_LAB:
                locationBackgroundImage = "dec_blueBG";
                break;
        }

        return locationBackgroundImage;
    }

    private string GetRewardBackgroundImageForLocation(eAlfeaLocation location)
    {
        Utils.DebugLog("GetImageForLocation:" + location);

        // Uses the same pairing and blue default as GetBackgroundImageForLocation, but picks
        // reward-strip sprites.
        string locationRewardBackgroundImage = "dec_blueReward";

        switch (location)
        {
            case eAlfeaLocation.MAGIC_ARCHIVE:
            case eAlfeaLocation.ELEMENTAL_SPELLS:
                locationRewardBackgroundImage = "dec_yellowReward";
                break;
            case eAlfeaLocation.GREENHOUSE:
            case eAlfeaLocation.HERBOLOGY:
                locationRewardBackgroundImage = "dec_greenReward";
                break;
            case eAlfeaLocation.HISTORY_OF_MAGIC:
            case eAlfeaLocation.TECNA_LAB:
                locationRewardBackgroundImage = "dec_pinkReward";
                break;
            case eAlfeaLocation.POTIONS_LAB:
            case eAlfeaLocation.PALLADIUM_LAB:
                locationRewardBackgroundImage = "dec_blueReward";
                break;
        }

        return locationRewardBackgroundImage;
    }

    private eAlfeaLocation GetLocationForErrand(ErrandData errandData)
    {
        string mainGoal = errandData.goal01Id;
        int goalAmount = errandData.goal01Amount;

        Utils.DebugLog("GetImageForLocation:" + errandData.goal01Category);

        // NULL remains the result for social tasks and for any goal category, item type or skill
        // category without a case.
        eAlfeaLocation errandLocation = eAlfeaLocation.NULL;

        switch (errandData.goal01Category)
        {
            case eErrandGoalCategory.TREASURE_TASK:
                errandLocation = eAlfeaLocation.ALFEA_CASTLE;
                break;

            case eErrandGoalCategory.AVATAR_ITEM:
                errandLocation = eAlfeaLocation.BOUTIQUE;
                break;

            case eErrandGoalCategory.DORM_ITEM:
                errandLocation = eAlfeaLocation.DORMITORY;
                break;

            case eErrandGoalCategory.DORM_CATEGORY:
                errandLocation = eAlfeaLocation.DORMITORY;
                break;

            case eErrandGoalCategory.INVENTORY_ITEM:

                // Inventory goals map by item type and skill goals by the skill template's
                // category. The four item types and four skill categories together give eight
                // different locations.
                switch (InventoryManager.GetItemType(mainGoal))
                {
                    case eInventoryItemType.ARTIFACT:
                        errandLocation = eAlfeaLocation.TECNA_LAB;
                        break;

                    case eInventoryItemType.HERB:
                        errandLocation = eAlfeaLocation.GREENHOUSE;
                        break;

                    case eInventoryItemType.POTION:
                        errandLocation = eAlfeaLocation.POTIONS_LAB;
                        break;

                    case eInventoryItemType.SPELL:
                        errandLocation = eAlfeaLocation.ELEMENTAL_SPELLS;
                        break;
                }

                break;

            case eErrandGoalCategory.SKILL_LEVEL:
                switch (SkillTemplateManager.GetTemplateByName(mainGoal).SkillCategory)
                {
                    case Category.Artifact:
                        errandLocation = eAlfeaLocation.HISTORY_OF_MAGIC;
                        break;

                    case Category.Herb:
                        errandLocation = eAlfeaLocation.HERBOLOGY;
                        break;

                    case Category.Potion:
                        errandLocation = eAlfeaLocation.PALLADIUM_LAB;
                        break;

                    case Category.Spell:
                        errandLocation = eAlfeaLocation.MAGIC_ARCHIVE;
                        break;
                }

                break;

            case eErrandGoalCategory.FASHION_TASK:

                // Fashion tasks default to the boutique; only a goal id that parses to
                // VISIT_BLOOMS_DORM moves them to Bloom's dormitory. An id that fails to parse is
                // logged and treated as NULL, so the errand stays on the boutique.
                errandLocation = eAlfeaLocation.BOUTIQUE;

                eErrandFashionId errandID;

                try
                {
                    errandID = (eErrandFashionId)System.Enum.Parse(typeof(eErrandFashionId), mainGoal);
                }

                catch
                {
                    Utils.DebugLog("Warning: Item category / type not recognised!");
                    errandID = eErrandFashionId.NULL;
                }

                if (errandID == eErrandFashionId.VISIT_BLOOMS_DORM)
                {
                    errandLocation = eAlfeaLocation.BLOOMS_DORMITORY;
                }
                break;



            case eErrandGoalCategory.SOCIAL_TASK:
                errandLocation = eAlfeaLocation.NULL;
                break;



        }

        return errandLocation;
    }
}
