/*
 * Map page of the menu. It hooks click handlers onto the location buttons under m_btnContainer and
 * turns a click into a move to an Alfea location or into the simulator popup. GoToScreen hands the
 * location to whichever of three scene singletons exists, checked in a fixed order. Opening and
 * closing go through MenuTabStatics, with this page's fields passed by ref.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class UI_MenuMap : MonoBehaviour, IMenuTabPage 
{
	public GameObject m_btnAlfea,
	m_btnDorm,
	m_btnBoutique,
	m_btnFaragonda,
	m_btnHerb,
	m_btnGreenhouse,
	m_btnPotions, 
	m_btnPalladium, 
	m_btnArchive,
	m_btnSpells,
	m_btnHistory,
	m_btnLab,

	m_btnSimulator,
	m_btnContainer;


	UIWidget m_pageWidget;
	UI_Menu.MenuState m_currentOpenState;
	float m_openTransition;
	void Start()
	{
		
		// Only direct children of the container are collected, because recursive is false, so
		// buttons nested deeper get no handler.
		List<GameObject> locationButtons = GetAllChildrenOfType<UIButton>(m_btnContainer, null, false);
		Utils.DebugLog("locationButtons count ="+locationButtons.Count);
		RegisterButtonsWithFunction(locationButtons, RoomButtonPressed);
		m_pageWidget = this.gameObject.GetComponent<UIWidget>();
		// UI_Menu.Awake can set a state before this Start has fetched m_pageWidget. The stored
		// state is applied again now, after resetting to None, so the helper goes from None to
		// that state with the widget known.
		if (m_currentOpenState != UI_Menu.MenuState.None)
		{
			UI_Menu.MenuState temp = m_currentOpenState;
			m_currentOpenState = UI_Menu.MenuState.None;
			SetOpenState(temp);
		}
	}

	void Update()
	{
		UpdateOpenState();
	}

	/// <summary>
	/// Collects into gos, created when null, each child carrying a T, skipping ones already listed.
	/// With recursive set it also descends into every child, and it returns the same list it
	/// filled.
	/// </summary>
	List<GameObject> GetAllChildrenOfType<T>(GameObject parentObject, List<GameObject> gos, bool recursive) where T : Component
	{
		if (gos == null)
			gos = new List<GameObject>();
		foreach(Transform child in parentObject.transform)
		{
			T temp = child.GetComponent<T>();
			if (temp != null)
			{
				if (!gos.Contains(temp.gameObject))
				{
					gos.Add(temp.gameObject);
				}
				
			}
			if (recursive == true)
			{
				GetAllChildrenOfType<T>(child.gameObject, gos, recursive);
			}
		}
		return gos;
	}

	void RegisterButtonsWithFunction(List<GameObject> gos, UIEventListener.VoidDelegate callback)
	{
		GameObject tempGo;
		
		for (int i = 0; i < gos.Count; i++)
		{
			tempGo = gos[i];
			// Adds the handler to the onClick of the listener for that object;
			// UnRegisterButtonsWithFunction removes it the same way.
			UIEventListener.Get(tempGo).onClick += callback;
		}
	}
	void UnRegisterButtonsWithFunction(List<GameObject> gos, UIEventListener.VoidDelegate callback)
	{
		GameObject tempGo;
		
		for (int i = 0; i < gos.Count; i++)
		{
			tempGo = gos[i];
			UIEventListener.Get(tempGo).onClick -= callback;
		}
	}

	public void RoomButtonPressed(GameObject go)
	{
		// Buttons are matched by reference, and a click on any other object does nothing.
		if (go == m_btnAlfea)
		{
			GoToScreen(eAlfeaLocation.ALFEA_CASTLE);
		}
		else if (go == m_btnDorm)
		{
			GoToScreen(eAlfeaLocation.DORMITORY);
		}
		else if (go == m_btnBoutique)
		{
			GoToScreen(eAlfeaLocation.BOUTIQUE);
		}
		else if (go == m_btnFaragonda)
		{
			GoToScreen(eAlfeaLocation.FARAGONDAS_OFFICE);
		}
		
		else if (go == m_btnHerb)
		{
			GoToScreen(eAlfeaLocation.HERBOLOGY);
		}
		else if (go == m_btnGreenhouse)
		{
			GoToScreen(eAlfeaLocation.GREENHOUSE);
		}
		
		else if (go == m_btnPotions)
		{
			GoToScreen(eAlfeaLocation.POTIONS_LAB);
		}
		else if (go == m_btnPalladium)
		{
			GoToScreen(eAlfeaLocation.PALLADIUM_LAB);
		}
		
		else if (go == m_btnArchive)
		{
			GoToScreen(eAlfeaLocation.MAGIC_ARCHIVE);
		}
		else if (go == m_btnSpells)
		{
			GoToScreen(eAlfeaLocation.ELEMENTAL_SPELLS);
		}
		else if (go == m_btnHistory)
		{
			GoToScreen(eAlfeaLocation.HISTORY_OF_MAGIC);
		}
		
		else if (go == m_btnLab)
		{
			GoToScreen(eAlfeaLocation.TECNA_LAB);
		}
		else if (go == m_btnSimulator)
		{
			// Shows the simulator popup and then calls MenuToggle on the HUD. Nothing happens
			// without a HUD instance.
			if (UI_Hud.instance != null)
			{
				// Locked below level 11, as from the dorm's portal (RoomEditor.OnEnterSimulatorRoom).
				UI_Hud.instance.OpenSimulatorPopupEvent(PlayerManager.GetFairyLevel() >= 11 ? PopupSimulator.eSimPanel.COSTUME : PopupSimulator.eSimPanel.AVAILABLE);
				UI_Hud.instance.MenuToggle();

			}
		}
	}

	internal static void GoToScreen(eAlfeaLocation nextRoom)
	{
		Utils.DebugLog("GoToScreen: " + nextRoom.ToString());
		// CastleManager is tried first, then RoomEditor, then AvatarManager. Only the first one
		// present gets the request, and with none present the call only logs.
		if (CastleManager.instance != null)
		{
			CastleManager.instance.OnGoToErrandLocationEvent(nextRoom);
		}
		else if (RoomEditor.instance != null)
		{
			RoomEditor.instance.OnGoToDiaryLocationEvent(nextRoom);
		}
		else if (AvatarManager.instance != null)
		{
			AvatarManager.instance.OnGoToErrandLocationEvent(nextRoom);
		}
	}

	#region IMenuTabPage Members

	public UI_Menu.MenuState CurrentOpenState {
		get{ return m_currentOpenState;}
	}
	
	public void SetOpenState(UI_Menu.MenuState newState)
	{
		MenuTabStatics.ChangeState(this, newState, ref m_currentOpenState, ref m_pageWidget, ref m_openTransition);
	}
	
	public void UpdateOpenState()
	{
		MenuTabStatics.UpdateOpenState(this, ref m_currentOpenState, ref m_pageWidget, ref m_openTransition);
	}
	public GameObject PageObject {
		get{ return this.gameObject;}
	}
	#endregion
	
}
