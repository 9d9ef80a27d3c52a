/*
 * Parses one comma-separated row of 16 skill fields and resolves its icon and required item during
 * construction. Resolving the required item goes through ItemTemplateManager.getTemplate, so
 * building a skill also loads the item list if that has not happened yet. Two static helpers
 * derive time and price: learn time comes from the SKILL_COMPLETION_TIME setting for the player's
 * next level of the skill, and learn cost is computed from that time.
 */
using UnityEngine;
using System;

public class SkillTemplate
{
	int m_skillTemplateID;
	string m_name;
	Category m_SkillCategory;
	string m_nameKey;
	string m_descriptionKey;

	IconTemplate m_icon;

	int m_duration;
	float m_bonus_upgrade;
	int m_maxLevel;
	int m_skillRequired;
	int m_skillLevel;

	ItemTemplate m_itemRequired;
	int m_numberItemsRequired;
	
	int m_CurrenyReward;
	int m_PremiumReward;
	int m_XPReward;
	
	/// <summary>
	/// Needs at least 16 terms; fewer throws IndexOutOfRangeException, and malformed numbers throw
	/// FormatException.
	/// </summary>
	public SkillTemplate(string definition)
	{
		string [] terms = definition.Split(new char []{','});
		
		m_skillTemplateID = System.Int32.Parse(terms[0]);
		m_name = terms[1];
		m_SkillCategory = (Category)(System.Int32.Parse(terms[2]));
        m_nameKey = terms[3];
        m_descriptionKey = terms[4];
		m_icon = IconTemplateManager.getTemplate(System.Int32.Parse(terms[5]));
		m_duration = System.Int32.Parse(terms[6]);
		// Invariant culture keeps a value such as "1.5" readable on locales that use a comma as
		// the decimal separator.
		m_bonus_upgrade = System.Single.Parse(terms[7], System.Globalization.CultureInfo.InvariantCulture);
		m_maxLevel = System.Int32.Parse(terms[8]);
		m_skillRequired = System.Int32.Parse(terms[9]);
		m_skillLevel = System.Int32.Parse(terms[10]);
		// Null when the ID matches no item row, because getTemplate returns null on a miss.
		m_itemRequired = ItemTemplateManager.getTemplate(System.Int32.Parse(terms[11]));
		m_numberItemsRequired = System.Int32.Parse(terms[12]);
		m_CurrenyReward = System.Int32.Parse(terms[13]);
		m_PremiumReward = System.Int32.Parse(terms[14]);
		m_XPReward = System.Int32.Parse(terms[15]);
	}

	public int				SkillTemplateID { get { return m_skillTemplateID; } }
	public string			Name { get { return m_name; } }
	/// <summary>
	/// The only writable field, so a category can be changed after loading;
	/// SkillTemplateManager.GetTemplatesByCategory filters on the current value.
	/// </summary>
	public Category			SkillCategory { get { return m_SkillCategory; } set { m_SkillCategory = value; } }
    public string			NameKey { get { return m_nameKey; } }
    public string			DescriptionKey { get { return m_descriptionKey; } }
	public IconTemplate		Icon { get { return m_icon; } }
	public int				Duration { get { return m_duration; } }
	public float			Bonus_upgrade { get { return m_bonus_upgrade; } }
	public int				MaxLevel { get { return m_maxLevel; } }
	public int				SkillRequired { get { return m_skillRequired; } }
	public int				SkillLevel { get { return m_skillLevel; } }
	public ItemTemplate		ItemRequired { get { return m_itemRequired; } }
	public int				NumberItemsRequired { get { return m_numberItemsRequired; } }
	public int				CurrenyReward { get { return m_CurrenyReward; } }
	public int				PremiumReward { get { return m_PremiumReward; } }
	public int				XPReward { get { return m_XPReward; } }

	public static float GetSkillLearnTime(SkillTemplate skillTemplate)
	{
		int skillLevel = PlayerManager.GetSkillLevel(skillTemplate);
		// Looks up the entry for the level the player would reach next. For example, a current
		// skill level of 2 reads the setting for level 3.
		string rewardString = SettingsManager.GetSettingsItem("SKILL_COMPLETION_TIME", skillLevel + 1, null);

		// An empty setting falls back to 10. The value is parsed as an int, so a setting like
		// "7.5" would throw; the result is only widened to float on return.
		int rewardSpeed = int.Parse(rewardString != string.Empty ? rewardString : "10");

		return rewardSpeed;
	}

	public static int GetSkillLearnCost(SkillTemplate skillTemplate)
	{
		// Price depends only on learn time, so two skills at the same next-level time cost the
		// same.
		float learnTime = GetSkillLearnTime(skillTemplate);
		
		int cost = Helpers.GetCraftSkillPrice(learnTime);
		return cost;
	}
}
