/*
 * Shows the profile tab. Each time the page is enabled it creates a fresh avatar renderer from the
 * prefab, asks AvatarRenderer to show the player, and sets the power icon from
 * PlayerManager.FairyPower. Disabling the page destroys that renderer. The tab's open state and
 * transition sit in fields that MenuTabStatics updates by ref.
 */
using System;
using UnityEngine;

public class UI_Profile : MonoBehaviour, IMenuTabPage
{
    private UIWidget m_pageWidget;
    private UI_Menu.MenuState m_currentOpenState;
    private float m_openTransition;
    public GameObject pfbAvatarRenderer;
    private GameObject avatarRenderer;
    public UISprite m_powerSprite;
    
    void Start()
    {
    }

    private void OnEnable()
    {
        // Any earlier instance is destroyed first, so repeated enables leave at most one renderer
        // created by this page.
        if (this.avatarRenderer != null)
        {
            UnityEngine.Object.Destroy(this.avatarRenderer);
            this.avatarRenderer = null;
        }
        this.avatarRenderer = UnityEngine.Object.Instantiate(this.pfbAvatarRenderer) as GameObject;
        AvatarRenderer.instance.Show(AvatarRenderer.RenderChar.Player);
        // FairyPower values 0 to 5 each choose a sprite; any other value leaves the sprite as it
        // was.
        switch (PlayerManager.FairyPower)
        {
            case 0:
                this.m_powerSprite.spriteName = "btn_fireMagic";
                break;

            case 1:
                this.m_powerSprite.spriteName = "btn_lightMagic";
                break;

            case 2:
                this.m_powerSprite.spriteName = "btn_lifeMagic";
                break;

            case 3:
                this.m_powerSprite.spriteName = "btn_morphixMagic";
                break;

            case 4:
                this.m_powerSprite.spriteName = "btn_airMagic";
                break;

            case 5:
                this.m_powerSprite.spriteName = "btn_technoMagic";
                break;
        }
    }

    private void OnDisable()
    {
        UnityEngine.Debug.Log("on disable");
        if (this.avatarRenderer != null)
        {
            UnityEngine.Object.Destroy(this.avatarRenderer);
            this.avatarRenderer = null;
        }
    }

    private void Update()
    {
        // Advances the open or close transition every frame.
        this.UpdateOpenState();
    }

    public UI_Menu.MenuState CurrentOpenState
    {
        get
        {
            return this.m_currentOpenState;
        }
    }

    /// <summary>
    /// The UIWidget is cached on the first call, then the state change is passed to MenuTabStatics.
    /// </summary>
    public void SetOpenState(UI_Menu.MenuState newState)
    {
        if (m_pageWidget == null)
        {
            m_pageWidget = this.gameObject.GetComponent<UIWidget>();
        }
        MenuTabStatics.ChangeState(this, newState, ref this.m_currentOpenState, ref this.m_pageWidget, ref this.m_openTransition);
    }

    public void UpdateOpenState()
    {
        MenuTabStatics.UpdateOpenState(this, ref this.m_currentOpenState, ref this.m_pageWidget, ref this.m_openTransition);
    }

    public GameObject PageObject
    {
        get
        {
            return this.gameObject;
        }
    }
}
