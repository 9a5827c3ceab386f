/*
 * Generic base for components that drive a child Animator through two enums, one naming Animator
 * parameters and one naming Base Layer states. Awake finds the Animator and caches a hash for
 * every enum member, so each member name must match a parameter or state name in the controller.
 * Methods that take an enum look it up in these tables and do nothing when it is absent, as
 * happens for every enum when Awake found no Animator.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Animator Controller기능의 부모 클래스
/// </summary>
public class AnimatorBase<TempleteEnumParameter, TempleteEnumState> : MonoBehaviour
{
	protected Animator animator;
	protected IDictionary<TempleteEnumParameter, int> animationParameters; //<Animation Parameter, Hash Index>
	protected IDictionary<TempleteEnumState, int> animationStates;	//<Animation State, Hash Index>
	protected enum LayerIndex
	{
		BaseLayer = 0,
		SecondLayer = 1,
	};

	public AnimatorBase()
	{
		animationParameters = new Dictionary<TempleteEnumParameter, int>();
		animationStates = new Dictionary<TempleteEnumState, int>();
	}

	private void Awake()
	{
		animator = GetComponentInChildren<Animator>();
		if(animator == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}

		animationParameters.Clear();
		foreach(TempleteEnumParameter theEnum in Enum.GetValues(typeof(TempleteEnumParameter)))
		{
			animationParameters.Add(theEnum, Animator.StringToHash(theEnum.ToString()));
		}

		animationStates.Clear();
		foreach(TempleteEnumState theEnum in Enum.GetValues(typeof(TempleteEnumState)))
		{
			// State hashes carry the "Base Layer." prefix so they equal the fullPathHash that
			// IsAnimation reads; a state on the second layer would never match.
			animationStates.Add(theEnum, Animator.StringToHash("Base Layer." + theEnum.ToString()));
		}
	}

	public virtual void SetAnimation(TempleteEnumParameter theParameter, bool action)
	{
		if(animationParameters.ContainsKey(theParameter) == false)
			return;

		animator.SetBool(animationParameters[theParameter], action);
	}

	public virtual void SetAnimation(TempleteEnumParameter theParameter)
	{
		if(animationParameters.ContainsKey(theParameter) == false)
			return;

		animator.SetTrigger(animationParameters[theParameter]);
	}

	public virtual void PlayAnimation(TempleteEnumState theState)
	{
		if(animationStates.ContainsKey(theState) == false)
			return;

		// Plays by name rather than by cached hash, on the first layer holding that state (-1),
		// restarting at normalized time 0.
		animator.Play(theState.ToString(), -1, 0.0f);
	}

	public virtual bool IsAnimation(TempleteEnumState theState)
	{
		if(animationStates.ContainsKey(theState) == false)
			return false;

		if(animator.GetCurrentAnimatorStateInfo((int)LayerIndex.BaseLayer).fullPathHash == animationStates[theState])
			return true;
		return false;
	}

	public virtual float GetCurrentNormalizedTime()
	{
		return animator.GetCurrentAnimatorStateInfo((int)LayerIndex.BaseLayer).normalizedTime;
	}

	public void SetEnabled(bool enabled)
	{
		animator.enabled = enabled;
	}

	/// <summary>
	/// Passing true gives the base layer full weight and mutes layer 1; false does the reverse.
	/// </summary>
	public void SetToggleLayer(bool baseLayer)
	{
		if(baseLayer)
		{
			animator.SetLayerWeight((int)LayerIndex.BaseLayer, 1);
			animator.SetLayerWeight((int)LayerIndex.SecondLayer, 0);
		}
		else
		{
			animator.SetLayerWeight((int)LayerIndex.BaseLayer, 0);
			animator.SetLayerWeight((int)LayerIndex.SecondLayer, 1);
		}
	}

	public bool IsParameterBool(TempleteEnumParameter theParameter)
	{
		if(animationParameters.ContainsKey(theParameter) == false)
			return false;

		return animator.GetBool(animationParameters[theParameter]);
	}
}
