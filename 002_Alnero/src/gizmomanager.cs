/*
 * Lazily created singleton that keeps a list of named gizmoinstance modes and routes update,
 * render and pointer input to the current one. SetGizmo only records a pending index; the next
 * DeltaTimeUpdate performs the switch, killing the old mode and initing the new one before
 * updating it. ControlUpdate turns polled mouse state from playarea into down and up edges and
 * detects left double clicks. It calls optional pre- and post-callbacks around the mode's own
 * handlers. Init must run before RegisterGizmo, and a gizmo must be registered before any update,
 * because index 0 is current from the start.
 */
using UnityEngine;
using System.Collections.Generic;

public class gizmomanager {

    //Singleton pattern
    public static gizmomanager instance
    {
        // Creates the object on first access but does not call Init, so m_Gizmos stays null until
        // a caller runs Init.
        get
        {
            if (m_Instance == null)
                m_Instance = new gizmomanager();
            return m_Instance;
        }
    }

    private static gizmomanager m_Instance = null;

    private class gizmo
    {
        public string m_Name;
        public gizmoinstance m_GizmoInstance;
    }


    /// <summary>
    /// List position is the gizmo index; registering a name twice keeps both entries, but name
    /// lookups always find the first.
    /// </summary>
    private List<gizmo> m_Gizmos;
    /// <summary>
    /// Starts at 0, the first registered gizmo.
    /// </summary>
    private int m_CurrentGizmo;
    private int m_PreviousGizmo;
    /// <summary>
    /// -1 means no switch is waiting.
    /// </summary>
    private int m_PendingGizmo = -1;

    private bool m_bLeftMouseDoubleClick;
    /// <summary>
    /// Starting high means the first click can never count as the second half of a double click.
    /// </summary>
    private float m_LastClickTimer = 1000.0f;

    /// <summary>
    /// Pressed state from the previous poll, compared each frame so a press or release produces a
    /// single edge event.
    /// </summary>
    private bool m_bLeftButtonDown = false;
    private bool m_bLeftButtonDown2 = false;

    //*********************************************************************************
    public void Init()
    {
        // Replaces the list, so any gizmos registered earlier are dropped and must be registered
        // again.
        m_Gizmos = new List<gizmo>();
        m_PendingGizmo = -1;
        m_PreviousGizmo = 0;
        m_CurrentGizmo = 0;

        m_bLeftButtonDown = false;
        m_bLeftButtonDown2 = false;
    }

    //*********************************************************************************
    public bool DeltaTimeUpdate(float fDeltaTime)
    {
        // A switch requested since the last frame is applied before the update, so the new mode's
        // Init runs before its first DeltaTimeUpdate.
        UpdateGizmo();

        gizmo Gizmo = GetGizmo(m_CurrentGizmo);

        bool bSuccess = true;
        bSuccess = Gizmo.m_GizmoInstance.DeltaTimeUpdate(fDeltaTime);

        return bSuccess;
    }

    //*********************************************************************************
    public void FireMouseButton(string GizmoName, bool bLeftButton, bool bRightButton)
    {
        // Linear search by name; the first match wins.
        int GizmoIndex = -1;
        for (int gizmo = 0; gizmo < m_Gizmos.Count; ++gizmo)
        {
            if (GizmoName == m_Gizmos[gizmo].m_Name)
            {
                GizmoIndex = gizmo;
                break;
            }
        }

        if (GizmoIndex == -1)
            return; //custom input mode is not available for disabled gizmo

        gizmo Gizmo = GetGizmo(GizmoIndex);

        // Only the left and right flags are passed on, the rest as false; if both are false
        // nothing is sent.
        if (bLeftButton || bRightButton)
            Gizmo.m_GizmoInstance.MouseDown(bLeftButton, bRightButton, false, false, false, false);
    }
    
    //*********************************************************************************
    public void FireMouseButtonUp(string GizmoName, bool bLeftButton, bool bRightButton)
    {
        Debug.LogWarning("gm: fire mouse up" + UI_Hud.UIPressed());
        // While the HUD reports a press, the release is not forwarded.
        if (UI_Hud.UIPressed()) return;

        int GizmoIndex = -1;
        for (int gizmo = 0; gizmo < m_Gizmos.Count; ++gizmo)
        {
            if (GizmoName == m_Gizmos[gizmo].m_Name)
            {
                GizmoIndex = gizmo;
                break;
            }
        }

        if (GizmoIndex == -1)
            return; //custom input mode is not available for disabled gizmo

        gizmo Gizmo = GetGizmo(GizmoIndex);

        
        if (bLeftButton || bRightButton)
            Gizmo.m_GizmoInstance.MouseUp(bLeftButton, bRightButton, false, false, false, false);
    }
    
