/*
 * Runs the settings page: a sound toggle, version text, buttons that open web pages in a web view,
 * and a coupon-code field. Coupon redemption is asynchronous. SubmitCode checks the upper-cased
 * code against the codes stored in PlayerPrefs and sends it to the server. submittedCode then
 * stays non-empty until the server's success or failure event answers. That pending value also
 * decides whether the server event handlers stay attached while the page is disabled. Sound state
 * lives in two PlayerPrefs keys, and the toggle button's sprite name is both what is shown and the
 * value ToggleSound reads back.
 */
using System;
using UnityEngine;

public class UI_MenuSettings : MonoBehaviour, IMenuTabPage {
    private UI_Menu.MenuState m_currentOpenState;
    private float m_openTransition;
    private UIWidget m_pageWidget;

    /// <summary>
    /// Non-empty while a redemption sent from this page waits for the server's reply; SubmitCode
    /// does nothing while it is set.
    /// </summary>
    public string submittedCode = string.Empty;
    public UIInput m_codeInput;
    public UILabel m_lblFairySecretTitle;
    public UILabel m_lblFairySecretEntry;
    public UIButton m_btnSubmitCode;
    public UIButton m_soundToggle;
    /// <summary>
    /// Sprite names for the toggle. ToggleSound compares the current sprite with soundOffName to
    /// learn the present state.
    /// </summary>
    private string soundOnName = "btn_audioOn";

    private string soundOffName = "btn_audioOff";

    public UILabel m_versionInfo;
    public GameObject m_fairySecretsRoot;



    void Start()
    {
        CheckTextEntryStatus();

        CheckSoundToggle();

        m_versionInfo.text = TextManager.GetText("RAINBOW_COPYRIGHT") + "\n" + BundleVersionBindings.BundleVersion;

        // The coupon section is shown only in the editor, the Windows player and on Android.
        if (Application.isEditor || Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.Android) {
            m_fairySecretsRoot.SetActive(true);
        } else {
            m_fairySecretsRoot.SetActive(false);
        }


    }

    void Update()
    {
        UpdateOpenState();
        
        // The placeholder title hides while the field has focus. It comes back once focus leaves
        // with the entry still empty.
        if (m_codeInput.isSelected) {
            if (m_lblFairySecretTitle.gameObject.activeSelf) {
                m_lblFairySecretTitle.gameObject.SetActive(false);
            }            
        }else {
            if(m_lblFairySecretEntry.text.Length <= 0 && !m_lblFairySecretTitle.gameObject.activeSelf)
            {
                m_lblFairySecretTitle.gameObject.SetActive(true);
            }
        }
        
    }

    void OpenWebPage(string url, bool showControls)
    {
        EtceteraAndroid.showWebView(url);
    }    
    public void OpenFacebookOrVK()
    {
        // Language code "ru" gets the alternate page; "en" and every other code fall to the
        // default page.
        switch (PreHelpers.GetLanguageCode()) {
        case "en":
            default:
                OpenWebPage("https://www.facebook.com/exampleapp", true);
                break;
            case "ru":
                OpenWebPage("http://vk.com/exampleapp", true);
                break;
        }
    }
    
    public void OpenTwitter()
    {
        OpenWebPage("https://twitter.com/exampleapp", true);
    }

    public void OpenYoutube()
    {
        OpenWebPage("http://www.youtube.com/user/exampleapp", true);
    }
    
    public void OpenGoogle()
    {
        OpenWebPage("https://plus.google.com/000000000000000000000/posts", true);
    }
    
    public void OpenInstagram()
    {
        OpenWebPage("http://instagram.com/exampleapp", true);
    }
    
    public void OpenGaltelorClub()
    {
        OpenWebPage("http://www.exampleapp.example", true);
    }
    
