/*
 * Base GUI behaviour whose state mirrors CameraMainMenu's view events. OnEnable subscribes each
 * handler to a static camera event and looks up the main and GUI cameras by tag. OnDisable
 * unsubscribes, so a disabled component stops receiving state changes. Subclasses override the
 * handlers and call the base to keep currentState in step.
 */
using UnityEngine;

public class GuiBase : MonoBehaviour 
{
	/// <summary>
	/// Static, so every GuiBase subclass shares the same two cameras, and the last one enabled sets
	/// them.
	/// </summary>
	public static Camera guiCamera;
	public static Camera mainCamera			= null;

	protected eGuiState currentState		= eGuiState.INIT;
	public eGuiState GuiState
	{
		get { return currentState; }
		set { currentState = value; }
	}

	public virtual void OnEnable()
	{
		CameraMainMenu.HideGuiEvent 				+= new System.Action( OnHideGuiEvent );
		CameraMainMenu.IntroFaragondasOffice 		+= new System.Action( OnIntroFaragondasEvent );
		
		CameraMainMenu.NormalViewEvent 				+= new System.Action( OnNormalViewEvent );
		CameraMainMenu.ExitingNormalViewEvent 		+= new System.Action( OnExitingNormalViewEvent );
		CameraMainMenu.ZoomedViewEvent 				+= new System.Action( OnZoomedViewEvent	);
		CameraMainMenu.ExitingZoomedViewEvent 		+= new System.Action( OnExitingZoomedViewEvent	);
		
		
		// Fails with an exception if no object carries the tag.
		mainCamera 									= GameObject.FindGameObjectWithTag( "MainCamera" ).GetComponent<Camera>();
		guiCamera 									= GameObject.FindGameObjectWithTag( "GuiCamera" ).GetComponent<Camera>();
	}

	public virtual void OnDisable()
	{
		// Removing a fresh delegate works because delegate equality compares target and method, so
		// this detaches the handler added in OnEnable.
		CameraMainMenu.HideGuiEvent 				-= new System.Action( OnHideGuiEvent );
		CameraMainMenu.IntroFaragondasOffice 		-= new System.Action( OnIntroFaragondasEvent );

		CameraMainMenu.NormalViewEvent 				-= new System.Action( OnNormalViewEvent );
		CameraMainMenu.ExitingNormalViewEvent 		-= new System.Action( OnExitingNormalViewEvent );
		CameraMainMenu.ZoomedViewEvent 				-= new System.Action( OnZoomedViewEvent	);
		CameraMainMenu.ExitingZoomedViewEvent 		-= new System.Action( OnExitingZoomedViewEvent	);
	}
	
	public virtual void OnHideGuiEvent()
	{
		currentState = eGuiState.HIDDEN;
	}

	public virtual void OnIntroFaragondasEvent()
	{
		currentState = eGuiState.INTRO_FARAGONDAS;
	}
	
	public virtual void OnNormalViewEvent()
	{
		currentState = eGuiState.NORMAL;
	}
	
	public virtual void OnExitingNormalViewEvent()
	{
		currentState = eGuiState.EXITING_NORMAL;
	}
	
	public virtual void OnZoomedViewEvent()
	{
		currentState = eGuiState.ZOOMED;
	}
	
	public virtual void OnExitingZoomedViewEvent()
	{
		currentState = eGuiState.EXITING_ZOOMED;
	}
}
