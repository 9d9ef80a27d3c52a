/*
 * Drives a character's Animator through a per-frame state machine that covers talking, gestures, a
 * repeating party cycle and random alternate idles between returns to "Idle". The public calls
 * start an animation and set a flag. Update then polls IsPlaying on layer 0, and either clears
 * that flag or advances a stage once the clip ends. idleTimer is a single countdown shared by the
 * idle picks and the party pauses. SetCustomAnim(true) freezes the whole machine. The Animator is
 * looked up on this object or its children in Awake, in ModelLoaded, or lazily in Update.
 */
using UnityEngine;
using System.Collections.Generic;

public class NewCharacter : MonoBehaviour
{
    public Transform head;

    private Animator thisAnimator;
    private bool isTalking = false;
    private bool isPlayDefaultIdle = false;
    private bool isGesturing = false;
    private bool isPartying = false;
    private bool isPlayingCustomAnim = false;
    private int currentPartyAnimStage = 0;
    public float idleTimeoutMin = 4.0f;
    public float idleTimeoutMax = 12.0f;
    /// <summary>
    /// Alternate idle state names; Awake resets the list to ten entries, and AddAnimToIdle appends
    /// more but skips names already present.
    /// </summary>
    List<string> idleList = new List<string>(8);
    List<string> talkList = new List<string>(8);
    string currentTalkAnim = string.Empty;
    string currentPartyAnim = string.Empty;
    string lastAltIdleAnim = string.Empty;
    /// <summary>
    /// Counts down to the next alternate idle and also times the party loop and pause; when a talk
    /// or gesture ends it is set to 0, so an alternate idle starts on the next idle frame.
    /// </summary>
    float idleTimer = 5.0f;

    string currentGestureAnim = string.Empty;

    /// <summary>
    /// Reading this property also starts a talk animation, so any caller that only wants the bone
    /// puts the character into the talking state.
    /// </summary>
    public Transform Head
    {
        get
        {
            PlayTalkAnim();
            return head;
        }
    }

    public float IdleTimer
    {
        get { return idleTimer; }
        set { idleTimer = value; }
    }

    public void AddAnimToIdle(string anim)
    {
        if (!idleList.Contains(anim)) { idleList.Add(anim); }
    }

