/*
 * Shows queued toast notifications one at a time. When no popup is open, Update takes the front
 * toast from ToastManager and fills in its text, button, sticker or character, and sound. It
 * slides the panel in from the toast's screen location, holds it for m_ToastLength seconds, then
 * slides it out, removes it from the queue and waits before the next. OnGoButtonPressed and
 * OnToastPressed only move the shared timer, so the same Update path handles an early exit.
 * m_GUITimer spaces toasts apart, while m_ToastTimer drives a single toast's slide.
 */
using UnityEngine;

/// <summary>
/// Names one group of sticker texture names; a message toast picks an entry by category and index.
/// </summary>
[System.Serializable]
public class ToastStickerCategory
{
    public string Name;
    public string[] ToastEmoticons;
}

public class ToastDisplayManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake to the latest instance.
    /// </summary>
    public static ToastDisplayManager instance = null;

    public GameObject m_CurToastCamera;
    public GameObject m_CurToastDisplay;
    public GameObject m_btnGo;

    public SpriteText m_ToastText;
    public PackedSprite m_ToastCharacter;

    public SimpleSprite m_ToastSticker;
    public Material m_ToastStickerMaterial;
    public ToastStickerCategory[] m_StickerCategories;


    public float m_ToastLength = 9.0f;

    private bool m_bToastActive;
    private bool m_bGoButtonPressed;
    private bool m_bToastPressed;
    private float m_ToastTimer;

    private eScreenLocation m_ToastScreenLocation;

    /// <summary>
    /// Delay before any toast may show: 2 s after start, and 5 s after each toast closes.
    /// </summary>
    private float m_GUITimer = 2.0f;

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        // Parks the panel far off to the side, then hides it and its camera until a toast arrives.
        m_CurToastDisplay.transform.position = new Vector3(5000f, 0f, 0f);
        m_CurToastDisplay.SetActive(true);         
        m_GUITimer = 2.0f;
        m_CurToastDisplay.SetActive(false);
        m_CurToastCamera.SetActive(false);
		
        m_ToastLength = 9.0f;

        int toastPopupSpeed = PlayerPrefs.GetInt("Option_PopupSpeed");
        // Popup speed option: 1 gives 6 s, 2 gives 3 s, and 0 or any other value gives 9 s.
        switch (toastPopupSpeed)
        {
            default:
            case 0:
                m_ToastLength = 9.0f;
                break;

            case 1:
                m_ToastLength = 6.0f;
                break;

            case 2:
                m_ToastLength = 3.0f;
                break;
        }
    }

    void Update()
    {
        m_GUITimer -= Time.deltaTime;
        m_ToastTimer += Time.deltaTime;

        if (m_GUITimer > 0.0f) { return; }

        // m_ToastTimer is left at -1 when a toast closes, so it must climb past 0 again; with the
        // 5 s gap above, that already holds by then.
        if (!m_bToastActive && m_ToastTimer > 0.0f)
        {
            ToastData Toast = ToastManager.GetActiveToast();
            // Nothing shows while another popup is open. The toast stays at the front of the queue
            // and is tried again next frame.
            if (Toast != null && Helpers.ArePopupsActive() == false)
            {
                m_bToastActive = true;
                m_bGoButtonPressed = false;
                m_bToastPressed = false;

                m_ToastTimer = 0.0f;

                // Action NONE gets the wider 360 text width and no Go button; every other action
                // keeps room for the button.
                switch (Toast.m_ToastAction)
                {
                    case eToastAction.NONE:
                        {
                            m_ToastText.maxWidth = 360;
                            m_btnGo.SetActive(false);
                            break;
                        }
                    case eToastAction.OPEN_DIARY:
                    case eToastAction.GO_TO_LOCATION:
                    default:
                        {
                            m_ToastText.maxWidth = 280;
                            m_btnGo.SetActive(true);
                            break;
                        }
                }

                m_ToastScreenLocation = Toast.m_ScreenLocation;

                m_ToastText.Text = Toast.m_Text;

                m_CurToastDisplay.SetActive(true);
                m_CurToastCamera.SetActive(true);

                if (Toast.m_ToastFXType == eToastFXType.MESSAGE)
                {
                    m_ToastCharacter.gameObject.SetActive(false);
                    m_ToastSticker.gameObject.SetActive(true);

                    string stickerName = "ToastEmoticon01";
                    // A category or sticker index past the configured entries falls back to
                    // ToastEmoticon01. The texture loads from Resources under ToastEmoticons/.
                    if (Toast.m_StickerCategory < m_StickerCategories.Length && Toast.m_StickerIndex < m_StickerCategories[Toast.m_StickerCategory].ToastEmoticons.Length)
                    {
                        stickerName = m_StickerCategories[Toast.m_StickerCategory].ToastEmoticons[Toast.m_StickerIndex];
                    }
                    
                    Texture2D stickerTexture = Resources.Load("ToastEmoticons/" + stickerName, typeof(Texture2D)) as Texture2D;
                    m_ToastStickerMaterial.mainTexture = stickerTexture;
                }

                else
                {
                    m_ToastCharacter.gameObject.SetActive(true);
                    m_ToastSticker.gameObject.SetActive(false);

                    // The character enum value is used directly as the animation index.
                    m_ToastCharacter.PlayAnim((int)Toast.m_Character);
                }

                if (null != SoundFXManager.instance)
                {
                    switch (Toast.m_ToastFXType)
                    {
                        case eToastFXType.NEWQUEST:
                            SoundFXManager.instance.PlaySound("NewQuest", 1f);
                            break;

                        case eToastFXType.QUESTREADY:
                            SoundFXManager.instance.PlaySound("QuestReady", 1f);
                            break;

                        case eToastFXType.ITEMREADY:
                            SoundFXManager.instance.PlaySound("ItemReady", 1f);
                            break;

                        case eToastFXType.ROOMLIKED:
                            SoundFXManager.instance.PlaySound("RoomLiked", 1f);
                            break;

                        // Message toasts reuse the RoomLiked sound.
                        case eToastFXType.MESSAGE:
                            SoundFXManager.instance.PlaySound("RoomLiked", 1f);
                            break;
                    }
                }

                // Registered with the UI manager while shown, and removed again when the toast
                // closes.
                Helpers.AddToUIManager(true, m_CurToastCamera, "ToastPopup");
            }
        }

        if (m_bToastActive)
        {
            // Toast has finished
            if (m_ToastTimer > m_ToastLength)
            {
                // The toast only leaves the queue here, so OnGoButtonPressed can still act on it
                // while it slides out.
                ToastManager.RemoveActiveToast();

                m_bToastActive = false;
                m_ToastTimer = -1.0f;

                m_CurToastDisplay.SetActive(false);
                m_CurToastCamera.SetActive(false);

                Helpers.AddToUIManager(false, m_CurToastCamera, "ToastPopup");

                m_GUITimer = 5.0f;
            }
            // Update position
            else
            {
                // Screen width in units of a 768-high screen; at 16:9 it is 1365.3.
                float Width = ((float)Screen.width / (float)Screen.height) * 768f;

                float Fraction = 1.0f;
                if (m_ToastTimer < 0.25f)
                {
                    Fraction = m_ToastTimer * 4.0f;
                }
                else if (m_ToastTimer >= m_ToastLength - 0.25f)
                {
                    Fraction = (m_ToastLength - m_ToastTimer) * 4.0f;
                }

                // The linear 0-1 slide is eased by a quarter cosine, which stays at 1 during the
                // hold. A linear 0.5 becomes cos(0.785), about 0.71.
                Fraction = Mathf.Cos((1.0f - Fraction) * 1.57f);

                float x = 0f;
                float y = 0f;
                switch (m_ToastScreenLocation)
                {
                    // At 16:9 the panel starts at x = -682.7 - 366 = -1048.7 and ends 622 to the
                    // right, at -426.7.
                    case eScreenLocation.TOP_LEFT:
                        {
                            x = -(Width / 2f) - 366f;
                            x += Fraction * 622f;

                            y = 167f;
                            break;
                        }

                    case eScreenLocation.TOP_RIGHT:
                        {
                            x = (Width / 2f) + 350f;
                            x -= Fraction * 675f;

                            y = 312f;
                            break;
                        }

                    case eScreenLocation.BOTTOM_LEFT:
                        {
                            x = -(Width / 2f) - 350f;
                            x += Fraction * 675f;

                            y = -312f;
                            break;
                        }

                    case eScreenLocation.BOTTOM_RIGHT:
                        {
                            x = (Width / 2f) + 350f;
                            x -= Fraction * 675f;

                            y = -312f;
                            break;
                        }

                    case eScreenLocation.BOTTOM:
                        {
                            x = 0f;
                            y = -512f + Fraction * 200f;
                            break;
                        }

                    case eScreenLocation.TOP:                 
                        {
                            x = 0f;
                            y = 512f - Fraction * 270f;
                            break;
                        }

                    // ABSOLUTE places the panel at the origin.
                    case eScreenLocation.ABSOLUTE:
                        {
                            break;
                        }
                }
                m_CurToastDisplay.transform.position = new Vector3(x, y, -1.0f);
            }
        }
    }

    public void OnGoButtonPressed()
    {
        if (!m_bGoButtonPressed)
        {
            m_bGoButtonPressed = true;
            // Jumps to the start of the slide-out, then runs the toast's action. The flag stops
            // repeat presses from acting twice.
            m_ToastTimer = m_ToastLength - 0.25f;
                 
            ToastManager.GoToActiveToastLocation();
        } 
    }

    public void OnToastPressed()
    {
        if (!m_bToastActive)
        {
            return;
        }

        if (!m_bToastPressed)
        {
            // Once the panel has fully slid in, this jumps to the slide-out. During the slide-in
            // it mirrors the timer, so the slide-out starts from the same spot: with length 9,
            // timer 0.1 becomes 8.9, and both give a linear 0.4.
            if (m_ToastTimer > 0.25f)
            {
                m_bToastPressed = true;
                m_ToastTimer = m_ToastLength - 0.25f;
            }
            else
            {    
				m_bToastPressed = true;
                m_ToastTimer = m_ToastLength - m_ToastTimer;
            }
        }
    }
} 
