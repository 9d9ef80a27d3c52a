/*
 * Parses a material slot definition and lazily loads the materials listed for it. ItemMaterialSlot
 * splits a caret-separated string, and each ItemMaterial loads its Material from resources on
 * first access.
 */
using UnityEngine;
using System.Collections.Generic;


public class ItemMaterialSlot
{
    public int m_MaterialSlot;
    public List<ItemMaterial> m_Materials = new List<ItemMaterial>();

    /// <summary>
    /// The first field is the slot number and the rest are material names; for example
    /// "2^Wood^Stone" gives slot 2 with two materials.
    /// </summary>
    public ItemMaterialSlot(string definition)
    {
        string[] splitString = definition.Split('^');
        m_MaterialSlot = int.Parse(splitString[0]);
        for (int i = 1; i < splitString.Length; i++)
        {
            m_Materials.Add(new ItemMaterial(splitString[i]));
        }

    }
}

public class ItemMaterial
{
    private string m_name;
    private Material m_mat;

    public ItemMaterial(string name)
    {
        m_name = name;        
    }

    public Material Mat
    {
        get 
        {
            // The material is loaded from "Dorm/Materials/" on first access. If loading gives
            // null, it is tried again on the next access.
            if (m_mat == null)
            {
                m_mat = Resources.Load<Material>("Dorm/Materials/" + m_name);
                Utils.DebugLog("mat=" + m_name + " > " + m_mat);
            } 
            return m_mat; 
        }
       
    }
}
