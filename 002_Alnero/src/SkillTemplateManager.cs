/*
 * Keeps every skill row from the "textfiles/skills" resource in a static list and loads it lazily
 * on the first lookup, stopping at the first empty line. Lookups scan the list in file order and
 * return the first match or null. GetNumSkills does not trigger loading, so callers that need a
 * count use Touch or another lookup first.
 */
using UnityEngine;
using System.IO;
using System.Collections.Generic;

public class SkillTemplateManager
{
	static List<SkillTemplate> m_skillTemplates = new List<SkillTemplate>();
	
	static bool m_loaded = false;
	
	static void setup()
	{
		TextAsset file = Resources.Load<TextAsset>("textfiles/skills");
		StringReader reader = new StringReader(file.text);
		while (true)
		{
			string line = reader.ReadLine(); 
			if (line == null || line == string.Empty)
			{
				break; 
			}
			else
			{
				m_skillTemplates.Add(new SkillTemplate(line));
			}
		}

		reader.Close();
		
		m_loaded = true;
	}
	
	public static SkillTemplate getTemplate(int skillTemplateID)
	{
		if (!m_loaded) setup();
		for (int i = 0; i < m_skillTemplates.Count; i++)
		{
			if (m_skillTemplates[i].SkillTemplateID == skillTemplateID)
			{                
				return m_skillTemplates[i];
			}
		}
		return null;
	}
	
	/// <summary>
	/// Category.NA returns the cached list itself, not a copy, so changes to that result alter the
	/// stored skills. Any other category returns a new filtered list.
	/// </summary>
	internal static List<SkillTemplate> GetTemplatesByCategory(Category category)
	{
		if (!m_loaded) setup();
		
		// Get all
		if (category == Category.NA)
		{
			return m_skillTemplates;
		}
		
		List<SkillTemplate> filteredList = new List<SkillTemplate>();
		for (int i = 0; i < m_skillTemplates.Count; i++)
		{
			if (m_skillTemplates[i].SkillCategory == category)
			{
				filteredList.Add(m_skillTemplates[i]);
			}
		}
		return filteredList;
	}

	internal static SkillTemplate GetTemplateByName(string name)
	{
		if (!m_loaded) setup();
        for (int i = 0; i < m_skillTemplates.Count; i++)
		{
            if (m_skillTemplates[i].Name == name)
            {                
                return m_skillTemplates[i];
            }
        }
        return null;
	}

    /// <summary>
    /// Does not call setup, so this returns 0 until some other call has loaded the skills.
    /// </summary>
    internal static int GetNumSkills()
    {
        return m_skillTemplates.Count;
    }

	/// <summary>
	/// A fixed 10, exposed as a float.
	/// </summary>
	public static float MaxSkillLevel { get { return MAX_SKILL_LEVEL;} }
    const float MAX_SKILL_LEVEL = 10.0f;

    /// <summary>
    /// Forces the load without performing a lookup, for example before calling GetNumSkills.
    /// </summary>
    internal static void Touch()
    {
        if (!m_loaded) setup();
    }
}