    //*********************************************************************************
    public bool IsLeftMouseDoubleClick()
    {
        return m_bLeftMouseDoubleClick;
    }

    //*********************************************************************************
    public bool ControlUpdate(float fDeltaTime, mousedown_callback PreParentMouseDownCallback, mouseup_callback PreParentMouseUpCallback, mousemove_callback PreParentMouseMoveCallback, mousedown_callback PostParentMouseDownCallback, mouseup_callback PostParentMouseUpCallback, mousemove_callback PostParentMouseMoveCallback)
    {
        // While the HUD is pressed, this returns false before polling, so no move, down or up
        // reaches the mode and the stored button states stay as they were.
        if (UI_Hud.UIPressed()) return false;

        gizmo Gizmo = GetGizmo(m_CurrentGizmo);

        bool bSuccess = true;

        // Read once, so the pre-callback, the gizmo and the post-callback all see the same
        // position.
        float MousePosX = playarea.instance.GetMouseX();
        float MousePosY = playarea.instance.GetMouseY();

        //MouseMove
        if (PreParentMouseMoveCallback != null)
        {
            PreParentMouseMoveCallback(fDeltaTime, MousePosX, MousePosY);
        }
        // Order is always pre-callback, then the current gizmo, then post-callback; the down and
        // up blocks below follow the same order.
        Gizmo.m_GizmoInstance.MouseMove(fDeltaTime, MousePosX, MousePosY);
        if (PostParentMouseMoveCallback != null)
        {
            PostParentMouseMoveCallback(fDeltaTime, MousePosX, MousePosY);
        }
        //MouseDown/MouseUp
        bool bMouseLeftDown = false;
        bool bMouseLeftUp = false;
        bool bMouseLeftDown2 = false;
        bool bMouseLeftUp2 = false;

        // A down edge fires only on the frame the status changes from released to pressed; holding
        // the button produces no further events.
        if(playarea.instance.GetMouseDownStatus() && !m_bLeftButtonDown)
        {
            m_bLeftButtonDown = true;
            bMouseLeftDown = true;
        }
        if(!playarea.instance.GetMouseDownStatus() && m_bLeftButtonDown)
        {
            m_bLeftButtonDown = false;
            bMouseLeftUp = true;
        }
        // The second pointer is tracked the same way, with its own stored state.
        if(playarea.instance.GetMouseDown2Status() && !m_bLeftButtonDown2)
        {
            m_bLeftButtonDown2 = true;
            bMouseLeftDown2 = true;
        }
        if(!playarea.instance.GetMouseDown2Status() && m_bLeftButtonDown2)
        {
            m_bLeftButtonDown2 = false;
            bMouseLeftUp2 = true;
        }
		

        // Advanced before the check below, so it measures time since the last left press,
        // including this frame.
        m_LastClickTimer += fDeltaTime;

        if (bMouseLeftDown)
        {
            // Example: a press sets the timer to 0; a press 0.2 s later finds 0.2 < 0.23 and marks
            // a double click. The timer then jumps to 1000, so a third quick press starts a new
            // pair.
            if (m_LastClickTimer < 0.23f)
            {
                m_bLeftMouseDoubleClick = true;
                m_LastClickTimer = 1000.0f;
            }
            else
            {
                m_LastClickTimer = 0;
            }
        }

		// Down events are dropped when a pointer hit UI, but the up block below is not gated, so a
		// release over UI still reaches the mode.
		if (! UIManager.instance.DidAnyPointerHitUI())
		{
        	if (bMouseLeftDown || bMouseLeftDown2)
        	{
        	    if (PreParentMouseDownCallback != null)
        	    {
        	        PreParentMouseDownCallback(bMouseLeftDown, false, false, bMouseLeftDown2, false, false);
        	    }
        	    Gizmo.m_GizmoInstance.MouseDown(bMouseLeftDown, false, false, bMouseLeftDown2, false, false);
        	    if (PostParentMouseDownCallback != null)
        	    {
        	        PostParentMouseDownCallback(bMouseLeftDown, false, false, bMouseLeftDown2, false, false);
        	    }
        	}
		}
        if (bMouseLeftUp || bMouseLeftUp2)
        {
            if (PreParentMouseUpCallback != null)
            {
                PreParentMouseUpCallback(bMouseLeftUp, false, false, bMouseLeftUp2, false, false);
            }
            Gizmo.m_GizmoInstance.MouseUp(bMouseLeftUp, false, false, bMouseLeftUp2, false, false);
            if (PostParentMouseUpCallback != null)
            {
                PostParentMouseUpCallback(bMouseLeftUp, false, false, bMouseLeftUp2, false, false);
            }
        }

        // Cleared after the handlers, so IsLeftMouseDoubleClick reads true only inside handlers
        // called during this ControlUpdate.
        m_bLeftMouseDoubleClick = false;

        // Always true when the HUD check lets the call through.
        return bSuccess;
    }

