/*
 * Describes one model component parsed from ResourceManager's text files: its component ID, model
 * ID, the bone ID it attaches to, a scale, rotation and offset, and an ordered list of material
 * templates. ResourceManager constructs it with scale 1 and zero vectors, then appends each
 * material line in file order through AddModelComponentMaterial.
 */
using System.Collections.Generic;
using UnityEngine;

class ModelComponentTemplate
{
	int m_modelComponentlID = -1;
	int m_modelID = -1;
	int m_attachToBone = -1;
	float m_scale = 1.0f;
	Vector3 m_rotation = new Vector3(0, 0, 0);
	Vector3 m_offset = new Vector3(0, 0, 0);

	List<ModelComponentMaterialTemplate> m_materials = new List<ModelComponentMaterialTemplate>();

	internal ModelComponentTemplate(
		int modelComponentID,
		int modelID,
		int attachToBone,
		float scale,
		Vector3 rotation,
		Vector3 offset)
	{
		m_modelComponentlID = modelComponentID;
		m_modelID = modelID;
		m_attachToBone = attachToBone;
		m_scale = scale;
		m_rotation = rotation;
		m_offset = offset;
	}

	internal int ModelComponentID
	{
		get
		{
			return m_modelComponentlID;
		}
	}

	internal int ModelID
	{
		get
		{
			return m_modelID;
		}
	}

	internal int AttachToBone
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

	/// <summary>
	/// Returns the live list rather than a copy, so a caller that edits it changes this template
	/// for every later reader.
	/// </summary>
	internal List<ModelComponentMaterialTemplate> Materials
	{
		get
		{
			return m_materials;
		}
	}

	internal void AddModelComponentMaterial(ModelComponentMaterialTemplate newMaterial)
	{
		m_materials.Add(newMaterial);
	}
}
