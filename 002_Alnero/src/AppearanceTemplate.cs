/*
 * Data for one appearance: an ID plus the ModelComponentTemplate list that
 * Appearance.LoadAppearance walks to build the pieces. The properties hand out the live lists, so
 * callers fill them in place.
 */
using System.Collections.Generic;
using UnityEngine;

internal class AppearanceTemplate
{
    private int m_appearanceTemplateID = -1;
    private List<int> m_modelParts = new List<int>();
    private List<ModelComponentTemplate> m_modelComponents = new List<ModelComponentTemplate>();

    internal AppearanceTemplate(int appearanceTemplateID)
    {
        m_appearanceTemplateID = appearanceTemplateID;
    }

    internal int AppearanceTemplateID
    {
        get
        {
            return m_appearanceTemplateID;
        }
    }

    internal List<int> ModelParts 
    {
        get
        {
            return m_modelParts;
        }
    }

    /// <summary>
    /// Each entry becomes one call to CharacterModel.UpdateElementAndMaterial when an Appearance
    /// using this template loads.
    /// </summary>
    internal List<ModelComponentTemplate> ModelComponent
    {
        get
        {
            return m_modelComponents;
        }
    }
}
