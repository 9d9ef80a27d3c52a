/*
 * Main-menu GUI that reacts to camera view events by showing or hiding the left and right element
 * groups and passing show or hide on to the intro buttons. SetButtonStates runs on Start and on
 * each return to the normal view.
 */
using UnityEngine;

public class GuiMainMenu : GuiBase 
{
	public static GuiMainMenu instance = null;
	
	public GuiSkipIntro		guiElementsIntro;
	public GameObject		guiElementsLeft;
	public GameObject		guiElementsRight;
	public GameObject		guiMenuBtn;
	public UIEZButton		btnCastle;
	public UIEZButton		btnBoutique;
	public UIEZButton		btnDormitory;
	public UIEZButton		btnClub;

	public override void OnHideGuiEvent()
	{
		base.OnHideGuiEvent();
		
		guiElementsLeft.SetActive( false );
		guiElementsRight.SetActive( false );
		
		guiElementsIntro.OnHideGuiEvent();
	}

	public override void OnIntroFaragondasEvent()
	{
		base.OnIntroFaragondasEvent();
		
		guiElementsLeft.SetActive( false );
		guiElementsRight.SetActive( false );

		// true also hides the skip button, which plain hide events leave shown until the game
		// stage reaches VISITED_DORM_4.
		guiElementsIntro.OnHideGuiEvent( true );
	}
	
	public override void OnNormalViewEvent()
	{		
		base.OnNormalViewEvent();

		guiElementsLeft.SetActive( true );
		guiElementsRight.SetActive( true );
		
		SetButtonStates();

		guiElementsIntro.OnShowGuiEvent();
	}
	
	public override void OnExitingNormalViewEvent()
	{
		base.OnNormalViewEvent();
		
	}
	
	public override void OnZoomedViewEvent()
	{
		base.OnZoomedViewEvent();
		
		guiElementsLeft.SetActive( false );
		guiElementsRight.SetActive( false );
	}
	
	public override void OnExitingZoomedViewEvent()
	{
		base.OnZoomedViewEvent();
	}

	void Awake()
	{
		instance = this;
	}

	void Start()
	{
		SetButtonStates();
		ErrandManager.GetCurrentErrandDataList();
	}

	private void SetButtonStates()
	{
		btnCastle.SetControlState( UIEZButton.CONTROL_STATE.UP );

		// Below fairy level 1 only the castle button is set. From level 1 the menu button shows,
		// and the boutique, dormitory and club buttons appear but stay disabled.
		if( PlayerManager.FairyLevel < 1 )
		{
			return;
		}

		if( !guiMenuBtn.activeSelf )
		{
			guiMenuBtn.SetActive( true );
		}

		btnBoutique.Hide(false);
		btnDormitory.Hide(false);
		btnClub.Hide(false);

		btnBoutique.SetControlState( UIEZButton.CONTROL_STATE.DISABLED );
		btnDormitory.SetControlState( UIEZButton.CONTROL_STATE.DISABLED );
		btnClub.SetControlState( UIEZButton.CONTROL_STATE.DISABLED );
	}
}
