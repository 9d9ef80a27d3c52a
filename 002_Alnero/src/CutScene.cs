using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Holds a cutscene's objects, actions and file name.
/// </summary>
public class CutScene
{
	public List<CutSceneObject> m_Objects;
	public List<CutSceneAction> m_Actions;
	public string m_FileName;

	public CutScene()
	{
		m_Objects = new List<CutSceneObject>();
		m_Actions = new List<CutSceneAction>();
		Reset();
	}

	// Delete everything and reset
	public void Reset()
	{
		m_Objects.Clear();
		m_Actions.Clear();
	}
} // eof
