// Stand-in for NGUI's EventDelegate (NGUI can't be had here): a target MonoBehaviour and a method name, called by
// reflection with the values of its parameters, as NGUI does for onClick, onChange, onSubmit and onFinished lists.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine;
using Object = UnityEngine.Object;

[Serializable]
public class EventDelegate
{
	[Serializable]
	public class Parameter
	{
		public Object obj;
		public string field;

		[NonSerialized] private object mValue;
		[NonSerialized] public Type expectedType = typeof(void);

		public Parameter() { }
		public Parameter(Object obj, string field) { this.obj = obj; this.field = field; }
		public Parameter(object val) { mValue = val; }

		// The value passed to the method: a set value, else the named field or property of obj, else obj itself.
		public object value
		{
			get
			{
				if (mValue != null) return mValue;
				if (obj != null && !string.IsNullOrEmpty(this.field))
				{
					Type type = obj.GetType();
					PropertyInfo p = type.GetProperty(this.field);
					if (p != null) return p.GetValue(obj, null);
					FieldInfo f = type.GetField(this.field);
					if (f != null) return f.GetValue(obj);
				}
				if (obj != null) return obj;
				// When no value, field or object is set, a value-type parameter gets its default
				// (0, false) in this stub. NGUI instead returns null for a value type here.
				return expectedType != null && expectedType.IsValueType && expectedType != typeof(void) ? Activator.CreateInstance(expectedType) : null;
			}
			set { mValue = value; }
		}
	}

	public delegate void Callback();

	[SerializeField] private MonoBehaviour mTarget;
	[SerializeField] private string mMethodName;
	[SerializeField] private Parameter[] mParameters;
	public bool oneShot;

	[NonSerialized] private Callback mCachedCallback;
	[NonSerialized] private bool mRawDelegate;
	[NonSerialized] private bool mCached;
	[NonSerialized] private MethodInfo mMethod;

	public EventDelegate() { }
	public EventDelegate(Callback call) { Set(call); }
	public EventDelegate(MonoBehaviour target, string methodName) { Set(target, methodName); }

	public MonoBehaviour target
	{
		get { return mTarget; }
		set { Set(value, mMethodName); }
	}

	public string methodName
	{
		get { return mMethodName; }
		set { Set(mTarget, value); }
	}

	// Sized from the target method's parameters on first use, as NGUI does.
	public Parameter[] parameters
	{
		get
		{
			if (!mCached) Cache();
			return mParameters;
		}
	}

	public bool isValid
	{
		get { return (mRawDelegate && mCachedCallback != null) || (mTarget != null && !string.IsNullOrEmpty(mMethodName)); }
	}

	public void Set(Callback call)
	{
		Clear();
		if (call == null) return;
		mTarget = call.Target as MonoBehaviour;
		if (mTarget == null)
		{
			mRawDelegate = true;
			mCachedCallback = call;
			mMethodName = null;
		}
		else
		{
			mMethodName = call.Method.Name;
		}
	}

	public void Set(MonoBehaviour target, string methodName)
	{
		Clear();
		mTarget = target;
		mMethodName = methodName;
	}

	public void Clear()
	{
		mTarget = null;
		mMethodName = null;
		mRawDelegate = false;
		mCachedCallback = null;
		mParameters = null;
		mCached = false;
		mMethod = null;
	}

	private void Cache()
	{
		mCached = true;
		if (mRawDelegate || mTarget == null || string.IsNullOrEmpty(mMethodName)) return;
		mMethod = null;
		for (Type type = mTarget.GetType(); type != null && mMethod == null; type = type.BaseType)
		{
			foreach (MethodInfo m in type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				if (m.Name != mMethodName || m.IsGenericMethodDefinition) continue;
				if (mMethod == null || (mParameters != null && m.GetParameters().Length == mParameters.Length)) mMethod = m;
			}
		}
		if (mMethod == null)
		{
			Debug.LogError("Could not find method '" + mMethodName + "' on " + mTarget.GetType());
			return;
		}
		ParameterInfo[] infos = mMethod.GetParameters();
		if (infos.Length == 0)
		{
			mParameters = null;
			return;
		}
		if (mParameters == null || mParameters.Length != infos.Length)
		{
			mParameters = new Parameter[infos.Length];
			for (int i = 0; i < infos.Length; ++i) mParameters[i] = new Parameter();
		}
		for (int i = 0; i < infos.Length; ++i) mParameters[i].expectedType = infos[i].ParameterType;
	}

