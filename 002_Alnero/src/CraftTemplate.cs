/*
 * Describes one craftable recipe parsed from a comma-separated line: the item produced, the level
 * and skills needed, up to three ingredient items with counts, and the rewards.
 * CraftTemplateManager creates these while loading. The static helpers turn a template's duration
 * into a skill-adjusted craft time, and that time into a price.
 */
using UnityEngine;

public class CraftTemplate {
	
	
	private int				m_craftTemplateID;
	private ItemTemplate	m_item;
	private string			m_name;
	private string			m_description;
	private int				m_levelRequired;
	private int				m_duration;
	/// <summary>
	/// The three skill arrays and the two ingredient arrays are filled index by index from the same
	/// loop, so index i of each describes the same requirement slot.
	/// </summary>
	private int[]			m_skillRequired = new int[3];
	private int[]			m_skillLevel = new int[3];
	private ItemTemplate[]	m_itemRequired = new ItemTemplate[3];
	private int[]			m_numberRequired = new int[3];
	private int				m_CurrenyReward;
	private int				m_PremiumReward;
	private int				m_XPReward;
	

	/// <summary>
	/// Expects at least 19 fields: id, item id, level, duration, then six skill fields (4 to 9),
	/// six ingredient fields (10 to 15), then currency, premium and XP rewards (16 to 18). Name and
	/// description are never set here and stay null.
	/// </summary>
	public CraftTemplate(string definition){
		string[] splitString = definition.Split( ',');
		m_craftTemplateID = int.Parse(splitString[0]);
		m_item = ItemTemplateManager.getTemplate(int.Parse(splitString[1]));
		m_levelRequired = int.Parse(splitString[2]);
		m_duration = int.Parse(splitString[3]);
		// The fields pair up by slot: for i = 1 the skill comes from field 6 and its level from 7,
		// and the ingredient comes from field 12 and its count from 13.
		for (int i = 0; i < 3; i++){
			m_skillRequired[i] = int.Parse(splitString[4+(i*2)]);
			m_skillLevel[i] = int.Parse(splitString[5+(i*2)]);
			m_itemRequired[i] = ItemTemplateManager.getTemplate(int.Parse(splitString[10+(i*2)]));
			m_numberRequired[i] = int.Parse(splitString[11+(i*2)]);
		}
		m_CurrenyReward = int.Parse(splitString[16]);
		m_PremiumReward = int.Parse(splitString[17]);
		m_XPReward = int.Parse(splitString[18]);
		
		
	}
	
	
	
	#region Accessors
	//-----------------------------------------------------------------------
	public int CraftTemplateID { 
		get { return m_craftTemplateID; } 
	}
	
	public ItemTemplate Item { 
		get { return m_item; } 
	}
	
	public string Name { 
		get { return m_name; } 
	}
	
	public string Description { 
		get { return m_description; } 
	}

	public int LevelRequired {
		get { return m_levelRequired; }
	}
	
	public int Duration {
		get {return m_duration;}
	}
	
	/// <summary>
	/// This and the other array accessors hand out the template's own arrays, so changes made by a
	/// caller change the template.
	/// </summary>
	public int[] SkillRequired {
		get { return m_skillRequired; }
	}
	
	public int[] SkillLevel {
		get { return m_skillLevel; }
	}
	
	public ItemTemplate[] ItemRequired {
		get { return m_itemRequired; }
	}
	
	public int[] NumberRequired {
		get { return m_numberRequired; }
	}
	
	public int CurrenyReward {
		get { return m_CurrenyReward; }
	}
	
	public int PremiumReward {
		get { return m_PremiumReward; }
	}
	
	public int XPReward {
		get { return m_XPReward; }
	}
	
	internal static float GetInventoryItemCraftTime(CraftTemplate template)
	{
        // The skill bonus acts as a percentage off the duration: a bonus of 25 gives a factor of
        // 0.75. The clamp keeps the factor between 0 and 1, so a bonus over 100 gives 0 and a
        // negative bonus gives 1.
        float performBonus = Mathf.Clamp((100f - PlayerManager.GetSkillBonus(Utils.getInventoryItemTypeFromCategory (template.Item.ItemCategory))) / 100f, 0f , 1f);
        // Truncated like CraftTask: a duration of 90 at 0.75 gives 67.
        float craftTime =  (int)(template.Duration * performBonus);
		return craftTime;
	}
	
	internal static int GetItemCraftCost(CraftTemplate template)
	{
		// The price is based on the skill-adjusted time, not the raw duration.
		float craftTime = GetInventoryItemCraftTime(template);
		int price = Helpers.GetCraftSkillPrice(craftTime);
		return price;
	}
	
	#endregion
}