    public void SubmitCode()
    {
        bool submitAllowed = true;
        if (string.IsNullOrEmpty(submittedCode)) {
            // Codes are compared and stored upper-cased, so "abc" and "ABC" count as the same
            // code.
            submittedCode = m_lblFairySecretEntry.text.ToUpper();
            //check this is valid
            string[] anyExistingList = PlayerPrefsX.GetStringArray("CouponCodesUsed", ',');
            if (anyExistingList.Length > 0) {
                for (int a = 0; a < anyExistingList.Length; a++) {
                    if (anyExistingList[a] == submittedCode) {
                        submitAllowed = false;

                        string message = TextManager.GetText("POPUP_COUPON_USED");
                        Utils.showMessage(gameObject, string.Empty, message);
                    }
                }
            }

            // A used code or a missing ServerManager clears submittedCode, so the user can try
            // again.
            if (submitAllowed && ServerManager.instance != null) {
                 ServerManager.instance.RedeemCouponCode(submittedCode);
                if (SoundFXManager.instance != null) {
                    SoundFXManager.instance.PlaySound("OpenInfoSettings", 1.0f);
                }                
            } else {
                submittedCode = string.Empty;
            }
        }
    }

    public void ToggleSound()
    {
        // Both keys are set together: if the button shows the off sprite, both turn on; otherwise
        // both turn off. Example: with effects on and music off the button shows the on sprite, so
        // a press turns both off.
        if (m_soundToggle.normalSprite == soundOffName) {
            PlayerPrefs.SetInt("Option_SoundFXOn", 1);
            PlayerPrefs.SetInt("Option_MusicOn", 1);
        } else {
            PlayerPrefs.SetInt("Option_SoundFXOn", 0);
            PlayerPrefs.SetInt("Option_MusicOn", 0);
        }

        if (MusicLibrary.instance != null) {
            MusicLibrary.instance.UpdateVolume();
        }
        


        // Refreshes the sprite from the new prefs, which is the value the next toggle reads.
        CheckSoundToggle();

    }

    void CheckSoundToggle()
    {
        // Sound counts as on if either key is above zero. A missing key reads as 0, so with no
        // saved prefs the button shows off.
        bool soundOn = (PlayerPrefs.GetInt("Option_SoundFXOn") > 0) || (PlayerPrefs.GetInt("Option_MusicOn") > 0);

        Utils.DebugLog("CheckSoundToggle soundOn:" + soundOn );

        string targetSprite = soundOffName;
        if(soundOn)
        {
            targetSprite = soundOnName;
        }
        // Every button sprite and the UISprite get the same name, so the button looks the same in
        // every state. MarkAsChanged makes the new sprite draw.
        if( m_soundToggle.normalSprite != targetSprite)
        {
            m_soundToggle.normalSprite = targetSprite;
            m_soundToggle.hoverSprite = targetSprite;
            m_soundToggle.pressedSprite = targetSprite;
            m_soundToggle.disabledSprite = targetSprite;
            
            UISprite sprite = m_soundToggle.gameObject.GetComponent<UISprite>();
            sprite.spriteName = targetSprite;
            sprite.MarkAsChanged();
        }
    }

    void OnEnable()
    {
        // Subscribed while enabled, and kept through a disable while a redemption is in flight so
        // its reply still clears submittedCode.
        ServerManager.RedeemCouponSuccessEvent -= OnRedeemCouponSuccessEvent;
        ServerManager.RedeemCouponFailEvent -= OnRedeemCouponFailEvent;
        // The two removals above keep a single subscription when OnDisable left the handlers
        // attached.
        ServerManager.RedeemCouponSuccessEvent += OnRedeemCouponSuccessEvent;
        ServerManager.RedeemCouponFailEvent += OnRedeemCouponFailEvent;
    }

    void OnDisable()
    {
        // Handlers stay attached while a request is pending, so its reply still reaches this page.
        if (string.IsNullOrEmpty(submittedCode)) {
            ServerManager.RedeemCouponSuccessEvent -= OnRedeemCouponSuccessEvent;
            ServerManager.RedeemCouponFailEvent -= OnRedeemCouponFailEvent;
        }
    }

