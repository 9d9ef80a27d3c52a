/*
 * A menu tab page that hands state changes and per-frame transition updates to MenuTabStatics,
 * passing its open state, page widget and transition progress by reference so that helper reads
 * and updates them in place.
 */
using UnityEngine;

public class UI_TutorialPanel : MonoBehaviour, IMenuTabPage
{
	public UIWidget m_pageWidget;
	
	private UI_Menu.MenuState m_currentOpenState;
	private float m_openTransition;

	private void Start () 
	{
	}	
	
	private void Update () 
	{
        UpdateOpenState();
	}

    public UI_Menu.MenuState CurrentOpenState
    {
        get { return m_currentOpenState; }
    }

    public void SetOpenState(UI_Menu.MenuState newState)
    {
        MenuTabStatics.ChangeState(this, newState, ref m_currentOpenState, ref m_pageWidget, ref m_openTransition);
    }

    public void UpdateOpenState()
    {
        MenuTabStatics.UpdateOpenState(this, ref m_currentOpenState, ref m_pageWidget, ref m_openTransition);
    }

    public GameObject PageObject
    {
        get { return gameObject; }
    }
}
