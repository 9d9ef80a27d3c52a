/*
 * Shows one quest reward as an icon with an amount label, taking the icon name and the label's
 * effect color from the reward type.
 */
using UnityEngine;

public class UI_RewardItem : MonoBehaviour {

    // Public Members
    public UILabel m_lblAmount;
    public UISprite m_imgIcon;

	// Use this for initialization
	void Start () {
	
	}

    /// <summary>
    /// Setup the visual for the reward item
    /// </summary>
    /// <param name="rewardType"></param>
    /// <param name="rewardAmount"></param>
    internal void SetUpForReward(UI_QuestEntry.RewardType rewardType, int rewardAmount)
    {
        // Cache members
        UISprite cachedSprite = m_imgIcon;
        UILabel cachedLabel = m_lblAmount;

        // Determine the type
        string iconName = string.Empty;
        Color iconColor = Color.white;

        // A reward type without a case leaves iconName empty, which hides both icon and amount
        // below.
        switch (rewardType)
        {
            case UI_QuestEntry.RewardType.Exp:
                iconName = "dec_starXP";
                iconColor = new Color(199f / 255f, 89f / 255f, 0f/255f);
                break;
            case UI_QuestEntry.RewardType.InGame:
                iconName = "dec_heart";
                iconColor = new Color(127f / 255f, 36f / 255f, 90f / 255f);
                break;
            case UI_QuestEntry.RewardType.Premium:
                iconName = "dec_sapphire";
                iconColor = new Color(46f / 255f, 49f / 255f, 145f / 255f);
                break;
        }

        // Set the sprite
        if (iconName == string.Empty)
        {
            cachedSprite.gameObject.SetActive(false);
            cachedLabel.gameObject.SetActive(false);
        }
        else
        {
            // Objects are switched on only when inactive, so an item hidden by an earlier call
            // shows again when reused.
            if (!cachedSprite.gameObject.activeSelf)
                cachedSprite.gameObject.SetActive(true);

            if (!cachedLabel.gameObject.activeSelf)
                cachedLabel.gameObject.SetActive(true);

            cachedSprite.spriteName = iconName;
            cachedSprite.MarkAsChanged();

            cachedLabel.text = rewardAmount.ToString();
            // The effect color matches the icon chosen for this reward type.
            cachedLabel.effectColor = iconColor;
        }
    }
	
	// Update is called once per frame
	void Update () {
	
	}
}