    void OnDestroy()
    {
        // Handlers are always detached here, so the static events stop calling a destroyed page.
        ServerManager.RedeemCouponSuccessEvent -= OnRedeemCouponSuccessEvent;
        ServerManager.RedeemCouponFailEvent -= OnRedeemCouponFailEvent;
    }


    void OnRedeemCouponSuccessEvent(long couponGems, long couponHearts)
    {
        // Only the answer to this page's own request (the old options popup pays its own).
        if (string.IsNullOrEmpty(submittedCode)) {
            return;
        }
        bool success = false;
        // Gems and hearts are granted independently, each with its own message, so one coupon can
        // give both.
        if (couponGems > 0) {
            string congrats = TextManager.GetText("POPUP_SHOP_SAPHIRES");

            Utils.showMessage(GameObject.Find("UI Root"), congrats, couponGems.ToString());
            PlayerManager.AddPremiumCurrency((int)couponGems, true);

            success = true;
        }
        if (couponHearts > 0) {
            string congrats = TextManager.GetText("POPUP_SHOP_HEARTS");

            Utils.showMessage(GameObject.Find("UI Root"), congrats, couponHearts.ToString());

            PlayerManager.AddInGameCurrency((int)couponHearts, true);
            success = true;
        }

        if (!success) {
            //nothing received can i call this an error?
            Utils.showMessage(GameObject.Find("UI Root"), string.Empty, TextManager.GetText("POPUP_COUPON_ERROR"));
        } else {            
            if (SoundFXManager.instance != null) {
                SoundFXManager.instance.PlaySound("LoginSuccess", 1.0f);
            }

            //store the new coupon usage
            string[] anyExistingList = PlayerPrefsX.GetStringArray("CouponCodesUsed", ',');
            // Copies the stored list into an array one slot longer and appends the code. For
            // example, stored A,B becomes A,B,CODE, so SubmitCode rejects CODE later.
            string[] storeList = new string[anyExistingList.Length+1];
            for (int a = 0; a < anyExistingList.Length; a++) {
                storeList[a] = anyExistingList[a];
            }
            storeList[storeList.Length - 1] = submittedCode;
            submittedCode = string.Empty;

            PlayerPrefsX.SetStringArray("CouponCodesUsed", ',', storeList);
        }
    }

    void OnRedeemCouponFailEvent()
    {
        // Only the answer to this page's own request, as for success.
        if (string.IsNullOrEmpty(submittedCode)) {
            return;
        }
        submittedCode = string.Empty;
        Utils.showMessage(GameObject.Find("UI Root"), string.Empty, TextManager.GetText("POPUP_COUPON_ERROR"));
    }

    /// <summary>
    /// Input callbacks; both only refresh the placeholder and the submit button.
    /// </summary>
    public void TextEntered()
    {
        CheckTextEntryStatus();
    }

    public void TextChanged()
    {
        CheckTextEntryStatus();
    }

    /// <summary>
    /// With text present, the placeholder title hides and the submit button shows; with an empty
    /// entry, the reverse happens. Each object is toggled only when its state differs.
    /// </summary>
    void CheckTextEntryStatus()
    {
        if (m_lblFairySecretEntry.text.Length > 0) {
            if (m_lblFairySecretTitle.gameObject.activeSelf) {
                m_lblFairySecretTitle.gameObject.SetActive(false);
            }

            if (!m_btnSubmitCode.gameObject.activeSelf) {
                m_btnSubmitCode.gameObject.SetActive(true);
            }
        } else {
            if (!m_lblFairySecretTitle.gameObject.activeSelf) {
                m_lblFairySecretTitle.gameObject.SetActive(true);
            }

            if (m_btnSubmitCode.gameObject.activeSelf) {
                m_btnSubmitCode.gameObject.SetActive(false);
            }
        }
    }

    #region IMenuTabPage interface

    public UI_Menu.MenuState CurrentOpenState {
        get {
            return m_currentOpenState;
        }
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
        get {
            return this.gameObject;
        }
    }

    #endregion


}
