/*
 * Holds a static queue of toast notifications whose front entry is the one on screen. AddToast
 * appends entries, and GetActiveToast first discards front entries whose errand is already
 * completed. RemoveActiveToast drops the front entry after display, and GoToActiveToastLocation
 * carries out the front toast's action. ToastDisplayManager reads and removes entries through
 * these calls; this class only stores them and acts on them.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One queued notification; the sticker category and index are only read for message toasts.
/// </summary>
public class ToastData
{
    public eAlfeaCharacter m_Character;
    public eAlfeaLocation m_DestinationLocation;
    public string m_Text;
    public string m_ErrandID;
    public eScreenLocation m_ScreenLocation;
    public Vector2 m_AbsolutePosition;

    public eToastAction m_ToastAction;
	public eToastFXType m_ToastFXType;
    public int m_StickerCategory = 0;
    public int m_StickerIndex = 0;
};

    public class ToastManager
    {
    public static event System.Action<eAlfeaLocation> OnToastGoToLocation;  
    
    private static List<ToastData> m_ToastList;

    static ToastManager()
    {
        m_ToastList = new List<ToastData>();
        m_ToastList.Clear();
    }

    public static void AddToast(eAlfeaCharacter Character, eAlfeaLocation DestinationLocation,
								string Text, eToastAction ToastAction, eToastFXType ToastFXType, string ErrandID = "",
                                int StickerCategory = 0, int StickerIndex = 0)
    {
        // Short form: TOP_LEFT, a zero position, and allowed even when the player is already at
        // the destination.
        AddToast(Character, DestinationLocation, Text, eScreenLocation.TOP_LEFT, new Vector2(0.0f, 0.0f), 
                    ToastAction, ToastFXType, ErrandID, true, StickerCategory, StickerIndex);
    }

    public static void AddToast(eAlfeaCharacter Character, eAlfeaLocation DestinationLocation, 
								string Text, eScreenLocation ScreenLocation, Vector2 AbsolutePosition, 
                                eToastAction ToastAction, eToastFXType ToastFXType, string ErrandID = "", bool bAllowInCurrentLocation = true,
                                int StickerCategory = 0, int StickerIndex = 0)
    {
        // With bAllowInCurrentLocation false, a toast pointing at the location the player is
        // already in is dropped.
        if (!bAllowInCurrentLocation && Helpers.GetCurrentAlfeaLocation() == DestinationLocation)
        {
            return;
        }

        ToastData Toast = new ToastData();
        Toast.m_Character = Character;
        Toast.m_DestinationLocation = DestinationLocation;
        Toast.m_Text = Text;
        Toast.m_ErrandID = ErrandID;
        Toast.m_ToastAction = ToastAction;
		Toast.m_ToastFXType = ToastFXType;
        Toast.m_StickerCategory = StickerCategory;
        Toast.m_StickerIndex = StickerIndex;

        // The ScreenLocation argument is replaced by the popup position option: 1 gives TOP,
        // anything else gives TOP_LEFT.
        int toastPopupPos = PlayerPrefs.GetInt("Option_PopupPos");
        if (1 == toastPopupPos)
        {
            Toast.m_ScreenLocation = eScreenLocation.TOP;
        }
        else
        {
            Toast.m_ScreenLocation = eScreenLocation.TOP_LEFT;
        }


        Toast.m_AbsolutePosition = AbsolutePosition;

        m_ToastList.Add(Toast);
    }

    public static ToastData GetActiveToast()
    {
        // Skip any defunct errand toasts
        while (m_ToastList.Count > 0)
        {
            // An empty errand ID marks a toast that never goes stale. The scan stops at the first
            // toast still wanted, so completed errands further back are dropped only when they
            // reach the front.
            string ErrandID = m_ToastList[0].m_ErrandID;
            if(string.IsNullOrEmpty(ErrandID))
            {
                break;
            }
            if (ErrandManager.IsErrandCompleted(ErrandID) == true)
            {
                m_ToastList.RemoveAt(0);
                Utils.DebugLog("Deleting unnecessary toast: " + ErrandID);
            }
            else
            {
                break;
            }
        }

        if (m_ToastList.Count > 0)
        {
            return m_ToastList[0];
        }
        return null;
    }

    public static void RemoveActiveToast()
    {
        if (m_ToastList.Count > 0)
        {
            m_ToastList.RemoveAt(0);
        }
    }

    /// <summary>
    /// With bErrandsOnly false the queue is emptied; with true, only NEWQUEST and QUESTREADY toasts
    /// are removed, whatever their errand ID.
    /// </summary>
    public static void RemoveAllToasts(bool bErrandsOnly = true)
    {
        // Remove ALL toasts
        if (bErrandsOnly == false)
        {
            m_ToastList.Clear();
        }

        // Remove just errand toasts, leaving important things like messages and errand completions
        else
        {
            for (int i = 0; i < m_ToastList.Count; i++)
            {
                eToastFXType toastType = m_ToastList[i].m_ToastFXType;

                if (toastType == eToastFXType.NEWQUEST || toastType == eToastFXType.QUESTREADY)
                {
                    m_ToastList.RemoveAt(i);
                    // Steps back after RemoveAt so the entry that shifted into slot i is checked
                    // too.
                    i--;
                }
            }
        }
    }

    /// <summary>
    /// Runs the completed-errand cleanup through GetActiveToast before acting. Does nothing for
    /// action NONE or an empty queue.
    /// </summary>
    public static void GoToActiveToastLocation()
    {
        ToastData Toast = GetActiveToast();
        if (Toast == null) { return; }

        switch (Toast.m_ToastAction)
        {
            case eToastAction.NONE:
                break;

            case eToastAction.OPEN_DIARY:
                if (UI_Hud.instance != null && UI_Hud.instance.m_menu != null)
                {
                    // A closed menu is told which page to open and then toggled open; an open menu
                    // switches page directly.
                    if (UI_Hud.instance.m_menu.CurrentState == UI_Menu.MenuState.Closed)
                    {
                        UI_Menu.PageOnOpen = UI_Menu.MenuPage.Quest;
                        UI_Hud.instance.MenuToggle();
                    }
                    else
                    {
                        UI_Hud.instance.m_menu.OpenPage(UI_Menu.MenuPage.Quest);
                    }
                }
                break;
            case eToastAction.OPEN_MESSAGES:
                if (GuiButtonsTopLeft.instance != null)
                {
                    GuiButtonsTopLeft.instance.TriggerOpenMessagesEvent();
                }
                break;
            case eToastAction.GO_TO_LOCATION:
                UI_MenuMap.GoToScreen(Toast.m_DestinationLocation);
                break;
        }
    }
}
