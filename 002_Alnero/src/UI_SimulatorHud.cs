/*
 * Simulator HUD: each frame it copies score, remaining time and spell count from SimulatorManager
 * into labels, and its buttons quit the simulator or open the info panel.
 */
using UnityEngine;

public class UI_SimulatorHud : MonoBehaviour
{
	public UISprite m_spellIcon;
	public UILabel m_lblCurrentScore;
	public UILabel m_lblTimeRemaining;
	public UILabel m_lblCurrentSpells;
	
	// Use this for initialization
	void Start ()
	{
		int t = PlayerManager.FairyPower;
		// The icon name comes from FairyPower; for example, 3 gives btn_magic3.
		m_spellIcon.spriteName = "btn_magic"+t;
	}
	
	// Update is called once per frame
	void Update ()
	{
		if(SimulatorManager.instance != null)
		{
			m_lblCurrentScore.text = SimulatorManager.instance.CurrentScore.ToString();
			// Floored to whole seconds, so 12.7 shows as 12s.
			m_lblTimeRemaining.text = Mathf.FloorToInt(SimulatorManager.instance.GameTimer)+"s";
			m_lblCurrentSpells.text = SimulatorManager.instance.NumSpells.ToString();
		}
	}
	
	public void CloseSimulatorRoom()
	{
		if(SimulatorManager.instance != null)
		{
			SimulatorManager.instance.QuitSimulator();
		}
	}
	
	public void OpenSimulatorInfo()
	{
		if(UI_SimulatorGUIController.instance != null)
		{
			UI_SimulatorGUIController.instance.OpenInfoPanel(true);
		}
	}
}
