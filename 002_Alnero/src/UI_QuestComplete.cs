/*
 * Fills in the popup shown when an errand is finished: translated headings, the errand title,
 * either a narrative panel with chapter text or the normal panel, and up to two reward slots. The
 * errand can arrive before or after Unity's Start. Whichever of SetData and Start runs second lays
 * out the widgets, so layout waits until both the labels and an errand are ready. QuestComplete is
 * a separate step: it reports the errand as done and, for narrative errands, saves the errand
 * state to the server.
 */
using UnityEngine;

public class UI_QuestComplete : UnityEngine.MonoBehaviour
{
	private UI_Hud m_hudRoot;

    public UILabel m_lblGotIt;          // 'You got it, <player name>!'
    public UILabel m_lblQuestName;      // 'Palladium Tale'
    public UILabel m_lblCompleted;      // 'completed'
    public UILabel m_lblRewardTitle;    // 'Rewards'
    public UILabel m_lblReward1;
    public UISprite m_imgReward1;
    public UILabel m_lblReward2;
    public UISprite m_imgReward2;
    public UIWidget m_rewardRoot;
    public UILabel m_lblNarrativeTitle; // 'Chapter <Number> completed!'
    public UILabel m_lblNarrativeText;  // The narrative message, enclosed in a scroll view
    public UIScrollView m_narrativePanel;
    public UIWidget m_NarrativeRoot;
    public UIWidget m_NormalRoot;

    private ErrandData m_completedErrand;
    /// <summary>
    /// Set as the first step of Start. SetData checks it to decide whether to lay out immediately
    /// or leave the work for Start.
    /// </summary>
    private bool m_startUpComplete = false;

    private void Start()
    {
        m_startUpComplete = true;

        // Add any translated text
        m_lblRewardTitle.text   = TextManager.GetText("POPUP_REWARDS");
        m_lblGotIt.text         = TextManager.GetText("POPUP_YOU_GOT_IT") + " " + PlayerManager.Name + "!";
        m_lblCompleted.text     = TextManager.GetText("POPUP_COMPLETED");

        // Null when SetData has not been called yet; in that case SetData does the layout itself
        // once it runs.
        if (m_completedErrand != null)
        {
            SetUpGameObjects(m_completedErrand);
        }
    }

    private void Update()
    {

    }

    internal void SetData(ErrandData errandData)
    {
        // Stored even before Start so that Start can lay out the popup later. QuestComplete also
        // reads this errand, so SetData must run before that call.
        m_completedErrand = errandData;

        if (m_startUpComplete)
        {
            SetUpGameObjects(m_completedErrand);
        }
    }

    internal void QuestComplete()
    {
        // Fire an event so everything asplode
        ErrandManager.OnErrandCompletedEvent(m_completedErrand.id);

        if (m_completedErrand.category == eErrandCategory.NARRATIVE)
        {
            // For narrative errands the progress flag is set and the errand state, completed by
            // the event above, is pushed to the server.
            PlayerManager.IsNarrativeErrandCompleted = true;

            if (ServerManager.instance != null)
            {
                // The dirty flag is cleared just before the GetJSON snapshot is sent, so the
                // manager's data counts as saved. The save only happens when a ServerManager
                // instance exists, but the narrative flag above is set either way.
                ErrandManager.IsDataDirty = false;
                ServerManager.instance.SavePlayerData("errandManager16", ErrandManager.GetJSON());
            }
        }
    }

    private void SetUpGameObjects(ErrandData errandData)
    {
        m_lblQuestName.text = TextManager.GetText(errandData.title);

        // Handle SHOWING of the right panel

        SetUpNarrativePanel(errandData, errandData.category == eErrandCategory.NARRATIVE);

        // Handle SHOWING the right rewards
        int rewardIndex = 0;

        // Rewards fill the two slots in this order: experience, in-game currency, premium. For
        // example, experience 50 and premium 5 put experience in slot 0 and premium in slot 1.
        if (errandData.rewardExperience > 0)
        {
            SetUpForReward(rewardIndex, UI_QuestEntry.RewardType.Exp, errandData.rewardExperience);
            rewardIndex++;
        }

        if (errandData.rewardInGameCurrency > 0)
        {
            SetUpForReward(rewardIndex, UI_QuestEntry.RewardType.InGame, errandData.rewardInGameCurrency);
            rewardIndex++;
        }

        if (errandData.rewardPremiumCurrency > 0)
        {
            // Premium always ends up in slot 1. With all three rewards, it overwrites the in-game
            // entry already placed there. With premium alone, slot 0 is hidden first and premium
            // shows in slot 1.
            if (rewardIndex >= 2)
            {
                rewardIndex = 1;
            }
            else if (rewardIndex == 0)
            {
                SetUpForReward(rewardIndex, UI_QuestEntry.RewardType.None, 0);
                rewardIndex++;
            }

            SetUpForReward(rewardIndex, UI_QuestEntry.RewardType.Premium, errandData.rewardPremiumCurrency);
            rewardIndex++;
        }

        // Hides any slot left unfilled; an errand with no rewards hides both.
        for (; rewardIndex < 2; rewardIndex++)
        {
            SetUpForReward(rewardIndex, UI_QuestEntry.RewardType.None, 0);
        }



    }

