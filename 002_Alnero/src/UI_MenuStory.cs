/*
 * Shows the story clips as a scrolling list, built once in Start from StoryManager's keys. The
 * first key is skipped, and a spacer prefab goes under every second entry except after the last
 * key. Entries are reused by key from the existing list or created from a prefab, and any left
 * over are destroyed. Opening and closing are handed to MenuTabStatics, which Update drives each
 * frame.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UI_MenuStory : MonoBehaviour, IMenuTabPage {
    private UIWidget m_pageWidget;

    public UI_Menu m_menuRoot;
    public UIPanel m_storyListPanel;
    private float m_openTransition;
    public UIScrollView m_scrollStoryView;
    /// <summary>
    /// Public, so a starting state set on the object is replayed by Start through SetOpenState.
    /// </summary>
    public UI_Menu.MenuState m_currentOpenState;
    private List<UI_StoryEntry> m_storyEntries = new List<UI_StoryEntry>();
    public UnityEngine.Object pfbStorySpacer;

    // Use this for initialization
    void Start()
    {
        m_pageWidget = base.gameObject.GetComponent<UIWidget>();
        // Replays a state set before Start, starting from None, now that m_pageWidget is assigned.
        if (m_currentOpenState != UI_Menu.MenuState.None) {
            UI_Menu.MenuState tempState = m_currentOpenState;
            m_currentOpenState = UI_Menu.MenuState.None;
            SetOpenState(tempState);
        }

        BuildScrollListStoryClips();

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

    /// <summary>
    /// Caches the story-entry prefab for all instances; CreateEntryForStringID loads it on first
    /// use.
    /// </summary>
    public static UnityEngine.Object pfbQuestEntryTemplate = null;
    void Update()
    {
        UpdateOpenState();
    }

    /// <summary>
    /// Returns the entry with a matching StoryID, taken out of refList when asked, or creates a new
    /// one. A reused entry keeps its earlier SetUp.
    /// </summary>
    UI_StoryEntry GetEntryForStringID(StoryKey storyKey, List<UI_StoryEntry> refList, bool removeOnDiscovery)
    {
        for (int i = 0; i < refList.Count; ++i) {
            UI_StoryEntry newEntry = refList[i];
            if (newEntry.StoryID == storyKey) {
                //found it
                if (removeOnDiscovery) {
                    refList.Remove(newEntry);
                }
                return newEntry;
            }
        }
        return CreateEntryForStringID(storyKey);
    }

    UI_StoryEntry CreateEntryForStringID(StoryKey storyKey)
    {
        if (pfbQuestEntryTemplate == null) {
            pfbQuestEntryTemplate = Resources.Load("UI/pfbStoryEntry");
        }

        UI_StoryEntry newEntry = ((GameObject)GameObject.Instantiate(pfbQuestEntryTemplate)).GetComponent<UI_StoryEntry>();

        //put it in the right place
        newEntry.gameObject.transform.parent = m_storyListPanel.transform;
        // Parenting keeps the world transform, so the local values are reset. This places the
        // entry at the panel origin before MoveForListPosition moves it.
        newEntry.gameObject.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
        newEntry.gameObject.transform.localEulerAngles = new Vector3(0.0f, 0.0f, 0.0f);
        newEntry.gameObject.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);

        newEntry.SetUp(this, storyKey);

        return newEntry;
    }

    void BuildScrollListStoryClips()
    {
        //UnitScreenID SCENE STORY CLIPS
        List<StoryKey> allKeys = StoryManager.GetStoryKeys();

        List<UI_StoryEntry> tempList = new List<UI_StoryEntry>(m_storyEntries);
        UI_StoryEntry newEntry = null;
        string screenIDToFind = string.Empty;

        // With two or fewer keys no entries are added, and every old entry is then destroyed.
        if (allKeys.Count > 2) {
            int listPosition = 0;
            for (int a = 1; a < allKeys.Count; a++) { //note start at 1, to avoid showing intro cinematics
                //found a match we can use
                StoryKey storyKey = allKeys[a];
                if (storyKey != null) {
                    newEntry = GetEntryForStringID(storyKey, tempList, true);

                    newEntry.MoveForListPosition(listPosition);

                    m_storyEntries.Add(newEntry);

                    listPosition++;
                    // Example: six keys give entries for keys 1 to 5 at positions 0 to 4. Spacers
                    // follow positions 1 and 3. None follows position 4, because key 5 is the
                    // last.
                    if (listPosition > 1 && listPosition % 2 == 0 && pfbStorySpacer != null && a < allKeys.Count - 1) {
                        GameObject createdSpacer = ((GameObject)GameObject.Instantiate(pfbStorySpacer));
                        createdSpacer.transform.parent = m_storyListPanel.transform;
                        createdSpacer.transform.localScale = new Vector3(1f, 1f, 1f);
                        createdSpacer.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
                        // The spacer sits half the entry background's height below the entry's
                        // local position.
                        createdSpacer.transform.localPosition = newEntry.transform.localPosition + new Vector3(0, -newEntry.ImgBackground.height / 2, 0) ;
                    }

                }

            }
        }

        //REMOVE ANY EXTRA ERRANDS NOT NEEDED
        for (int a = 0; a < tempList.Count; ++a) {
            UI_StoryEntry newStoryEntry = tempList[a];
            newStoryEntry.Destroy();
        }
        tempList.Clear();

        m_scrollStoryView.ResetPosition();
    }
}
