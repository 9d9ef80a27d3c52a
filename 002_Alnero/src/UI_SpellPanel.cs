/*
 * Spell-pack selection panel shown before a simulator round. Start loads four packs, each a spell
 * count and a heart cost, from settings, hands one to each UI_SpellsButton, selects the first and
 * creates the avatar preview. A button press comes back through SpellComboSelected, which updates
 * the current count and cost. Play charges the cost and, on success, hides the panel with a PLAY
 * action for UI_SimulatorGUIController, while Quit hides it with QUIT. The chosen costume, count
 * and cost are left in PlayerPrefs for the round.
 */
using UnityEngine;
using System.Collections.Generic;

public class UI_SpellPanel : MonoBehaviour
{
	public GameObject pfbAvatarRenderer;
	public List<UI_SpellsButton> m_spellButtons;
	public UI_SimulatorGUIController m_simulatorRoot;
	public UIButton m_btnBloomix;
	public UIButton m_btnBelievix;
	public UILabel m_lblBloomix;
	public UILabel m_lblNumSpells;
	public UILabel m_lblHighScore;
	
	/// <summary>
	/// Action handed to the controller in Hide; read back through PopupAction.
	/// </summary>
	private UI_SimulatorGUIController.eSimPanelAction popupAction;
	internal UI_SimulatorGUIController.eSimPanelAction PopupAction { get{ return popupAction;}}
	
	/// <summary>
	/// Optional listener called with this panel's GameObject each time the panel hides.
	/// </summary>
	public static UIEventListener.VoidDelegate BlockInputEvent;
	
	private int currentCostume;
	private GameObject avatarRenderer;
	private AvatarRenderer avatarRendererScript;
	private SettingsDataItemValuePair m_currentSetting;
	
	private List<SettingsDataItemValuePair> spellData = new List<SettingsDataItemValuePair>(4);
	/// <summary>
	/// Overwritten by the first pack when Start selects it.
	/// </summary>
	private int currentNumSpells = 10;
	private int currentSpellCost = 200;
	public UISprite m_imgSpell;
	
	// Use this for initialization
	void Start ()
	{
		// Sprite suffix is House minus 2; for example, House 3 gives btn_magic1.
		int t = PlayerManager.House-2;
		
		string numSpells = SettingsManager.GetSettingsItem("SIM_ROOM_SPELLS_A_QUANTITY",-1,"10"); 
		string numCost = SettingsManager.GetSettingsItem("SIM_ROOM_SPELLS_A_COST",-1,"999"); 
		// The quantity goes into the pair's fairyLevel slot and the cost string into value, and
		// SpellComboSelected reads them back the same way. A non-numeric quantity setting throws
		// here.
		spellData.Add(new SettingsDataItemValuePair(System.Convert.ToInt32(numSpells),numCost));
		
		numSpells = SettingsManager.GetSettingsItem("SIM_ROOM_SPELLS_B_QUANTITY",-1,"25"); 
		numCost = SettingsManager.GetSettingsItem("SIM_ROOM_SPELLS_B_COST",-1,"999"); 
		spellData.Add(new SettingsDataItemValuePair(System.Convert.ToInt32(numSpells),numCost));
		
		numSpells = SettingsManager.GetSettingsItem("SIM_ROOM_SPELLS_C_QUANTITY",-1,"50"); 
		numCost = SettingsManager.GetSettingsItem("SIM_ROOM_SPELLS_C_COST",-1,"999"); 
		spellData.Add(new SettingsDataItemValuePair(System.Convert.ToInt32(numSpells),numCost));
		
		numSpells = SettingsManager.GetSettingsItem("SIM_ROOM_SPELLS_D_QUANTITY",-1,"100"); 
		numCost = SettingsManager.GetSettingsItem("SIM_ROOM_SPELLS_D_COST",-1,"999"); 
		spellData.Add(new SettingsDataItemValuePair(System.Convert.ToInt32(numSpells),numCost));
		
		// Stops at the shorter list, so extra buttons stay unset and extra packs get no button.
		for(int i=0; i<spellData.Count && i < m_spellButtons.Count; i++)
		{
			m_spellButtons[i].SetUp(spellData[i],t);
		}

		SpellComboSelected(spellData[0]);
		
		m_imgSpell.spriteName = "btn_magic"+t;
		
		avatarRenderer = Instantiate(pfbAvatarRenderer) as GameObject;
		avatarRendererScript = avatarRenderer.GetComponentInChildren<AvatarRenderer>();
		avatarRendererScript.ShowSimulatorFairy(true);
		
		if(PlayerManager.FairyLevel <= 19)// last galtelor level
		{
			// Bloomix stays unavailable up to and including FairyLevel 19.
			m_btnBloomix.isEnabled = false;
			m_lblBloomix.color = m_btnBloomix.disabledColor;;
		}
		else
		{
			m_btnBloomix.isEnabled = true;
			m_lblBloomix.color = m_btnBloomix.defaultColor;
		}
	}
	
