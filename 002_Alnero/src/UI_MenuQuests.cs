/*
 * Shows the player's current errands as a scrolling list of quest entries and rebuilds it when
 * errands change. Errand collection and update events, and each enable, only set a dirty flag.
 * Update then runs FillQuests once for that flag, so several events in one frame cause a single
 * rebuild. FillQuests reuses an existing entry for each errand id where it can, creates the rest
 * from a prefab, and destroys the entries left over. Opening and closing are handed to
 * MenuTabStatics through the IMenuTabPage members.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UI_MenuQuests : MonoBehaviour, IMenuTabPage {
    private UIWidget m_pageWidget;
    private UI_Menu.MenuState m_currentOpenState;
    private float m_openTransition;
    public UI_Menu m_menuRoot;
    public UIPanel m_pnlQuestView;
    public UIScrollView m_scrollQuestView;
    /// <summary>
    /// Dirty flag set by the errand events and by OnEnable, and cleared by Update after one
    /// FillQuests.
    /// </summary>
    private bool m_questsNeedUpdates;
    /// <summary>
    /// Entries currently on screen, in list order; FillQuests rebuilds this list each time from
    /// reused or new entries.
    /// </summary>
    private List<UI_QuestEntry> m_questEntryList = new List<UI_QuestEntry>();

    private void Start()
    {
        m_pageWidget = base.gameObject.GetComponent<UIWidget>();
        // A state set through SetOpenState before Start ran is replayed from None, now that
        // m_pageWidget is assigned.
        if (m_currentOpenState != UI_Menu.MenuState.None) {
            UI_Menu.MenuState tempState = m_currentOpenState;
            m_currentOpenState = UI_Menu.MenuState.None;
            SetOpenState(tempState);
        }

        FillQuests();
    }

    private void FillQuests()
    {
        List<ErrandData> errandList = ErrandManager.GetCurrentErrandDataList();

        bool hasExtraErrand = false;
        // Every old entry starts as a candidate for removal. GetEntryForStringID takes matching
        // entries out of this copy, so whatever remains afterwards is destroyed below.
        List<UI_QuestEntry> questEntriesForRemoving = new List<UI_QuestEntry>(m_questEntryList);
        m_questEntryList.Clear();

        for (int i = 0; i < errandList.Count; ++i) {
            ErrandData errandData = errandList[i];
            Errand.eState state = ErrandManager.GetErrandState(errandData.id);
            if (state == Errand.eState.NULL) {
                state = errandData.state;
            }

            // Only errands that are available or ready to collect get an entry. If an errand in
            // any other state had an entry, that entry stays in the removal list and is destroyed.
            if(errandData.state == Errand.eState.AVAILABLE || errandData.state == Errand.eState.READY_TO_COLLECT)
            {
                UI_QuestEntry newEntry  = GetEntryForStringID(errandData.id, questEntriesForRemoving, true);

                Utils.DebugLog("SettingUpQuest:" + errandData.id);

                newEntry.MoveToIndexPos(i);

                m_questEntryList.Add(newEntry);

            }
        }

        //REMOVE ANY EXTRA ERRANDS NOT NEEDED
        for (int i = 0; i < questEntriesForRemoving.Count; ++i) {
            UI_QuestEntry newEntry = questEntriesForRemoving[i]; 
            newEntry.Destroy();
        }
        questEntriesForRemoving.Clear();
        
        // Returns the scroll view to its start so it fits the rebuilt content.
        m_scrollQuestView.ResetPosition();
    }

    void ErrandCompletes()
    {
        m_questsNeedUpdates = true;
    }

    void ErrandUpdated(string errandID)
    {
        m_questsNeedUpdates = true;
    }

    void OnEnable()
    {
        // Forces a rebuild on the next Update, because events were not heard while the page was
        // disabled.
        m_questsNeedUpdates = true;

        m_scrollQuestView.ResetPosition();

        // Handlers are added here and removed in OnDisable, so a hidden page does not rebuild.
        PopupNarrativeReward.ErrandCollected += ErrandCompletes;
        PopupErrandReward.ErrandCollected += ErrandCompletes;
        ErrandManager.ErrandUpdatedEvent += ErrandUpdated;
    }

    void OnDisable()
    {
        PopupNarrativeReward.ErrandCollected -= ErrandCompletes;
        PopupErrandReward.ErrandCollected -= ErrandCompletes;
        ErrandManager.ErrandUpdatedEvent -= ErrandUpdated;
    }

    /// <summary>
    /// Finds the entry whose ErrandId equals stringID and takes it out of refList when asked. It
    /// then re-runs SetUpForErrand on that entry so it shows current data. With no match, a new
    /// entry is created.
    /// </summary>
    UI_QuestEntry GetEntryForStringID(string stringID, List<UI_QuestEntry> refList, bool removeOnDiscovery)
    {
        for (int i = 0; i < refList.Count; ++i) {
            UI_QuestEntry newEntry = refList[i];
            if (newEntry.ErrandId == stringID) {
                //found it
                if (removeOnDiscovery) {
                    refList.Remove(newEntry);
                }
                newEntry.SetUpForErrand(this, stringID);
                return newEntry;
            }
        }
        return CreateEntryForStringID(stringID);
    }

    /// <summary>
    /// The prefab is loaded once and shared by every instance of this page.
    /// </summary>
    static UnityEngine.Object pfbQuestEntryTemplate = null;
    UI_QuestEntry CreateEntryForStringID(string stringID)
    {
        if (pfbQuestEntryTemplate == null) {
            pfbQuestEntryTemplate = Resources.Load("UI/pfbQuestEntry");
        }

        UI_QuestEntry newEntry = ((GameObject)GameObject.Instantiate(pfbQuestEntryTemplate)).GetComponent<UI_QuestEntry>();
        
        //put it in the right place
        newEntry.gameObject.transform.parent = m_pnlQuestView.transform;
        // Setting transform.parent keeps the world transform, so the local position, rotation and
        // scale are reset. This places the entry at the panel origin before MoveToIndexPos moves
        // it into its slot.
        newEntry.gameObject.transform.localPosition = new Vector3(0.0f,0.0f,0.0f);
        newEntry.gameObject.transform.localEulerAngles = new Vector3(0.0f,0.0f,0.0f);
        newEntry.gameObject.transform.localScale = new Vector3(1.0f,1.0f,1.0f);

        newEntry.SetUpForErrand(this, stringID);

        return newEntry;
    }



    private void Update()
    {
        UpdateOpenState();

        if (m_questsNeedUpdates) {
            //reset them

            FillQuests();
            m_questsNeedUpdates = false;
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
       // The shared helper updates the state, widget and transition through the refs.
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
