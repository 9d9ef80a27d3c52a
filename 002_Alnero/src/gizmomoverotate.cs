/*
 * Runs the room editor's touch and mouse gestures as a state machine over m_MoveRotateMode: a tap
 * selects a level object, a one-finger drag moves the selected object or pans the view, and a
 * two-finger pinch zooms. MouseDown, MouseMove and MouseUp only switch modes and record start
 * values. DeltaTimeUpdate then moves the dragged object across the grid each frame, stepping cell
 * by cell so it never enters an impenetrable object or leaves the floor, and remembers the last
 * spot where the object collided with nothing. ResetSelectedObject ends a selection: it puts a
 * colliding object back at that spot, or deletes it if no such spot was recorded.
 * m_PrevMoveRotateMode holds the mode a pan or pinch returns to. The cameras are set only by Init,
 * so Init must run before any mouse handling.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class gizmomoverotate : gizmoinstance
{
	/// <summary>
	/// Gesture states. MR_IDLE waits for a press. MR_WAITINGMOUSEUP follows a press on an unlocked
	/// object until release (select) or a move of more than 25 units (pan). MR_DRAGGINGSCREEN and
	/// MR_ZOOMINGSCREEN are the one- and two-finger view gestures. MR_MOVINGOBJECTIDLE holds a
	/// selected object, and MR_MOVINGOBJECT drags it.
	/// </summary>
	public enum eMoveRotateMode
	{
		MR_IDLE,
		MR_WAITINGMOUSEUP,
		MR_DRAGGINGSCREEN,
		MR_ZOOMINGSCREEN,
		MR_MOVINGOBJECTIDLE,
		MR_MOVINGOBJECT,
		MR_ROTATINGOBJECT,
	}
	
	// ---
	
	private int m_SelectedObjectIdx = -1;
	/// <summary>
	/// When false, a press in MR_IDLE never counts as landing on an object, so every such press
	/// pans; set through SetObjectSelectionAllowed.
	/// </summary>
	private bool m_bObjectSelectionAllowed = true;
	
	/// <summary>
	/// Stored by SetActionType and read back by GetActionType.
	/// </summary>
	public enum eMoveRotateAction
	{
		MRA_MOVEROTATE,
		MRA_DELETE,
		MRA_HINT,
		MRA_TEXVAR,
		MRA_TEXSET,
	}
	
	// ---
	
	private static gizmomoverotate m_Instance = null;
	
	// ---
	
	private eMoveRotateAction m_Action;
	
	/// <summary>
	/// Mode to return to when a pan or pinch ends. MR_MOVINGOBJECTIDLE here keeps the selection
	/// alive through the gesture and lets GetCurrentObject keep reporting it.
	/// </summary>
	private eMoveRotateMode m_MoveRotateMode;
	private eMoveRotateMode m_PrevMoveRotateMode;
	/// <summary>
	/// Set by SetObjectSelection. It makes ResetSelectedObject, when a placed object survives,
	/// update the placed items and play the placement sound once, then clear the flag.
	/// </summary>
	private bool m_bNewObject;
	/// <summary>
	/// Seconds since the current gesture began, increased every DeltaTimeUpdate. A release under
	/// 0.25 counts as a tap. MouseMove forces it to 1.0 once a drag or pan has moved far enough, so
	/// that release is no longer a tap.
	/// </summary>
	private float m_TapTimer;
	
	/// <summary>
	/// Object grid position at drag start; DTUpdateMoveRotateStatic adds the converted mouse offset
	/// to it to get the target cell.
	/// </summary>
	private Vector2 m_DragObjectOriginalGridPos;
	/// <summary>
	/// Mouse position at drag start, in GUI-camera world units with y negated; the drag target
	/// depends only on the current position minus this one.
	/// </summary>
	private Vector2 m_DragObjectOriginalPlayAreaPos;
	/// <summary>
	/// Latest mouse position during a drag, written by MouseMove. MouseUp overwrites it with an
	/// older ring sample at the end of a drag.
	/// </summary>
	private Vector2 m_DragObjectCurrentPlayAreaPos;
	
	/// <summary>
	/// Ring of the last 16 drag mouse positions, written by MouseMove at m_MousePosHistoryIndex.
	/// m_MousePosHistorySize counts writes and is not capped at 16.
	/// </summary>
	private Vector2[] m_MousePosHistory = new Vector2[16];
	
	/// <summary>
	/// Last grid position and rotation at which the selected object collided with nothing,
	/// refreshed by UpdateLastKnownGoodPosition. The valid flag is cleared on every reset, so a
	/// record from an earlier object is never applied.
	/// </summary>
	private int m_LastKnownGoodPositionX;
	private int m_LastKnownGoodPositionY;
	private int m_LastKnownGoodRotation;
	private bool m_LastKnownGoodPositionValid;
	
	// ---
	
	private int m_hDraggingObject;
	private int m_hDraggingObjectIdx;
	private int m_DraggingObjectRBIdx;
	private Vector2 m_DraggingOffset;
	
	/// <summary>
	/// Screen position of the MR_IDLE press; MouseMove measures the distance from it to decide when
	/// a press on an object turns into a pan.
	/// </summary>
	private float m_MouseDown_StartX;
	private float m_MouseDown_StartY;
	
	/// <summary>
	/// True when the MR_IDLE press hit a selectable, unlocked object; this decides between waiting
	/// for release and panning.
	/// </summary>
	private bool m_bObjectUnderMouseDownPos;
	
	/// <summary>
	/// Gesture baselines: first and second touch positions, point of interest and zoom, captured at
	/// gesture start. Each MouseMove computes from these rather than adding up per-move deltas.
	/// </summary>
	private float m_DraggingScreen_StartMouseX;
	private float m_DraggingScreen_StartMouseY;
	private float m_DraggingScreen_StartMouseX2;
	private float m_DraggingScreen_StartMouseY2;
	private float m_DraggingScreen_StartPOIX;
	private float m_DraggingScreen_StartPOIY;
	private float m_DraggingScreen_StartZoom;
	
	// ---
	
	private int m_hRotatingObject;
	private int m_RotatingObjectRBIdx;
	private Vector2	m_RotatingOffset;
	private float	m_RotCogStartRotationStatic;
	private float	m_RotCogStartRotation;
	
	// --
	
	private bool m_bLockImmovableObjects;
	
	// ---
	
	private int m_MousePosHistoryIndex;
	private int m_MousePosHistorySize;
	
	/// <summary>
	/// Found by name in Init. The render camera's orthographicSize scales drag offsets; the GUI
	/// camera converts screen mouse positions.
	/// </summary>
	private Camera m_RenderCamera;
	private Camera m_GUICamera;

	// ---
	
	public gizmomoverotate()
	{
	}

	/// <summary>
	/// Creates the shared instance on first access. Init is not called here, so the cameras stay
	/// unset until it is.
	/// </summary>
	public static gizmomoverotate instance
	{
		get
		{
			if (m_Instance == null)
			{
				m_Instance = new gizmomoverotate();
			}
			
			return m_Instance;
		}
	}
	
	/// <summary>
	/// Clears gesture state and the good-position flag, then finds both cameras by GameObject name.
	/// If a named object is absent, its camera field is left unset and later conversions through it
	/// would fail.
	/// </summary>
	public override void Init()
	{
		m_bObjectUnderMouseDownPos = false;
		m_MoveRotateMode = eMoveRotateMode.MR_IDLE;
		m_PrevMoveRotateMode = eMoveRotateMode.MR_IDLE;
		m_LastKnownGoodPositionValid = false;

		GameObject renderCameraGameObject = GameObject.Find("RenderCamera");
		if (renderCameraGameObject)
		{
			m_RenderCamera = renderCameraGameObject.GetComponent("Camera") as Camera;			
		}	
		
		GameObject guiCameraGameObject = GameObject.Find("GUICamera");
		if (guiCameraGameObject)
		{
			m_GUICamera = guiCameraGameObject.GetComponent("Camera") as Camera;			
		}
	}

   	/// <summary>
   	/// Only a selection resting in MR_MOVINGOBJECTIDLE is finalized through ResetSelectedObject,
   	/// which restores or deletes the object if it collides. In other modes only the modes return to
   	/// idle, and the selected index and highlight stay as they were.
   	/// </summary>
   	public override void Kill()
	{
		if (m_MoveRotateMode == eMoveRotateMode.MR_MOVINGOBJECTIDLE)
		{
			ResetSelectedObject();
		}
		
		m_MoveRotateMode = eMoveRotateMode.MR_IDLE;
		m_PrevMoveRotateMode = eMoveRotateMode.MR_IDLE;
	}
	
   	/// <summary>
   	/// Order matters: first the dragged object moves, then the tap timer advances, then the
   	/// position is recorded if it is collision-free, so the record reflects this frame's move.
   	/// Always returns true.
   	/// </summary>
   	public override bool DeltaTimeUpdate(float fDeltaTime)
	{
		DTUpdateMoveRotate(fDeltaTime);
		
		m_TapTimer += fDeltaTime;
		
		// ---
		
		UpdateLastKnownGoodPosition();
		
		return true;
	}
	
	/// <summary>
	/// Hit-tests every object (filter -1) at the current mouse within Tolerance and writes the hit
	/// index to HitObjectIdx.
	/// </summary>
	public bool IsObjectUnderMousePos(ref int HitObjectIdx, float Tolerance)
	{
		bool bValue = LevelManager.instance.IsObjectUnderMousePos(ref HitObjectIdx, Tolerance, m_bLockImmovableObjects, -1 /* everything */);

		return bValue;
	}
	
	public bool IsSpecificObjectUnderMousePos(int SpecificObjectIdx, float Tolerance)
	{
		bool bValue = LevelManager.instance.IsSpecificObjectUnderMousePos(SpecificObjectIdx, Tolerance, m_bLockImmovableObjects);

		return bValue;
	}
	
	/// <summary>
	/// Converts the play-area mouse position to world space through the render camera and negates
	/// y.
	/// </summary>
	private Vector2 GetRenderCameraMousePos()
	{
		Vector3 V = m_RenderCamera.ScreenToWorldPoint(playarea.instance.GetMouseXY());

		return new Vector2(V.x, -V.y);
	}
	
	private Vector2 GetGUICameraMousePos()
	{
		Vector3 V = m_GUICamera.ScreenToWorldPoint(playarea.instance.GetMouseXY());

		return new Vector2(V.x, -V.y);
	}
	
	/// <summary>
	/// Same conversion through the GUI camera. Drag offsets and pan deltas are all measured in this
	/// space.
	/// </summary>
	private Vector2 GetPlayAreaMousePos()
	{
		Vector3 V = m_GUICamera.ScreenToWorldPoint(playarea.instance.GetMouseXY());

		return new Vector2(V.x, -V.y);
	}
	
	/// <summary>
	/// Converts a stored screen position, such as a pan start, into the same space so it can be
	/// subtracted from GetPlayAreaMousePos.
	/// </summary>
	private Vector2 ConvertToPlayAreaPos(Vector2 InPos)
	{
		Vector3 V = m_GUICamera.ScreenToWorldPoint(InPos);

		return new Vector2(V.x, -V.y);
	}
	
	/// <summary>
	/// Selects ObjectIndex without a gesture: highlights it, enters MR_MOVINGOBJECTIDLE and takes
	/// the current mouse as drag origin. UpdateLastKnownGoodPosition runs at once, so an object
	/// that already collides here gets no valid record, and a later ResetSelectedObject deletes it.
	/// </summary>
	public void SetObjectSelection(int ObjectIndex, bool bNewObject = false)
	{
		m_bNewObject = bNewObject;
		
		m_SelectedObjectIdx = ObjectIndex;
		LevelObject CurObject = LevelManager.instance.GetObject(ObjectIndex);
		CurObject.SetHighlighted(true);				

		m_MoveRotateMode = eMoveRotateMode.MR_MOVINGOBJECTIDLE;
		
		m_DragObjectOriginalGridPos = CurObject.GetGridPositionFloat();
		m_DragObjectOriginalPlayAreaPos = m_DragObjectCurrentPlayAreaPos = GetPlayAreaMousePos();
		
		UpdateLastKnownGoodPosition();
	}
	
	/// <summary>
	/// A first-button press chooses between waiting to select, panning, or dragging the selected
	/// object. A second-touch press turns the current gesture into a pinch and records all
	/// baselines.
	/// </summary>
	public override void MouseDown(bool bLeftButton, bool bRightButton, bool bMiddleButton, bool bLeftButton2, bool bRightButton2, bool bMiddleButton2)
	{
		float ItemPanelWidth = 0f;
	
		if (RoomEditor.instance.IsItemPanelVisible(ref ItemPanelWidth))
		{
		}
				
		int ObjectIdx = -1;
		
		if (bLeftButton)
		{
			switch (m_MoveRotateMode)
			{
			case eMoveRotateMode.MR_IDLE:
				m_MouseDown_StartX = playarea.instance.GetMouseX();
				m_MouseDown_StartY = playarea.instance.GetMouseY();
				
				// 40 is the hit tolerance used by every hit test in this class.
				m_bObjectUnderMouseDownPos = IsObjectUnderMousePos(ref ObjectIdx, 40.0f);

				if (!m_bObjectSelectionAllowed)
				{
					m_bObjectUnderMouseDownPos = false;
				}

				if (m_bObjectUnderMouseDownPos)
				{
					// check on locked

					LevelObject CurObject = LevelManager.instance.GetObject(ObjectIdx);

					if (CurObject.GetSelectionType() == LevelObject.eObjectSelectionType.Locked)
					{
						m_bObjectUnderMouseDownPos = false;
					}
				}
				
				// A press on an object only moves to MR_WAITINGMOUSEUP. Selection happens on
				// release in MouseUp, unless a move of more than 25 units turns the press into a
				// pan first.
				if (m_bObjectUnderMouseDownPos)
				{
					m_MoveRotateMode = eMoveRotateMode.MR_WAITINGMOUSEUP;
				}
				else
				{
					// start draggingscreen

					Vector2 StartMouse = new Vector2(playarea.instance.GetMouseX(), playarea.instance.GetMouseY());
				
					m_DraggingScreen_StartMouseX = StartMouse.x;
					m_DraggingScreen_StartMouseY = StartMouse.y;
					m_DraggingScreen_StartPOIX = playarea.instance.GetDestPlayAreaXPOI();
					m_DraggingScreen_StartPOIY = playarea.instance.GetDestPlayAreaYPOI();
					
					m_MoveRotateMode = eMoveRotateMode.MR_DRAGGINGSCREEN;
					// A pan started from idle returns to idle when it ends.
					m_PrevMoveRotateMode = eMoveRotateMode.MR_IDLE;
				
					// Restarts the 0.25 s window MouseUp uses to tell a tap on empty space from a
					// pan.
					m_TapTimer = 0.0f;
				}
				
				break;
			case eMoveRotateMode.MR_WAITINGMOUSEUP:
				break;
			case eMoveRotateMode.MR_DRAGGINGSCREEN:
				break;
			case eMoveRotateMode.MR_ZOOMINGSCREEN:
				// Only refreshes the zoom baseline; a first-button press during a pinch does not
				// change mode.
				m_DraggingScreen_StartZoom = playarea.instance.GetPlayAreaZoomScale();				
				break;
			case eMoveRotateMode.MR_MOVINGOBJECTIDLE:

				// With an object selected, a press either starts dragging it or pans while keeping
				// the selection.
				Vector2 MousePos2 = GetPlayAreaMousePos();

				LevelObject theObject = LevelManager.instance.GetObject(m_SelectedObjectIdx);

				bool bSlideToSelected = false;

				bool bObjectIsSelectable = true;
				
				// Only Full objects can be dragged. Pressing a selected object of any other type
				// pans the view instead.
				if (theObject.GetSelectionType() != LevelObject.eObjectSelectionType.Full)
				{
					// Non-Full objects stay selected, but pressing them never starts a drag.
					bObjectIsSelectable = false;
				}

				// ----- final	

				if (IsSpecificObjectUnderMousePos(m_SelectedObjectIdx, 40.0f) && bObjectIsSelectable)
				{
						// Pressing the selected object restarts the tap timer and resets both drag
						// origins to this press, so the object does not jump toward the old
						// offset.
						m_TapTimer = 0.0f;
						m_MoveRotateMode = eMoveRotateMode.MR_MOVINGOBJECT;
						theObject.SetHighlighted(true);
						bSlideToSelected = true;				
						m_DragObjectOriginalGridPos = theObject.GetGridPositionFloat();						
						m_DragObjectOriginalPlayAreaPos = m_DragObjectCurrentPlayAreaPos = MousePos2;
				}
				
				// Any other press pans with m_PrevMoveRotateMode set to MR_MOVINGOBJECTIDLE: a
				// long pan returns to the held selection, while a tap deselects it.
				if (!bSlideToSelected)
				{
					Vector2 StartMouse = new Vector2(playarea.instance.GetMouseX(), playarea.instance.GetMouseY());

					m_TapTimer = 0.0f;
					m_DraggingScreen_StartMouseX = StartMouse.x;
					m_DraggingScreen_StartMouseY = StartMouse.y;
					m_DraggingScreen_StartPOIX = playarea.instance.GetDestPlayAreaXPOI();
					m_DraggingScreen_StartPOIY = playarea.instance.GetDestPlayAreaYPOI();				
					m_MoveRotateMode = eMoveRotateMode.MR_DRAGGINGSCREEN;
					m_PrevMoveRotateMode = eMoveRotateMode.MR_MOVINGOBJECTIDLE;
					
				}
				
				
				break;
			case eMoveRotateMode.MR_MOVINGOBJECT:
				break;
			case eMoveRotateMode.MR_ROTATINGOBJECT:
				break;
			}
		}

		if (bLeftButton2)
		{
			switch (m_MoveRotateMode)
			{
			case eMoveRotateMode.MR_IDLE:
				break;
			// A second touch during a pending selection abandons it; the pinch returns to idle.
			case eMoveRotateMode.MR_WAITINGMOUSEUP:
		
				m_DraggingScreen_StartMouseX = playarea.instance.GetMouseX();
				m_DraggingScreen_StartMouseY = playarea.instance.GetMouseY();
				m_DraggingScreen_StartMouseX2 = playarea.instance.GetMouseX2();
				m_DraggingScreen_StartMouseY2 = playarea.instance.GetMouseY2();
				m_DraggingScreen_StartZoom = playarea.instance.GetPlayAreaZoomScale();			
				m_DraggingScreen_StartPOIX = playarea.instance.GetDestPlayAreaXPOI();
				m_DraggingScreen_StartPOIY = playarea.instance.GetDestPlayAreaYPOI();
				
				m_MoveRotateMode = eMoveRotateMode.MR_ZOOMINGSCREEN;
				m_PrevMoveRotateMode = eMoveRotateMode.MR_IDLE;
				
				break;
			// m_PrevMoveRotateMode keeps the value saved when the pan began, so a selection held
			// during the pan survives the pinch.
			case eMoveRotateMode.MR_DRAGGINGSCREEN:

				m_DraggingScreen_StartMouseX = playarea.instance.GetMouseX();
				m_DraggingScreen_StartMouseY = playarea.instance.GetMouseY();
				m_DraggingScreen_StartMouseX2 = playarea.instance.GetMouseX2();
				m_DraggingScreen_StartMouseY2 = playarea.instance.GetMouseY2();
				m_DraggingScreen_StartZoom = playarea.instance.GetPlayAreaZoomScale();			
				m_DraggingScreen_StartPOIX = playarea.instance.GetDestPlayAreaXPOI();
				m_DraggingScreen_StartPOIY = playarea.instance.GetDestPlayAreaYPOI();
				
				m_MoveRotateMode = eMoveRotateMode.MR_ZOOMINGSCREEN;
				
				break;
			case eMoveRotateMode.MR_ZOOMINGSCREEN:
				break;
			case eMoveRotateMode.MR_MOVINGOBJECTIDLE:
			
				m_DraggingScreen_StartMouseX = playarea.instance.GetMouseX();
				m_DraggingScreen_StartMouseY = playarea.instance.GetMouseY();
				m_DraggingScreen_StartMouseX2 = playarea.instance.GetMouseX2();
				m_DraggingScreen_StartMouseY2 = playarea.instance.GetMouseY2();
				m_DraggingScreen_StartZoom = playarea.instance.GetPlayAreaZoomScale();			
				m_DraggingScreen_StartPOIX = playarea.instance.GetDestPlayAreaXPOI();
				m_DraggingScreen_StartPOIY = playarea.instance.GetDestPlayAreaYPOI();
				
				m_MoveRotateMode = eMoveRotateMode.MR_ZOOMINGSCREEN;
				m_PrevMoveRotateMode = eMoveRotateMode.MR_MOVINGOBJECTIDLE;
				
				break;
			// A second touch mid-drag stops the drag. After the pinch the object rests as selected
			// in MR_MOVINGOBJECTIDLE.
			case eMoveRotateMode.MR_MOVINGOBJECT:
			{
				LevelObject CurObject = LevelManager.instance.GetObject(m_SelectedObjectIdx);
				CurObject.SetHighlighted(true);
				
				m_DraggingScreen_StartMouseX = playarea.instance.GetMouseX();
				m_DraggingScreen_StartMouseY = playarea.instance.GetMouseY();
				m_DraggingScreen_StartMouseX2 = playarea.instance.GetMouseX2();
				m_DraggingScreen_StartMouseY2 = playarea.instance.GetMouseY2();
				m_DraggingScreen_StartZoom = playarea.instance.GetPlayAreaZoomScale();			
				m_DraggingScreen_StartPOIX = playarea.instance.GetDestPlayAreaXPOI();
				m_DraggingScreen_StartPOIY = playarea.instance.GetDestPlayAreaYPOI();
				
				m_MoveRotateMode = eMoveRotateMode.MR_ZOOMINGSCREEN;
				m_PrevMoveRotateMode = eMoveRotateMode.MR_MOVINGOBJECTIDLE;
			}	
				break;
			case eMoveRotateMode.MR_ROTATINGOBJECT:
				break;
			}
		}
	}
	
	/// <summary>
	/// Returns at once when the HUD reports a UI press, so releasing over a button neither selects,
	/// taps nor ends a drag.
	/// </summary>
	public override void MouseUp(bool bLeftButton, bool bRightButton, bool bMiddleButton, bool bLeftButton2, bool bRightButton2, bool bMiddleButton2)
	{

        if (UI_Hud.UIPressed()) { return; };

		if (bLeftButton)
		{
			switch (m_MoveRotateMode)
			{
			case eMoveRotateMode.MR_IDLE:
				break;
			case eMoveRotateMode.MR_WAITINGMOUSEUP:
				// Clears the drag history so the coming drag starts with no old samples.
				m_MousePosHistoryIndex = 0;
				m_MousePosHistorySize = 0;

				eMoveRotateAction Act = GetActionType();
				switch (Act)
				{
                default:
                    // just to clear a compiler warning
                    break;
				}
				
				int HitObjectIdx = -1;
				
				// start of gesture and we let go

				if (IsObjectUnderMousePos(ref HitObjectIdx, 40.0f))
				{
					// The hit test is repeated at the release point; selection uses this result,
					// not the press result.
					m_SelectedObjectIdx = HitObjectIdx;
					LevelObject ThisObject = LevelManager.instance.GetObject(HitObjectIdx);
		
					Vector2 MousePos = GetPlayAreaMousePos();
					
					ThisObject.SetHighlighted(true);
					m_MoveRotateMode = eMoveRotateMode.MR_MOVINGOBJECTIDLE;
					
					m_DragObjectOriginalGridPos = ThisObject.GetGridPositionFloat();
					m_DragObjectOriginalPlayAreaPos = m_DragObjectCurrentPlayAreaPos = MousePos;
				}
				
				break;
			case eMoveRotateMode.MR_DRAGGINGSCREEN:

				// Under 0.25 s the pan counts as a tap. A held selection is finalized, the view
				// returns to where the pan began, then triggers and, failing that, AI area
				// selection receive the tap.
				if (m_TapTimer < 0.25f)
				{
					// tap
					
					if (m_PrevMoveRotateMode != eMoveRotateMode.MR_IDLE )
					{
						// A previous mode other than idle means the pan began from a held
						// selection, so tapping elsewhere deselects it.
						ResetSelectedObject();
					}	
					
					m_MoveRotateMode = eMoveRotateMode.MR_IDLE;
					m_PrevMoveRotateMode = eMoveRotateMode.MR_IDLE;


					// Restores the point of interest saved at the press, undoing the small pan
					// made during the tap.
					Vector2 V3 = new Vector2(m_DraggingScreen_StartPOIX, m_DraggingScreen_StartPOIY);
					
					playarea.instance.SetPlayAreaXPOI(V3.x);
					playarea.instance.SetPlayAreaYPOI(V3.y);
					
					playarea.instance.ClampGamePOI();
					
					// check if we tapped trigger

					bool bTapTrigger = LevelManager.instance.ProcessTriggerHits();

					if (!bTapTrigger)
					{
						// check if we tapped Guest / dog

						AIManager.instance.ProcessLevelAreaSelection();
					}
					

				}
				else
				{
					// A real pan returns to the saved mode, either idle or the held selection.
					m_MoveRotateMode = m_PrevMoveRotateMode;
				}
				
				
				
				break;
			case eMoveRotateMode.MR_ZOOMINGSCREEN:
				m_MoveRotateMode = m_PrevMoveRotateMode;
				break;
			case eMoveRotateMode.MR_MOVINGOBJECTIDLE:
				break;
			case eMoveRotateMode.MR_MOVINGOBJECT:

				// A short press and release on the selected object deselects it, restoring or
				// deleting it if it collides. MouseMove pushes the timer to 1.0 once the pointer
				// is more than 10 units (squared 100) from the drag origin, so real drags keep the
				// selection.
				if (m_TapTimer < 0.25f)
				{
					ResetSelectedObject();
					m_MoveRotateMode = eMoveRotateMode.MR_IDLE;
				}
				else
				{
					m_MoveRotateMode = eMoveRotateMode.MR_MOVINGOBJECTIDLE;

					LevelObject CurObject = LevelManager.instance.GetObject(m_SelectedObjectIdx);
					CurObject.SetHighlighted(true);
				
					int VelocityCap = 7; // if we've build up momentum, give it a final shove
					// Picks the ring sample up to 7 writes back, limited to the number recorded.
					// Example: index 3 after 20 writes gives RB = 3 - 7 = -4, wrapped to 12, the
					// sample seven moves ago.
					if (m_MousePosHistorySize < VelocityCap)
					{
						VelocityCap = m_MousePosHistorySize;
					}
					
					int RB = m_MousePosHistoryIndex - VelocityCap;
					if (RB < 0)
					{
						RB += 16;
					}
					
					if (m_MousePosHistorySize != 0)
					{
						m_DragObjectCurrentPlayAreaPos = m_MousePosHistory[RB];
					}
				
					// Clears the history so the next drag does not read samples from this one.
					m_MousePosHistoryIndex = 0;
					m_MousePosHistorySize = 0;
					
				}
				break;
			case eMoveRotateMode.MR_ROTATINGOBJECT:
				break;
			}
		}

		// Lifting the second touch ends a pan or pinch and returns to the saved mode.
		if (bLeftButton2)
		{
			switch (m_MoveRotateMode)
			{
			case eMoveRotateMode.MR_IDLE:
				break;
			case eMoveRotateMode.MR_WAITINGMOUSEUP:
				break;
			case eMoveRotateMode.MR_DRAGGINGSCREEN:
				m_MoveRotateMode = m_PrevMoveRotateMode;
				break;
			case eMoveRotateMode.MR_ZOOMINGSCREEN:
				m_MoveRotateMode = m_PrevMoveRotateMode;
				break;
			case eMoveRotateMode.MR_MOVINGOBJECTIDLE:
				break;
			case eMoveRotateMode.MR_MOVINGOBJECT:
				break;
			case eMoveRotateMode.MR_ROTATINGOBJECT:
				break;
			}
		}
		
	}
	
	public override void MouseMove(float fDeltaTime, float fMouseX, float fMouseY)
	{
		switch (m_MoveRotateMode)
		{
		case eMoveRotateMode.MR_IDLE:
			break;
		case eMoveRotateMode.MR_WAITINGMOUSEUP:

			Vector2 StartMouse = new Vector2(playarea.instance.GetMouseX(), playarea.instance.GetMouseY());
			Vector2 Delta = new Vector2(StartMouse.x - m_MouseDown_StartX, StartMouse.y - m_MouseDown_StartY);
		
			// More than 25 screen units from the press turns the pending selection into a pan. The
			// current position becomes the pan start, so the view does not jump by the first 25
			// units.
			if (Delta.magnitude > 25.0f)
			{
		
				m_DraggingScreen_StartMouseX = StartMouse.x;
				m_DraggingScreen_StartMouseY = StartMouse.y;
				m_DraggingScreen_StartPOIX = playarea.instance.GetDestPlayAreaXPOI();
				m_DraggingScreen_StartPOIY = playarea.instance.GetDestPlayAreaYPOI();

				m_MoveRotateMode = eMoveRotateMode.MR_DRAGGINGSCREEN;
				m_PrevMoveRotateMode = eMoveRotateMode.MR_IDLE;
			}
			
			break;
		case eMoveRotateMode.MR_DRAGGINGSCREEN:
		
			// The offset from the pan start is divided by zoom, then subtracted in x and added in
			// y to the saved point of interest; y differs because the mouse positions were
			// negated. Example: zoom 2 and a 100-unit move gives a 50-unit shift.
			Vector2 MousePlayArea = GetPlayAreaMousePos();
			Vector2 c = ConvertToPlayAreaPos(new Vector2(m_DraggingScreen_StartMouseX, m_DraggingScreen_StartMouseY));

			Vector2 delta = MousePlayArea - c;
			delta *= (1.0f / playarea.instance.GetPlayAreaZoomScale());
	
			Vector2 aa = new Vector2(m_DraggingScreen_StartPOIX - delta.x, m_DraggingScreen_StartPOIY + delta.y);
		
			// Inside the tap window, a pan stops being a tap only after 35 units and only when
			// zoomed in beyond the minimum, so at minimum zoom a quick flick stays a tap. After
			// the window, 5 units are enough.
			if (m_TapTimer < 0.25f)
			{
				if (playarea.instance.GetPlayAreaZoomScale() > playarea.instance.GetMinZoomScale())
				{
					if (delta.magnitude > 35.0f)
					{
						m_TapTimer = 1.0f;
					}
				}
			}
			else
			{
				// throw out tap timer if we've really started to move
				
				if (delta.magnitude > 5.0f)
				{
					m_TapTimer = 1.0f;
				}
			}
			
			playarea.instance.SetPlayAreaXPOI(aa.x);
			playarea.instance.SetPlayAreaYPOI(aa.y);
			
			playarea.instance.ClampGamePOI();
			
			break;
		case eMoveRotateMode.MR_ROTATINGOBJECT:
			break;
		case eMoveRotateMode.MR_MOVINGOBJECT:
			// Each move is written to the ring. The index wraps after slot 15 while the size keeps
			// counting, so a size of 16 or more means the ring is full.
			Vector2 MousePos = GetPlayAreaMousePos();
			m_DragObjectCurrentPlayAreaPos = MousePos;
			
			m_MousePosHistory[m_MousePosHistoryIndex].x = MousePos.x;
			m_MousePosHistory[m_MousePosHistoryIndex].y = MousePos.y;
			
			m_MousePosHistoryIndex++;
			m_MousePosHistorySize++;
			
			if (m_MousePosHistoryIndex > 15)
			{
				m_MousePosHistoryIndex = 0;	
			}
			
			// Squared distance, so 100 means 10 units from the drag origin.
			float V = (m_DragObjectCurrentPlayAreaPos - m_DragObjectOriginalPlayAreaPos).sqrMagnitude;
			if (V > 100.0f)
			{
				// we've really started to drag
				m_TapTimer = 1.0f;
			}
			
			break;
		case eMoveRotateMode.MR_ZOOMINGSCREEN:

			// ds and e are sums of the two touch positions at the pinch start and now.
			Vector2 ds = new Vector2(m_DraggingScreen_StartMouseX + m_DraggingScreen_StartMouseX2, m_DraggingScreen_StartMouseY + m_DraggingScreen_StartMouseY2);
			Vector2 e = new Vector2(playarea.instance.GetMouseX() + playarea.instance.GetMouseX2(), playarea.instance.GetMouseY() + playarea.instance.GetMouseY2());
			Vector2 fs = ds - e;
			fs /= 2.0f;
			fs *= (1.0f / playarea.instance.GetPlayAreaZoomScale());
			
			float fscale = playarea.instance.GetPlayAreaZoomScale();
		
			Vector2 g = new Vector2(m_DraggingScreen_StartMouseX - m_DraggingScreen_StartMouseX2, m_DraggingScreen_StartMouseY - m_DraggingScreen_StartMouseY2);
			Vector2 h = new Vector2(playarea.instance.GetMouseX() - playarea.instance.GetMouseX2(), playarea.instance.GetMouseY() - playarea.instance.GetMouseY2());
		
			float d1 = g.magnitude;
			float d2 = h.magnitude;
			
			// Zoom scales by the ratio of current to starting finger spacing, then is clamped to
			// the allowed range. Example: start zoom 1.0 with spacing growing from 200 to 300
			// gives 1.5.
			float factor = d2 / d1;
			
			fscale = m_DraggingScreen_StartZoom * factor;
			
			if (fscale < playarea.instance.GetMinZoomScale())
			{
				fscale = playarea.instance.GetMinZoomScale();
			}
			
			if (fscale > playarea.instance.GetMaxZoomScale())
			{
				fscale = playarea.instance.GetMaxZoomScale();
			}
				
			playarea.instance.SetPlayAreaZoomScale(fscale);
			playarea.instance.ClampGamePOI();
			
			break;
		}
		
	}

	public override void Render()
	{
	}

	public override void PostRender()
	{
	}
	
	public override bool MouseVisible()
	{
		return true;
	}
	
	/// <summary>
	/// Returns the selection while it is held or dragged, and also during a pan or pinch started
	/// from a held selection. Otherwise returns -1, even if m_SelectedObjectIdx is still set.
	/// </summary>
	public int GetCurrentObject()
	{
		if (m_MoveRotateMode == eMoveRotateMode.MR_MOVINGOBJECT  || m_MoveRotateMode == eMoveRotateMode.MR_MOVINGOBJECTIDLE || m_MoveRotateMode == eMoveRotateMode.MR_ROTATINGOBJECT) 
		{
			return m_SelectedObjectIdx;
		}
		
		if (m_MoveRotateMode == eMoveRotateMode.MR_DRAGGINGSCREEN && m_PrevMoveRotateMode == eMoveRotateMode.MR_MOVINGOBJECTIDLE) 
		{
			return m_SelectedObjectIdx;
		}
		
		if (m_MoveRotateMode == eMoveRotateMode.MR_ZOOMINGSCREEN && m_PrevMoveRotateMode == eMoveRotateMode.MR_MOVINGOBJECTIDLE) 
		{
			return m_SelectedObjectIdx;
		}
		
		return -1;
	
	}
	
	/// <summary>
	/// Steps rotation by 90, wrapping to 0 at 360. For wall-only objects 90 and 180 become 270:
	/// from 0 the step gives 270, and from 270 it wraps to 0, so they alternate between the two. If
	/// the new rotation hits an impenetrable object or leaves the floor, the old rotation is
	/// restored.
	/// </summary>
	public void RotateSelectedObject()
	{
		if (m_SelectedObjectIdx != -1)
		{
			LevelObject theObject = LevelManager.instance.GetObject(m_SelectedObjectIdx);
			
			int OldRotation = theObject.GetRotation();
			
			int NewRotation = OldRotation + 90;
			
			if (NewRotation >= 360)
			{
				NewRotation = 0;	
			}

			// if object is attach to wall only, remove 90, and 180 positions
			if (theObject.IsAttachToWallOnly())
			{
				if (NewRotation == 90 || NewRotation == 180)
				{
					NewRotation = 270;
				}
			}
			
			theObject.SetRotation(NewRotation);

			if (theObject.IsCurrentlyCollidingWithImpenetrable() || !theObject.IsCurrentlyCollidingWithFloor() ) // if we rotate ourselves into a colliding state, undo the rotation
			{
				theObject.SetRotation(OldRotation);
			}
		}
	}
	
	/// <summary>
	/// Advances the selected object's variation in material slot Index. For an impenetrable object,
	/// the resulting variation is copied to every object LevelManager returns as adjacent.
	/// </summary>
	public void IncrementMaterial(int Index)
	{
		if (m_SelectedObjectIdx != -1)
		{
			LevelObject theObject = LevelManager.instance.GetObject(m_SelectedObjectIdx);
			
			theObject.IncrementMaterial(Index);

			int NewMatVariation = theObject.GetMaterialVariation(Index);

			if (theObject.IsImpenetrable())
			{
				List<LevelObject> AdjacentObjects = LevelManager.instance.GetAdjacentObjects(m_SelectedObjectIdx);

				foreach (LevelObject it in AdjacentObjects)
				{
					it.SetMaterialIndex(Index, NewMatVariation);
				}
			}
		}
	}
	
	/// <summary>
	/// The index is copied first because ResetSelectedObject sets it to -1. The reset may already
	/// delete a colliding object that has no good position; in that case the second delete is
	/// skipped.
	/// </summary>
	public void DeleteSelectedObject()
	{
		if (m_SelectedObjectIdx != -1)
		{
			int SelectedObjectID = m_SelectedObjectIdx;
			bool bDeletedObject = ResetSelectedObject();
			if (!bDeletedObject)
			{
				LevelManager.instance.DeleteObject(SelectedObjectID);
			}
			
			RoomEditor.instance.UpdatePlacedDormItems(false, false);
            
            if ( null != SoundFXManager.instance )
            {
                SoundFXManager.instance.PlaySound("Back", 1f);
            }
        }
	}
	
	/// <summary>
	/// Unhighlights the selection. If the object collides, it is moved back to the last good
	/// position and rotation, or deleted with a save request when none was recorded. Returns true
	/// only when it deleted. Mode, previous mode, index and the good-position flag are cleared even
	/// when nothing was selected.
	/// </summary>
	private bool ResetSelectedObject()
	{
		bool bDeletedObject = false;

		if (m_SelectedObjectIdx != -1)
		{
			LevelObject NuObject = LevelManager.instance.GetObject(m_SelectedObjectIdx);
			NuObject.SetHighlighted(false);
			
			bool bShouldResetLastKnownGoodPosition = true;
			
			if (NuObject.IsCurrentlyColliding())
			{
				if (m_LastKnownGoodPositionValid)
				{
					NuObject.SetPosition(m_LastKnownGoodPositionX, m_LastKnownGoodPositionY);
					NuObject.SetRotation(m_LastKnownGoodRotation);
				}
				else
				{
					LevelManager.instance.DeleteObject(m_SelectedObjectIdx);
					RoomEditor.instance.TryToSaveLevel();
					bDeletedObject = true;
					bShouldResetLastKnownGoodPosition = false;
				}
			}		
		
			// play sound for moving new object
			if (m_bNewObject && bShouldResetLastKnownGoodPosition)
			{
				// Reached only when the object survived; a deleted one was counted and saved above
				// and skips the sound.
				Utils.DebugLog("Placing new object");
				RoomEditor.instance.UpdatePlacedDormItems(false, false);
				m_bNewObject = false;
                if ( null != SoundFXManager.instance )
                {
                    SoundFXManager.instance.PlaySound("Go", 1f);
                }
            }
		}

		{
			m_MoveRotateMode = eMoveRotateMode.MR_IDLE;
			m_PrevMoveRotateMode = eMoveRotateMode.MR_IDLE;
			m_SelectedObjectIdx = -1;
			
			m_LastKnownGoodPositionValid = false;
		}

		return bDeletedObject;
	}
	
	private bool IsDraggingScreen()
	{
		if (m_MoveRotateMode == eMoveRotateMode.MR_DRAGGINGSCREEN)
		{
			return true;
		}
		
		return false;
	}		
		
	private bool IsDragging()
	{
		bool bValue = false;
		
		if (m_MoveRotateMode == eMoveRotateMode.MR_MOVINGOBJECT)
		{
			bValue = true;
		}		

		if (m_MoveRotateMode == eMoveRotateMode.MR_MOVINGOBJECTIDLE)
		{
			bValue = true;
		}		

		if (m_MoveRotateMode == eMoveRotateMode.MR_ROTATINGOBJECT)
		{
			bValue = false;
		}		
		
		return bValue;
	}
	
	private bool IsRotating()
	{
		bool bValue = false;
		
		if (m_MoveRotateMode == eMoveRotateMode.MR_ROTATINGOBJECT)
		{
			bValue = true;
		}		
		
		return bValue;
	}
	
	/// <summary>
	/// With the mode forced to idle, the release passed to MouseUp falls into its MR_IDLE case.
	/// ResetSelectedObject then finalizes any held selection.
	/// </summary>
	public void Reset()
	{
	    m_MoveRotateMode = eMoveRotateMode.MR_IDLE;
		MouseUp(true, true, true, false, false, false);
		ResetSelectedObject();
	}
	
	public void SetActionType(eMoveRotateAction Action)
	{
		m_Action = Action;
	}

	public eMoveRotateAction GetActionType()
	{
		return m_Action;
	}
	
	/// <summary>
	/// Runs only in the drag, held or rotate modes, and expects m_SelectedObjectIdx to be valid
	/// there. It reads the ring sample up to 7 writes old, or the current position when the ring is
	/// empty, and hands it on.
	/// </summary>
	private void DTUpdateMoveRotate(float fDeltaTime)
	{
		bool bVal = false;
	
		if (m_MoveRotateMode == eMoveRotateMode.MR_ROTATINGOBJECT)
		{
			bVal = true;
		}
	
		if (m_MoveRotateMode == eMoveRotateMode.MR_MOVINGOBJECT || m_MoveRotateMode == eMoveRotateMode.MR_MOVINGOBJECTIDLE)
		{
			bVal = true;
		}
	
		if (!bVal)
		{
			return;
		}
		
		Vector2 MousePos = m_DragObjectCurrentPlayAreaPos;
		LevelObject CurObject = LevelManager.instance.GetObject(m_SelectedObjectIdx);
						
		int VelocityCap = 7; // if we've build up momentum, give it a final shove
		if (m_MousePosHistorySize < VelocityCap)
		{
			VelocityCap = m_MousePosHistorySize;
		}
		
		// Example: index 2 after 18 writes gives a cap of 7 and RB = 2 - 7 = -5, wrapped to 11.
		int RB = m_MousePosHistoryIndex - VelocityCap;
		if (RB < 0)
		{
			RB += 16;
		}
		
		if (m_MousePosHistorySize != 0)
		{
			MousePos = m_MousePosHistory[RB];
		}
			
		DTUpdateMoveRotateStatic(MousePos, CurObject, fDeltaTime);
	}

		
	/// <summary>
	/// Moves only while dragging or rotating; a held object stays put. The mouse offset since drag
	/// start is scaled by orthographicSize times 0.044, by a quarter in x and a half in y. It is
	/// then rotated by ±0.78539 rad (45 degrees) according to the isometric angle, negated for
	/// angles 2 and 3, and added with 0.5 to the starting grid position, so the later int casts
	/// round non-negative values to the nearest cell.
	/// </summary>
	private void DTUpdateMoveRotateStatic(Vector2 MousePos, LevelObject CurObject, float fDeltaTime)
	{
		if (m_MoveRotateMode == eMoveRotateMode.MR_MOVINGOBJECT || m_MoveRotateMode == eMoveRotateMode.MR_MOVINGOBJECTIDLE || m_MoveRotateMode == eMoveRotateMode.MR_ROTATINGOBJECT)
		{
			if (m_MoveRotateMode != eMoveRotateMode.MR_MOVINGOBJECTIDLE)
			{
				Vector2 MdtMd = m_DragObjectCurrentPlayAreaPos - m_DragObjectOriginalPlayAreaPos;
				
				float o_ortho_size = m_RenderCamera.orthographicSize;
				
				float rpx = MdtMd.x * o_ortho_size * 0.044f * (1.0f / 4.0f);
				float rpy = MdtMd.y * o_ortho_size * 0.044f * (1.0f / 2.0f);
				
				float theta = -0.78539f;
				
				int ia = RoomEditor.instance.GetIsometricAngle();
				switch (ia)
				{
				case 0: theta = -0.78539f; break;
				case 1: theta = 0.78539f; break;
				case 2: theta = -0.78539f; break;
				case 3: theta = 0.78539f; break;
				}
			
				float rpx_prime = rpx * Mathf.Cos(theta) - rpy * Mathf.Sin(theta);
				float rpy_prime = rpx * Mathf.Sin(theta) + rpy * Mathf.Cos(theta);
				
				if (ia >= 2)
				{
					rpx_prime = -rpx_prime;
					rpy_prime = -rpy_prime;
				}
			
				rpx_prime += 0.5f;
				rpy_prime += 0.5f;
				
				rpx_prime += m_DragObjectOriginalGridPos.x;
				rpy_prime += m_DragObjectOriginalGridPos.y;
				
				int RBObjPosX = 0;
				int RBObjPosY = 0;
				CurObject.GetGridPosition(ref RBObjPosX, ref RBObjPosY);
				
				Vector2 AA = new Vector2(rpx_prime - RBObjPosX, rpy_prime - RBObjPosY);
				Vector2 BB = new Vector2(RBObjPosX, RBObjPosY);
				
				// The step count is the rounded distance to the target, and AA becomes a unit
				// direction. X is walked first with y fixed, then y from the last good x, so a
				// blocked x still lets y advance. Example: from (3,3) toward (6.2,3.9) the
				// distance is about 3.32, giving 3 steps; x visits cells 3, 4 and 5.
				int NumIterations = (int)(AA.magnitude + 0.5f);
				
				AA.Normalize();
								
				float LastGoodRPX = BB.x;
				for (int IterationIdx = 1; IterationIdx <= NumIterations; ++IterationIdx)
				{
					float FRPX = BB.x + AA.x * IterationIdx;

					// test CurObject position
					CurObject.SetPosition((int)FRPX, (int)BB.y);
					
					if (CurObject.IsCurrentlyCollidingWithImpenetrable() || !CurObject.IsCurrentlyCollidingWithFloor() ) // if we move ourselves into a colliding state, revert move
					{
						// Moves back to the last cell that passed both checks and stops walking
						// this axis.
						CurObject.SetPosition((int)LastGoodRPX, (int)BB.y);
						break;	
					}
					
					LastGoodRPX = FRPX;
				}
				
				float LastGoodRPY = BB.y;
				for (int IterationIdx = 1; IterationIdx <= NumIterations; ++IterationIdx)
				{
					float FRPY = BB.y + AA.y * IterationIdx;

					// test CurObject position
					CurObject.SetPosition((int)LastGoodRPX, (int)FRPY);

					if (CurObject.IsCurrentlyCollidingWithImpenetrable()  || !CurObject.IsCurrentlyCollidingWithFloor() ) // if we move ourselves into a colliding state, revert move
					{
						CurObject.SetPosition((int)LastGoodRPX, (int)LastGoodRPY);
						break;	
					}
					
					LastGoodRPY = FRPY;
				}
				
			}
		}
	}
	
	
	/// <summary>
	/// Records grid position and rotation only while the selected object collides with nothing;
	/// colliding frames leave the previous record in place.
	/// </summary>
	private void UpdateLastKnownGoodPosition()
	{
		if (m_SelectedObjectIdx == -1)
		{
			return;	
		}
		
		LevelObject CurObject = LevelManager.instance.GetObject(m_SelectedObjectIdx);
		
		if (!CurObject.IsCurrentlyColliding())
		{
			m_LastKnownGoodPositionValid = true;
			CurObject.GetGridPosition(ref m_LastKnownGoodPositionX, ref m_LastKnownGoodPositionY);
			m_LastKnownGoodRotation = CurObject.GetRotation();
		}
	}
	
	private void DTUpdateMoveRotateDynamic(Vector2 MousePos, LevelObject CurObject, float fDeltaTime)
	{
	}
	
	public void LockImmovableObjects(bool a_bLockImmovableObjects)
	{
		m_bLockImmovableObjects = a_bLockImmovableObjects;		
	}
	
	/// <summary>
	/// Inclusive at both ends.
	/// </summary>
	private bool InRange(float a, float v, float b)
	{
		if (a <= v && v <= b)
		{
			return true;			
		}
		
		return false;
	}
	
	/// <summary>
	/// Wraps a_Rotation by one turn into [-π, π], clamping anything still outside, and writes that
	/// back through the ref. It returns the value snapped to 0, ±π/2 or π when within
	/// a_SnapTolerance; values near -π return +π, while the ref keeps the unsnapped angle. Example:
	/// tolerance 0.1 and input 1.62 returns π/2; input 7.0 wraps to about 0.717 and is returned
	/// unchanged.
	/// </summary>
	public float SnapRotation(ref float a_Rotation, float a_SnapTolerance)
	{
		if (a_Rotation < -Mathf.PI)
		{
			a_Rotation += Mathf.PI * 2.0f;
		}
			
		if (a_Rotation > Mathf.PI)
		{
			a_Rotation -= Mathf.PI * 2.0f;
		}
		
		if (a_Rotation < -Mathf.PI)
		{
			a_Rotation = -Mathf.PI;
		}
			
		if (a_Rotation > Mathf.PI)
		{
			a_Rotation = Mathf.PI;
		}
		
		float Value = a_Rotation;

		if (Value < a_SnapTolerance && Value > -a_SnapTolerance)
		{
			Value = 0.0f;	
		}

		if (InRange(Mathf.PI * 0.5f - a_SnapTolerance, Value, Mathf.PI * 0.5f + a_SnapTolerance))
		{
			Value = Mathf.PI * 0.5f;
		}

		if (Value > Mathf.PI - a_SnapTolerance || Value < -Mathf.PI + a_SnapTolerance)
		{
			Value = Mathf.PI;
		}

		if (InRange(-Mathf.PI * 0.5f - a_SnapTolerance, Value, -Mathf.PI * 0.5f + a_SnapTolerance))
		{
			Value = -Mathf.PI * 0.5f;
		}

		return Value;
	}
	
	public void SnapStaticObjects(bool a_bSnapStaticObjects)
	{
	}
	
	public void SetSandboxMode(bool a_bActive)
	{
	}
	
	/// <summary>
	/// Read only by MouseDown in MR_IDLE; a selection already held is unaffected.
	/// </summary>
	public void SetObjectSelectionAllowed(bool bAllowed)
	{
		m_bObjectSelectionAllowed = bAllowed;
	}

	private bool IsMouseVisible()
	{
		return true;
	}
}