    private void SetUpNarrativePanel(ErrandData errandData, bool isNarrative)
    {
        int topAnchor = m_rewardRoot.topAnchor.absolute;
        int btmAnchor = m_rewardRoot.bottomAnchor.absolute;


        if (isNarrative)
        {
            // Add any narrative text
            int currentFairyLevel = PlayerManager.FairyLevel;
            // For fairy level 3, the title is the chapter text, then " 3 ", then the completed
            // text.
            m_lblNarrativeTitle.text = TextManager.GetText("POPUP_CHAPTER") + " " + currentFairyLevel + " " + TextManager.GetText("POPUP_COMPLETED");

            string narrativeText = TextManager.GetText(errandData.textClosing);

            // Every "(Player)" marker in the closing text is swapped for the player's name.
            narrativeText = narrativeText.Replace("(Player)", PlayerManager.Name);

            m_lblNarrativeText.text = narrativeText;
            // Returns the scroll view to its start so the new text does not open scrolled partway.
            m_narrativePanel.ResetPosition();


            // Move the reward panel position
            m_rewardRoot.topAnchor.target = m_NarrativeRoot.transform;
            m_rewardRoot.bottomAnchor.target = m_NarrativeRoot.transform;
            // The reward band is re-anchored to whichever panel is shown. Its edges sit 20 and 92
            // units below the narrative root, compared with 2 and 70 below the normal root.
            m_rewardRoot.topAnchor.absolute = -20;
            m_rewardRoot.bottomAnchor.absolute = -92;
        }
        else
        {
            m_rewardRoot.topAnchor.target = m_NormalRoot.transform;
            m_rewardRoot.bottomAnchor.target = m_NormalRoot.transform;
            m_rewardRoot.topAnchor.absolute = -2;
            m_rewardRoot.bottomAnchor.absolute = -70;
        }


        // Show / Hide correct panels
        m_NarrativeRoot.gameObject.SetActive(isNarrative);
        m_NormalRoot.gameObject.SetActive(!isNarrative);

    }

    private void SetUpForReward(int rewardToSet, UI_QuestEntry.RewardType rewardType, int rewardAmount)
    {
        // Choose which reward object
        UISprite imgReward = m_imgReward1;
        UILabel lblReward = m_lblReward1;
        // Index 0 uses the first image and label, index 1 the second. Any index of 2 or more
        // returns at once, so a surplus reward is never shown.
        if (rewardToSet == 1)
        {
            imgReward = m_imgReward2;
            lblReward = m_lblReward2;
        }
        else if (rewardToSet >= 2)
        {
            return;
        }

        string rewardImage = string.Empty;
        Color rewardColor = Color.white;

        switch (rewardType)
        {
            case UI_QuestEntry.RewardType.Exp:
                rewardImage = "dec_starXP";
                // Channels are written on a 0–255 scale and divided by 255 for Unity's 0–1 Color.
                rewardColor = new Color(198f / 255f, 89f / 255f, 000f / 255f);
                break;
            case UI_QuestEntry.RewardType.InGame:
                rewardImage = "dec_heart";
                rewardColor = new Color(127f / 255f, 36f / 255f, 90f / 255f);
                break;
            case UI_QuestEntry.RewardType.Premium:
                rewardImage = "dec_sapphire";
                rewardColor = new Color(46f / 255f, 49f / 255f, 145f / 255f);
                break;
        }

        // RewardType.None, or any type without a case, leaves the image name empty and hides both
        // widgets of the slot.
        if (rewardImage == string.Empty)
        {
            imgReward.gameObject.SetActive(false);
            lblReward.gameObject.SetActive(false);
        }
        else
        {
            if (!imgReward.gameObject.activeSelf)
            {
                imgReward.gameObject.SetActive(true);
            }

            if (!lblReward.gameObject.activeSelf)
            {
                lblReward.gameObject.SetActive(true);
            }
            
            imgReward.spriteName = rewardImage;
            // MarkAsChanged makes the widget redraw with the new sprite name.
            imgReward.MarkAsChanged();


            // Add any reward label text
            lblReward.text = rewardAmount.ToString();
            // The reward colour goes on the label's effect, not on its main text colour.
            lblReward.effectColor = rewardColor;
        }

    }
}