    void Awake()
    {
        thisAnimator = GetComponent<Animator>();
        if (thisAnimator == null)
        {
            thisAnimator = GetComponentInChildren<Animator>();
        }

        if (thisAnimator != null)
        {
            thisAnimator.Play("Idle");
        }

        idleList.Clear();
        idleList.Add("Bored");
        idleList.Add("Laugh");
        idleList.Add("Shift");
        idleList.Add("Wave");
        idleList.Add("Clap");
        idleList.Add("FistPump");
        idleList.Add("LookLowLeft");
        idleList.Add("LookLowRight");
        idleList.Add("LookTopLeft");
        idleList.Add("LookTopRight");
    }
    internal void ModelLoaded( CharacterModel model )
    {
        thisAnimator = GetComponent<Animator>();
        if (thisAnimator == null)
        {
            thisAnimator = GetComponentInChildren<Animator>();
        }

        if (thisAnimator != null)
        {
            PlayAnimation("Idle");
        }

        // After a model loads, the head reference is replaced with that model's bone named
        // bn_head01.
        head = model.GetBoneForName("bn_head01");
    }
    void Update()
    {
        // Retries the lookup every frame until an Animator exists, and returns early otherwise so
        // IsPlaying never reads a null animator.
        if( thisAnimator == null )
        {
            thisAnimator = GetComponent<Animator>();
            if (thisAnimator == null)
            {
                thisAnimator = GetComponentInChildren<Animator>();
            }

            if (thisAnimator == null)
            {
                return;
            }
        }

        // While a custom animation is flagged, all the logic below is skipped, so nothing here
        // overrides it.
        if (isPlayingCustomAnim) { return; }

        // The order of the branches sets priority: talk over gesture over party over idle. A talk
        // or gesture started during a party pauses the cycle, and the cycle resumes at the same
        // stage afterwards.
        if (isTalking)
        {
            if (!IsPlaying(currentTalkAnim))
            {
                idleTimer = 0.0f;
                isTalking = false;
            }
        }
        else if (isGesturing)
        {
            if (!IsPlaying(currentGestureAnim))
            {
                idleTimer = 0.0f;
                isGesturing = false;
            }
        }
        else if (isPartying)
        {
            // Stage 0 waits for PartyStart to end, then plays PartyLoop for 3 to 6 seconds; stage
            // 2 waits for PartyEnd, then holds Idle for 1 to 3 seconds; stage 3 returns to
            // PartyStart, so the cycle repeats.
            switch (currentPartyAnimStage)
            {
                // Playing PartyStart
                case 0:
                    {
                        if (!IsPlaying(currentPartyAnim))
                        {
                            currentPartyAnim = "PartyLoop";
                            thisAnimator.Play(currentPartyAnim);
                            currentPartyAnimStage += 1;
                            idleTimer = Random.Range(3.0f, 6.0f);
                        }
                    }
                    break;
                case 1:
                    {
                        idleTimer -= Time.deltaTime;
                        if (idleTimer <= 0.0f)
                        {
                            currentPartyAnim = "PartyEnd";
                            PlayAnimation(currentPartyAnim, 0.25f);
                            currentPartyAnimStage += 1;
                        }
                    }
                    break;
                case 2:
                    {
                        if (!IsPlaying(currentPartyAnim))
                        {
                            PlayAnimation("Idle");
                            currentPartyAnimStage += 1;
                            idleTimer = Random.Range(1.0f, 3.0f);
                        }
                    }
                    break;
                case 3:
                    {
                        idleTimer -= Time.deltaTime;
                        if (idleTimer <= 0.0f)
                        {
                            currentPartyAnim = "PartyStart";
                            PlayAnimation(currentPartyAnim, 0.25f);
                            currentPartyAnimStage = 0;
                        }
                    }
                    break;
            }
        }
        else if (isPlayDefaultIdle)
        {
            // A running alternate idle is tracked by lastAltIdleAnim; once it stops playing, the
            // character snaps straight back to Idle.
            if (!IsPlaying(lastAltIdleAnim))
            {
                isPlayDefaultIdle = false;
                PlayAnimation("Idle");
            }
        }
        else if (idleList.Count > 0)
        {
            idleTimer -= Time.deltaTime;
            if (idleTimer <= 0.0f)
            {
                // The next timeout is drawn between idleTimeoutMin and idleTimeoutMax, which is 4
                // to 12 seconds by default.
                idleTimer = Random.Range(idleTimeoutMin, idleTimeoutMax);

                string newIdleAnim = string.Empty;
                // Draws again until the pick differs from the previous alternate, which relies on
                // idleList holding some name other than lastAltIdleAnim.
                do
                {
                    newIdleAnim = idleList[Random.Range(0, idleList.Count)];
                }
                while (newIdleAnim == lastAltIdleAnim);

                lastAltIdleAnim = newIdleAnim;

                PlayAnimation(newIdleAnim, 0.1f);

                isPlayDefaultIdle = true;
            }
        }
    }
    /// <summary>
    /// Returns true if animName is the current layer-0 state and is looping or has normalizedTime
    /// below 1, or if it is the target of a transition in progress. A non-looping clip therefore
    /// counts as finished once it reaches its end.
    /// </summary>
    bool IsPlaying(string animName)
    {
        var currState = thisAnimator.GetCurrentAnimatorStateInfo(0);
        if (currState.IsName(animName))
        {
            if (currState.loop || currState.normalizedTime < 1.0f) { return true; }
        }
        if (thisAnimator.GetNextAnimatorStateInfo(0).IsName(animName))
        {
            return true;
        }

        return false;
    }
    bool IsPlaying()
    {
        var currState = thisAnimator.GetCurrentAnimatorStateInfo(0);
        if (currState.loop || currState.normalizedTime < 1.0f) { return true; }
        return false;
    }
    void PlayAnimation(string animName)
    {
        if (thisAnimator != null)
        {
            thisAnimator.Play(animName);
        }
    }
    void PlayAnimation(string animName, float fade)
    {
        if (thisAnimator != null)
        {
            // The fade is Animator.CrossFade's normalized transition duration, a fraction of the
            // state's length rather than seconds.
            thisAnimator.CrossFade(animName, fade);
        }
    }

    public void SetCustomAnim(bool bCustom)
    {
        // True makes Update return immediately; false hands control back to the state machine at
        // whatever flags and stage it last had.
        isPlayingCustomAnim = bCustom;
    }

    public void PlayTalkAnim()
    {
        // The list is rebuilt with four names on every call, so the Count check always passes and
        // one of the four is chosen at random.
        talkList.Clear();
        talkList.Add("Talk001");
        talkList.Add("Talk002");
        talkList.Add("Talk003");
        talkList.Add("Talk004");
        if (talkList.Count > 0)
        {
            currentTalkAnim = talkList[Random.Range(0, talkList.Count)];
            PlayAnimation(currentTalkAnim, 0.1f);
        }

        isTalking = true;
    }
    /// <summary>
    /// The name must match a layer-0 state; otherwise IsPlaying reports false and Update ends the
    /// gesture on the next frame.
    /// </summary>
    public void PlayAnim(string anim)
    {
        currentGestureAnim = anim;
        PlayAnimation(currentGestureAnim, 0.1f);
        isGesturing = true;
    }

    /// <summary>
    /// Starts the party cycle at stage 0 with a short crossfade into PartyStart; Update then
    /// advances the stages.
    /// </summary>
    public void SetPartyingAnim()
    {
        isPartying = true;
        currentPartyAnim = "PartyStart";
        PlayAnimation(currentPartyAnim, 0.05f);
        currentPartyAnimStage = 0;
    }
}
