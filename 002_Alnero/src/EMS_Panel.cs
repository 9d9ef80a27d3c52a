/*
 * Base behaviour for menu panels with empty, overridable popup OK, No and Cancel handlers. Start
 * finds the panel manager and resets the next-panel fields, and GoToPanel then asks that manager
 * to bring in the panel named by nextPanel.
 */
using UnityEngine;


public class EMS_Panel : MonoBehaviour, IPopupPanel
{
	protected UIPanelManager	panelManager	= null;
	protected bool				isStartEventComplete = false;
	protected bool				isNextPanelSet = false;
	protected string			nextPanel = string.Empty;
	
	public virtual void OnPopupOkEvent()
	{
	}
	
	public virtual void OnPopupNoEvent()
	{
	}
	
	public virtual void OnPopupCancelEvent()
	{
	}
	
	protected virtual void OnEnable()
	{
	}
	
	protected virtual void Start()
	{
		Utils.DebugLog("Panel: " + this.gameObject.transform.parent.name);

		panelManager = GameObject.Find( "MainPanelManager" ).GetComponent<UIPanelManager>();

		isStartEventComplete = true;
		isNextPanelSet = false;
		nextPanel = string.Empty;
	}

	protected virtual void Update()
	{
	}

	/// <summary>
	/// Relies on Start having run, since panelManager is null until then.
	/// </summary>
	protected void GoToPanel()
	{
		isNextPanelSet = false;
		
		if( string.Empty == nextPanel )
		{
			Dbug.log("Warning: {0} EMS_Panel->GoToPanel attempting to open an unspecified menu panel.", gameObject.name);
			return;
		}
		
		panelManager.BringIn( nextPanel );
	}
}
