/*
 * Fills and sounds the completion popup for a narrative errand. Awake finds child components by
 * name and sets the static instance. Show then fills in the title from the fairy level, picks the
 * treasure or plain layout from a setting, sizes the message list to match, fills in the rewards
 * and plays one of three random sounds. OnCompleteErrandEvent marks the errand done, saves errand
 * data when a ServerManager exists, and raises the static ErrandCollected event.
 */
using System;
using UnityEngine;


/**
 * Popup shown when a narrative errand is completed, showing its rewards.
 */
public class PopupNarrativeReward : MonoBehaviour
{
    /// <summary>
    /// After Show, exactly one of these two panels is active.
    /// </summary>
    public GameObject panelWithTreasure;
    public GameObject panelWithoutTreasure;



    /// <summary>
    /// Prefab for the single scroll list item that holds the errand's closing text.
    /// </summary>
    public GameObject pfbNarrativeMsgItem;

    private PackedSprite sprIconCurrency;
    private PackedSprite sprIconTreasure;
	private EMS_UIScrollList scrollListMsg;	

    private SpriteText txtTitle;
    private SpriteText txtErrandMsgDummy;
    private SpriteText txtTreasureMsg;
    private SpriteText txtRewardCurrency;
    private SpriteText txtRewardExperience;

    /// <summary>
    /// Set by Show and read by OnCompleteErrandEvent, so Show must run first.
    /// </summary>
    private string currentErrandId = String.Empty;

    /// <summary>
    /// Static, raised after the errand is completed and its data saved.
    /// </summary>
    public static event Action ErrandCollected;
    /// <summary>
    /// Set in Awake, so the most recently awakened popup wins.
    /// </summary>
    public static PopupNarrativeReward instance = null;



    /**
	 * Initial setup. 
	 */
    public void Show(string errandId)
    {
        currentErrandId = errandId;
        ErrandData er  = ErrandManager.GetErrandData(currentErrandId);

        int level = PlayerManager.GetFairyLevel();

        // For level 3 the title reads the POPUP_CHAPTER text, then 3, then the POPUP_COMPLETED
        // text.
        txtTitle.Text = TextManager.GetText("POPUP_CHAPTER") + " " + level + " " + TextManager.GetText("POPUP_COMPLETED"); 

        // Check if level has treasure.
        bool isTreasureAvailable = false;
        // Looked up for PlayerManager.FairyLevel; only the exact value "Yes" enables the treasure
        // layout.
        string isAvailable = SettingsManager.GetSettingsItem("TREASURE_ERRAND_AVAILABLE", PlayerManager.FairyLevel, null);
        if (!String.IsNullOrEmpty(isAvailable) && isAvailable == "Yes")
        {
            isTreasureAvailable = true;
            panelWithTreasure.SetActive(true);
            panelWithoutTreasure.SetActive(false);
            // The range keeps the text id at two digits: level 4 gives "TREASURE_04".
            if (level > 0 && level < 10)
            {
                sprIconTreasure.PlayAnim(level);
                sprIconTreasure.gameObject.SetActive(true);
                string tid = "TREASURE_0" + level;
                txtTreasureMsg.Text = TextManager.GetText("POPUP_FIND_TREASURE") + ": " + TextManager.GetText(tid);
            }
            else
            {
                sprIconTreasure.gameObject.SetActive(false);
                txtTreasureMsg.Text = string.Empty;
            }
        }

        // The plain layout also hides the treasure icon and clears its text.
        if (!isTreasureAvailable)
        {
            panelWithTreasure.SetActive(false);
            panelWithoutTreasure.SetActive(true);
            sprIconTreasure.gameObject.SetActive(false);
            txtTreasureMsg.Text = string.Empty;
        }
      

        // Check rewards.
        txtRewardExperience.Text = er.rewardExperience.ToString();
        // Built after the treasure decision because the list's position and height depend on it.
        BuildScrollListMsg(isTreasureAvailable, TextManager.GetText(er.textClosing));
        // In-game currency is shown when positive, otherwise the premium amount; animation frame 0
        // or 1 picks the matching icon.
        if (er.rewardInGameCurrency > 0)
        {
            txtRewardCurrency.Text = er.rewardInGameCurrency.ToString();
            sprIconCurrency.PlayAnim(0);
        }
        else
        {
            txtRewardCurrency.Text = er.rewardPremiumCurrency.ToString();
            sprIconCurrency.PlayAnim(1);
        }

        // Sound
        if (null != SoundFXManager.instance) {
            // Range over integers gives 0 to 999: above 666 and 334 to 666 cover 333 values each,
            // 0 to 333 covers 334, so each sound plays about a third of the time.
            int sound = UnityEngine.Random.Range(0, 1000);
            if (sound > 666) {
                SoundFXManager.instance.PlaySound("FairyYeah");
            } else if (sound > 333) {
                SoundFXManager.instance.PlaySound("FairyAwesome");
            } else {
                SoundFXManager.instance.PlaySound("FairyNice");
            }
        }
    }