	void OnDestroy()
	{
		// The avatar preview is a separately instantiated object, so it is destroyed along with
		// this panel.
		if(avatarRendererScript != null)
		{
			Destroy(avatarRendererScript.gameObject);
			avatarRendererScript = null;
		}
	}
	
	void OnEnable()
	{
		// Refreshed on every enable so a high score set in the last round shows.
		m_lblHighScore.text = PlayerManager.SimHighScore.ToString();
	}
	
	// Update is called once per frame
	void Update ()
	{
		
	}
	
	//------------------------------------------------------------------------
	// Public Interface
	//------------------------------------------------------------------------
	
	public void BelievixSelected()
	{
		currentCostume = 0;
		avatarRendererScript.ShowSimulatorFairy(true);
	}
	
	public void BloomixSelected()
	{
		currentCostume = 1;
		avatarRendererScript.ShowSimulatorFairy(false);
	}
	
	public void PlayPressed()
	{
		Utils.DebugLog("PlayPressed");
		popupAction = UI_SimulatorGUIController.eSimPanelAction.PLAY;
		// Too few hearts for the pack: the purchase is refused and the panel stays open.
		if (!SetUpForNewGame())
		{
			Utils.showMessage(gameObject, string.Empty, TextManager.GetText("POPUP_BUYITEM_NOCURRENCYHEARTS"));
			return;
		}
		Hide();
	}
	
	private bool SetUpForNewGame()
	{
		// Written before the charge, so the stored values follow the chosen pack whether or not
		// the charge succeeds.
		PlayerPrefs.SetInt("SimulatorCostume",currentCostume);
		PlayerPrefs.SetInt("SimulatorNumSpells",currentNumSpells);
		PlayerPrefs.SetInt("SimulatorSpellCost",currentSpellCost);
		// The cost is taken before the round starts; UseInGameCurrency refuses it when the hearts
		// are too few.
		return PlayerManager.UseInGameCurrency(currentSpellCost, true);
	}
	
	public void QuitPressed()
	{
		popupAction = UI_SimulatorGUIController.eSimPanelAction.QUIT;
		Hide();
	}
	
	//------------------------------------------------------------------------
	// Private Methods
	//------------------------------------------------------------------------
	
	private void Hide()
	{
		// Order: notify the input blocker, give the controller the action, then hide the panel.
		if(BlockInputEvent != null)
		{
			BlockInputEvent(this.gameObject);
		}
		
		if(UI_SimulatorGUIController.instance != null)
		{
			UI_SimulatorGUIController.instance.SetPopupAction(popupAction);
			UI_SimulatorGUIController.instance.ShowSpellPanel(false);
		}
	}

	//------------------------------------------------------------------------
	// Internal Methods
	//------------------------------------------------------------------------
	
	internal void SpellComboSelected(SettingsDataItemValuePair newSetting)
	{
		m_currentSetting = newSetting;
		
		// int.Parse throws if the cost setting is not a whole number. Example: the default C pack
		// sets 50 spells at a cost of 999.
		currentSpellCost = int.Parse(newSetting.value);
		currentNumSpells = newSetting.fairyLevel; //hack to save a change on class structure
		
		m_lblNumSpells.text = newSetting.fairyLevel.ToString();
	}

}