    //*********************************************************************************
    void UpdateGizmo()
    {
        if (m_PendingGizmo != -1)
        {
            // The outgoing gizmo is fetched before the indices change.
            gizmo Prev = GetGizmo(m_CurrentGizmo);
            gizmo Gizmo = GetGizmo(m_PendingGizmo);
            
            m_PreviousGizmo = m_CurrentGizmo;
            m_CurrentGizmo = m_PendingGizmo;
            m_PendingGizmo = -1;

            // The old mode is killed before the new one inits; if the pending index equals the
            // current one, the same instance is killed and then re-inited.
            Prev.m_GizmoInstance.Kill();
            Gizmo.m_GizmoInstance.Init();
        }
    }

    //*********************************************************************************
    void Render()
    {
        // PreRender does nothing, so this only renders the current gizmo.
        PreRender();
        AppRender();
    }

    //*********************************************************************************
    void PreRender()
    {
        //Any engine pre-rendering

    }

    //*********************************************************************************
    void AppRender()
    {
        gizmo Gizmo = GetGizmo(m_CurrentGizmo);
        Gizmo.m_GizmoInstance.Render();
    }

    //*********************************************************************************
    void PostRender()
    {
        gizmo Gizmo = GetGizmo(m_CurrentGizmo);
        Gizmo.m_GizmoInstance.PostRender();
    }


    //*********************************************************************************
    public void RegisterGizmo(string GizmoName, gizmoinstance GizmoInstance)
    {
        //Create a new gizmo
        gizmo Gizmo = new gizmo();

        Gizmo.m_Name = GizmoName;
        Gizmo.m_GizmoInstance = GizmoInstance;

        // The new gizmo's index equals the list count before this add. Registering never calls its
        // Init, so the first gizmo, current by default, is inited only if SetGizmo later switches
        // to it.
        m_Gizmos.Add(Gizmo);
    }

    //*********************************************************************************
    public void SetGizmo(string GizmoName)
    {
        int GizmoIndex = -1;
        for (int gizmo = 0; gizmo < m_Gizmos.Count; ++gizmo)
        {
            if (GizmoName == m_Gizmos[gizmo].m_Name)
            {
                GizmoIndex = gizmo;
                break;
            }
        }

        // An unknown name only logs; any earlier pending switch stays in place.
        if (GizmoIndex == -1)
        {
            Utils.DebugLog("gizmo_mgr: Unable to find gizmo " + GizmoName);
            return;
        }

        // If several SetGizmo calls happen before the next update, the last one wins.
        m_PendingGizmo = GizmoIndex;
    }

    //*********************************************************************************
    gizmo GetGizmo(int Index)
    {
        // This only logs: -1 or a too-large index still reaches the list indexer, which throws
        // ArgumentOutOfRangeException.
        if (Index == -1 || Index >= m_Gizmos.Count)
            Utils.DebugLog("Gizmo out of range");

        return m_Gizmos[Index];
    }

    //*********************************************************************************
    public string GetCurrentGizmo()
    {
        gizmo Gizmo = GetGizmo(m_CurrentGizmo);

        return Gizmo.m_Name;
    }

    //*********************************************************************************
    string GetPreviousGizmo()
    {
        // Before any switch this is index 0, the same as the current gizmo.
        gizmo Gizmo = GetGizmo(m_PreviousGizmo);

        return Gizmo.m_Name;
    }

    //*********************************************************************************
    bool IsMouseVisible()
    {
        gizmo Gizmo = GetGizmo(m_CurrentGizmo);

        return Gizmo.m_GizmoInstance.MouseVisible();
    }
};
