/*
 * Keeps an on-screen currency, experience and level display in step with PlayerManager, counting
 * shown values toward their targets instead of jumping to them. PlayerManager events write the
 * targets (dst* fields) while Update, on a fixed 0.03 s tick, moves the shown values (cur* fields)
 * toward them and redraws the texts and the experience bar. Drops in value skip the count and snap
 * at once, so counting only ever runs upward. It also holds the level-up and room-info buttons and
 * raises static events for listeners when options, room info or level-up are requested.
 */
using System;
using System.Collections;
using UnityEngine;

public class GuiConstantsCurrency : MonoBehaviour
{
    /// <summary>
    /// Set in Awake to the most recently awoken instance, so only one of these should exist at a
    /// time.
    /// </summary>
    public static GuiConstantsCurrency instance = null;
    public static event Action OpenOptionsEvent;
    public static event Action OpenRoomInfoEvent;
    public static event Action<eAlfeaLocation> LevelUpEvent;

    public GameObject btnLevelUp;
    public GameObject btnRoomInfo;
    public GameObject sprHighlightLevelUp;

    public SpriteText txtCurrencyInGame;
    public SpriteText txtCurrencyPremium;
    public SpriteText txtLevel;
    public SpriteText txtPlayerName;

    public PackedSprite sprCurrencyInGame;
    public PackedSprite sprCurrencyPremium;
    public PackedSprite sprExperienceBar;

    public ParticleSystem fxInGameAward;
    public ParticleSystem fxPremiumAward;

    /// <summary>
    /// When true, the object switches itself off right after its first OnEnable, which also runs
    /// OnDisable and removes the event handlers just added.
    /// </summary>
    public bool m_disableOnStart = false;

    //  private
    private int dstCurrencyInGame = 0;
    /// <summary>
    /// Targets that the shown values count toward; they are written by the PlayerManager event
    /// handlers.
    /// </summary>
    private int dstCurrencyPremium = 0;
    private int dstExperience = 0;
    private int dstLevel = 0;

    /// <summary>
    /// Values currently on screen, which trail the dst* targets while counting up.
    /// </summary>
    private int curCurrencyInGame = 0;
    private int curCurrencyPremium = 0;
    private float curExperience = 0;
    private int curLevel = 0;
    /// <summary>
    /// Experience needed for the current level; zero or less draws an empty bar.
    /// </summary>
    private float experienceTarget = 0;

    private float displayTimer = 0f;

    //  currency scale change
    private float currencyInGameSpeed = 1f;
    /// <summary>
    /// Amount added per tick while counting, worked out when an update arrives so that a large gap
    /// closes in about 40 ticks.
    /// </summary>
    private float currencyPremiumSpeed = 1f;
    /// <summary>
    /// Full width of the experience bar in sprite units, reached when experience equals the target.
    /// </summary>
    private float expBarLength = 292;
    private Vector3 expBarPosition = Vector3.zero;
    private float expBarSpeed = 1.5f;
    /// <summary>
    /// Pulse scale for each icon: 0 is the in-game currency sprite and 1 the premium sprite; the
    /// Update switch only applies these two.
    /// </summary>
    private float[] sprScales = new float[3];


    //        private     ---------------------------------------------------------------

    private void Awake()
    {
        instance = this;
    }

    private void OnEnable()
    {
        // Handlers are added here and removed in OnDisable, so updates are only received while the
        // object is active.
        PlayerManager.CurrencyUpdateEvent += OnCurrencyUpdateEvent;
        PlayerManager.ExperienceAndLevelUpdateEvent += OnExperienceLevelEvent;

        var t = transform.Find("btnShop");
        if (t != null)
        {
            // The shop button shows only from fairy level 1 up, and OnOpenShopEvent applies the
            // same check.
            if (PlayerManager.FairyLevel < 1)
            {
                t.gameObject.SetActive(false);
            }
            else
            {
                t.gameObject.SetActive(true);
            }
        }

        btnLevelUp.SetActive(PlayerManager.IsLevelUpAvailable());
        btnRoomInfo.SetActive(false);
        sprHighlightLevelUp.SetActive(false);

        if (m_disableOnStart) { m_disableOnStart = false; gameObject.SetActive(false); }
    }

    private void OnDisable()
    {
        PlayerManager.CurrencyUpdateEvent -= OnCurrencyUpdateEvent;
        PlayerManager.ExperienceAndLevelUpdateEvent -= OnExperienceLevelEvent;
    }

