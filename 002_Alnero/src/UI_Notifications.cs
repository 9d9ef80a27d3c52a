/*
 * Slides toast notifications in from the left edge of the screen and keeps a mail counter badge in
 * step with a static count. Update first waits out m_timeToWait, then either picks up
 * ToastManager's active toast or runs the timer of the toast on screen. A toast stays open for
 * NotificationOpenDuration seconds, slides out, and once it is gone a three-second wait begins.
 * Mail toasts never slide in: they raise NumMailNotificationsOutstanding and are removed at once.
 * UpdateMailNotifications slides the badge in or out when that count rises from zero or falls to
 * it. Buttons can shorten the timer to close a toast, jump to its location, or open the mail page.
 */
using UnityEngine;

public class UI_Notifications : MonoBehaviour {

    /// <summary>
    /// Read each frame by UpdateMailNotifications; m_currentDisplayedMailNotifications holds the
    /// last value shown.
    /// </summary>
    internal static int NumMailNotificationsOutstanding; //this gets cleared if you visit the mail section, hacky bad way of doing it i know

    public UILabel m_lblInfoLabel;
    public UILabel m_lblMailCount;
    public UISprite m_imgNotificationBack;
    public UISprite m_imbTextBack;

    public TweenPosition m_positionTween;
    public TweenPosition m_mailPositionTween;
    private Vector3 m_openPos;
    private Vector3 m_closedPos;
    public Color m_colComplete = Color.black;
    public Color m_colNew = Color.black;
    public Vector3 m_mailOpenPos = new Vector3(0,0,0);
    public Vector3 m_mailClosedPos = new Vector3(150,0,0);


    string m_strExclamationBackground = "btn_notificationQuest";
    string m_strCompleteBackground = "btn_notificationCollect";
    string m_strExclamationTextBack = "textBG_Quest";
    string m_strCompleteTextBack = "textBG_Collect";

    bool m_bToastActive;
    bool m_bToastPressed;
    bool m_bGoButtonPressed;
    float m_ToastTimer;
    /// <summary>
    /// Seconds a toast stays open before it slides out.
    /// </summary>
    static float NotificationOpenDuration = 8;

    /// <summary>
    /// Delay before Update does any work: 4 seconds at start and 3 after each toast leaves.
    /// </summary>
    float m_timeToWait;
    int m_currentDisplayedMailNotifications;
    // Use this for initialization
    void Start()
    {
        m_timeToWait = 4.0f;
        // Closed is the left edge of the UI, and open is 460 units to its right. For example, a
        // width of 1280 gives closed x = -640 and open x = -180.
        m_closedPos = new Vector3(-UI_Hud.GetUIWidth() / 2.0f, 0f, 0f);
        m_openPos = m_closedPos + new Vector3(460f, 0f, 0f);
        m_imgNotificationBack.transform.localPosition = m_closedPos;
    }

    // Update is called once per frame
    void Update()
    {
        if (m_timeToWait > 0.0f) {
            m_timeToWait -= Time.deltaTime;
            // Returning here also holds off mail counter updates during the wait.
            return;
        }
        if (!m_bToastActive) {
            CheckForNewToast();
        } else {
            UpdateToastTimer();
        }
        UpdateMailNotifications();
    }

    void UpdateMailNotifications()
    {
        if (m_currentDisplayedMailNotifications != NumMailNotificationsOutstanding) {
            m_lblMailCount.text = NumMailNotificationsOutstanding.ToString();
            // The badge slides out when the count drops to zero and slides in when it rises from
            // zero. For example, 0 to 2 slides in, 2 to 3 only changes the text, and 3 to 0 slides
            // out.
            if (NumMailNotificationsOutstanding == 0 && m_currentDisplayedMailNotifications > 0) {
                m_mailPositionTween.to = m_mailClosedPos;
                m_mailPositionTween.from = m_mailOpenPos;
                m_mailPositionTween.ResetToBeginning();
                m_mailPositionTween.enabled = true;
            }

            if (m_currentDisplayedMailNotifications == 0 && NumMailNotificationsOutstanding > 0) {
                m_mailPositionTween.to = m_mailOpenPos;
                m_mailPositionTween.from = m_mailClosedPos;
                m_mailPositionTween.ResetToBeginning();
                m_mailPositionTween.enabled = true;
            }



            m_currentDisplayedMailNotifications = NumMailNotificationsOutstanding;
        }

    }

    void increaseOpenMailCount()
    {
        NumMailNotificationsOutstanding++;
        // Removing the toast lets the next check move on to another one, because mail toasts never
        // start the timer.
        ToastManager.RemoveActiveToast();//we don't want these hanging around!

    }


