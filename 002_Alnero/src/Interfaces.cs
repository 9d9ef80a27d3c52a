using UnityEngine;

/// <summary>
/// A page of the NGUI menus that UI_Menu and MenuTabStatics open and close.
/// </summary>
public interface IMenuTabPage
{
	UI_Menu.MenuState CurrentOpenState { get; }
	void SetOpenState(UI_Menu.MenuState newState);
	GameObject PageObject { get; }
}

/// <summary>
/// Receives the answer of a PopupManager message popup.
/// </summary>
public interface IPopupPanel
{
	void OnPopupOkEvent();
	void OnPopupNoEvent();
	void OnPopupCancelEvent();
}

/// <summary>
/// A panel UI_Hud closes when another one opens.
/// </summary>
public interface IHudManagedPanel
{
	void ClosedByHud();
}

// State functions of the simulator and room editor state machines, called with bOnPostRender.
public delegate void StateSimulator(bool bOnPostRender);
public delegate void StateRoomEditor(bool bOnPostRender);

// Extra input handlers for gizmomanager.ControlUpdate, with the gizmo's own MouseDown/Up/Move
// arguments.
public delegate void mousedown_callback(bool bLeftButton, bool bRightButton, bool bMiddleButton, bool bLeftButton2, bool bRightButton2, bool bMiddleButton2);
public delegate void mouseup_callback(bool bLeftButton, bool bRightButton, bool bMiddleButton, bool bLeftButton2, bool bRightButton2, bool bMiddleButton2);
public delegate void mousemove_callback(float fDeltaTime, float fMouseX, float fMouseY);
