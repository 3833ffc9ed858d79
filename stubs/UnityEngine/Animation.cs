// Stand-in for Unity: Animation with named AnimationStates played by time (moving their object by a clip's offset), and WrapMode.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

	public class AnimationState
	{
		internal Animation owner;
		internal bool on;
		float baseTime, since, _speed = 1f, moved;

		public string name;
		public AnimationClip clip;
		public WrapMode wrapMode = WrapMode.Default;

		public float length => clip != null ? clip.length : 0f;

		public float speed
		{
			get { return _speed; }
			set { float t = time; _speed = value; time = t; }
		}

		// Seconds into the clip since it was played, at the state's speed.
		public float time
		{
			get { return on ? baseTime + (Time.time - since) * _speed : baseTime; }
			set { baseTime = value; since = Time.time; }
		}

		bool Looping
		{
			get
			{
				WrapMode w = wrapMode == WrapMode.Default && owner != null ? owner.wrapMode : wrapMode;
				return w == WrapMode.Loop || w == WrapMode.PingPong || w == WrapMode.ClampForever;
			}
		}

		// Playing until length / |speed| has passed (for good while looping or clamped forever).
		internal bool Playing => on && (Looping || Math.Abs(time) < length);

		public bool enabled
		{
			get { return Playing; }
			set { if (value && !on) { on = true; since = Time.time; } else if (!value) { baseTime = time; on = false; } }
		}

		internal void Start() { on = true; baseTime = 0f; since = Time.time; moved = 0f; }

		// Moves the object on by the part of the clip's offset played since the last sample.
		internal void Sample(Transform t)
		{
			if (!on || clip == null || clip.offset == Vector3.zero) return;
			float played = Mathf.Clamp01(length > 0f ? time / length : 1f);
			if (played != moved) t.localPosition += clip.offset * (played - moved);
			moved = played;
		}

		internal void Stop() { on = false; baseTime = 0f; }

		internal AnimationState Copy(Animation newOwner)
		{
			var s = (AnimationState)MemberwiseClone();
			s.owner = newOwner;
			s.Stop();
			return s;
		}
	}

	public class Animation : Behaviour
	{
		public AnimationClip clip; // the default clip
		public bool playAutomatically = true;
		public WrapMode wrapMode = WrapMode.Default;
		[NonSerialized] List<AnimationState> states = new List<AnimationState>();

		// The state of that name (the default clip gets one on first use); null when there is none.
		public AnimationState this[string name]
		{
			get
			{
				AnimationState s = states.Find(x => x.name == name);
				if (s == null && clip != null && clip.name == name) { AddClip(clip, name); s = states[states.Count - 1]; }
				return s;
			}
		}

		public void AddClip(AnimationClip clip, string newName)
		{
			AnimationState s = states.Find(x => x.name == newName);
			if (s != null) { s.clip = clip; return; }
			states.Add(new AnimationState { name = newName, clip = clip, owner = this });
		}

		bool Running => enabled && gameObject != null && gameObject.activeInHierarchy;

		public bool isPlaying => Running && states.Exists(s => s.Playing);

		public bool IsPlaying(string name)
		{
			AnimationState s = states.Find(x => x.name == name);
			return s != null && Running && s.Playing;
		}

		// Plays the default clip.
		public bool Play() => clip != null && Play(clip.name);

		// Plays the named state from its start, stopping the others (a state already playing goes on unrewound).
		public bool Play(string animation)
		{
			AnimationState s = this[animation];
			if (s == null || !Running) return false;
			foreach (AnimationState other in states) if (other != s) other.Stop();
			if (s.Playing) return true;
			s.Start();
			Engine.Output("Animation: " + s.name + " on " + gameObject.name);
			return true;
		}

		// Fading is not modelled: the named state simply plays.
		public void CrossFade(string animation) { Play(animation); }
		public void CrossFade(string animation, float fadeLength) { Play(animation); }

		public void Stop() { foreach (AnimationState s in states) s.Stop(); }

		internal override void OnEngineStart() { if (playAutomatically && enabled) Play(); }

		// Called by the engine once a frame, after the scripts' Update and coroutines.
		internal void Sample() { if (Running) foreach (AnimationState s in states) s.Sample(transform); }

		// Clones get their own states (same clips and settings, not playing).
		internal override void OnCloned(Object original, Func<Object, Object> map)
		{
			states = new List<AnimationState>();
			foreach (AnimationState s in ((Animation)original).states) states.Add(s.Copy(this));
		}
	}
}
