/*
 * Lazily loads icon templates from the "textfiles/icons" resource, one per line and stopping at
 * the first empty line. Lookups then find a template by ID and can load its texture in one step.
 */
using UnityEngine;
using System.IO;
using System.Collections.Generic;


public class IconTemplateManager {
	
	private static List<IconTemplate> m_iconTemplates = new List<IconTemplate>();
	private static bool m_loaded = false;
	
    private static void setup(){
        TextAsset t       = Resources.Load<TextAsset>("textfiles/icons");
        StringReader read = new StringReader(t.text);
        while (true){
				string line = read.ReadLine();
				if (line == null || line == string.Empty){
					break;
				}
				m_iconTemplates.Add(new IconTemplate(line));
		}
		read.Close();
		m_loaded = true;
    }
    
    
    public static IconTemplate getTemplate(int iconID){
		if ( m_loaded == false)
			setup();
		// The first template with the ID wins; returns null if none matches.
		for (int i = 0; i < m_iconTemplates.Count; i++){
			if (m_iconTemplates[i].IconID == iconID)
				return m_iconTemplates[i];
		}
		return null;
	}
	
	/// <summary>
	/// No category is passed on, so CLOTHING and DORM textures are looked up in the "NA" subfolder.
	/// An unknown ID gives null.
	/// </summary>
	public static Texture2D GetTexture(int iconID, IconTemplate.IconTextureType type){
		if ( m_loaded == false)
			setup();
		IconTemplate template = getTemplate(iconID);
		if (template != null)
			return template.GetTexture(type);
		return null;
	}
	
}
