/*
 * Shows NGUI speech bubbles over world targets such as heads, drawing bubble instances from a
 * pool. RequestSpeechBubble stages a target and its dialogue lines, and GenerateSpeechBubble takes
 * a pooled or new bubble, shows the first line and makes it the current bubble. Each
 * OnSpeechBubbleEvent for that bubble shows its next line; after the last line, it hides and
 * recycles the bubble and notifies CastleManager and AvatarManager. Update keeps the current
 * bubble, and in keyboard view every bubble, pinned to its target's screen position.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;


public class GuiSpeechBubbles : GuiBase
{
	public static GuiSpeechBubbles instance = null;
	const float MAX_VIEW_DISTANCE = 150f; //max distance speech bubble will show if out of view

    public Transform pfbSpeechBubble;

    public Camera guiCamera;

    /// <summary>
    /// bubblesList holds the visible bubbles in stacking order; bubblesQueue holds hidden ones
    /// ready for reuse.
    /// </summary>
    private List<Bubble> bubblesList = null;
    private Queue<Bubble> bubblesQueue = null;

    /// <summary>
    /// Staging for the next bubble; GenerateSpeechBubble reads these when it runs, so a request
    /// made during the 0.3 s delay replaces them.
    /// </summary>
    private Transform nextTarget = null;
    private List<string> nextDialogueList = null;

    private bool isKeyboardViewActive = false;
    private float timer = 0f;
    private Bubble currentBubble = null;

    private class Bubble
    {
        public Transform transform = null;
        public Transform target = null;
        public Queue<string> dialogues = null;

        public Bubble()
        {
            this.transform = null;
            this.target = null;
            this.dialogues = new Queue<string>();
        }
    }

   /// <summary>
   /// Needs the prefab assigned. An empty array passes the null check, but GenerateSpeechBubble
   /// then dequeues from an empty queue, which throws.
   /// </summary>
   public void RequestSpeechBubble(Transform head, string[] dialogues, bool clearOtherBubbles = false)
    {
        if (dialogues == null)
            return;
        if (null == this.pfbSpeechBubble)
            return;

        this.nextTarget = head;
        this.nextDialogueList.Clear();
        for(int i=0; i < dialogues.Length; i++)
        {
            this.nextDialogueList.Add(dialogues[i]);
        }
        if (clearOtherBubbles)
        {
            HideAllSpeechBubbles();
            // When clearing, the new bubble is created 0.3 s later through Invoke by method name,
            // so renaming GenerateSpeechBubble would stop this path from working.
            base.Invoke("GenerateSpeechBubble", 0.3f);
        }
        else
            GenerateSpeechBubble();
    }

    /// <summary>
    /// Finds the bubble by its transform; a transform that is not in bubblesList is ignored.
    /// </summary>
    public void OnSpeechBubbleEvent( Transform bubble )
    {
        int i;
        for(i=0; i<this.bubblesList.Count; i++)
        {
            if (this.bubblesList[i].transform == bubble)
            { 
                SpeechBubbleCastle bubbleObj = bubble.GetComponentInChildren<SpeechBubbleCastle>();
                if (this.bubblesList[i].dialogues.Count > 0)
                {
                    string text = this.bubblesList[i].dialogues.Dequeue();
					string n = PlayerManager.Name;
					// An empty player name falls back to the PlayerName value in PlayerPrefs
					// before "(Player)" is replaced; "(FairyPower)" is not replaced on these later
					// lines.
					if (string.Empty == n)
						n = PlayerPrefs.GetString("PlayerName");
                    
                    text = text.Replace("(Player)", n);
                    bubbleObj.SetText( text );
                }
                else
                {
                    bubbleObj.Hide();
                    this.bubblesList[i].dialogues.Clear();
                    // The bubble returns to the pool with no dialogue left, so a reuse starts
                    // clean.
                    this.bubblesQueue.Enqueue(this.bubblesList[i]);
                    if (false == this.bubblesList.Remove(this.bubblesList[i]))
                    {
                        Utils.DebugLog("Warning: Problem removing bubble instance from list");
                    }
                    this.bubblesList.TrimExcess();

                    if (null != CastleManager.instance)
                       CastleManager.instance.OnSpeechBubbleClosedEvent();

                    if (null != AvatarManager.instance)
                        AvatarManager.instance.OnSpeechBubbleClosedEvent();

                    this.currentBubble = null;
                }
            }
        }
    }

    public override void OnHideGuiEvent()
    {
        base.OnHideGuiEvent();

        // hide all bubbles
        HideAllSpeechBubbles();
    }

    public override void OnNormalViewEvent()
    {
        base.OnNormalViewEvent();
        // hide all bubbles
        HideAllSpeechBubbles();
    }

    public void OnKeyBoardViewEvent()
    {
        // Each call toggles the view, so open and close calls must pair; the timer keeps all
        // bubbles tracked for 0.5 s after the view closes.
        this.isKeyboardViewActive = !this.isKeyboardViewActive;
        this.timer = 0.5f;
    }

    void Awake()
    {
        instance = this;
        this.bubblesList = new List<Bubble>();
        this.bubblesQueue = new Queue<Bubble>();
        this.nextDialogueList = new List<string>();
    }

    public override void OnEnable()
    {
        base.OnEnable();
        // Clearing drops the references to existing bubble objects without hiding or destroying
        // them.
        this.bubblesList.Clear();
        this.bubblesQueue.Clear();
    }

    void Update()
    {
        // Outside keyboard view, only the current bubble follows its target; the others stay where
        // they were last placed.
        if (null != this.currentBubble)
            SetPosition(this.currentBubble);
        if (this.isKeyboardViewActive)
        {
            if (this.bubblesList.Count > 0)
            {
                foreach (Bubble item in this.bubblesList)
                {
                    SetPosition(item);
                }
            }
        }
        else if (this.timer > 0.0f)
        {
            this.timer -= Time.deltaTime;
            foreach (Bubble item in this.bubblesList)
            {
                SetPosition(item);
            }
        }
    }

    void GenerateSpeechBubble()
    {
        Bubble bubble = null;
        SpeechBubbleCastle bubbleObj = null;

        // A pooled bubble keeps its existing instance; if Instantiate fails, the request is
        // abandoned after a log.
        if (this.bubblesQueue.Count > 0)
        {
            bubble = this.bubblesQueue.Dequeue();
            bubble.target = this.nextTarget;
        }
        else
        {
            bubble = new Bubble();
            bubble.transform = Instantiate(this.pfbSpeechBubble) as Transform;
            bubble.target = this.nextTarget;

            if (null == bubble.transform)
            {
                Utils.DebugLog("Unable to create speech bubble!");
                bubble = null;
                return;
            }
        }
        
        this.bubblesList.Add(bubble);
        
        for (int i = 0; i < this.nextDialogueList.Count; i++)
        {
            bubble.dialogues.Enqueue(this.nextDialogueList[i]);
        }

        bubble.transform.gameObject.SetActive(true);

        bubbleObj = bubble.transform.GetComponentInChildren<SpeechBubbleCastle>();
        // Only the first line is shown now; the rest wait in the queue for OnSpeechBubbleEvent.
        string text = bubble.dialogues.Dequeue();
		string name = PlayerManager.Name;
		if (string.Empty == name)
			name = PlayerPrefs.GetString("PlayerName");
        text = text.Replace("(Player)", name);

        //if they are asking about the fairy influence, set it to the right text
        if (text.Contains("(FairyPower)"))
        {
            string fairyInfluence = TextManager.GetFairyPowerType(PlayerManager.FairyPower);
            text = text.Replace("(FairyPower)", fairyInfluence);
        }
        bubbleObj.SetText(text);
            
        this.currentBubble = bubble;
    }

    void SetPosition(Bubble bubble)
    {
        Vector3 pos = Vector3.zero;
        // Convert the 3d world point into a 2d screen point.
        pos = mainCamera.WorldToScreenPoint(bubble.target.position);
        // Convert the 2d screen point in a 2d NGUI world point.
        pos = Utils.GetNGUIPosForScreenPos(pos);
        // offset
        Vector3 offset = new Vector3(210f, 100f, 0f);
        pos += offset;

        // increment y position
        int index = this.bubblesList.IndexOf(bubble);
        // Bubbles after the first stack downward by 160 units each, for example index 2 sits 320
        // units lower.
        if (index > 0)
        {
            offset = new Vector3(0f, index * -160f, 0f);
            pos += offset;
        }

        bubble.transform.localPosition = pos;
    }

    // hiding all speech bubbles
    void HideAllSpeechBubbles()
    {
        // Every bubble is hidden, emptied and pooled; unlike the last-line path, neither manager
        // is notified.
        SpeechBubbleCastle bubbleObj = null;
        foreach(Bubble item in this.bubblesList)
        {
            bubbleObj = item.transform.GetComponentInChildren<SpeechBubbleCastle>();
            if (null != bubbleObj)
                bubbleObj.Hide();
            item.dialogues.Clear();
            this.bubblesQueue.Enqueue(item);
        }
        this.bubblesList.Clear();
        this.currentBubble = null;
    }
}
