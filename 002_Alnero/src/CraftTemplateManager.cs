/*
 * Loads all craft templates on the first lookup from the "textfiles/crafting" text resource, one
 * template per line, into a static list. The lookups then search that list by ID, by the produced
 * item's category, or by the produced item's name. Loading happens once per run, since the loaded
 * flag is never cleared.
 */
using UnityEngine;
using System.IO;
using System.Collections.Generic;

public class CraftTemplateManager {
	
	private static List<CraftTemplate> m_craftTemplates = new List<CraftTemplate>();
	private static bool m_loaded = false;
	
    private static void setup(){
        TextAsset t       = Resources.Load<TextAsset>("textfiles/crafting");
        StringReader read = new StringReader(t.text);
        while (true){
				string line = read.ReadLine();
				// Reading stops at the first empty line, so any lines after a blank line are never
				// loaded.
				if (line == null || line == string.Empty){
					break;
				}
				m_craftTemplates.Add(new CraftTemplate(line));
		}
		read.Close();
		m_loaded = true;
    }
    
    
    public static CraftTemplate getTemplate(int craftTemplateID){
		if ( m_loaded == false)
			setup();
		// Linear scan returning the first match, so with duplicate IDs the earlier line wins;
		// returns null if none matches.
		for (int i = 0; i < m_craftTemplates.Count; i++){
			if (m_craftTemplates[i].CraftTemplateID == craftTemplateID)
				return m_craftTemplates[i];
		}
		return null;
	}


    internal static List<CraftTemplate> GetTemplatesByType(Category category){
		if ( m_loaded == false)
			setup();
		// Builds a new list on each call, in file order.
		List<CraftTemplate> templateList = new List<CraftTemplate>();
		for (int i = 0; i < m_craftTemplates.Count; i++){
			if (m_craftTemplates[i].Item.ItemCategory == category)
				templateList.Add(m_craftTemplates[i]);
		}
		return templateList;        
    }


    internal static CraftTemplate GetTemplateByName(string itemName)
    {
        if ( m_loaded == false)
            setup();
        for (int i = 0; i < m_craftTemplates.Count; i++)
        {
            // Matches on the produced item's name, returning the first such template or null.
            if (m_craftTemplates[i].Item.Name == itemName)
                return m_craftTemplates[i];
        }
        return null;
    }
}
