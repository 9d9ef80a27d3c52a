using UnityEngine;

/// <summary>
/// Info panel that hides itself and then tells a listener it was closed.
/// </summary>
public class UI_InfoPanel : MonoBehaviour
{
	internal UIEventListener.VoidDelegate CloseCallback = null;

	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}

	public void ClosePanel()
	{
		// The panel is hidden before the callback runs, so the listener already sees it inactive.
		this.gameObject.SetActive( false );
		if ( CloseCallback != null )
		{
			// The callback gets this panel's GameObject.
			CloseCallback(this.gameObject);
		}
	}
}
