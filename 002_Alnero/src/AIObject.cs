/*
 * Holds an ID and a GameObject reference, which starts as null.
 */
using UnityEngine;

//-- AI Object --//
public class AIObject
{
	public string m_ID;
	public GameObject m_GameObject;
	
	public AIObject()
	{
		m_GameObject = null;
	}
}
