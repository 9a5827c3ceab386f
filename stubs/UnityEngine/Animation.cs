// Stand-in for UnityEngine's animation types (the Unity engine can't be had here): an Animator plays a state to its
// end at once (a clip's Transform curves leave the transforms at their end; a state that a trigger or bool enters
// lasts its clip's length, then the first state comes back, or the state that it goes on to); curves are evaluated
// for real, since tweens read them.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class RuntimeAnimatorController : Object
	{
		public AnimationClip[] animationClips = new AnimationClip[0];
	}

	public class AnimationClip : Object
	{
		public float length = 1f;
		// The state that the controller goes on to at this state's end (a transition on exit time), or null.
		internal string next;
		private readonly List<AnimationEvent> clipEvents = new List<AnimationEvent>();

		public AnimationEvent[] events { get { return clipEvents.ToArray(); } }

		public void AddEvent(AnimationEvent evt)
		{
			clipEvents.Add(evt);
		}

		// Curves that animate the transforms under the animated object: relative path, property, curve.
		private readonly List<KeyValuePair<string, KeyValuePair<string, AnimationCurve>>> curves = new List<KeyValuePair<string, KeyValuePair<string, AnimationCurve>>>();

		internal bool HasCurves { get { return curves.Count > 0; } }

		// Only Transform curves are played: m_LocalPosition.x/y/z and localEulerAnglesRaw.x/y/z.
		public void SetCurve(string relativePath, Type type, string propertyName, AnimationCurve curve)
		{
			if (type != typeof(Transform)) return;
			curves.Add(new KeyValuePair<string, KeyValuePair<string, AnimationCurve>>(relativePath ?? "", new KeyValuePair<string, AnimationCurve>(propertyName, curve)));
		}

		// Sets the animated transforms as the clip leaves them at its end.
		internal void SampleEnd(GameObject root)
		{
			foreach (KeyValuePair<string, KeyValuePair<string, AnimationCurve>> c in curves)
			{
				Transform t = c.Key.Length == 0 ? root.transform : root.transform.Find(c.Key);
				if (t == null) continue;
				string property = c.Value.Key;
				float value = c.Value.Value.Evaluate(length);
				int axis = property.EndsWith(".x") ? 0 : property.EndsWith(".y") ? 1 : 2;
				if (property.StartsWith("m_LocalPosition"))
				{
					Vector3 v = t.localPosition;
					v[axis] = value;
					t.localPosition = v;
				}
				else if (property.StartsWith("localEulerAngles"))
				{
					Vector3 v = t.localEulerAngles;
					v[axis] = value;
					t.localEulerAngles = v;
				}
			}
		}
	}

	public class AnimationEvent
	{
		public string functionName;
		public int intParameter;
		public float floatParameter;
		public string stringParameter;
		public float time;
	}

	public struct AnimatorStateInfo
	{
		internal int nameHash;

		public float normalizedTime { get; internal set; }
		public float length { get; internal set; }
		public int shortNameHash { get { return nameHash; } }
		public int fullPathHash { get { return nameHash; } }

		public bool IsName(string name)
		{
			int slash = name.LastIndexOf('.');
			return Animator.StringToHash(slash < 0 ? name : name.Substring(slash + 1)) == nameHash;
		}
	}

	public class Animator : Behaviour
	{
		public RuntimeAnimatorController runtimeAnimatorController;
		public float speed = 1f;
		public int layerCount = 1;

		private readonly Dictionary<int, int> states = new Dictionary<int, int>();
		private readonly Dictionary<int, float> weights = new Dictionary<int, float>();
		private readonly Dictionary<int, bool> bools = new Dictionary<int, bool>();

		public static int StringToHash(string name)
		{
			int slash = name.LastIndexOf('.');
			if (slash >= 0) name = name.Substring(slash + 1);
			unchecked
			{
				int hash = 17;
				foreach (char c in name) hash = hash * 31 + c;
				return hash;
			}
		}

		public void Play(string stateName) { Play(StringToHash(stateName), -1, 0f); }
		public void Play(string stateName, int layer) { Play(StringToHash(stateName), layer, 0f); }
		public void Play(string stateName, int layer, float normalizedTime) { Play(StringToHash(stateName), layer, normalizedTime); }
		public void Play(int stateNameHash) { Play(stateNameHash, -1, 0f); }
		public void Play(int stateNameHash, int layer) { Play(stateNameHash, layer, 0f); }

		public void Play(int stateNameHash, int layer, float normalizedTime)
		{
			states[Math.Max(layer, 0)] = stateNameHash;
			if (layer <= 0) entered = null;
			if (runtimeAnimatorController == null) return;
			foreach (AnimationClip clip in runtimeAnimatorController.animationClips)
			{
				if (clip == null || !clip.HasCurves || StringToHash(clip.name) != stateNameHash) continue;
				lock (played) played[this] = clip;
			}
		}

		// The states played in this frame whose clips move transforms: the animators update after the scripts'
		// Update, as in Unity, and the state's clip, played to its end at once, leaves the transforms at its end.
		private static readonly Dictionary<Animator, AnimationClip> played = new Dictionary<Animator, AnimationClip>();

		internal static void UpdateAnimators()
		{
			KeyValuePair<Animator, AnimationClip>[] clips;
			lock (played)
			{
				clips = new KeyValuePair<Animator, AnimationClip>[played.Count];
				((ICollection<KeyValuePair<Animator, AnimationClip>>)played).CopyTo(clips, 0);
				played.Clear();
			}
			foreach (KeyValuePair<Animator, AnimationClip> entry in clips)
			{
				if (entry.Key != null && !entry.Key.destroyed) entry.Value.SampleEnd(entry.Key.gameObject);
			}
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			if (layerIndex == 0 && runtimeAnimatorController != null && !states.ContainsKey(0)) EnterDefault();
			while (layerIndex == 0 && entered != null && !held && Time.time - enteredAt >= entered.length)
			{
				if (entered.next == null)
				{
					EnterDefault();
					break;
				}
				GoOn();
			}
			int hash;
			states.TryGetValue(layerIndex, out hash);
			return new AnimatorStateInfo { nameHash = hash, normalizedTime = 1f, length = 0f };
		}

		public void SetTrigger(string name) { SetTrigger(StringToHash(name)); }
		public void SetTrigger(int id) { Enter(id, false); }
		public void ResetTrigger(string name) { }
		public void SetBool(string name, bool value) { SetBool(StringToHash(name), value); }

		public void SetBool(int id, bool value)
		{
			bools[id] = value;
			if (value) Enter(id, true);
			else if (entered != null && held && StringToHash(entered.name) == id) EnterDefault();
		}

		// The controller's transitions, as this game's controllers make them: a trigger (or a bool, while it is set)
		// leads to the state of its name, whose clip plays for its length and then returns to the first state; a state
		// that goes on at its end (a transition on exit time) leads to the next one.
		private AnimationClip entered;
		private float enteredAt;
		private bool held;

		private void Enter(int id, bool hold)
		{
			Enter(id, hold, Time.time);
		}

		private void Enter(int id, bool hold, float at)
		{
			if (runtimeAnimatorController == null) return;
			AnimationClip clip = Array.Find(runtimeAnimatorController.animationClips, c => c != null && StringToHash(c.name) == id);
			if (clip == null) return;
			states[0] = id;
			entered = clip;
			enteredAt = at;
			held = hold;
		}

		// A state that goes on at its end: the next state, entered at that end; the last state of such a path stays.
		private void GoOn()
		{
			AnimationClip from = entered;
			Enter(StringToHash(from.next), false, enteredAt + from.length);
			if (entered == from) entered = null;
			else if (entered.next == null) held = true;
		}

		// The first state, where the animator starts; a state that goes on at its end leads on from there.
		private void EnterDefault()
		{
			entered = null;
			AnimationClip[] clips = runtimeAnimatorController.animationClips;
			if (clips.Length == 0 || clips[0] == null) return;
			states[0] = StringToHash(clips[0].name);
			if (clips[0].next != null) Enter(states[0], false);
		}

		public bool GetBool(string name) { return GetBool(StringToHash(name)); }
		public bool GetBool(int id) { bool value; return bools.TryGetValue(id, out value) && value; }
		public void SetInteger(string name, int value) { }
		public void SetFloat(string name, float value) { }
		public float GetLayerWeight(int layerIndex) { float w; return weights.TryGetValue(layerIndex, out w) ? w : (layerIndex == 0 ? 1f : 0f); }
		public void SetLayerWeight(int layerIndex, float weight) { weights[layerIndex] = weight; }
	}

	public struct Keyframe
	{
		public float time;
		public float value;
		public float inTangent;
		public float outTangent;

		public Keyframe(float time, float value) : this(time, value, 0f, 0f)
		{
		}

		public Keyframe(float time, float value, float inTangent, float outTangent)
		{
			this.time = time;
			this.value = value;
			this.inTangent = inTangent;
			this.outTangent = outTangent;
		}
	}

	[Serializable]
	public class AnimationCurve
	{
		public Keyframe[] keys;

		public AnimationCurve(params Keyframe[] keys)
		{
			this.keys = keys ?? new Keyframe[0];
		}

		// Hermite interpolation between the keys, as Unity evaluates a curve; clamped outside them.
		public float Evaluate(float time)
		{
			if (keys.Length == 0) return 0f;
			if (time <= keys[0].time) return keys[0].value;
			for (int i = 1; i < keys.Length; ++i)
			{
				Keyframe a = keys[i - 1], b = keys[i];
				if (time > b.time) continue;
				float dt = b.time - a.time;
				if (dt <= 0f) return b.value;
				float t = (time - a.time) / dt;
				float t2 = t * t, t3 = t2 * t;
				return (2f * t3 - 3f * t2 + 1f) * a.value + (t3 - 2f * t2 + t) * dt * a.outTangent
					+ (-2f * t3 + 3f * t2) * b.value + (t3 - t2) * dt * b.inTangent;
			}
			return keys[keys.Length - 1].value;
		}
	}
}
