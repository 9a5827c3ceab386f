// Stand-in for the Unity player's frame loop (the Unity engine can't be had here). Engine.Frame runs one frame the
// way Unity orders it: Start, FixedUpdate (as many fixed steps as the time asks), Update, coroutines, Invoke,
// LateUpdate, end-of-frame coroutines, then the objects destroyed during the frame. Messages are found by reflection.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		private static readonly List<GameObject> sceneObjects = new List<GameObject>();
		private static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		private static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
		private static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
		private static readonly List<string[]> messages = new List<string[]>();
		private static readonly Dictionary<Type, Dictionary<string, MethodInfo>> methods = new Dictionary<Type, Dictionary<string, MethodInfo>>();

		// Exceptions thrown by the game's messages and coroutines: logged, and the frame goes on, as in Unity.
		public static readonly List<Exception> Errors = new List<Exception>();

		public static bool QuitRequested { get; private set; }

		private sealed class InvokeEntry
		{
			public MonoBehaviour target;
			public string method;
			public float time;
			public float repeat;
		}

		//***********************************************************
		// Scene
		//***********************************************************

		internal static void Register(GameObject go)
		{
			sceneObjects.Add(go);
		}

		internal static IEnumerable<GameObject> SceneObjects()
		{
			return sceneObjects.ToArray();
		}

		internal static IEnumerable<Component> SceneComponents(Type type)
		{
			foreach (GameObject go in sceneObjects.ToArray())
			{
				if (go.destroyed) continue;
				foreach (Component c in go.components.ToArray())
				{
					if (!c.destroyed && type.IsInstanceOfType(c)) yield return c;
				}
			}
		}

		// Destroys every object of the scene at once and starts the clock again: a new scene, for a new run or test.
		public static void Reset()
		{
			foreach (GameObject go in sceneObjects.ToArray())
			{
				if (!go.destroyed && go.transform.parent == null) DestroyNow(go);
			}
			sceneObjects.Clear();
			behaviours.Clear();
			destroyQueue.Clear();
			invokes.Clear();
			lock (messages) messages.Clear();
			Errors.Clear();
			QuitRequested = false;
			Time.Reset();
			Input.Reset();
			Physics.Reset();
		}

		public static void Quit()
		{
			// Only OnApplicationQuit is sent, and nothing is destroyed, so OnDisable and OnDestroy
			// do not follow it as they do in Unity; Run stops before its next frame.
			if (QuitRequested) return;
			QuitRequested = true;
			foreach (MonoBehaviour b in behaviours.ToArray())
			{
				if (!b.destroyed) Send(b, "OnApplicationQuit");
			}
		}

		//***********************************************************
		// Messages
		//***********************************************************

		internal static MethodInfo FindMethod(Type type, string name)
		{
			Dictionary<string, MethodInfo> ofType;
			if (!methods.TryGetValue(type, out ofType)) methods[type] = ofType = new Dictionary<string, MethodInfo>();
			MethodInfo found;
			if (ofType.TryGetValue(name, out found)) return found;
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1)
					{
						if (found == null || m.GetParameters().Length == 0) found = m;
					}
				}
				if (found != null) break;
			}
			ofType[name] = found;
			return found;
		}

		private static void Send(MonoBehaviour target, string message)
		{
			MethodInfo method = FindMethod(target.GetType(), message);
			if (method == null || method.GetParameters().Length != 0) return;
			try
			{
				object result = method.Invoke(target, null);
				// A message that returns an IEnumerator runs as a coroutine whatever its name,
				// Awake and Update included; Unity does that only for Start and some event
				// messages and reports an error for Update.
				if (result is IEnumerator routine) StartCoroutine(target, routine);
			}
			catch (TargetInvocationException e)
			{
				Report(e.InnerException ?? e);
			}
		}

		// UnitySendMessage from the device's side: the named object's method, with a string, on the next frame.
		public static void SendMessageNextFrame(string objectName, string method, string argument)
		{
			lock (messages) messages.Add(new[] { objectName, method, argument });
		}

		private static void DeliverMessages()
		{
			string[][] pending;
			lock (messages)
			{
				pending = messages.ToArray();
				messages.Clear();
			}
			foreach (string[] m in pending)
			{
				GameObject target = GameObject.Find(m[0]);
				if (target == null) continue;
				foreach (MonoBehaviour b in target.GetComponents<MonoBehaviour>())
				{
					MethodInfo method = FindMethod(b.GetType(), m[1]);
					if (method == null || method.GetParameters().Length != 1) continue;
					try { method.Invoke(b, new object[] { m[2] }); }
					catch (TargetInvocationException e) { Report(e.InnerException ?? e); }
				}
			}
		}

		// A message with one argument to every live behaviour on the object, like GameObject.SendMessage.
		internal static void SendTo(GameObject go, string message, object argument)
		{
			if (go.destroyed) return;
			foreach (Component c in go.components.ToArray())
			{
				MonoBehaviour b = c as MonoBehaviour;
				// Disabled behaviours are skipped, while Unity's SendMessage reaches them too; and
				// a message that no one receives raises no error, while Unity's SendMessage
				// reports one by default.
				if (b == null || b.destroyed || !b.isActiveAndEnabled) continue;
				MethodInfo method = FindMethod(b.GetType(), message);
				if (method == null || method.GetParameters().Length != 1) continue;
				try { method.Invoke(b, new[] { argument }); }
				catch (TargetInvocationException e) { Report(e.InnerException ?? e); }
			}
		}

		internal static void Report(Exception e)
		{
			Errors.Add(e);
			Debug.LogException(e);
		}

		// AddComponent on an active object, or an object that becomes active: Awake, then OnEnable.
		internal static void Awaken(Component component)
		{
			MonoBehaviour b = component as MonoBehaviour;
			if (b == null || b.destroyed || b.gameObject.isAsset) return;
			if (!behaviours.Contains(b)) behaviours.Add(b);
			if (!b.awoken)
			{
				b.awoken = true;
				Send(b, "Awake");
			}
			if (b.isActiveAndEnabled && !b.enableSent && !b.destroyed)
			{
				b.enableSent = true;
				Send(b, "OnEnable");
			}
		}

		private static void Disable(MonoBehaviour b)
		{
			if (!b.enableSent) return;
			b.enableSent = false;
			Send(b, "OnDisable");
		}

		internal static void RefreshEnabled(Behaviour behaviour)
		{
			MonoBehaviour b = behaviour as MonoBehaviour;
			if (b == null || b.gameObject == null || b.gameObject.isAsset || !b.awoken) return;
			if (b.isActiveAndEnabled) Awaken(b);
			else Disable(b);
		}

		// After an object's active state or parent changed: Awake/OnEnable or OnDisable down its hierarchy.
		internal static void RefreshActive(GameObject go, bool wasActive)
		{
			if (go.isAsset) return;
			bool isActive = go.activeInHierarchy;
			if (isActive == wasActive) return;
			RefreshTree(go, isActive);
		}

		private static void RefreshTree(GameObject go, bool becameActive)
		{
			if (!go.activeSelf) return;
			foreach (Component c in go.components.ToArray())
			{
				MonoBehaviour b = c as MonoBehaviour;
				if (b == null || b.destroyed) continue;
				if (becameActive)
				{
					Awaken(b);
				}
				else
				{
					Disable(b);
					foreach (Coroutine routine in b.coroutines) routine.finished = true;
				}
			}
			foreach (Transform child in go.transform.children.ToArray())
			{
				RefreshTree(child.gameObject, becameActive);
			}
		}

		//***********************************************************
		// Destroy
		//***********************************************************

		internal static void QueueDestroy(Object obj, float delay)
		{
			destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj.destroyed) return;
			GameObject go = obj as GameObject;
			if (go != null)
			{
				DestroyTree(go);
				go.transform.DetachFromParent();
				return;
			}
			Component c = obj as Component;
			if (c != null)
			{
				if (c is Transform)
				{
					DestroyNow(c.gameObject);
					return;
				}
				DestroyComponent(c);
				if (c.gameObject != null) c.gameObject.components.Remove(c);
				return;
			}
			obj.destroyed = true;
		}

		private static void DestroyTree(GameObject go)
		{
			foreach (Transform child in go.transform.children.ToArray()) DestroyTree(child.gameObject);
			foreach (Component c in go.components.ToArray()) DestroyComponent(c);
			go.destroyed = true;
			sceneObjects.Remove(go);
		}

		private static void DestroyComponent(Component c)
		{
			MonoBehaviour b = c as MonoBehaviour;
			if (b != null)
			{
				Disable(b);
				if (b.awoken) Send(b, "OnDestroy");
				foreach (Coroutine routine in b.coroutines) routine.finished = true;
				behaviours.Remove(b);
				invokes.RemoveAll(i => i.target == b);
			}
			c.destroyed = true;
		}

		//***********************************************************
		// Coroutines and Invoke
		//***********************************************************

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine == null) return null;
			Coroutine coroutine = new Coroutine(owner, routine);
			owner.coroutines.Add(coroutine);
			Step(coroutine);
			return coroutine;
		}

		// Runs the coroutine until it yields something to wait for, or ends.
		private static void Step(Coroutine c)
		{
			c.waitingOn = null;
			while (!c.finished && c.stack.Count > 0)
			{
				IEnumerator top = c.stack.Peek();
				bool more;
				try
				{
					more = top.MoveNext();
				}
				catch (Exception e)
				{
					Report(e);
					c.finished = true;
					break;
				}
				if (!more)
				{
					c.stack.Pop();
					continue;
				}
				object yielded = top.Current;
				if (yielded is IEnumerator nested && !(yielded is CustomYieldInstruction) && !(yielded is WWW))
				{
					c.stack.Push(nested);
					continue;
				}
				if (yielded is WaitForSeconds wait) c.resumeAt = Time.time + wait.seconds;
				c.waitingOn = yielded;
				c.yieldFrame = Time.frameCount;
				return;
			}
			c.finished = true;
		}

		private static bool Ready(Coroutine c, bool endOfFrame, bool fixedStep)
		{
			object w = c.waitingOn;
			if (w is WaitForEndOfFrame) return endOfFrame;
			if (w is WaitForFixedUpdate) return fixedStep;
			if (endOfFrame || fixedStep || c.yieldFrame == Time.frameCount) return false;
			if (w == null) return true;
			if (w is WaitForSeconds) return Time.time >= c.resumeAt;
			if (w is WWW www) return www.isDone;
			if (w is Coroutine other) return other.finished;
			if (w is CustomYieldInstruction custom) return !custom.keepWaiting;
			if (w is AsyncOperation op) return op.isDone;
			return true;
		}

		private static void RunCoroutines(bool endOfFrame, bool fixedStep)
		{
			foreach (MonoBehaviour b in behaviours.ToArray())
			{
				if (b.coroutines.Count == 0) continue;
				foreach (Coroutine c in b.coroutines.ToArray())
				{
					if (!c.finished && Ready(c, endOfFrame, fixedStep)) Step(c);
				}
				b.coroutines.RemoveAll(c => c.finished);
			}
		}

		internal static void AddInvoke(MonoBehaviour target, string method, float time, float repeat)
		{
			invokes.Add(new InvokeEntry { target = target, method = method, time = Time.time + time, repeat = repeat });
		}

		internal static void CancelInvoke(MonoBehaviour target, string method)
		{
			invokes.RemoveAll(i => i.target == target && (method == null || i.method == method));
		}

		internal static bool IsInvoking(MonoBehaviour target, string method)
		{
			return invokes.Exists(i => i.target == target && i.method == method);
		}

		private static void RunInvokes()
		{
			foreach (InvokeEntry entry in invokes.ToArray())
			{
				if (entry.time > Time.time || !invokes.Contains(entry)) continue;
				if (entry.repeat > 0f) entry.time += entry.repeat;
				else invokes.Remove(entry);
				if (entry.target.destroyed) continue;
				Send(entry.target, entry.method);
			}
		}

		//***********************************************************
		// Frame
		//***********************************************************

		// Runs one frame of deltaTime seconds.
		public static void Frame(float deltaTime)
		{
			Time.BeginFrame(deltaTime);
			Input.BeginFrame();
			DeliverMessages();

			foreach (MonoBehaviour b in behaviours.ToArray())
			{
				if (!b.started && !b.destroyed && b.isActiveAndEnabled)
				{
					b.started = true;
					Send(b, "Start");
				}
			}

			while (Time.NextFixedStep())
			{
				// Physics steps before FixedUpdate in this stub, while Unity runs FixedUpdate
				// first and simulates physics after it.
				Physics.Step();
				RunMessage("FixedUpdate");
				RunCoroutines(false, true);
			}
			Time.EndFixedSteps();

			RunMessage("Update");
			// Animators update before the coroutines that yielded null or waited, while Unity
			// resumes those coroutines first and updates its animation just before LateUpdate.
			Animator.UpdateAnimators();
			RunCoroutines(false, false);
			RunInvokes();
			RunMessage("LateUpdate");
			RunCoroutines(true, false);

			foreach (KeyValuePair<Object, float> entry in destroyQueue.ToArray())
			{
				if (entry.Value > Time.time) continue;
				destroyQueue.Remove(entry);
				DestroyNow(entry.Key);
			}
			Input.EndFrame();
		}

		// Runs frames of deltaTime until the given seconds have passed.
		public static void Run(float seconds, float deltaTime = 1f / 60f)
		{
			for (float t = 0f; t < seconds && !QuitRequested; t += deltaTime) Frame(deltaTime);
		}

		private static void RunMessage(string message)
		{
			foreach (MonoBehaviour b in behaviours.ToArray())
			{
				if (b.started && !b.destroyed && b.isActiveAndEnabled) Send(b, message);
			}
		}
	}

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; } = true;
		public float progress { get { return isDone ? 1f : 0f; } }
	}
}
