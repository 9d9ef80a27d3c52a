using UnityEngine;

// Thread class to run cutscene off of
public class CutSceneThread
{
	// Thread vars
	public string	m_ID;
	public int		m_CurActionIndex;
	public bool		m_bInWaitState;
	public float	m_WaitStateTimer;
	public int		m_EvaluationRegister;
	public int[]	m_Registers = new int[8];
	public int		m_RandomAccumulator;

	public CutSceneThread(string ID)
	{
		m_ID = ID;
		Reset();
	}

	/// <summary>
	/// Does not clear m_Registers, the wait state or its timer; those keep their values across a
	/// reset.
	/// </summary>
	public void Reset()
	{
		m_CurActionIndex = 0;
		m_EvaluationRegister = 0;
		m_RandomAccumulator = 0;
	}
} // eof
