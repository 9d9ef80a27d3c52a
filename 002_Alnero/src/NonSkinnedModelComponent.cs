/*
 * Model component that attaches to a named bone with its own scale, rotation and offset. Its
 * constructor marks the inherited component type as NonSkinnedModelComponent.
 */
using UnityEngine;

class NonSkinnedModelComponent : ModelComponent
{
    /// <summary>
    /// The bone is stored here as a name string, unlike the integer bone ID in
    /// ModelComponentTemplate.
    /// </summary>
    string m_attachToBone = string.Empty;
    float m_scale = 1.0f;
    Vector3 m_rotation = new Vector3(0, 0, 0);
    Vector3 m_offset = new Vector3(0, 0, 0);

    internal NonSkinnedModelComponent(
		string baseString,
		string path,
		string attachToBone,
		float scale,
		Vector3 rotation,
		Vector3 offset) : base(baseString)
	{
        // Assigned after the base constructor has run, which replaces the base default of None.
        m_componentType = ComponentTypes.NonSkinnedModelComponent;
        m_attachToBone = attachToBone;
        m_scale = scale;
        m_rotation = rotation;
        m_offset = offset;
	}

    internal string AttachToBone
    {
        get
        {
            return m_attachToBone;
        }
    }

    internal float Scale
    {
        get
        {
            return m_scale;
        }
    }

    internal Vector3 Rotation
    {
        get
        {
            return m_rotation;
        }
    }

    internal Vector3 Offset
    {
        get
        {
            return m_offset;
        }
    }
}
