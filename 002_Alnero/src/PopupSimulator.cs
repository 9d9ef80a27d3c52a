/*
 * Drives a simulator popup with three panels that are shown one at a time. Show hides every
 * container, resets the selection to the first spell package and turns on the requested panel.
 * Hide tears the popup down and writes the chosen costume, spell count and spell cost to
 * PlayerPrefs. Awake must run before Show, because it fills spellData with the four
 * settings-driven packages that Show indexes. Button handlers change the costume or package and
 * re-check whether Play is affordable, and the close handlers record QUIT or PLAY in popupAction
 * before hiding.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class PopupSimulator : MonoBehaviour
{
	/// <summary>
    /// the render camera
    /// </summary>
    public Camera renderCamera = null;

	/// <summary>
    /// avatar renderer
    /// </summary>
    public GameObject pfbAvatarRenderer = null;

	/// <summary>
    /// reference to this popup script. (singleton)
    /// </summary>
    public static PopupSimulator instance = null;
	
	/// <summary>
	/// Listeners receive true while the popup is open and false once it hides; it is raised only
	/// when at least one handler is attached.
	/// </summary>
	public static event Action<bool> BlockInputEvent;
	
	/// <summary>
    /// panel type for the popup
    /// </summary>
    public enum eSimPanel
    {
    	AVAILABLE,
    	COSTUME,
    	SHARESCORE
    }
    public GameObject containerSimAvailable = null;
    public GameObject btnBlockInputRear = null;
    public UIEZButton btnClosePanel = null;    
    public GameObject containerSimCostume = null;
    public GameObject rBtnBloomix = null;
    public UIEZButton btnPlay = null;
    public SimpleSprite sprAvatar = null;
    public SpriteText txtSpellsA = null;
    public SpriteText txtSpellsB = null;
    public SpriteText txtSpellsC = null;
    public SpriteText txtSpellsD = null;
    public SpriteText txtSpellCostA = null;
    public SpriteText txtSpellCostB = null;
    public SpriteText txtSpellCostC = null;
    public SpriteText txtSpellCostD = null;    
    public GameObject containerSimShareScore = null;
	
    private GameObject avatarRenderer = null;
    private AvatarRenderer avatarRendererScript = null;
    
    /// <summary>
    /// panels in the popup that will receive user action.
    /// </summary>
    public enum eSimPanelAction
    {
    	QUIT,
    	PLAY
    }
    
    /// <summary>
    /// Outcome read through GetPopupAction; Show resets it to QUIT, and only OnGoToSimulator sets
    /// PLAY.
    /// </summary>
    private eSimPanelAction popupAction;	
    private int currentScore = 0;	
    private int currentCostume = 0;	
	private int currentNumSpells = 0;	
	private int currentSpellCost = 0;
    /// <summary>
    /// Holds four entries in Awake order A, B, C, D; each pair's fairyLevel carries the spell
    /// quantity and value holds the cost as text.
    /// </summary>
    private List<SettingsDataItemValuePair> spellData = new List<SettingsDataItemValuePair>(4);
	
	public int Score
	{
		get { return currentScore;}
		set { currentScore = value;}
	}
     
	public PopupSimulator.eSimPanelAction GetPopupAction()
	{
		return popupAction;
	}
	
    /// <summary>
    /// Will show the Popup and its content
    /// </summary>
    public void Show(eSimPanel popupPanel = eSimPanel.AVAILABLE, int shareScore = 0)
    {		
		if (BlockInputEvent != null)
			BlockInputEvent(true);		
    	btnBlockInputRear.SetActive(true);
    	// destroy the avatar renderer
    	if (avatarRenderer != null)
    		Destroy (avatarRenderer);
    	// hide all containers
        containerSimAvailable.SetActive(false);
        containerSimCostume.SetActive(false);
	    containerSimShareScore.SetActive(false);
	    renderCamera.gameObject.SetActive(true);
	    // starting parameters
	    popupAction = eSimPanelAction.QUIT;
	    // Score is set before any panel is activated, so a component that reads Score in its
	    // OnEnable sees the new value; OnGoToSelectCostume passes 0 here.
	    currentScore = shareScore;
	    currentCostume = 0;
	    // Every Show falls back to the first package (index 0), which needs Awake to have filled
	    // spellData.
	    currentNumSpells = spellData[0].fairyLevel;
	    currentSpellCost = Convert.ToInt32(spellData[0].value);
	    // A cost equal to the balance also disables Play: with a cost of 999 and 999 currency the
	    // button goes INACTIVE.
	    if (currentSpellCost >= PlayerManager.CurrencyInGame)
	    	btnPlay.SetControlState(UIEZButton.CONTROL_STATE.INACTIVE);
	    else
	    	btnPlay.SetControlState(UIEZButton.CONTROL_STATE.NORMAL);
	    // which panel to show?
	    switch (popupPanel)
	    {
	    	// simulator is available
			default: 		
				// The default case catches AVAILABLE and any value not listed below.
				containerSimAvailable.SetActive(true);						
				break;
			// show simulator costume
			case eSimPanel.COSTUME: 				
				containerSimCostume.SetActive(true);
				// A fresh renderer instance is made on each costume visit; the previous one was
				// destroyed at the top of Show.
				avatarRenderer = (GameObject) Instantiate(pfbAvatarRenderer);
				avatarRendererScript = avatarRenderer.GetComponentInChildren<AvatarRenderer>();				
				avatarRendererScript.ShowSimulatorFairy(true);
				// rBtnBloomix appears only when FairyLevel is 20 or higher; at 19 it stays hidden.
				if (PlayerManager.FairyLevel <= 19)				
					rBtnBloomix.SetActive(false);
				else
					rBtnBloomix.SetActive(true);					
				break; 
			case eSimPanel.SHARESCORE: 
				containerSimShareScore.SetActive(true);
				break;    						
		}
    }
    
    public void Hide()
    {
    	if (BlockInputEvent != null)
			BlockInputEvent(false);
		if (avatarRenderer != null)
		{
    		Destroy(avatarRenderer);
    		avatarRenderer = null;
    	}
    	renderCamera.gameObject.SetActive(false);
    	btnBlockInputRear.SetActive(false);
        containerSimAvailable.SetActive(false);
        containerSimCostume.SetActive(false);
        containerSimShareScore.SetActive(false);
        if (null != SoundFXManager.instance)    	
        	SoundFXManager.instance.PlaySound("ClosePanel", 1f);
        // These three values are saved on every Hide, whether the popup closed with QUIT or PLAY.
        PlayerPrefs.SetInt("SimulatorCostume", currentCostume);
        PlayerPrefs.SetInt("SimulatorNumSpells", currentNumSpells);
        PlayerPrefs.SetInt("SimulatorSpellCost", currentSpellCost);
    }
    
    public void OnGoToSelectCostume()
    {
    	// Reopening through Show resets Score to 0 and the spell package to index 0.
    	Show(eSimPanel.COSTUME, 0);
    }
    
	/// <summary>
	/// Raises the awake event. assigned the singleton.
	/// </summary>
	void Awake()
	{
		// assign the singleton
		instance = this;
		// hide the panels
		containerSimAvailable.SetActive(false);
        containerSimCostume.SetActive(false);
        containerSimShareScore.SetActive(false);
	    // starting parameters
	    currentScore = 0;
		// read from game settings
		spellData.Clear();
		// Each package reads a quantity and a cost with fallbacks; Convert.ToInt32 throws
		// FormatException if a quantity setting is not a whole number.
		string spells = SettingsManager.GetSettingsItem("SIM_ROOM_SPELLS_A_QUANTITY", -1, "10");
		string cost = SettingsManager.GetSettingsItem("SIM_ROOM_SPELLS_A_COST", -1, "999");
		spellData.Add(new SettingsDataItemValuePair(Convert.ToInt32(spells), cost));
		txtSpellsA.Text = "" + spells + " " + TextManager.GetText("POPUP_SIM_SPELLS");
		txtSpellCostA.Text = cost;
		spells = SettingsManager.GetSettingsItem("SIM_ROOM_SPELLS_B_QUANTITY", -1, "25");
		cost = SettingsManager.GetSettingsItem("SIM_ROOM_SPELLS_B_COST", -1, "999");
		spellData.Add(new SettingsDataItemValuePair(Convert.ToInt32(spells), cost));
		txtSpellsB.Text = "" + spells + " " + TextManager.GetText("POPUP_SIM_SPELLS");
		txtSpellCostB.Text = cost;
		spells = SettingsManager.GetSettingsItem("SIM_ROOM_SPELLS_C_QUANTITY", -1, "50");
		cost = SettingsManager.GetSettingsItem("SIM_ROOM_SPELLS_C_COST", -1, "999");
		spellData.Add(new SettingsDataItemValuePair(Convert.ToInt32(spells), cost));
		txtSpellsC.Text = "" + spells + " " + TextManager.GetText("POPUP_SIM_SPELLS");
		txtSpellCostC.Text = cost;
		spells = SettingsManager.GetSettingsItem("SIM_ROOM_SPELLS_D_QUANTITY", -1, "100");
		cost = SettingsManager.GetSettingsItem("SIM_ROOM_SPELLS_D_COST", -1, "999");
		spellData.Add(new SettingsDataItemValuePair(Convert.ToInt32(spells), cost));
		txtSpellsD.Text = "" + spells + " " + TextManager.GetText("POPUP_SIM_SPELLS");
		txtSpellCostD.Text = cost;
	}
	
	/// <summary>
	/// clicked the close button
	/// </summary>
	void OnClosePanel()
	{
		popupAction = eSimPanelAction.QUIT;
		Hide();
	}
	
	/// <summary>
	/// clicked on play the simulator
	/// </summary>
	void OnGoToSimulator()
	{
		Utils.DebugLog("OnGoToSimulator");
		// set popup action to go to room.
		popupAction = eSimPanelAction.PLAY;
		// popupAction is set to PLAY before Hide, so BlockInputEvent(false) listeners already see
		// it; the cost is charged after Hide has written PlayerPrefs.
		Hide();
		PlayerManager.UseInGameCurrency(currentSpellCost, true);		
	}
	
	/// <summary>
	/// select Believix and Bloomix button.
	/// </summary>
	/// <param name='costumeIndex'>
	/// costume index. 0 = believix; 1 = bloomix
	/// </param>
	void OnSelectCostume(int costumeIndex)
	{
		Utils.DebugLog("OnSelectCostume + " + (costumeIndex == 0 ? "BELIEVIX":"BLOOMIX"));
		currentCostume = costumeIndex;
		// Index 0 shows the first fairy look; any other value, not only 1, shows the second.
		if (costumeIndex == 0)
			avatarRendererScript.ShowSimulatorFairy(true);
		else
			avatarRendererScript.ShowSimulatorFairy(false);
	}
	
	/// <summary>
	/// changed to different numbers of spells
	/// </summary>
	/// <param name='numSpells'>
	/// Number spells.
	/// </param>
	void OnSetSpellPurchase(int numSpells)
	{
		int index = numSpells;
		// Out-of-range indices are pinned to the four packages: 7 selects D (index 3) and -2
		// selects A (index 0).
		index = Mathf.Clamp(index, 0, 3);
		currentNumSpells = spellData[index].fairyLevel;
		currentSpellCost = Convert.ToInt32(spellData[index].value);
		Utils.DebugLog("OnSetSpellPurchase + " + currentNumSpells + " : " + currentSpellCost);
		if (currentSpellCost >= PlayerManager.CurrencyInGame)
	    	btnPlay.SetControlState(UIEZButton.CONTROL_STATE.INACTIVE);
	    else
	    	btnPlay.SetControlState(UIEZButton.CONTROL_STATE.NORMAL);
	}	
	
	void OnShareOnFacebook()
	{		
		Utils.DebugLog("OnShareOnFacebook");		
	}
	
	void OnShareOnTwitter()
	{		
		Utils.DebugLog("OnShareOnTwitter");
	}	
}