    private void Start()
    {
        // Shown and target values start equal, so nothing counts up for the opening balances.
        curCurrencyInGame = dstCurrencyInGame = PlayerManager.CurrencyInGame;
        curCurrencyPremium = dstCurrencyPremium = PlayerManager.CurrencyPremium;

        curLevel = dstLevel = PlayerManager.GetFairyLevel();
        curExperience = dstExperience = PlayerManager.Experience;
        experienceTarget = PlayerManager.ExperienceTarget;

        // The bar's starting position is saved so SetExperienceAndLevel can put it back after each
        // resize.
        expBarPosition = sprExperienceBar.transform.localPosition;

        txtPlayerName.Text = PlayerManager.Name;

        SetCurrencies();
        SetExperienceAndLevel();

        for (int i = 0; i < 3; i++)
        {
            sprScales[i] = 1f;
        }
    }

    private void Update()
    {
        // Values advance in fixed steps about every 0.03 s, not once per frame, so the counting
        // speed does not depend on frame rate.
        displayTimer -= Time.deltaTime;
        if (displayTimer < 0f)
        {
            displayTimer = 0.03f;

            bool refreshValues = false;

            if (curCurrencyInGame < dstCurrencyInGame)
            {
                refreshValues = true;
                // The cast drops the fraction, so a speed of 2.5 adds 2 per tick; the clamp below
                // stops the last step from passing the target.
                curCurrencyInGame += (int)currencyInGameSpeed;
                if (curCurrencyInGame > dstCurrencyInGame)
                {
                    curCurrencyInGame = dstCurrencyInGame;
                }

                // The icon pops to 1.3 only once it has shrunk back to 1, so steady counting makes
                // it pulse again and again.
                if (sprScales[0] <= 1f)
                {
                    sprScales[0] = 1.3f;
                }

                // The sound plays only when the shown value lands on a multiple of 8, so larger
                // steps can pass over some of those values and play it less often.
                if (((curCurrencyInGame & 7) == 0) && null != SoundFXManager.instance)
                {
                    SoundFXManager.instance.PlaySound("HeartAdded", 1f);
                }
            }

            if (curCurrencyPremium < dstCurrencyPremium)
            {
                refreshValues = true;
                curCurrencyPremium += (int)currencyPremiumSpeed;
                if (curCurrencyPremium > dstCurrencyPremium)
                {
                    curCurrencyPremium = dstCurrencyPremium;
                }

                if (sprScales[1] <= 1f)
                {
                    sprScales[1] = 1.3f;
                }

                if (((curCurrencyPremium & 7) == 0) && null != SoundFXManager.instance)
                {
                    SoundFXManager.instance.PlaySound("SapphireAdded", 1f);
                }
            }

            // Experience has no lower limit on its speed, so it always takes about 40 ticks, for
            // example a gap of 10 moves 0.25 per tick.
            if (curExperience < dstExperience)
            {
                refreshValues = true;
                curExperience += expBarSpeed;
                if (curExperience > dstExperience)
                {
                    curExperience = dstExperience;
                }
            }

            // The level rises by one per tick until it reaches the target.
            if (curLevel < dstLevel)
            {
                refreshValues = true;
                curLevel++;
            }

            if (refreshValues)
            {
                SetCurrencies();
                SetExperienceAndLevel();
            }

            for (int i = 0; i < 3; i++)
            {
                if (sprScales[i] > 1f)
                {

                    // The shrink uses the current frame's deltaTime but only runs on ticks, so it
                    // works out to 2 per second only at about 33 frames per second.
                    sprScales[i] -= (Time.deltaTime * 2f);
                    if (sprScales[i] < 1f)
                    {
                        sprScales[i] = 1f;
                    }

                    switch (i)
                    {
                        case 0:
                            sprCurrencyInGame.transform.localScale = new Vector3(sprScales[i], sprScales[i], sprScales[i]);
                            break;
                        case 1:
                            sprCurrencyPremium.transform.localScale = new Vector3(sprScales[i], sprScales[i], sprScales[i]);
                            break;
                    }
                }
            }
        }
    }

    private IEnumerator ShowLevelUpButton()
    {
        // The level-up button appears three seconds after the update that made it available.
        yield return new WaitForSeconds(3f);

        btnLevelUp.SetActive(true);

        if (null != SoundFXManager.instance)
        {
            SoundFXManager.instance.PlaySound("LevelUp", 1f);
        }

        // The highlight is shown only while FairyLevel is still 0.
        if (PlayerManager.FairyLevel == 0)
        {
            sprHighlightLevelUp.SetActive(true);
        }
    }

    public void ShowRoomInfoButton()
    {
        btnRoomInfo.SetActive(true);
    }

