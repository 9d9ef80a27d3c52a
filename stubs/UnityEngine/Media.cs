// Stand-in for Unity's Animation/AnimationState, Animator, AudioSource/AudioClip, Font and RuntimeAnimatorController: clips and sounds play in game time (1 s unless told otherwise); nothing is shown or heard.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum WrapMode { Once = 1, Loop = 2, PingPong = 4, Default = 0, ClampForever = 8, Clamp = 1 }
	public enum QueueMode { CompleteOthers = 0, PlayNow = 2 }
	public enum PlayMode { StopSameLayer = 0, StopAll = 4 }
	public enum AnimatorCullingMode { AlwaysAnimate = 0, BasedOnRenderers = 1 }

	public class Font : Object { internal Font() { } }
	public class RuntimeAnimatorController : Object { internal RuntimeAnimatorController() { } }

	public class AudioClip : Object
	{
		internal AudioClip() { }
		public float length { get; internal set; } = 1f;
	}

	// A clip's playing state. Its time runs from when it was last set, at its speed, while enabled.
	public sealed class AnimationState
	{
		internal Animation owner;
		float t0, since, stopAt = float.PositiveInfinity;
		bool m_enabled;

		public string name { get; internal set; }
		public float length { get; internal set; } = 1f;
		public float weight { get; set; }
		public int layer { get; set; }
		public WrapMode wrapMode { get; set; }
		public float speed { get { return m_speed; } set { t0 = time; since = Time.time; m_speed = value; } }
		float m_speed = 1f;

		public bool enabled
		{
			get { return m_enabled; }
			set { t0 = time; since = Time.time; m_enabled = value; stopAt = float.PositiveInfinity; }
		}
		public float time
		{
			get { return m_enabled ? t0 + (Math.Min(Time.time, stopAt) - since) * m_speed : t0; }
			set { t0 = value; since = Time.time; }
		}
		public float normalizedTime { get { return time / length; } set { time = value * length; } }

		bool Loops
		{
			get
			{
				WrapMode w = wrapMode == WrapMode.Default ? owner.wrapMode : wrapMode;
				return w == WrapMode.Loop || w == WrapMode.PingPong || w == WrapMode.ClampForever;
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
			weight = 1f;
		}
		internal void Keep() { stopAt = float.PositiveInfinity; }
		internal void StopAt(float at) { if (m_enabled) stopAt = Math.Min(stopAt, at); }
		internal void Stop() { m_enabled = false; t0 = 0f; stopAt = float.PositiveInfinity; }
	}

	// Legacy animation: a state exists for every clip name asked for.
	public class Animation : Behaviour, IEnumerable
	{
		// Read-only so that a copy made by Instantiate starts with states of its own.
		readonly List<AnimationState> states = new List<AnimationState>();
		readonly List<AnimationState> queued = new List<AnimationState>();

		public WrapMode wrapMode { get; set; } = WrapMode.Once;
		public bool playAutomatically { get; set; } = true;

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
		public IEnumerator GetEnumerator() { return new List<AnimationState>(states).GetEnumerator(); }
		public int GetClipCount() { return states.Count; }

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
				StopOthers(next, PlayMode.StopSameLayer, end);
				next.Start(float.IsNegativeInfinity(end) ? Time.time : end);
			}
		}
		void StopOthers(AnimationState keep, PlayMode mode, float at)
		{
			foreach (AnimationState s in states)
				if (s != keep && (mode == PlayMode.StopAll || s.layer == keep.layer))
					s.StopAt(at);
		}

		public bool isPlaying { get { Tick(); return states.Exists(s => s.Playing); } }
		public bool IsPlaying(string name) { Tick(); AnimationState s = states.Find(x => x.name == name); return s != null && s.Playing; }

		public bool Play() { return states.Count > 0 && Play(states[0].name); }
		public bool Play(PlayMode mode) { return states.Count > 0 && Play(states[0].name, mode); }
		// A state already playing goes on from where it is.
		public bool Play(string name) { return Play(name, PlayMode.StopSameLayer); }
		public bool Play(string name, PlayMode mode)
		{
			AnimationState s = this[name];
			queued.Remove(s);
			StopOthers(s, mode, Time.time);
			if (s.Playing)
				s.Keep();
			else
				s.Start(Time.time);
			return true;
		}
		// The others fade out over fadeLength and stop then.
		public void CrossFade(string name) { CrossFade(name, 0.3f, PlayMode.StopSameLayer); }
		public void CrossFade(string name, float fadeLength) { CrossFade(name, fadeLength, PlayMode.StopSameLayer); }
		public void CrossFade(string name, float fadeLength, PlayMode mode)
		{
			AnimationState s = this[name];
			queued.Remove(s);
			StopOthers(s, mode, Time.time + fadeLength);
			if (s.Playing)
				s.Keep();
			else
				s.Start(Time.time);
		}
		public AnimationState PlayQueued(string name) { return PlayQueued(name, QueueMode.CompleteOthers, PlayMode.StopSameLayer); }
		public AnimationState PlayQueued(string name, QueueMode queue) { return PlayQueued(name, queue, PlayMode.StopSameLayer); }
		public AnimationState PlayQueued(string name, QueueMode queue, PlayMode mode)
		{
			AnimationState s = this[name];
			if (queue == QueueMode.PlayNow)
				Play(name, mode);
			else if (!queued.Contains(s))
				queued.Add(s);
			return s;
		}
		public AnimationState CrossFadeQueued(string name, float fadeLength) { return PlayQueued(name); }

		public void Stop() { queued.Clear(); foreach (AnimationState s in states) s.Stop(); }
		public void Stop(string name) { AnimationState s = this[name]; queued.Remove(s); s.Stop(); }
		public void Rewind() { foreach (AnimationState s in states) s.time = 0f; }
		public void Rewind(string name) { this[name].time = 0f; }
		public void Sample() { }
	}

	public struct AnimatorStateInfo
	{
		internal int m_hash;
		internal float m_length, m_time;
		internal bool m_loop;

		public int nameHash { get { return m_hash; } }
		public float length { get { return m_length; } }
		public float normalizedTime { get { return m_time; } }
		public bool loop { get { return m_loop; } }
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
		public float speed { get; set; } = 1f;
		public bool applyRootMotion { get; set; }

		public static int StringToHash(string name) { return (int)Crc32.Of(System.Text.Encoding.UTF8.GetBytes(name), 0, System.Text.Encoding.UTF8.GetByteCount(name)); }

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
			return state == null ? new AnimatorStateInfo() : new AnimatorStateInfo { m_hash = StringToHash(state), m_length = 1f, m_time = (Time.time - start) * speed };
		}
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) { Tick(); return Info(current, currentStart); }
		public AnimatorStateInfo GetNextAnimatorStateInfo(int layer) { Tick(); return Info(next, nextStart); }
		public bool IsInTransition(int layer) { Tick(); return next != null; }

		public void Play(string stateName) { Play(stateName, -1, float.NegativeInfinity); }
		public void Play(string stateName, int layer) { Play(stateName, layer, float.NegativeInfinity); }
		public void Play(string stateName, int layer, float normalizedTime)
		{
			current = stateName;
			currentStart = Time.time - (float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime);
			next = null;
		}
		public void CrossFade(string stateName, float transitionDuration) { CrossFade(stateName, transitionDuration, -1, float.NegativeInfinity); }
		public void CrossFade(string stateName, float transitionDuration, int layer) { CrossFade(stateName, transitionDuration, layer, float.NegativeInfinity); }
		public void CrossFade(string stateName, float transitionDuration, int layer, float normalizedTime)
		{
			Tick();
			if (current == null || transitionDuration <= 0f)
			{
				Play(stateName, layer, normalizedTime);
				return;
			}
			next = stateName;
			nextStart = Time.time - (float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime);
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
		public float pitch { get; set; } = 1f;
		public bool loop { get; set; }
		public bool mute { get; set; }
		float Length { get { return clip == null ? 0f : clip.length / Math.Max(Math.Abs(pitch), 0.01f); } }
		public bool isPlaying
		{
			get
			{
				bool main = playing && clip != null && float.IsNaN(pausedAt) && (loop || Time.time - start < Length);
				return main || Time.time < oneShotEnd;
			}
		}
		public float time
		{
			get
			{
				if (!playing || clip == null)
					return 0f;
				float t = ((float.IsNaN(pausedAt) ? Time.time : pausedAt) - start) * Math.Abs(pitch);
				return loop ? t % clip.length : Math.Min(t, clip.length);
			}
			set { start = (float.IsNaN(pausedAt) ? Time.time : pausedAt) - value / Math.Max(Math.Abs(pitch), 0.01f); }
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
		public void Play(ulong delay) { Play(); }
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
