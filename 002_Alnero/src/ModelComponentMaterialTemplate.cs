/*
 * Read-only record of one material line parsed by ResourceManager, holding the material, shader
 * and first texture IDs. It also holds a flag that is true only when the line's fourth field is
 * exactly "1".
 */
using UnityEngine;

class ModelComponentMaterialTemplate
{
	bool m_usesSkin = false;
    int m_materialID = -1;
    int m_shaderID = -1;
    int m_texture1 = -1;

    internal ModelComponentMaterialTemplate(
			int materialID,
			int shaderID,
			int texture1,
			bool usesSkin)
	{
        m_materialID = materialID;
        m_shaderID = shaderID;
        m_texture1 = texture1;
		m_usesSkin = usesSkin;
	}

    internal int MaterialID
    {
        get
        {
            return m_materialID;
        }
    }

    internal int ShaderID
    {
        get
        {
            return m_shaderID;
        }
    }

    internal int Texture1
    {
        get
        {
            return m_texture1;
        }
    }

	internal bool UsesSkin
	{
		get
		{
			return m_usesSkin;
		}
	}
}
