// Stand-in for UnityEngine's animation types (the Unity engine can't be had here): an Animator plays a state to its
// end at once; curves are evaluated for real, since tweens read them.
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
		private readonly List<AnimationEvent> clipEvents = new List<AnimationEvent>();

		public AnimationEvent[] events { get { return clipEvents.ToArray(); } }

		public void AddEvent(AnimationEvent evt)
		{
			clipEvents.Add(evt);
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
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			int hash;
			states.TryGetValue(layerIndex, out hash);
			return new AnimatorStateInfo { nameHash = hash, normalizedTime = 1f, length = 0f };
		}

		public void SetTrigger(string name) { }
		public void SetTrigger(int id) { }
		public void ResetTrigger(string name) { }
		public void SetBool(string name, bool value) { bools[StringToHash(name)] = value; }
		public void SetBool(int id, bool value) { bools[id] = value; }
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
