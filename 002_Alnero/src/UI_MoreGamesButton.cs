using UnityEngine;

/// <summary>
/// Opens the premium shop in the state set in the inspector.
/// </summary>
public class UI_MoreGamesButton : MonoBehaviour {

    // Public Members
    public UI_Menu.MenuState m_PressedResult;
    public UI_PremiumShop m_shopLink;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    /// <summary>
    /// Click registered
    /// </summary>
    public void buttonPressed() 
    {
        m_shopLink.SetOpenState(m_PressedResult);
    }
}
