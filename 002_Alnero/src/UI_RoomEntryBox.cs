/*
 * Panel that shows a castle location's name and lets the player either go back or travel there.
 * OpenForLocation stores the destination, fills the label and shows the panel. GoToRoom later
 * sends that stored destination to CastleManager, so it sends NULL if the panel was never opened.
 * GoBack and ClosedByHud both leave the zoomed view and hide the panel, but only GoBack plays a
 * sound.
 */
using UnityEngine ;
using System;

public class UI_RoomEntryBox : MonoBehaviour, IHudManagedPanel
{
	private eAlfeaLocation m_destination = eAlfeaLocation.NULL ;
	public UILabel m_lblRoomName = null ;

	// Use this for initialization
	void Start()
	{

	}

	// Update is called once per frame
	void Update()
	{

	}

	internal void OpenForLocation( eAlfeaLocation newLocation )
	{
		m_destination = newLocation ;

		eAlfeaLocation destination = newLocation ;
		string locationName = Helpers.GetAlfeaLocationName( destination ) ;

		// Replace (Player) with player's actual name
		if( PlayerManager.Name != null )
			locationName = locationName.Replace( "(Player)", PlayerManager.Name ) ;

		m_lblRoomName.text = locationName ;
		gameObject.SetActive( true ) ;
	}

	public void GoBack()
	{
		GuiCastle.instance.OnExitZoomedViewEvent();

		// Play click sound
		if( null != SoundFXManager.instance )
		{
			SoundFXManager.instance.PlaySound( "Back", 1f ) ;
		}
			
		gameObject.SetActive( false ) ;
	}

	public void GoToRoom()
	{
		// Play click sound
		if( null != SoundFXManager.instance )
		{
			SoundFXManager.instance.PlaySound( "Go", 1f ) ;
		}

		CastleManager.instance.OnGoToErrandLocationEvent( m_destination ) ;
	}

	public void ClosedByHud()
	{
		GuiCastle.instance.OnExitZoomedViewEvent ();
		gameObject.SetActive( false ) ;
	}
}
