/*
 * Sets this object's UILabel text to the localised string for m_LocalisationKey once, at Start.
 */
using UnityEngine;

public class Localiser : MonoBehaviour {
	
	public string m_LocalisationKey;

	void Start () 
	{
        gameObject.GetComponent<UILabel>().text = TextManager.GetText(m_LocalisationKey);
	}
}