    void UpdateToastTimer()
    {
        if (m_bToastActive) {
            double before = m_ToastTimer;
            m_ToastTimer += Time.deltaTime;
            // The slide-out starts only on the frame the timer crosses the limit, compared with
            // its value before this frame's step.
            if (m_ToastTimer > NotificationOpenDuration && before < NotificationOpenDuration) {
                ToastManager.RemoveActiveToast();
                m_positionTween.from = m_openPos;
                m_positionTween.to = m_closedPos;
                m_positionTween.ResetToBeginning();
                m_positionTween.enabled = true;

            }
            if (m_ToastTimer > NotificationOpenDuration) {
                // The toast counts as gone once the tween is no longer enabled, and then the
                // 3-second wait begins.
                if (!m_positionTween.enabled) {
                    //notification has now exited screen end
                    m_bToastActive = false;
                    m_timeToWait = 3.0f;
                }
            } else {
                //still waiting for the notification to exit the screen
            }
        }
    }

    void CheckForNewToast()
    {
        if (!m_bToastActive) {
            ToastData newToast = ToastManager.GetActiveToast();
            // Nothing is taken while popups are up; the toast stays in ToastManager and is checked
            // again next frame.
            if (newToast != null && !Helpers.ArePopupsActive()) {
                m_lblInfoLabel.text = newToast.m_Text;
                if (newToast.m_ToastFXType == eToastFXType.MESSAGE) {
                    //increastc the little icon counter at the bottom cornert of the screen for mail
                    increaseOpenMailCount();
                    //and don't do any further processing
                } else {
                    // Toast types not listed here keep the sprites and colour of the previous
                    // toast.
                    switch (newToast.m_ToastFXType) {
                        case eToastFXType.QUESTREADY:
                        case eToastFXType.ITEMREADY:
                            m_imgNotificationBack.spriteName = m_strCompleteBackground;
                            m_imbTextBack.spriteName = m_strCompleteTextBack;
                            m_lblInfoLabel.color = m_colComplete;
                            break;
                        case eToastFXType.NEWQUEST:
                            m_imgNotificationBack.spriteName = m_strExclamationBackground;
                            m_imbTextBack.spriteName = m_strExclamationTextBack;
                            m_lblInfoLabel.color = m_colNew;
                            break;
                    }

                    m_bToastActive = true;
                    m_bGoButtonPressed = false;
                    m_bToastPressed = false;
                    // Resets the timer and slides the toast in from the closed to the open
                    // position.
                    m_ToastTimer = 0f;
                    m_positionTween.from = m_closedPos;
                    m_positionTween.to = m_openPos;
                    m_positionTween.ResetToBeginning();
                    m_positionTween.enabled = true;
                }



                //NEW PLAY SOUND FOR THIS
                if (null != SoundFXManager.instance) {
                    switch (newToast.m_ToastFXType) {
                        case eToastFXType.NEWQUEST:
                            SoundFXManager.instance.PlaySound("NewQuest", 1.0f);
                            break;
                        case eToastFXType.QUESTREADY:
                            SoundFXManager.instance.PlaySound("QuestReady", 1.0f);
                            break;
                        case eToastFXType.ITEMREADY:
                            SoundFXManager.instance.PlaySound("ItemReady", 1.0f);
                            break;
                        case eToastFXType.ROOMLIKED:
                            SoundFXManager.instance.PlaySound("RoomLiked", 1.0f);
                            break;
                        // Mail toasts play the same clip as ROOMLIKED.
                        case eToastFXType.MESSAGE:
                            SoundFXManager.instance.PlaySound("RoomLiked", 1.0f);
                            break;
                    }
                }


            }
        }
    }
    public void CloseCurrentNotification()
    {
        // Set just under the limit so the usual close path runs next frame; if the timer is
        // already past the limit the close is under way and nothing changes.
        if (m_ToastTimer <= NotificationOpenDuration) {
            m_ToastTimer = NotificationOpenDuration - 0.1f;
        }
    }

    public void CurrentNotificationAction()
    {
        // Acts only on the first press and not once the close has begun. It starts the close the
        // same way CloseCurrentNotification does and asks ToastManager to go to the toast's
        // location.
        if (!m_bToastPressed && m_ToastTimer <= NotificationOpenDuration) {
            m_ToastTimer = NotificationOpenDuration - 0.1f;
            m_bToastPressed = true;
            ToastManager.GoToActiveToastLocation();
        }
    }

    public void OpenMail()
    {
        if (null != UI_Hud.instance && null != UI_Hud.instance.m_social) {
            // If the social panel is closed, the mail page is preset and the panel is opened;
            // otherwise it switches straight to mail.
            if (UI_Hud.instance.m_social.CurrentState == UI_Menu.MenuState.Closed) {
                UI_Social.PageOnOpen = UI_Social.MenuPage.Mail;
                UI_Hud.instance.toggleSocial();
            } else {
                //pass false for back button switching off
                UI_Hud.instance.m_social.btnMailPressed(false, null);
            }

        }
    }
}
