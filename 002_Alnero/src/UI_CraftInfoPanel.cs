/*
 * Drives the detail panel for one craftable item or learnable skill. SetUpForLocation styles the
 * sprites, label colours and time title for a room. SetUpForData fills the description, up to
 * three requirement slots, the duration and the two reward slots. The Make and Buy handlers check
 * for a task already running at the location, then the fairy level and the requirements, before
 * starting a task or opening the buy popup. Starting a task takes the required items, queues it
 * with TaskManager and, when paid, spends premium currency. The panel slides between an open and a
 * closed position, with SetOpenState choosing the target and Update advancing the slide each
 * frame.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public partial class UI_CraftInfoPanel : MonoBehaviour, IMenuTabPage
{
	/// <summary>
	/// Current slide state. UpdateOpenState reads it every frame, and SetOpenState reads it to
	/// decide whether a reversal should flip the transition rather than restart it.
	/// </summary>
	private UI_Menu.MenuState m_currentState = UI_Menu.MenuState.Closed;
	/// <summary>
	/// Owning list. Both button handlers close it and the panel, Buy opens its popup through it,
	/// and the game object of its transform's parent hosts every message shown.
	/// </summary>
	public UI_CraftingList m_parentList;

	/// <summary>
	/// Filled once by BasicSetup. The open position is the page widget's position at first use, and
	/// the closed position is that point raised in y by the widget's height.
	/// </summary>
	private Vector3 m_openPos = new Vector3(0f, 0f, 0f);
	private Vector3 m_closedPos = new Vector3(0f, 0f, 0f);

	/// <summary>
	/// Used both to find a task already running in this room and as the location of any task
	/// started here.
	/// </summary>
	private eAlfeaLocation m_location = eAlfeaLocation.PAGEANT_LOBBY;

	public UIWidget m_pageWidget;

	public UILabel m_lblItemDesc = null;
	public UILabel m_lblItemsReqTitle = null;
	public UILabel m_lblRewardsTitle = null;
	public UILabel m_lblTimeTitle = null;
	public UILabel m_lblTime = null;

	public UISprite m_imgBackground = null;
	public UISprite m_imgDescBack = null;
	public UISprite m_imgDescLine = null;
	public UISprite m_imgRewardBack = null;
	public UISprite m_imgTimeBack = null;

	public List<UISprite> m_requirementBacks = new List<UISprite>();//Collection of UISprites and the subsequent display items
	public List<UILabel> m_requirementTitles = new List<UILabel>();
	public List<UILabel> m_requirementValues = new List<UILabel>();

	public UI_RequirementDisplay m_requirement1 = null;		//Required items and skills
	public UI_RequirementDisplay m_requirement2 = null;
	public UI_RequirementDisplay m_requirement3 = null;

	/// <summary>
	/// The two reward slots, filled in order by the SetUpData methods.
	/// </summary>
	public UI_RewardItem m_reward1 = null;
	public UI_RewardItem m_reward2 = null;

 	/// <summary>
 	/// Only one template drives the display: SetUpForData and the Buy and Make handlers all give
 	/// the skill priority over the item.
 	/// </summary>
 	private SkillTemplate m_baseSkill = null;
	private CraftTemplate m_baseItem = null;


	/// <summary>
	/// Seconds for a full open or close slide. Each frame adds deltaTime divided by this to the
	/// transition, so at 60 frames per second a slide takes about 24 frames.
	/// </summary>
	private static float CraftOpeningTime = 0.4f;

	/// <summary>
	/// The left and right requirement slots are placed at minus and plus these x values, and the
	/// middle slot is never moved.
	/// </summary>
	private static float NormalRequirementX = 217.0f;//index 0, 1  and index 2
	private static float ShorterRequirementX = 150.0f;//only index 0(2 items) or index 1(2 items)

	private static string craftingKey = "CRAFTING_TIMETOMAKE";
	private static string learningKey = "LEARNING_TIMETOLEARN";

	/// <summary>
	/// Progress of the current slide, from 0 to 1.
	/// </summary>
	private float m_currentTransition = 0.0f;
	/// <summary>
	/// Both UpdateOpenState and SetOpenState run BasicSetup first, so either one can be the first
	/// call.
	/// </summary>
	private bool m_basicSetupComplete = false;

	internal SkillTemplate BaseSkillTemplate {
		get { return m_baseSkill; }
    }

	internal CraftTemplate BaseItemTemplate {
		get { return m_baseItem; }
    }

	// Use this for initialization
	private void Start () 
	{
	}

	/// <summary>
	/// Captures the positions one time only, so it must first run while the page widget still sits
	/// at its open position. For example, a widget at y -50 with height 400 gives a closed y of
	/// 350.
	/// </summary>
	private void BasicSetup()
	{
		if (m_basicSetupComplete == false)
		{
			m_openPos = this.m_pageWidget.gameObject.transform.localPosition;
			m_closedPos = m_openPos;
			
			if(m_pageWidget != null)
			{
				m_closedPos.y += (m_pageWidget.height*1.0f);
			}
			m_basicSetupComplete = true;
		}
	}


	// Update is called once per frame
	private void Update () 
	{
		UpdateOpenState();
	}

	/// <summary>
	/// The four crafting rooms get the time-to-make title and the four learning rooms the
	/// time-to-learn title. Any other location leaves the title text unchanged, though its colour
	/// is still set below. The sprite names and colours start as empty, white and black and are
	/// filled through the ref arguments.
	/// </summary>
	internal void SetUpForLocation( eAlfeaLocation currentLocation)
	{
		m_location = currentLocation;
		
		string backgroundSprite = string.Empty;
		string imageSprite = string.Empty;
		string unselectedSprite = string.Empty;
		
		Color descColor = Color.white;
		Color textColor = Color.black;
		
		switch(currentLocation)
		{
			case(eAlfeaLocation.GREENHOUSE):
			case(eAlfeaLocation.TECNA_LAB):
			case(eAlfeaLocation.ELEMENTAL_SPELLS):
			case(eAlfeaLocation.POTIONS_LAB):
				m_lblTimeTitle.text = TextManager.GetText(craftingKey);
			break;
			
			case(eAlfeaLocation.MAGIC_ARCHIVE):
			case(eAlfeaLocation.HISTORY_OF_MAGIC):
			case(eAlfeaLocation.HERBOLOGY):
			case(eAlfeaLocation.PALLADIUM_LAB):
				m_lblTimeTitle.text = TextManager.GetText(learningKey);
			break;
		}
		
		GetColoursForLocation(currentLocation, ref backgroundSprite, ref imageSprite, ref unselectedSprite, ref descColor, ref textColor);
		
		m_imgBackground.spriteName = backgroundSprite;
		m_imgBackground.MarkAsChanged();
		
		// Every requirement back uses the same background sprite as the main background.
		for(int i = 0; i < m_requirementBacks.Count; i++)
		{
			m_requirementBacks[i].spriteName = backgroundSprite;
			m_requirementBacks[i].MarkAsChanged();
		}
		
		m_imgRewardBack.spriteName = imageSprite;
		m_imgRewardBack.MarkAsChanged();
		
		m_imgRewardBack.spriteName = imageSprite;
		m_imgRewardBack.MarkAsChanged();
		
		m_imgTimeBack.spriteName = imageSprite;
		m_imgTimeBack.MarkAsChanged();
		
		m_imgDescLine.spriteName = unselectedSprite;
		m_imgDescLine.MarkAsChanged();
		
		m_imgDescBack.color =  descColor;
		
		for(int i = 0; i < m_requirementTitles.Count; i++)
		{
			m_requirementTitles[i].color = textColor;
		}
		
		for(int i = 0; i < m_requirementValues.Count; i++)
		{
			m_requirementValues[i].color = textColor;
		}
		
		m_lblItemDesc.color = textColor;
		m_lblRewardsTitle.color = textColor;
		m_lblTimeTitle.color = textColor;
		
		
	}

	/// <summary>
	/// Both templates are stored even when both are null. In that case no label changes, but the
	/// buttons still read the new null values.
	/// </summary>
	internal void SetUpForData( SkillTemplate baseSkill, CraftTemplate baseItem)
	{
		m_baseItem = baseItem;
		m_baseSkill = baseSkill;
		
		if (m_baseSkill != null)
		{
			SetUpDataForSkill( m_baseSkill);
			
		}else
		if (m_baseItem != null)
		{
			SetUpDataForItem(m_baseItem);
		}
		
		
	}


	

	/// <summary>
	/// Counts at most two requirements: one item when ItemRequired is set, and one skill when
	/// SkillRequired is zero or above. With none, all slots are cleared. With one, the requirement
	/// goes in the middle slot. With two, the item goes left at -150 and the skill right at +150.
	/// </summary>
	private void SetUpDataForSkill( SkillTemplate baseSkill)
	{
		m_lblItemDesc.text = TextManager.GetText(baseSkill.DescriptionKey);
		
		int numberRequired = 0;
		if (baseSkill.ItemRequired != null) numberRequired++;
		if (baseSkill.SkillRequired >= 0) numberRequired++;
		
		
		if (numberRequired > 0)
		{
			m_lblItemsReqTitle.text = TextManager.GetText("POPUP_CRAFTING_REQUIREDITEMS");
		}else
		{
			m_lblItemsReqTitle.text = TextManager.GetText("CRAFT_NO_ITEMS");
		}
		
		//update and make required elements show or hide
		if (numberRequired == 0)
		{
			m_requirement1.SetUpForRequirements(string.Empty, eErrandGoalCategory.NULL, string.Empty, -1, -1);
			m_requirement2.SetUpForRequirements(string.Empty, eErrandGoalCategory.NULL, string.Empty, -1, -1);
			m_requirement3.SetUpForRequirements(string.Empty, eErrandGoalCategory.NULL, string.Empty, -1, -1);
		}
		
		
		if (numberRequired == 1) //index 1
		{
			m_requirement1.SetUpForRequirements(string.Empty, eErrandGoalCategory.NULL, string.Empty, -1, -1);
			m_requirement3.SetUpForRequirements(string.Empty, eErrandGoalCategory.NULL, string.Empty, -1, -1);
			if (baseSkill.SkillRequired >= 0)
			{
				// SkillRequired is looked up through SkillTemplateManager for the name, and the
				// slot shows the level the player needs.
				m_requirement2.SetUpForRequirements( string.Empty, eErrandGoalCategory.SKILL_LEVEL, SkillTemplateManager.getTemplate(baseSkill.SkillRequired).Name, baseSkill.SkillLevel, -1);
				
			}else
			{
				m_requirement2.SetUpForRequirements(string.Empty, eErrandGoalCategory.INVENTORY_ITEM, baseSkill.ItemRequired.Name, baseSkill.NumberItemsRequired, -1);
			}
			
		}else 
		if (numberRequired == 2) //index 0 and 2
		{
			// The side slots are repositioned on every call, because the three-requirement item
			// layout moves them to ±217 and the panel can be filled again later.
			Vector3 newPos = m_requirement1.transform.localPosition;
			newPos.x = -ShorterRequirementX;
			m_requirement1.transform.localPosition = newPos;
			
			m_requirement1.SetUpForRequirements(string.Empty, eErrandGoalCategory.INVENTORY_ITEM, baseSkill.ItemRequired.Name, baseSkill.NumberItemsRequired, -1);
			
			m_requirement2.SetUpForRequirements(string.Empty, eErrandGoalCategory.NULL, string.Empty, -1, -1);
			
			newPos = m_requirement3.transform.localPosition;
			newPos.x =  ShorterRequirementX;
			m_requirement3.transform.localPosition = newPos;
			
			m_requirement3.SetUpForRequirements( string.Empty, eErrandGoalCategory.SKILL_LEVEL, SkillTemplateManager.getTemplate(baseSkill.SkillRequired).Name, baseSkill.SkillLevel, -1);
			
		}

		// Learning time comes from the SKILL_COMPLETION_TIME setting for the next level, so a
		// skill at level 2 reads entry 3. An empty setting falls back to 10.
		int currentSkillLevel = PlayerManager.GetSkillLevel(baseSkill);
		string skillTime = SettingsManager.GetSettingsItem("SKILL_COMPLETION_TIME", (currentSkillLevel+1), null);
		int timeTaken =  int.Parse(skillTime != string.Empty ? skillTime : "10");
		m_lblTime.text = Helpers.GetTimeDuration(timeTaken, true);
		
		
		// Rewards fill the slots in the order XP, in-game currency, premium, and currentReward
		// moves to slot 2 once slot 1 is used. If premium is the only reward, slot 1 is set to
		// None and premium goes to slot 2. For example, XP 50 and premium 5 put XP in slot 1 and
		// premium in slot 2.
		int rewardsAvailable = 0;
		UI_RewardItem currentReward = m_reward1;
		if (baseSkill.XPReward > 0)
		{
			currentReward.SetUpForReward(UI_QuestEntry.RewardType.Exp, baseSkill.XPReward);
			if (currentReward == m_reward1)
			{
				currentReward = m_reward2;
			}
			
			rewardsAvailable++;
		}
		
		if (baseSkill.CurrenyReward > 0)
		{
			currentReward.SetUpForReward(UI_QuestEntry.RewardType.InGame, baseSkill.CurrenyReward);
			if (currentReward == m_reward1)
			{
				currentReward = m_reward2;
			}
			
			rewardsAvailable++;
		}
		
		if (baseSkill.PremiumReward > 0)
		{
			if (rewardsAvailable == 0)
			{
				m_reward1.SetUpForReward(UI_QuestEntry.RewardType.None, 0);
				rewardsAvailable++;
				currentReward = m_reward2;
			}
			
			currentReward.SetUpForReward(UI_QuestEntry.RewardType.Premium, baseSkill.PremiumReward);
			if (currentReward == m_reward1)
			{
				currentReward = m_reward2;
			}
			
			rewardsAvailable++;
		}
		
		// Clears the slots the rewards did not reach. With no reward both are cleared, and with
		// one reward slot 2 is cleared.
		if (rewardsAvailable < 1)
		{
			m_reward1.SetUpForReward(UI_QuestEntry.RewardType.None, 0);
		}
		
		if (rewardsAvailable < 2)
		{
			m_reward2.SetUpForReward(UI_QuestEntry.RewardType.None, 0);
			rewardsAvailable++;
		}
		
	}
	
	/// <summary>
	/// Same layout as the skill version, but with up to two items and two skills. In the two- and
	/// three-requirement layouts the outer slots show index 0 of each where present. The first slot
	/// falls back to index 1 when no skill is at index 0.
	/// </summary>
	private void SetUpDataForItem( CraftTemplate baseSkill)
	{
		m_lblItemDesc.text = TextManager.GetText(baseSkill.Item.DescriptionLocalisationKey);
		
		int numberRequired = 0;
		if (baseSkill.ItemRequired[0] != null) numberRequired++;
		if (baseSkill.ItemRequired[1] != null) numberRequired++;
		// The layout is chosen from the count alone, not from which requirements exist. For
		// example, two items and no skill gives a count of 2, the same as one item and one
		// skill.
		if (baseSkill.SkillRequired[0] >= 0) numberRequired++;
		if (baseSkill.SkillRequired[1] >= 0) numberRequired++;
		
		
		if (numberRequired > 0)
		{
			m_lblItemsReqTitle.text = TextManager.GetText("POPUP_CRAFTING_REQUIREDITEMS");
		}else
		{
			m_lblItemsReqTitle.text = TextManager.GetText("CRAFT_NO_ITEMS");
		}
		
		//update and make required elements show or hide
		if (numberRequired == 0)
		{
			m_requirement1.SetUpForRequirements(string.Empty, eErrandGoalCategory.NULL, string.Empty, -1, -1);
			m_requirement2.SetUpForRequirements(string.Empty, eErrandGoalCategory.NULL, string.Empty, -1, -1);
			m_requirement3.SetUpForRequirements(string.Empty, eErrandGoalCategory.NULL, string.Empty, -1, -1);
		}
		
		
		// With one requirement, the middle slot shows skill 0 if it is set, and item 0 otherwise.
		if (numberRequired == 1) //index 1
		{
			m_requirement1.SetUpForRequirements(string.Empty, eErrandGoalCategory.NULL, string.Empty, -1, -1);
			m_requirement3.SetUpForRequirements(string.Empty, eErrandGoalCategory.NULL, string.Empty, -1, -1);
			if (baseSkill.SkillRequired[0] >= 0)
			{
				m_requirement2.SetUpForRequirements(string.Empty, eErrandGoalCategory.SKILL_LEVEL, SkillTemplateManager.getTemplate(baseSkill.SkillRequired[0]).Name, baseSkill.SkillLevel[0], -1);
				
			}else
			{
				m_requirement2.SetUpForRequirements(string.Empty, eErrandGoalCategory.INVENTORY_ITEM, baseSkill.ItemRequired[0].Name, baseSkill.NumberRequired[0], -1);
			}
			
		}else 
		if (numberRequired == 2) //index 0 and 2
		{
			Vector3 newPos = m_requirement1.transform.localPosition;
			newPos.x = -ShorterRequirementX;
			m_requirement1.transform.localPosition = newPos;
			
			if (baseSkill.SkillRequired[0] >= 0)
			{
				m_requirement1.SetUpForRequirements(string.Empty, eErrandGoalCategory.SKILL_LEVEL, SkillTemplateManager.getTemplate(baseSkill.SkillRequired[0]).Name, baseSkill.SkillLevel[0], -1);
			}else if (baseSkill.SkillRequired[1] >= 0)
			{
				m_requirement1.SetUpForRequirements(string.Empty, eErrandGoalCategory.SKILL_LEVEL, SkillTemplateManager.getTemplate(baseSkill.SkillRequired[1]).Name, baseSkill.SkillLevel[1], -1);
			}else
			{
				m_requirement1.SetUpForRequirements(string.Empty, eErrandGoalCategory.INVENTORY_ITEM, baseSkill.ItemRequired[1].Name, baseSkill.NumberRequired[1], -1);
			}
			
			m_requirement2.SetUpForRequirements(string.Empty, eErrandGoalCategory.NULL, string.Empty, -1, -1);
			
			newPos = m_requirement3.transform.localPosition;
			newPos.x =  ShorterRequirementX;
			m_requirement3.transform.localPosition = newPos;
			
			m_requirement3.SetUpForRequirements( string.Empty, eErrandGoalCategory.INVENTORY_ITEM, baseSkill.ItemRequired[0].Name, baseSkill.NumberRequired[0], -1);
			
		}else
		if (numberRequired == 3) //ALL
		{
			// All three slots are used, with the sides at ±217. Left shows skill 0, or else item
			// 1. The middle shows skill 1, or else item 1, or else nothing. Right always shows
			// item 0.
			Vector3 newPos = m_requirement1.transform.localPosition;
			newPos.x = -NormalRequirementX;
			m_requirement1.transform.localPosition = newPos;
			
			if (baseSkill.SkillRequired[0] >= 0)
			{
				m_requirement1.SetUpForRequirements(string.Empty, eErrandGoalCategory.SKILL_LEVEL, SkillTemplateManager.getTemplate(baseSkill.SkillRequired[0]).Name, baseSkill.SkillLevel[0], -1);
			}else
			{
				m_requirement1.SetUpForRequirements(string.Empty, eErrandGoalCategory.INVENTORY_ITEM, baseSkill.ItemRequired[1].Name, baseSkill.NumberRequired[1], -1);
			}
			
			if (baseSkill.SkillRequired[1] >= 0)
			{
				m_requirement2.SetUpForRequirements(string.Empty, eErrandGoalCategory.SKILL_LEVEL, SkillTemplateManager.getTemplate(baseSkill.SkillRequired[1]).Name, baseSkill.SkillLevel[1], -1);
				
			}else if(baseSkill.ItemRequired[1]!= null)
			{
				m_requirement2.SetUpForRequirements(string.Empty, eErrandGoalCategory.INVENTORY_ITEM, baseSkill.ItemRequired[1].Name, baseSkill.NumberRequired[1], -1);
				
			}else{
				m_requirement2.SetUpForRequirements(string.Empty, eErrandGoalCategory.NULL, string.Empty, -1, -1);
			}
			
			newPos = m_requirement3.transform.localPosition;
			newPos.x =  NormalRequirementX;
			m_requirement3.transform.localPosition = newPos;
			
			m_requirement3.SetUpForRequirements( string.Empty, eErrandGoalCategory.INVENTORY_ITEM, baseSkill.ItemRequired[0].Name, baseSkill.NumberRequired[0], -1);
		}
		
		//Get the time, reduced by the player's skill bonus
		float reductionPercentage = Mathf.Clamp((100.0f - PlayerManager.GetSkillBonus(baseSkill.Item.ItemCategory))/100.0f, 0.0f, 1.0f);
		// The bonus percentage becomes a multiplier clamped to 0..1, so a bonus of 100 or more
		// gives zero time and a negative bonus never lengthens it. A bonus of 20 gives 0.8.
		float newDuration = baseSkill.Duration*reductionPercentage;
		
		// Floored to whole units, then 0.9 is added. For example, a duration of 125 with a 20
		// bonus gives 100, which becomes 100.9, the same rule AddCurrentCraftingItemTask uses for
		// the real task.
		newDuration = Mathf.Floor(newDuration)+0.9f;
		
		m_lblTime.text = Helpers.GetTimeDuration(newDuration, false);
		
		
		int rewardsAvailable = 0;
		UI_RewardItem currentReward = m_reward1;
		if (baseSkill.XPReward > 0)
		{
			currentReward.SetUpForReward(UI_QuestEntry.RewardType.Exp, baseSkill.XPReward);
			if (currentReward == m_reward1)
			{
				currentReward = m_reward2;
			}
			
			rewardsAvailable++;
		}
		
		if (baseSkill.CurrenyReward > 0)
		{
			currentReward.SetUpForReward(UI_QuestEntry.RewardType.InGame, baseSkill.CurrenyReward);
			if (currentReward == m_reward1)
			{
				currentReward = m_reward2;
			}
			
			rewardsAvailable++;
		}
		
		if (baseSkill.PremiumReward > 0)
		{
			if (rewardsAvailable == 0)
			{
				m_reward1.SetUpForReward(UI_QuestEntry.RewardType.None, 0);
				rewardsAvailable++;
				currentReward = m_reward2;
			}
			
			currentReward.SetUpForReward(UI_QuestEntry.RewardType.Premium, baseSkill.PremiumReward);
			if (currentReward == m_reward1)
			{
				currentReward = m_reward2;
			}
			
			rewardsAvailable++;
		}
		
		if (rewardsAvailable < 1)
		{
			m_reward1.SetUpForReward(UI_QuestEntry.RewardType.None, 0);
		}
		
		if (rewardsAvailable < 2)
		{
			m_reward2.SetUpForReward(UI_QuestEntry.RewardType.None, 0);
			rewardsAvailable++;
		}
	}
	
	/// <summary>
	/// Starts a study task for the skill at this location. Items are taken only when
	/// bRemoveItemsFromInventory is set. The duration is the next level's completion time plus 0.9.
	/// The override replaces it only when bUseStandardDuration is false and the player holds at
	/// least the learn cost in premium currency. Whenever bUseStandardDuration is false, the cost
	/// is spent and logged after the task is added.
	/// </summary>
	internal void AddCurrentLearningItemTask(SkillTemplate CurItem,bool bUseStandardDuration, float fDurationOverride, bool bRemoveItemsFromInventory)
	{
		string AnalyticsItemType = string.Empty;
		int nCost = 0;
		nCost = SkillTemplate.GetSkillLearnCost(CurItem);
		
		// if they bought it then it is not in their inventory so do not remove it from inventory.
		if( bRemoveItemsFromInventory )
		{
			UseInventoryItems(CurItem);
		}
		
		int currentSkillLevel = PlayerManager.GetSkillLevel(CurItem);
		string skillTime = SettingsManager.GetSettingsItem("SKILL_COMPLETION_TIME", (currentSkillLevel+1), null); 
		int nSkillCompletionTime =  int.Parse(skillTime != string.Empty ? skillTime : "10");
		
		int nSkipCostOverride = Helpers.GetCraftSkillPrice(nSkillCompletionTime);
		
		// For example, a completion time of 10 gives a task duration of 10.9.
		float fTaskDuration = nSkillCompletionTime + 0.9f;
		if (bUseStandardDuration == false && PlayerManager.CurrencyPremium >= nCost)
		{
			fTaskDuration = fDurationOverride;
		}
		
		// RoomEditor.instance can be null. When it is set, it is flagged and given the localised
		// task name.
		if (RoomEditor.instance != null)
		{
			RoomEditor.instance.m_bInventorySkillPurchased = true;
			RoomEditor.instance.RoomTaskName = TextManager.GetText(CurItem.NameKey);
		}
		
		TaskManager.AddTask(eTaskType.STUDY_SKILL, CurItem.Name, fTaskDuration, m_location, true);
				
		// The first task id at this location labels the analytics event with its localised item
		// name. If no id comes back, the label stays empty.
		List<string> Ids = TaskManager.GetTaskIdsByLocation(m_location);
		
		if (Ids.Count > 0)
		{
			string taskId = Ids[0];
			
			double end_ts = TaskManager.GetTaskTimestamp(taskId);
			
			AnalyticsItemType = TextManager.GetText(TaskManager.GetTaskItemName(taskId) );
		}
		
		StartRoomTaskInfo();
		
		//spend currency we need if they clicked buy
		if (bUseStandardDuration == false)
		{
			PlayerManager.UsePremiumCurrency(nCost, true);
			GoogleAnalytics.LogEvent("Spend", "Skill", AnalyticsItemType, nCost);

		}

	}
	
	/// <summary>
	/// Starts a crafting task for the item at this location. It follows the same order as the
	/// learning version, but the duration is the item's duration reduced by the player's category
	/// bonus, floored, plus 0.9.
	/// </summary>
	internal void AddCurrentCraftingItemTask(CraftTemplate craftTemplate, bool bUseStandardDuration, float fDurationOverride, bool bRemoveItemsFromInventory)
	{
		Utils.DebugLog("AddCurrentCraftingItemTask attempting to start item");


		string AnalyticsItemType = string.Empty;
		int nCost = 0;
		nCost = CraftTemplate.GetItemCraftCost(craftTemplate);
		
		CraftTemplate CurItem = craftTemplate;
		
		//if they purchased it the items are not in their inventory so do not take them from the inventory.
		if( bRemoveItemsFromInventory )
		{
			UseInventoryItems(CurItem);
		}
		
		//Get the time, reduced by the player's skill bonus
		float reductionPercentage = Mathf.Clamp((100.0f - PlayerManager.GetSkillBonus(craftTemplate.Item.ItemCategory))/100.0f, 0.0f, 1.0f);
		float newDuration = CurItem.Duration*reductionPercentage;
		
		newDuration = Mathf.Floor(newDuration)+0.9f;
		
		float fTaskDuration = newDuration;
		if (bUseStandardDuration == false && PlayerManager.CurrencyPremium >= nCost)
		{
			fTaskDuration = fDurationOverride;
		}
		
		if (RoomEditor.instance != null)
		{
			RoomEditor.instance.m_bInventorySkillPurchased = true;
			RoomEditor.instance.RoomTaskName = TextManager.GetText(CurItem.Item.NameLocalisationKey);
		}

		// The task is keyed by the item's Name. Only the RoomEditor task name is localised.
		TaskManager.AddTask(eTaskType.CRAFT_ITEM, CurItem.Item.Name, fTaskDuration , m_location, true);
		
		StartRoomTaskInfo();
		
		List<string> Ids = TaskManager.GetTaskIdsByLocation(m_location);
		
		if (Ids.Count > 0)
		{
			string taskId = Ids[0];
			
			double end_ts = TaskManager.GetTaskTimestamp(taskId);
			
			AnalyticsItemType = TextManager.GetText(TaskManager.GetTaskItemName(taskId) );
		}
		
		if (bUseStandardDuration == false)
		{
			PlayerManager.UsePremiumCurrency(nCost, true);
			GoogleAnalytics.LogEvent("Spend", "Item", AnalyticsItemType, nCost);
		}
		
	}
	
	private void StartRoomTaskInfo()
	{
	}
	
	
	/// <summary>
	/// Removes NumberRequired[i] of each non-null ItemRequired[i], so the two arrays must line up
	/// index by index. Player data is then saved.
	/// </summary>
	private void UseInventoryItems(CraftTemplate template)
	{
		for (int i = 0; i < template.ItemRequired.Length; i++)
		{
			if (template.ItemRequired[i] != null)
			{
				PlayerManager.UseInventoryItem(template.ItemRequired[i].Name, template.NumberRequired[i], false);
			}
			
		}
		PlayerManager.SavePlayerData();
	}
	
	/// <summary>
	/// Handles the single required item of a skill. Unlike the crafting version, it does not call
	/// SavePlayerData itself.
	/// </summary>
	private void UseInventoryItems(SkillTemplate CurItem)
	{
		if (CurItem.ItemRequired != null)
		{
			PlayerManager.UseInventoryItem(CurItem.ItemRequired.Name, CurItem.NumberItemsRequired, true);
		}
		
	}

	/// <summary>
	/// Opens the buy popup only when no task is running at this location. A skill must also pass
	/// the fairy-level and requirement checks, while an item needs only the running-task check.
	/// Every failing check shows a message except the running-task one, which closes the panel
	/// without a message.
	/// </summary>
	public void BuyButtonPressed()
	{
		bool canBuy = true;

		//Task in progress
		List<string> IDs = TaskManager.GetTaskIdsByLocation(this.m_location);
		bool isInProgress = IDs.Count > 0;
		if(isInProgress)
		{
			canBuy = false;
		}

		if(canBuy == true && m_baseSkill != null)
		{
			int currentSkillLevel = 0;
			if (m_baseSkill != null) currentSkillLevel = PlayerManager.GetSkillLevel(m_baseSkill);

			// Learning needs a fairy level strictly above the skill's current level, so a level 3
			// fairy with the skill at 3 is refused. The message puts the skill level in place of
			// (FairyLevel).
			if (PlayerManager.FairyLevel <= currentSkillLevel)
			{
				Utils.showMessage(this.m_parentList.transform.parent.gameObject, string.Empty, TextManager.GetText("LEARNING_UNAVAILABLE").Replace("(FairyLevel)", currentSkillLevel.ToString()));
				
				canBuy = false;
			}
			else
			{
				if (m_baseSkill != null)
				{
					canBuy = RequirementsForSkillMet(m_baseSkill);
				}else if (m_baseItem != null)
				{
					canBuy = RequirementsForItemMet(m_baseItem);
				}
				
				//will only show if the requirement for item or skill met failes, vs the crafting/learning var
				if (!canBuy)
				{
					Utils.showMessage (this.m_parentList.transform.parent.gameObject, string.Empty, TextManager.GetText("POPUP_LEARNING_NEED_ITEMS"));
				}
			}			
		}
		
		
		if (canBuy)
		{
			m_parentList.OpenBuyPopup(m_baseItem, m_baseSkill);
		}
			
		
		m_parentList.SetOpenState(UI_Menu.MenuState.Closed);
		this.SetOpenState(UI_Menu.MenuState.Closed);
	}

	/// <summary>
	/// Starts the task directly with the standard duration, no override, and the items taken from
	/// the inventory. For an item, currentSkillLevel stays 0, so the fairy-level check passes for
	/// any fairy level of at least 1.
	/// </summary>
	public void MakeButtonPressed()
	{
		bool canMake = true;
		
		List<string> IDs = TaskManager.GetTaskIdsByLocation(this.m_location);
		bool isInProgress = IDs.Count > 0;
		if(isInProgress)
		{
			canMake = false;
		}

		if(canMake == true)
		{
			int currentSkillLevel = 0;
			if (m_baseSkill != null) currentSkillLevel = PlayerManager.GetSkillLevel(m_baseSkill);
			
			if (PlayerManager.FairyLevel <= currentSkillLevel)
			{
				Utils.showMessage(this.m_parentList.transform.parent.gameObject, string.Empty, TextManager.GetText("LEARNING_UNAVAILABLE").Replace("(FairyLevel)", currentSkillLevel.ToString()));
				canMake = false;
			}
			else
			{
				if (m_baseSkill != null)
				{
					canMake = RequirementsForSkillMet(m_baseSkill);
				}else if (m_baseItem != null && canMake)
				{
					canMake = RequirementsForItemMet(m_baseItem);
				}
			
				//will only show if the requirement for item or skill met failes, vs the crafting/learning var
				if (!canMake)
				{
					// The message names learning items or crafting items, depending on which
					// template is set.
					if (m_baseSkill != null)
					{
						Utils.showMessage (this.m_parentList.transform.parent.gameObject, string.Empty, TextManager.GetText("POPUP_LEARNING_NEED_ITEMS"));
					}else
					{
						Utils.showMessage (this.m_parentList.transform.parent.gameObject, string.Empty, TextManager.GetText("POPUP_CRAFTING_NEED_ITEMS"));
					}
				}
			}
		}		

		if (canMake)
		{
			if (m_baseItem != null) 
			{
				AddCurrentCraftingItemTask( m_baseItem, true, 0.0f, true);
			}

			if (m_baseSkill != null)
			{
				this.AddCurrentLearningItemTask( m_baseSkill, true, 0.0f, true);
			}

		}

		m_parentList.SetOpenState(UI_Menu.MenuState.Closed);
		this.SetOpenState(UI_Menu.MenuState.Closed);
	}

	/// <summary>
	/// Checks every skill and item slot without stopping at the first failure. Skill slots below
	/// zero and null item slots are skipped. SkillLevel must be at least as long as SkillRequired,
	/// and NumberRequired at least as long as ItemRequired. For example, needing 3 of an item while
	/// holding 2 returns false.
	/// </summary>
	internal static bool RequirementsForItemMet(CraftTemplate baseItem)
	{
		bool canUse = true;
		Utils.DebugLog("RequirementsForItemMet");
		for (int i = 0; i < baseItem.SkillRequired.Length; i++)
		{
			Utils.DebugLog("baseItem.SkillRequired[i] " + baseItem.SkillRequired[i]);
			Utils.DebugLog("baseItem.SkillLevel[i] " + baseItem.SkillLevel[i]);

            if (baseItem.SkillRequired[i] >= 0)
			{
				SkillTemplate currentSkill = SkillTemplateManager.getTemplate(baseItem.SkillRequired[i]);
				int skillLevel = PlayerManager.GetSkillLevel(currentSkill);
				Utils.DebugLog("skillLevel " + skillLevel);
				
				if (skillLevel < baseItem.SkillLevel[i])
				{
					canUse = false;
				}
			}			
		}
		
		for (int i = 0; i < baseItem.ItemRequired.Length; i++)
		{
			if (baseItem.ItemRequired[i] != null)
			{
				int itemCount = PlayerManager.GetNumItems(eErrandGoalCategory.INVENTORY_ITEM, baseItem.ItemRequired[i].Name);
				if (itemCount < baseItem.NumberRequired[i] )
				{
					canUse = false;
				}
			}
		}
		
		return canUse;
	}
	
	/// <summary>
	/// Same test for the skill's single skill prerequisite and single item. A negative
	/// SkillRequired or a null ItemRequired counts as met.
	/// </summary>
	internal static bool RequirementsForSkillMet(SkillTemplate baseSkill)
	{
		bool canUse = true;
		Utils.DebugLog("RequirementsForSkillMet");
		
		if (baseSkill.SkillRequired >= 0)
			{
				SkillTemplate currentSkill = SkillTemplateManager.getTemplate(baseSkill.SkillRequired);
				int skillLevel = PlayerManager.GetSkillLevel(currentSkill);
				
				if (skillLevel < baseSkill.SkillLevel)
				{
					canUse = false;
				}
			}
		
		if (baseSkill.ItemRequired != null)
		{
			int itemCount = PlayerManager.GetNumItems(eErrandGoalCategory.INVENTORY_ITEM, baseSkill.ItemRequired.Name);
			if (itemCount < baseSkill.NumberItemsRequired )
			{
				canUse = false;
			}
		}
		
		return canUse;
	}

	public UI_Menu.MenuState CurrentOpenState
	{
		get 
		{
			return m_currentState;
		}
	}
	
	/// <summary>
	/// The transition grows by deltaTime/0.4 each frame. Closing moves from the open position
	/// toward the closed one by that fraction. Opening uses 1 minus it, so it moves from closed to
	/// open. On reaching 1, SetOpenState snaps to the end state. Open and Closed do nothing here.
	/// With deltaTime 0.1 the step is 0.25, so a slide finishes on the fourth frame.
	/// </summary>
	public void UpdateOpenState()
	{
		if (m_basicSetupComplete == false)
		{
			BasicSetup();
		}
		
		switch(m_currentState)
		{
			case(UI_Menu.MenuState.Closing):
			{
				float transistionChange = Time.deltaTime/CraftOpeningTime;
				
				m_currentTransition += transistionChange;
				
				if (m_currentTransition >= 1.0f)
				{
					m_currentTransition = 1.0f;
					
					SetOpenState(UI_Menu.MenuState.Closed);
				}else
				{
					Vector3 delta = m_closedPos - m_openPos;
					this.m_pageWidget.gameObject.transform.localPosition = m_openPos+(delta*m_currentTransition);
				}
			}
			break;
			
			case(UI_Menu.MenuState.Opening):
			{
				float transistionChange = Time.deltaTime/CraftOpeningTime;
				
				m_currentTransition += transistionChange;
				
				if (m_currentTransition >= 1.0f)
				{
					m_currentTransition = 1.0f;
					
					SetOpenState(UI_Menu.MenuState.Open);
				}else
				{
					Vector3 delta = m_closedPos - m_openPos;
					this.m_pageWidget.gameObject.transform.localPosition = m_openPos+(delta*(1.0f-m_currentTransition));
				}
			}
			
			break;
		}
		
	}
	
	/// <summary>
	/// Closed deactivates the game object, and Update then stops until a later call activates it
	/// again. Open and Closed place the page at once, while Closing and Opening only set the
	/// transition and leave the movement to UpdateOpenState.
	/// </summary>
	public void SetOpenState(UI_Menu.MenuState newState)
	{
		if (m_basicSetupComplete == false)
		{
			BasicSetup();
		}
		
		Utils.DebugLog("SetState:"+newState.ToString());
		
		
		if (newState != UI_Menu.MenuState.Closed)
		{
			if (this.gameObject.activeSelf == false)
			{
				this.gameObject.SetActive(true);
			}
		}else if (this.gameObject.activeSelf == true)
		{
			this.gameObject.SetActive(false);
		}
		
		switch(newState)
		{
			case(UI_Menu.MenuState.Closed):
			{
				this.m_pageWidget.gameObject.transform.localPosition = m_closedPos;
			}
			break;
			
			case(UI_Menu.MenuState.Open):
			{
				this.m_pageWidget.gameObject.transform.localPosition = m_openPos;
			}
			
			break;
			
			case(UI_Menu.MenuState.Closing):
			{
				//flip round if already was opening
				if (m_currentState == UI_Menu.MenuState.Opening)
				{
					// Turns back from the current spot. A page 0.3 into opening sits at 0.7 of the
					// offset, and a closing transition of 0.7 puts it at that same point.
					m_currentTransition = 1.0f - m_currentTransition;
				}else
				{
					m_currentTransition = 0.0f;
				}
			}
			break;
			
			case(UI_Menu.MenuState.Opening):
			{
				//flip round if already was closing
				if (m_currentState == UI_Menu.MenuState.Closing)
				{
					m_currentTransition = 1.0f - m_currentTransition;
				}else
				{
					m_currentTransition = 0.0f;
				}
				m_currentTransition = 0.0f;
			}
			
			break;
		}
		

		// Stored last so that the cases above compare against the previous state.
		m_currentState = newState;
		
	}

	public GameObject PageObject
	{
		get
		{
			return m_pageWidget.gameObject;
		}
	}

}
