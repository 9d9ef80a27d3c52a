/*
 * One spell-pack button: UI_SpellPanel.Start gives it a pack through SetUp, and a press sends that
 * pack back to the panel to select it.
 */
using UnityEngine;

public class UI_SpellsButton : MonoBehaviour
{
	private SettingsDataItemValuePair m_spellData;
	public UI_SpellPanel m_spellRoot;
	
	public UILabel m_lblNumSpells;
	public UILabel m_lblSpellCost;
	public UISprite m_imgSpell;
	
	// Use this for initialization
	void Start ()
	{
		
	}
	
	internal void SetUp(SettingsDataItemValuePair spellData, int fairyType)
	{
		m_spellData = spellData;
		m_lblNumSpells.text = spellData.fairyLevel.ToString();
		m_lblSpellCost.text = spellData.value.ToString();
		m_imgSpell.spriteName = "btn_magic"+fairyType;
	}
	
	// Update is called once per frame
	void Update ()
	{
		
	}
	
	//------------------------------------------------------------------------
	// Public Interface
	//------------------------------------------------------------------------
	
	public void ButtonPressed()
	{
		// Needs m_spellRoot assigned and SetUp already run, so that a pack is stored.
		m_spellRoot.SpellComboSelected(m_spellData);
	}
}
