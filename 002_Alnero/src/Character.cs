/*
 * Runs a character's legacy Animation component as a per-frame state machine: a looping Idle,
 * random alternate idle clips on a timer, and interruptions for talk, gesture and party sequences.
 * The public Play methods crossfade a clip and set a flag. Update checks the flags in a fixed
 * priority (custom, talking, gesturing, partying, default-idle wait, idle timer) and acts only on
 * the first one that is set. idleTimer is shared by the idle countdown and the party stages.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

[RequireComponent(typeof(Animation))]
public class Character : MonoBehaviour
{
	public Transform head;
	private Animation thisAnimation;
	
	private bool isTalking = false;
	
	private bool isPlayDefaultIdle = false;

	private bool isGesturing = false;
	
	private bool isPartying = false;

	private bool isPlayingCustomAnim = false;
	
	private int currentPartyAnimStage = 0;
	
	public float idleTimeoutMin = 4.0f;
	public float idleTimeoutMax = 12.0f;
	
	private List<string> idleList = new List<string>(8);
	private List<string> talkList = new List<string>(8);
	private string currentTalkAnim = string.Empty;
	
	private float idleTimer = 5f;

	private string currentGestureAnim = string.Empty;

	private string currentPartyAnim = string.Empty;
	
	private string lastAltIdleAnim = string.Empty;

	/// <summary>
	/// Reading Head has a side effect: each get picks and starts a talk animation before returning
	/// the transform.
	/// </summary>
	public Transform Head{
		get{
			PlayTalkAnim();
			return head;
		}
	}
	
	public float IdleTimer{
		get{
			return idleTimer;
		}
		set{
			idleTimer = value;
		}
	}
	
	/// <summary>
	/// Names without a clip on the Animation component are ignored, and a name added twice is drawn
	/// twice as often.
	/// </summary>
	public void AddAnimToIdle(string anim){
		if(null != thisAnimation[anim])
		{
			idleList.Add(anim);
		}
	}
	
	void Awake(){
		thisAnimation = transform.GetComponent<Animation>();
		if(null != thisAnimation)
		{
			if(null != thisAnimation["Idle"])
			{
				thisAnimation.Play("Idle");
				thisAnimation["Idle"].wrapMode = WrapMode.Loop;
			}
		}
		else
		{
			Utils.DebugLog(transform.name + " Animation component not found!");
		}
		
		// Only clips this model has enter the pool; if none exist, idleList stays empty and the
		// alternate-idle timer never runs.
		idleList.Clear();
		if(null != thisAnimation["Bored"])
		{
			idleList.Add("Bored");
		}
		if(null != thisAnimation["Laugh"])
		{
			idleList.Add("Laugh");
		}
		if(null != thisAnimation["Shift"])
		{
			idleList.Add("Shift");
		}
		if(null != thisAnimation["ThumbsUp"])
		{
			idleList.Add("ThumbsUp");
		}
		if(null != thisAnimation["Wave"])
		{
			idleList.Add("Wave");
		}
		if(null != thisAnimation["Clap"])
		{
			idleList.Add("Clap");
		}
		if(null != thisAnimation["FistPump"])
		{
			idleList.Add("FistPump");
		}
		if(null != thisAnimation["LookLowLeft"])
		{
			idleList.Add("LookLowLeft");
		}
		if(null != thisAnimation["LookLowRight"])
		{
			idleList.Add("LookLowRight");
		}
		if(null != thisAnimation["LookTopLeft"])
		{
			idleList.Add("LookTopLeft");
		}
		if(null != thisAnimation["LookTopRight"])
		{
			idleList.Add("LookTopRight");
		}
	}
	
	void Update(){
		if(isPlayingCustomAnim)
		{
			return;
		}

		if(isTalking)
		{
			if(!thisAnimation.IsPlaying(currentTalkAnim))
			{
				idleTimer = 0f;
				isTalking = false;
				// With no alternate idles the zeroed timer would never be used, so the looping
				// Idle is restored once nothing is playing.
				if(0 == idleList.Count)
				{
					isPlayDefaultIdle = true;
				}
			}
			return;
		}

		if(isGesturing)
		{
			if(!thisAnimation.IsPlaying(currentGestureAnim))
			{
				idleTimer = 0f;
				isGesturing = false;
				if(0 == idleList.Count)
				{
					isPlayDefaultIdle = true;
				}
			}
			return;
		}

		// Stage 0 waits out PartyStart, then loops PartyLoop for 3–6 s; stage 1 crossfades
		// PartyEnd; stage 2 waits it out and loops Idle for 1–3 s; stage 3 restarts PartyStart at
		// stage 0, so the cycle repeats while isPartying is set.
		if(isPartying)
		{
			switch(currentPartyAnimStage)
			{
			case 0:
				if(!thisAnimation.IsPlaying(currentPartyAnim))
				{
					currentPartyAnim = "PartyLoop";
					thisAnimation.Play(currentPartyAnim);
					thisAnimation[currentPartyAnim].wrapMode = WrapMode.Loop;
					++currentPartyAnimStage;
					idleTimer = UnityEngine.Random.Range(3f, 6f);
				}
				break;
			case 1:
				idleTimer -= Time.deltaTime;
				if(0f >= idleTimer)
				{
					currentPartyAnim = "PartyEnd";
					thisAnimation.CrossFade(currentPartyAnim, 0.25f);
					++currentPartyAnimStage;
				}
				break;
			case 2:
				if(!thisAnimation.IsPlaying(currentPartyAnim))
				{
					thisAnimation.Play("Idle");
					thisAnimation["Idle"].wrapMode = WrapMode.Loop;
					++currentPartyAnimStage;
					idleTimer = UnityEngine.Random.Range(1f, 3f);
				}
				break;
			case 3:
				idleTimer -= Time.deltaTime;
				if(0f >= idleTimer)
				{
					currentPartyAnim = "PartyStart";
					thisAnimation.CrossFade(currentPartyAnim, 0.25f);
					currentPartyAnimStage = 0;
				}
				break;
			}
			return;
		}

		if(isPlayDefaultIdle)
		{
			if(! thisAnimation.isPlaying)
			{
				isPlayDefaultIdle = false;
				if(null != thisAnimation["Idle"])
				{
					thisAnimation.Play("Idle");
					thisAnimation["Idle"].wrapMode = WrapMode.Loop;
				}
			}
			return;
		}
		
		if(idleList.Count > 0)
		{
			idleTimer -= Time.deltaTime;
			if(0f >= idleTimer)
			{
				idleTimer = UnityEngine.Random.Range(idleTimeoutMin, idleTimeoutMax);
				
				string newAnim = string.Empty;
				// Redraws until the pick differs from the last clip, e.g. {Wave, Clap} after Wave
				// yields Clap; with one entry the first draw is kept so the loop ends.
				do
				{
					newAnim = idleList[UnityEngine.Random.Range(0, idleList.Count)];
				}
				while(newAnim == lastAltIdleAnim && idleList.Count > 1);

				lastAltIdleAnim = newAnim;
				thisAnimation.CrossFade(newAnim, 0.5f);
				isPlayDefaultIdle = true;
			}
		}
	}

	public void SetCustomAnim(bool bCustom)
	{
		isPlayingCustomAnim = bCustom;
	}
	
	/// <summary>
	/// The Talk001–Talk004 clips present are gathered again on each call and one is picked at
	/// random; isTalking is set even when none exist.
	/// </summary>
	public void PlayTalkAnim(){
		talkList.Clear();
		if(null != thisAnimation["Talk001"])
		{
			talkList.Add("Talk001");
		}
		if(null != thisAnimation["Talk002"])
		{
			talkList.Add("Talk002");
		}
		if(null != thisAnimation["Talk003"])
		{
			talkList.Add("Talk003");
		}
		if(null != thisAnimation["Talk004"])
		{
			talkList.Add("Talk004");
		}
		
		if(talkList.Count > 0)
		{
			currentTalkAnim = talkList[UnityEngine.Random.Range(0, talkList.Count)];
			thisAnimation.CrossFade(currentTalkAnim, 0.5f);
		}
		
		isTalking = true;
	}

	public void PlayAnim(string anim)
	{
		currentGestureAnim = anim;
		thisAnimation.CrossFade(currentGestureAnim, 0.5f);
		isGesturing = true;
	}

	/// <summary>
	/// Restarts the party cycle at stage 0 from PartyStart; the partying branch of Update then
	/// advances it.
	/// </summary>
	public void SetPartyingAnim()
	{
		isPartying = true;
		currentPartyAnim = "PartyStart";
		thisAnimation.CrossFade(currentPartyAnim, 0.25f);
		currentPartyAnimStage = 0;
	}
}
