/*
 * Represents one placed use of an AppearanceTemplate on a character, together with the offset,
 * rotation and scale its pieces get. CharacterModel.AddAppearanceTemplate creates it in the
 * NotLoaded state. On the next CharacterModel.Update, LoadAppearance asks the model to build each
 * component and keeps the resulting GameObjects and asset references. After CharacterModel marks
 * it ToBeDestroyed, Update calls Destroy, which releases those references and destroys the
 * objects.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

internal class Appearance
{
    internal enum Status
    {
        None = 0,
        NotLoaded = 1,
        NeedsUpdated = 2,
        Loaded = 3,
        ToBeDestroyed = 4,
    }

    /// <summary>
    /// Starts as NotLoaded. CharacterModel.Update reads it to decide whether to load this
    /// appearance, destroy it or leave it alone.
    /// </summary>
    private Appearance.Status m_currentStatus;
    private int m_partID;
    private AppearanceTemplate m_appTemplate;
    private UnityEngine.Vector3 m_offset;
    private UnityEngine.Vector3 m_rotation;
    private UnityEngine.Vector3 m_scale;

    /// <summary>
    /// GameObjects built for this appearance by CharacterModel. Destroy removes them from the
    /// scene.
    /// </summary>
    private List<GameObject> m_loadedObjects = new List<GameObject>();
    /// <summary>
    /// Model and texture references that UpdateElementAndMaterial appends while loading. Each one
    /// is released once in Destroy.
    /// </summary>
    private List<LoadedAsset> m_loadedAssets = new List<LoadedAsset>();

    internal Appearance(AppearanceTemplate appTemplate, UnityEngine.Vector3 offset, UnityEngine.Vector3 rotation, UnityEngine.Vector3 scale)
    {
        m_appTemplate = appTemplate;
        m_currentStatus = Appearance.Status.NotLoaded;
        m_offset = offset;
        m_rotation = rotation;
        m_scale = scale;
    }

    internal UnityEngine.Vector3 Offset
    {
        get
        {
            return m_offset;
        }
    }

    internal UnityEngine.Vector3 Rotation
    {
        get
        {
            return m_rotation;
        }
    }

    internal UnityEngine.Vector3 Scale
    {
        get
        {
            return m_scale;
        }
    }

    internal AppearanceTemplate AppTemplate
    {
        get
        {
            return m_appTemplate;
        }
    }

    internal Appearance.Status CurrentStatus
    {
        get
        {
            return m_currentStatus;
        }
    }

    /// <summary>
    /// Releases every recorded asset reference through ResourceManager before destroying the
    /// GameObjects. Both lists are cleared, so a second call finds nothing to do. The status is not
    /// changed here; CharacterModel.Update removes the appearance from its list right after calling
    /// this.
    /// </summary>
    internal void Destroy()
    {
        if (m_loadedAssets != null)
        {
            for (int i = 0; i < m_loadedAssets.Count; i++)
            {
                LoadedAsset asset = m_loadedAssets[i];
                ResourceManager.Instance.RemoveReference(asset);
            }
            m_loadedAssets.Clear();
        }
        for (int i2 = 0; i2 < m_loadedObjects.Count; i2++)
        {
            GameObject obj = m_loadedObjects[i2];
            UnityEngine.Object.Destroy(obj);
        }
        m_loadedObjects.Clear();
    }

    internal void SetStatus(Appearance.Status newStatus)
    {
        m_currentStatus = newStatus;
    }

    /// <summary>
    /// Passes m_loadedAssets into UpdateElementAndMaterial, which appends the references it takes,
    /// then collects the returned objects. The status becomes Loaded even when the template has no
    /// components.
    /// </summary>
    internal void LoadAppearance(CharacterModel character)
    {
        List<ModelComponentTemplate> componentList = m_appTemplate.ModelComponent;
        for (int componentCount = 0; componentCount < componentList.Count; componentCount++)
        {
            ModelComponentTemplate component = componentList[componentCount];
            List<GameObject> objectList = character.UpdateElementAndMaterial(component, m_loadedAssets, m_offset, m_rotation, m_scale);
            if (objectList.Count > 0)
            {
                m_loadedObjects.AddRange(objectList);
            }
        }
        SetStatus(Appearance.Status.Loaded);
    }
}
