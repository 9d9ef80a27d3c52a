/*
 * Wraps one object loaded from Unity Resources using the path in a StringForID, keyed by that
 * entry's numeric ID. ResourceManager creates it, keeps it in a per-type list, raises and lowers
 * RefCount, and calls Destroy once the count reaches zero.
 */
using UnityEngine;

class LoadedAsset
{
    ResourceManager.AssetTypes m_assetType;
    Object m_loadedObject;
    int m_refCount;
    int m_objectID = -1;

    internal LoadedAsset(StringForID assetInfo, ResourceManager.AssetTypes assetType)
	{
		// A failed load is only logged, so the instance still receives its ID and type and holds a
		// null object.
		m_loadedObject = Resources.Load(assetInfo.StoredString);
        if (LoadedObject == null)
        {
            Debug.LogError("couldn't load " + assetInfo.StoredString);
        }
		m_assetType = assetType;
		m_objectID = assetInfo.StringID;
	}

    internal ResourceManager.AssetTypes AssetType
    {
        get
        {
            return m_assetType;
        }
    }

    internal int ObjectID
    {
        get
        {
            return m_objectID;
        }
    }

	internal int RefCount
	{
		get
		{
			return m_refCount;
		}
		set
		{
			m_refCount = value;
		}
	}

    internal Object LoadedObject
    {
        get
        {
            return m_loadedObject;
        }
    }

    internal void Destroy()
    {
        m_loadedObject = null;
    }
}
