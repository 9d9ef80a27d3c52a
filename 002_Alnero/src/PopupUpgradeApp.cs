/*
 * Modal popup that asks the player to upgrade the app. Show and Hide switch its camera and
 * "GuiElements" together and raise BlockInputEvent so other input can be locked.
 */
using System;
using UnityEngine;

public class PopupUpgradeApp : MonoBehaviour
{
	private GameObject guiElements = null;
	
	public Camera renderCamera = null;
	
	public static event Action<bool> BlockInputEvent;
	public static PopupUpgradeApp instance = null;
	
	public void Show()
	{
		if( BlockInputEvent!=null )
		{
			BlockInputEvent( true );
		}
		renderCamera.gameObject.SetActive( true );
		guiElements.SetActive( true );
	}
	
	public void Hide( )
	{
		if( BlockInputEvent!=null )
		{
			BlockInputEvent( false );
		}
		renderCamera.gameObject.SetActive( false );
		guiElements.SetActive( false );
	}

	public void OnUpgradeButtonPressed()
	{
		GoogleAnalytics.LogEvent("UI", "Open", "UpgradeApp", 0);
		// Opening the page does not hide the popup; only Hide closes it.
		Application.OpenURL("http://app.lk/winxfairyschool");
	}
	
	void Awake()
	{
		PopupUpgradeApp.instance = this;
		// caching some transforms
		guiElements = transform.FindChild("GuiElements").gameObject;
		
		if( (null != guiElements) ) // null check to avoid crash
			guiElements.SetActive( false );
	}
}