    private void OnOpenOptionsEvent()
    {
        if (null != OpenOptionsEvent)
        {
            OpenOptionsEvent();
        }

        if (null != SoundFXManager.instance)
        {
            SoundFXManager.instance.PlaySound("OpenInfoSettings", 1f);
        }

    }

    private void OnOpenRoomInfoEvent()
    {
        if (null != OpenRoomInfoEvent)
        {
            OpenRoomInfoEvent();
        }

        SoundFXManager.instance.PlaySound("OpenInfoSettings", 1f);
    }

    public void OnLevelUpLevelEvent()
    {
        if (null != LevelUpEvent)
        {
            LevelUpEvent(eAlfeaLocation.LEVEL_UP);
        }
    }

    /// <summary>
    /// Only acts while the current location is the castle.
    /// </summary>
    public void OnForcePlayerToLevel10Event()
    {
        if (Helpers.GetCurrentAlfeaLocation() == eAlfeaLocation.ALFEA_CASTLE)
        {
            PlayerManager.ForcePlayerToLevel10(10);
        }
    }

    public void OnCurrencyUpdateEvent(bool isInGameAwarded, int inGameAmount, bool isPremiumAwarded, int premiumAmount)
    {
        // A lower amount snaps the shown value down at once and redraws, because Update only
        // counts upward.
        dstCurrencyInGame = inGameAmount;
        if (dstCurrencyInGame < curCurrencyInGame)
        {
            curCurrencyInGame = dstCurrencyInGame;
            SetCurrencies();
        }

        if (isInGameAwarded)
        {
            fxInGameAward.Play();
        }

        dstCurrencyPremium = premiumAmount;
        if (dstCurrencyPremium < curCurrencyPremium)
        {
            curCurrencyPremium = dstCurrencyPremium;
            SetCurrencies();
        }

        if (isPremiumAwarded)
        {
            fxPremiumAward.Play();
        }

        // The per-tick step is the remaining gap over 40, at least 1. For example, going from 200
        // to 1000 gives 800 / 40 = 20 per tick, about 1.2 s, while a gap of 20 gives 0.5, which
        // becomes 1, so 20 ticks.
        currencyInGameSpeed = (dstCurrencyInGame - curCurrencyInGame) / 40f;
        if (currencyInGameSpeed < 1f)
        {
            currencyInGameSpeed = 1f;
        }

        currencyPremiumSpeed = (dstCurrencyPremium - curCurrencyPremium) / 40f;
        if (currencyPremiumSpeed < 1f)
        {
            currencyPremiumSpeed = 1f;
        }
    }

    /// <summary>
    /// Same snap-down-then-count rule as the currency handler, but the level target is set only
    /// after the experience speed is worked out.
    /// </summary>
    public void OnExperienceLevelEvent(int level, int experience, int expTarget, bool isLevelUpAvailable = false)
    {
        experienceTarget = expTarget;

        dstExperience = experience;
        if (dstExperience < curExperience)
        {
            curExperience = dstExperience;
            SetExperienceAndLevel();
        }

        expBarSpeed = (dstExperience - curExperience) / 40f;

        dstLevel = level;
        if (dstLevel < curLevel)
        {
            curLevel = dstLevel;
            SetExperienceAndLevel();
        }

        if (isLevelUpAvailable)
        {
            // Started by name, so every update with a level-up available starts another delayed
            // show.
            StartCoroutine("ShowLevelUpButton");
        }
    }

    private void SetCurrencies()
    {
        txtCurrencyInGame.Text = curCurrencyInGame.ToString();
        txtCurrencyPremium.Text = curCurrencyPremium.ToString();
    }

    private void SetExperienceAndLevel()
    {
        txtLevel.Text = curLevel.ToString();

        if (experienceTarget <= 0)
        {
            sprExperienceBar.SetSize(0, sprExperienceBar.height);
        }
        else
        {
            // Bar width is the fraction of the target reached, capped at full. For example, 50 of
            // 200 gives 292 × 0.25 = 73.
            float length = expBarLength * (curExperience / experienceTarget);
            if (length > expBarLength)
            {
                length = expBarLength;
            }

            sprExperienceBar.SetSize(length, sprExperienceBar.height);
            sprExperienceBar.transform.localPosition = expBarPosition;
        }
    }

    private void OnOpenShopEvent(int shopArea)
    {
        if (PlayerManager.FairyLevel < 1)
        {
            return;
        }

        PopupShop.instance.Show(shopArea);

        if (null != SoundFXManager.instance)
        {
            SoundFXManager.instance.PlaySound("OpenDiaryShop", 1f);
        }
    }
}
