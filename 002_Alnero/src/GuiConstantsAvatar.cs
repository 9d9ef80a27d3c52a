/*
 * Sets up the main navigation buttons on the avatar screen from the player's game stage. Awake
 * stores the singleton and Start sets the button states. UnlockDormitory can enable the dormitory
 * button later.
 */
using UnityEngine;

public class GuiConstantsAvatar : MonoBehaviour 
{	
	public static GuiConstantsAvatar instance = null;
	
	// Buttons
	public UIEZButton btnCastle;
	public UIEZButton btnAvatar;
	public UIEZButton btnDormitory;
	public UIEZButton btnFaragondas;
    public UIEZButton btnInventory;
	
	public void UnlockDormitory(){
		btnDormitory.SetControlState( UIEZButton.CONTROL_STATE.NORMAL );		
	}
	
	private void Awake()
	{
		instance = this;
	}

	private void Start()
    {
		SetButtonStates();
    }
	
	private void SetButtonStates()
	{
		// The avatar button is disabled in every stage.
		btnAvatar.SetControlState(UIEZButton.CONTROL_STATE.DISABLED);
		eGameStageWelcome current = PlayerManager.CurrentGameStage;
		// In these early welcome stages all four other buttons are disabled; any later stage
		// enables them.
		if( current == eGameStageWelcome.INVALID || 
			current == eGameStageWelcome.NEW_PLAYER ||
			current == eGameStageWelcome.REGISTERED_PLAYER ||
			current == eGameStageWelcome.VISITED_MS_FARAGONDA ||
			current == eGameStageWelcome.VISITED_DORM_1 ||
			current == eGameStageWelcome.VISITED_DORM_2 )
		{
			btnCastle.SetControlState(UIEZButton.CONTROL_STATE.DISABLED);
			btnDormitory.SetControlState(UIEZButton.CONTROL_STATE.DISABLED);
			btnFaragondas.SetControlState(UIEZButton.CONTROL_STATE.DISABLED);
            btnInventory.SetControlState(UIEZButton.CONTROL_STATE.DISABLED);
        }
		else
		{
			btnCastle.SetControlState(UIEZButton.CONTROL_STATE.NORMAL);
			btnDormitory.SetControlState(UIEZButton.CONTROL_STATE.NORMAL);
			btnFaragondas.SetControlState(UIEZButton.CONTROL_STATE.NORMAL);
            btnInventory.SetControlState(UIEZButton.CONTROL_STATE.NORMAL);
        }
	}
}
