/*
 * Two-page intro popup. Each time it is enabled it opens on the movement page with the swipe,
 * pinch and location-icon texts. The first OK switches to the menu page and shows the room info
 * button when that object exists. A second OK plays the close sound and passes on to the base
 * panel's OK handling.
 */
using UnityEngine;

public class PopupAlfeaIntro : PopupMessagePanel
{
    private enum eState
    {
        MOVEMENT_VIEW,
        MENU_VIEW
    }

    public GameObject containerMenus;

    public GameObject containerMovement;

    private eState currentState;

    public override void OnOkEvent()
    {
        if (currentState == eState.MOVEMENT_VIEW)
        {
            containerMovement.SetActive(false);
            containerMenus.SetActive(true);
            currentState = eState.MENU_VIEW;
            if (null != SoundFXManager.instance)
            {
                SoundFXManager.instance.PlaySound("Ok");
            }
            if (GuiConstantsCurrency.instance != null)
            {
                GuiConstantsCurrency.instance.ShowRoomInfoButton();
            }
        }
        else
        {
            if (null != SoundFXManager.instance)
            {
                SoundFXManager.instance.PlaySound("ClosePanel");
            }
            base.OnOkEvent();
        }
    }

    private void OnEnable()
    {
        currentState = eState.MOVEMENT_VIEW;
        containerMovement.SetActive(true);
        containerMenus.SetActive(false);
        SetMessage(TextManager.GetText("POPUP_SWIPE"));
        SetMessage02(TextManager.GetText("POPUP_PINCH"));
        SetMessage03(TextManager.GetText("POPUP_LOCATION_ICON"));
    }
}
