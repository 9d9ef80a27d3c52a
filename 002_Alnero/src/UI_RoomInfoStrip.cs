/*
 * Sets the room title label once, in Start, to the current location's name, replacing the (Player)
 * and (FriendName) placeholders with the player name and the friend nickname stored in PlayerPrefs
 * when those exist; otherwise the placeholders stay in the text.
 */
using UnityEngine;

public class UI_RoomInfoStrip : MonoBehaviour {

    // Public Members
    public UILabel m_lblRoomTitle;

	// Use this for initialization
	void Start ()
	{
        eAlfeaLocation currentLocation = Helpers.GetCurrentAlfeaLocation();
        string locationName = Helpers.GetAlfeaLocationName(currentLocation);

        if (PlayerManager.Name != null)
            locationName = locationName.Replace("(Player)", PlayerManager.Name);

        if (PlayerPrefs.HasKey("LastSelectedFriendNik"))
            locationName = locationName.Replace("(FriendName)", PlayerPrefs.GetString("LastSelectedFriendNik"));

        m_lblRoomTitle.text = locationName;
	}

	// Update is called once per frame
	void Update () {
	
	}
}
