/*
 * Base for the input modes that gizmomanager drives. Every virtual hook does nothing by default.
 * Both update hooks and MouseVisible return true, so a subclass overrides only the hooks it needs.
 */
using UnityEngine;

public class gizmoinstance {

	// Use this for initialization
	public virtual void Init()              {        }
	public virtual void Kill()              {        }
	public virtual bool DeltaTimeUpdate (float fDeltaTime) { return true; }
	public virtual bool PhysicsUpdate (float fDeltaTime) { return true; }
    /// <summary>
    /// The last three flags describe the second pointer, which gizmomanager fills from playarea's
    /// second mouse status.
    /// </summary>
    public virtual void MouseDown(bool bLeftButton, bool bRightButton, bool bMiddleButton,
        bool bLeftButton2, bool bRightButton2, bool bMiddleButton2) { }
    public virtual void MouseUp(bool bLeftButton, bool bRightButton, bool bMiddleButton,
        bool bLeftButton2, bool bRightButton2, bool bMiddleButton2) { }

    public virtual void MouseMove(float fDeltaTime, float fMouseX, float fMouseY) { }
	public virtual void Render ()           {        }
    public virtual void PostRender()        {        }
    public virtual bool MouseVisible() { return true; }
	
}