    /**
	 * Hook up components. 
	 */
    void Awake()
    {
        instance = this;
        
        GameObject container = gameObject;
        // Each child is found by name, so these names must match the child objects in the popup.
        sprIconCurrency = container.transform.FindChild("sprIconCurrency").GetComponent<PackedSprite>();
        sprIconTreasure = container.transform.FindChild("sprIconTreasure").GetComponent<PackedSprite>();
		scrollListMsg = container.transform.FindChild("scrollListMsg").GetComponent<EMS_UIScrollList>();
                
        txtTitle = container.transform.FindChild("txtTitle").GetComponent<SpriteText>();
        txtErrandMsgDummy = container.transform.FindChild("txtErrandMsgDummy").GetComponent<SpriteText>();
        // The treasure text field is read from the child named txtTrophyMsg.
        txtTreasureMsg = container.transform.FindChild("txtTrophyMsg").GetComponent<SpriteText>();
        txtRewardCurrency = container.transform.FindChild("txtRewardCurrency").GetComponent<SpriteText>();
        txtRewardExperience = container.transform.FindChild("txtRewardExperience").GetComponent<SpriteText>();
    }


    private void BuildScrollListMsg(bool isTreasureAvailable, string msg)
    {
		// Empties the list so each Show leaves exactly one message item.
		scrollListMsg.ClearList(true);
        string s = msg;
        // The "(Player)" placeholder becomes the player's name, and the dummy text then supplies
        // the item text.
        s = s.Replace("(Player)", PlayerManager.Name);
        txtErrandMsgDummy.Text = s;

        if (isTreasureAvailable)
        {
            // With treasure, the list sits higher (y 94) and shows 171 units; without it, y 37.5
            // and 279 units, filling the space the treasure panel would use.
            scrollListMsg.transform.localPosition = new Vector3(0f,
                94f, 0);
            scrollListMsg.viewableArea = new Vector2(710f,
                171f);
        }
        else
        {
            scrollListMsg.transform.localPosition = new Vector3(0f,
                37.5f, 0);
            scrollListMsg.viewableArea = new Vector2(710f,
                279f);
        }

        scrollListMsg.CreateItem(pfbNarrativeMsgItem, txtErrandMsgDummy.Text);
    }


    /**
	 * Called when player taps outside this popup.
	 */
    private void OnTapOutsidePanelEvent()
    {
    }


    /**
     * Player closed popup. Reward will be given. Saving mandatory data.
     */
    private void OnCompleteErrandEvent()
    {
        ErrandManager.OnErrandCompletedEvent(currentErrandId);
        PlayerManager.IsNarrativeErrandCompleted = true;

        // Mandatory data that can be saved right away.
        if (ServerManager.instance != null)
        {
            // The dirty flag is cleared only when saving happens here; without a ServerManager it
            // keeps its value.
            ErrandManager.IsDataDirty = false;
            ServerManager.instance.SavePlayerData("errandManager16", ErrandManager.GetJSON());
        }

        // With no subscribers the event is null, so it is checked before raising.
        if (ErrandCollected != null)
        {
            ErrandCollected();
        }

        if (null != SoundFXManager.instance) {
            SoundFXManager.instance.PlaySound("OpenErrandCompletePopup");
        }
    }
}