	public bool Execute()
	{
		if (!mCached) Cache();
		if (mRawDelegate)
		{
			if (mCachedCallback == null) return false;
			mCachedCallback();
			return true;
		}
		if (mMethod == null || mTarget == null) return false;
		object[] args = null;
		if (mParameters != null && mParameters.Length > 0)
		{
			args = new object[mParameters.Length];
			for (int i = 0; i < args.Length; ++i) args[i] = mParameters[i] == null ? null : mParameters[i].value;
		}
		try
		{
			mMethod.Invoke(mTarget, args);
		}
		catch (TargetInvocationException e) when (e.InnerException != null)
		{
			ExceptionDispatchInfo.Capture(e.InnerException).Throw();
		}
		return true;
	}

	public override bool Equals(object obj)
	{
		if (obj == null) return !isValid;
		if (obj is Callback callback)
		{
			if (callback.Equals(mCachedCallback)) return true;
			return mTarget == (callback.Target as MonoBehaviour) && mMethodName == callback.Method.Name;
		}
		EventDelegate del = obj as EventDelegate;
		if (del == null) return false;
		if (ReferenceEquals(del, this)) return true;
		// Two raw delegates are equal here only if their callbacks are equal. NGUI compares only
		// target and method name, so in NGUI any two raw delegates count as equal.
		if (mRawDelegate || del.mRawDelegate) return mRawDelegate == del.mRawDelegate && Equals(mCachedCallback, del.mCachedCallback);
		return mTarget == del.mTarget && mMethodName == del.mMethodName;
	}

	public override int GetHashCode()
	{
		return 0;
	}

	public override string ToString()
	{
		if (mRawDelegate) return mCachedCallback == null ? "[delegate]" : mCachedCallback.Method.Name;
		return mTarget == null ? "[none]" : mTarget.GetType().Name + "/" + mMethodName;
	}

	//***********************************************************
	// Lists
	//***********************************************************

	public static void Execute(List<EventDelegate> list)
	{
		if (list == null) return;
		for (int i = 0; i < list.Count; )
		{
			EventDelegate del = list[i];
			if (del != null)
			{
				del.Execute();
				if (i >= list.Count) break;
				if (list[i] != del) continue;
				if (del.oneShot)
				{
					list.RemoveAt(i);
					continue;
				}
			}
			++i;
		}
	}

	public static bool IsValid(List<EventDelegate> list)
	{
		if (list == null) return false;
		foreach (EventDelegate del in list)
		{
			if (del != null && del.isValid) return true;
		}
		return false;
	}

	public static EventDelegate Set(List<EventDelegate> list, Callback callback)
	{
		if (list == null) return null;
		EventDelegate del = new EventDelegate(callback);
		list.Clear();
		list.Add(del);
		return del;
	}

	public static void Set(List<EventDelegate> list, EventDelegate del)
	{
		if (list == null) return;
		list.Clear();
		list.Add(del);
	}

	public static EventDelegate Add(List<EventDelegate> list, Callback callback)
	{
		return Add(list, callback, false);
	}

	public static EventDelegate Add(List<EventDelegate> list, Callback callback, bool oneShot)
	{
		if (list == null) return null;
		foreach (EventDelegate d in list)
		{
			if (d != null && d.Equals(callback)) return d;
		}
		EventDelegate del = new EventDelegate(callback);
		del.oneShot = oneShot;
		list.Add(del);
		return del;
	}

	public static void Add(List<EventDelegate> list, EventDelegate ev)
	{
		Add(list, ev, ev != null && ev.oneShot);
	}

	// Like NGUI: a delegate already in the list (same target and method) is not added twice; else a copy goes in.
	public static void Add(List<EventDelegate> list, EventDelegate ev, bool oneShot)
	{
		if (list == null || ev == null) return;
		if (ev.mRawDelegate)
		{
			Add(list, ev.mCachedCallback, oneShot);
			return;
		}
		foreach (EventDelegate d in list)
		{
			if (d != null && d.Equals(ev)) return;
		}
		EventDelegate copy = new EventDelegate(ev.target, ev.methodName);
		copy.oneShot = oneShot;
		if (ev.mParameters != null && ev.mParameters.Length > 0)
		{
			copy.mParameters = new Parameter[ev.mParameters.Length];
			for (int i = 0; i < ev.mParameters.Length; ++i) copy.mParameters[i] = ev.mParameters[i];
		}
		list.Add(copy);
	}

	public static bool Remove(List<EventDelegate> list, Callback callback)
	{
		if (list == null) return false;
		for (int i = 0; i < list.Count; ++i)
		{
			if (list[i] != null && list[i].Equals(callback))
			{
				list.RemoveAt(i);
				return true;
			}
		}
		return false;
	}

	public static bool Remove(List<EventDelegate> list, EventDelegate ev)
	{
		if (list == null) return false;
		for (int i = 0; i < list.Count; ++i)
		{
			if (list[i] != null && list[i].Equals(ev))
			{
				list.RemoveAt(i);
				return true;
			}
		}
		return false;
	}
}
