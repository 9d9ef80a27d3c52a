using UnityEngine;

/// <summary>
/// Shows and hides the simulator's spell, high score and info panels, and passes their effects on
/// to SimulatorManager.
/// </summary>
public class UI_SimulatorGUIController : MonoBehaviour
{
	//UI Panel References
	public UI_SpellPanel m_spellPanel = null;
	public UI_SimulatorHighScore m_highscore = null;
	public UI_InfoPanel m_simulatorInfo = null;
	public UI_SimulatorHud m_simHud = null;

	internal static UI_SimulatorGUIController instance = null;

	private eSimPanelAction popupAction;
	public enum eSimPanelAction { QUIT, PLAY };

	//Local
	private int m_currentScore = 0;

	internal int CurrentScore
	{
		get { return m_currentScore; }
	}

	void Start()
	{
		// Set in Start, so other scripts calling instance before that get null.
		instance = this;
		// Closing the info panel from its own button resumes play through InfoClosed.
		m_simulatorInfo.CloseCallback += InfoClosed;
	}//End Start

	// Update is called once per frame
	void Update()
	{
	}//End Update

	/// <summary>
	/// Gets the popup action.
	/// </summary>
	/// <returns>The popup action.</returns>
	public eSimPanelAction GetPopupAction()
	{
		return popupAction;
	}//End GetPopupAction

	/// <summary>
	/// Sets the popup action.
	/// </summary>
	/// <param name="newVal">New value.</param>
	public void SetPopupAction(eSimPanelAction newVal)
	{
		popupAction = newVal;
	}//End SetPopupAction

	/// <summary>
	/// Displays or hides the simulator spell panel.
	/// </summary>
	/// <param name="showPanel">If set to <c>true</c> displays the spell panel</param>
	internal void ShowSpellPanel(bool showPanel)
	{
		m_spellPanel.gameObject.SetActive(showPanel);
		// Hiding the spell panel also lifts the popup input block. Showing it changes no input
		// state.
		if (showPanel == false && SimulatorManager.instance != null)
		{
			SimulatorManager.instance.OnSimulatorPopupBlockInputEvent(false);
		}
	}//End ShowSpellPanel

	/// <summary>
	/// Opens the share dialog, with the specified score as the current highscore
	/// </summary>
	/// <param name="currentScore">Current score.</param>
	internal void OpenSharePanel(int currentScore)
	{
		// The score is stored before the panel is shown, so the panel can read CurrentScore when
		// it starts.
		m_currentScore = currentScore;
		m_highscore.gameObject.SetActive(true);
	}//End OpenSharePanel

	/// <summary>
	/// Closes the share dialog.
	/// </summary>
	internal void HideSharePanel()
	{
		m_highscore.gameObject.SetActive(false);
	}//End HideSharePanel

	/// <summary>
	/// Displays or hides the simulator info.
	/// </summary>
	/// <param name="showPanel">If set to <c>true</c> show the simulator info.</param>
	internal void OpenInfoPanel(bool showPanel)
	{
		m_simulatorInfo.gameObject.SetActive(showPanel);
		if( SimulatorManager.instance != null )
		{
			if (showPanel)
			{
				SimulatorManager.instance.OnTutorialButtonPressed();
			}
			else
			{
				// Hiding the panel from here calls the same resume hook as InfoClosed.
				SimulatorManager.instance.OnTutorialPlayButtonPressed();
			}
		}
	}//End OpenInfoPanel

	/// <summary>
	/// Called when the info panel is closed.
	/// </summary>
	/// <param name="infoObject">Info object.</param>
	internal void InfoClosed(GameObject infoObject)
	{
		if (SimulatorManager.instance != null)
		{
			SimulatorManager.instance.OnTutorialPlayButtonPressed();
		}
	}//End InfoClosed

}//End UI_SimulatorGUIController
