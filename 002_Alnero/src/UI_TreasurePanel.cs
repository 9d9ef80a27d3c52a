/*
 * A HUD treasure panel whose open and close animation is handed to MenuTabStatics, which receives
 * the state, contents widget and transition by reference and updates them every frame.
 * ToggleTreasure opens or closes it and tells the HUD.
 */
using UnityEngine;

public class UI_TreasurePanel : MonoBehaviour, IHudManagedPanel, IMenuTabPage
{
	public UI_Hud m_hudRoot;

	public UIButton m_btnTreasure;

	public UIWidget m_panelContents;

	private UI_Menu.MenuState m_currentOpenState;

	private float m_openTransition;

	public UI_RoomEntryBox m_roomEntryBox;

	private void Start()
	{
		SetOpenState(UI_Menu.MenuState.Closed);
		// The treasure button stays hidden below fairy level 2.
		if (PlayerManager.FairyLevel < 2)
		{
			m_btnTreasure.gameObject.SetActive(false);
		}
	}

	private void Update()
	{
		UpdateOpenState();
	}

	public void ToggleTreasure()
	{
		// Presses made during Opening or Closing are ignored.
		if (m_currentOpenState == UI_Menu.MenuState.Open)
		{
			SetOpenState(UI_Menu.MenuState.Closing);
			if (m_hudRoot != null)
			{
				m_hudRoot.PanelClosed(this);
			}
		}
		else if (m_currentOpenState == UI_Menu.MenuState.Closed)
		{
			SetOpenState(UI_Menu.MenuState.Opening);
			if (m_hudRoot != null)
			{
				m_hudRoot.OpenPanel(this);
			}
		}
	}

	public UI_Menu.MenuState CurrentOpenState
	{
		get
		{
			return m_currentOpenState;
		}
	}

	public void SetOpenState(UI_Menu.MenuState newState)
	{
		MenuTabStatics.ChangeState(this, newState, ref m_currentOpenState, ref m_panelContents, ref m_openTransition);
	}

	public void UpdateOpenState()
	{
		MenuTabStatics.UpdateOpenState(this, ref m_currentOpenState, ref m_panelContents, ref m_openTransition);
	}

	public GameObject PageObject
	{
		get
		{
			return base.gameObject;
		}
	}

	/// <summary>
	/// Closes at once, without the closing transition and without notifying the HUD back.
	/// </summary>
	public void ClosedByHud()
	{
		SetOpenState(UI_Menu.MenuState.Closed);
	}
}
