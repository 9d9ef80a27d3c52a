// Stand-in for Unity's Animation/AnimationState, Animator, AudioSource/AudioClip, Font and RuntimeAnimatorController: clips and sounds play in game time (1 s each); nothing is shown or heard.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum WrapMode { Default, Once, Loop }
	public enum QueueMode { CompleteOthers }
	public enum AnimatorCullingMode { AlwaysAnimate }

	public class Font : Object { internal Font() { } }
	public class RuntimeAnimatorController : Object { internal RuntimeAnimatorController() { } }

	public class AudioClip : Object
	{
		internal AudioClip() { }
		public float length { get; } = 1f;
	}

	// A clip's playing state. Its time runs from when it was last set, at its speed, while enabled.
	public sealed class AnimationState
	{
		internal Animation owner;
		float t0, since, stopAt = float.PositiveInfinity;
		bool m_enabled;

		public string name { get; internal set; }
		public float length { get; } = 1f;
		public float weight { get; set; }
		public int layer { get; set; }
		public WrapMode wrapMode { get; set; }
		public float speed { get { return m_speed; } set { t0 = time; since = Time.time; m_speed = value; } }
		float m_speed = 1f;

		public float time
		{
			get { return m_enabled ? t0 + (Math.Min(Time.time, stopAt) - since) * m_speed : t0; }
			set { t0 = value; since = Time.time; }
		}

		bool Loops
		{
			get
			{
				return (wrapMode == WrapMode.Default ? owner.wrapMode : wrapMode) == WrapMode.Loop;
			}
		}
		// The game time at which this state stops by itself.
		internal float End
		{
			get
			{
				if (!m_enabled)
					return float.NegativeInfinity;
				float end = Loops || m_speed == 0f ? float.PositiveInfinity : since + (m_speed > 0f ? length - t0 : -t0) / m_speed;
				return Math.Min(end, stopAt);
			}
		}
		internal bool Playing { get { return Time.time < End; } }
		internal void Start(float at)
		{
			m_enabled = true;
			stopAt = float.PositiveInfinity;
			t0 = 0f;
			since = at;
		}
		internal void Keep() { stopAt = float.PositiveInfinity; }
		internal void StopAt(float at) { if (m_enabled) stopAt = Math.Min(stopAt, at); }
		internal void Stop() { m_enabled = false; t0 = 0f; stopAt = float.PositiveInfinity; }
	}

	// Legacy animation: a state exists for every clip name asked for.
	public class Animation : Behaviour
	{
		// Read-only so that a copy made by Instantiate starts with states of its own.
		readonly List<AnimationState> states = new List<AnimationState>();
		readonly List<AnimationState> queued = new List<AnimationState>();

		public WrapMode wrapMode { get; } = WrapMode.Once;

		public AnimationState this[string name]
		{
			get
			{
				Tick();
				AnimationState s = states.Find(x => x.name == name);
				if (s == null)
					states.Add(s = new AnimationState { owner = this, name = name });
				return s;
			}
		}

		// Starts queued states once those they wait for have ended.
		void Tick()
		{
			while (queued.Count > 0)
			{
				AnimationState next = queued[0];
				float end = float.NegativeInfinity;
				foreach (AnimationState s in states)
					if (s != next && s.End > end)
						end = s.End;
				if (end > Time.time)
					return;
				queued.RemoveAt(0);
				StopOthers(next, end);
				next.Start(float.IsNegativeInfinity(end) ? Time.time : end);
			}
		}
		// The others of its layer stop then.
		void StopOthers(AnimationState keep, float at)
		{
			foreach (AnimationState s in states)
				if (s != keep && s.layer == keep.layer)
					s.StopAt(at);
		}

		public bool isPlaying { get { Tick(); return states.Exists(s => s.Playing); } }
		public bool IsPlaying(string name) { Tick(); AnimationState s = states.Find(x => x.name == name); return s != null && s.Playing; }

		public bool Play() { return states.Count > 0 && Play(states[0].name); }
		// A state already playing goes on from where it is.
		public bool Play(string name)
		{
			CrossFade(name, 0f);
			return true;
		}
		// The others fade out over fadeLength and stop then.
		public void CrossFade(string name) { CrossFade(name, 0.3f); }
		public void CrossFade(string name, float fadeLength)
		{
			AnimationState s = this[name];
			queued.Remove(s);
			StopOthers(s, Time.time + fadeLength);
			if (s.Playing)
				s.Keep();
			else
				s.Start(Time.time);
		}
		// Starts once the others have ended.
		public AnimationState PlayQueued(string name, QueueMode queue)
		{
			AnimationState s = this[name];
			if (!queued.Contains(s))
				queued.Add(s);
			return s;
		}

		public void Stop() { queued.Clear(); foreach (AnimationState s in states) s.Stop(); }
		public void Rewind() { foreach (AnimationState s in states) s.time = 0f; }
	}

	public struct AnimatorStateInfo
	{
		internal int m_hash;
		internal float m_length, m_time;

		public int nameHash { get { return m_hash; } }
		public float length { get { return m_length; } }
		public float normalizedTime { get { return m_time; } }
		public bool loop { get { return false; } }
		public bool IsName(string name) { return m_hash != 0 && Animator.StringToHash(name) == m_hash; }
	}

	// Mecanim without a state graph: the state played is current; a cross-fade makes it next until
	// the fade (in seconds of game time) is over. States are 1 s long and do not loop.
	public class Animator : Behaviour
	{
		string current, next;
		float currentStart, nextStart, fadeEnd;

		public RuntimeAnimatorController runtimeAnimatorController { get; set; }
		public AnimatorCullingMode cullingMode { get; set; }

		public static int StringToHash(string name)
		{
			byte[] b = System.Text.Encoding.UTF8.GetBytes(name);
			return (int)Crc32.Of(b, 0, b.Length);
		}

		void Tick()
		{
			if (next != null && Time.time >= fadeEnd)
			{
				current = next;
				currentStart = nextStart;
				next = null;
			}
		}
		AnimatorStateInfo Info(string state, float start)
		{
			return state == null ? new AnimatorStateInfo() : new AnimatorStateInfo { m_hash = StringToHash(state), m_length = 1f, m_time = Time.time - start };
		}
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) { Tick(); return Info(current, currentStart); }
		public AnimatorStateInfo GetNextAnimatorStateInfo(int layer) { Tick(); return Info(next, nextStart); }

		public void Play(string stateName)
		{
			current = stateName;
			currentStart = Time.time;
			next = null;
		}
		public void CrossFade(string stateName, float transitionDuration)
		{
			Tick();
			if (current == null || transitionDuration <= 0f)
			{
				Play(stateName);
				return;
			}
			next = stateName;
			nextStart = Time.time;
			fadeEnd = Time.time + transitionDuration;
		}
	}

	// Plays its clip for the clip's length (on and on when looping); Pause then Play resumes.
	public class AudioSource : Behaviour
	{
		float start, pausedAt = float.NaN, oneShotEnd = float.NegativeInfinity;
		bool playing;

		public AudioClip clip { get; set; }
		public float volume { get { return m_volume; } set { m_volume = Mathf.Clamp01(value); } }
		float m_volume = 1f;
		public bool loop { get; set; }
		public bool isPlaying
		{
			get
			{
				bool main = playing && clip != null && float.IsNaN(pausedAt) && (loop || Time.time - start < clip.length);
				return main || Time.time < oneShotEnd;
			}
		}
		public void Play()
		{
			if (playing && !float.IsNaN(pausedAt))
				start += Time.time - pausedAt;
			else
				start = Time.time;
			pausedAt = float.NaN;
			playing = clip != null;
		}
		public void PlayOneShot(AudioClip c) { PlayOneShot(c, 1f); }
		public void PlayOneShot(AudioClip c, float volumeScale)
		{
			if (c != null)
			{
				oneShotEnd = Math.Max(oneShotEnd, Time.time + c.length);
				oneShot = c.name;
			}
		}
		string oneShot;
		public void Pause()
		{
			if (isPlaying && playing)
				pausedAt = Time.time;
		}
		public void Stop()
		{
			playing = false;
			pausedAt = float.NaN;
			oneShotEnd = float.NegativeInfinity;
		}

		// For Host.Show: the clip and volume from Play until Stop or Pause, and the last sound played once while it lasts.
		internal override string HostDescribe()
		{
			string main = playing && clip != null && float.IsNaN(pausedAt) ? "audio " + clip.name + " volume " + volume : null;
			string shot = Time.time < oneShotEnd ? "sound " + oneShot : null;
			return main != null && shot != null ? main + "; " + shot : main ?? shot;
		}
	}
}
