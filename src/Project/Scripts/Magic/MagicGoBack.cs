/*
 * Returns a field unit to its owner's hand: a card effect plays on the unit, the unit's materials
 * fade to transparent, and the unit is removed and recreated as a hand card. SetArguments takes
 * the target from argument 0. OnFire starts the effect on the unit at the target's map index,
 * hides its field label and saves the type, account, team and id needed after the unit dies.
 * OnUpdate then runs five sub-states in order: swap materials to the semi-transparent shader, wait
 * for the animation, fade the alpha, wait for the effect to go away, and swap the unit for a card.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class MagicGoBack : Magic
{
	#region public - 상수

	/// <summary>
	/// The shader swapped in by OnActionAddMaterials, and the color property that the fade changes.
	/// </summary>
	public const string ShaderName = "Custom/SemiTransparent";
	public const string ShaderColorNameColor = "_Color";
	/// <summary>
	/// Child objects whose names contain these strings are hidden before the fade.
	/// </summary>
	public const string GameObjectNameShadow = "Shadow";
	public const string GameObjectNameMark = "Mark";
	#endregion

	#region private - 타입 선언

	private enum SubState
	{
		ActionAddMaterials,
		ProcessStartAnimation,
		ProcessAlpha,
		ProcessEndAnimation,
		ActionChangeToCard,
	}
	#endregion

	#region private - 상수

	/// <summary>
	/// Fade rate: each frame the color moves deltaTime × 6 of the way toward clear.
	/// </summary>
	private const float Speed = 6.0f;
	/// <summary>
	/// Alpha at or below this counts as fully clear.
	/// </summary>
	private const float ColorClear = 0.01f;
	/// <summary>
	/// Normalized time on animation layer 0 of the effect that must pass before fading starts.
	/// </summary>
	private const float AlphaTime = 0.27f;
	#endregion

	#region private - 변수

	private SubState subState;
	private Animator animator;
	private Identifier.Type targetType;
	private int account;
	private Identifier.Team team;
	private int id;
	private Identifier identifierTarget;
	private GameWnd gameWnd;
	private MapManager mapManager;
	private EffectManager effectManager;
	/// <summary>
	/// Material instances collected from the target's renderers; rebuilt each time
	/// OnActionAddMaterials runs.
	/// </summary>
	private List<Material> materials = new List<Material>();
	#endregion

	#region protected - 메소드 - 기본

	protected override void SetType()
	{
		type = Type.GoBack;
	}

	protected override void OnInit()
	{
		TopWnd topWnd = MonoSingleton<UtilManager>.Instance.FindComponent<TopWnd>("TopWnd");
		if (topWnd == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}
		gameWnd = topWnd.FindChild(WndType.Game) as GameWnd;
		if (gameWnd == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(2);
			return;
		}
		effectManager = MonoSingleton<UtilManager>.Instance.FindComponent<EffectManager>("EffectManager");
		if (effectManager == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(3);
			return;
		}
		mapManager = MonoSingleton<UtilManager>.Instance.FindComponent<MapManager>("MapManager");
		if (mapManager == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(4);
			return;
		}
	}

	protected override void SetArguments()
	{
		identifierTarget = (Identifier)GetArgument(0);
		if (identifierTarget == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}
	}

	protected override void OnFire()
	{
		if (mapManager == null || effectManager == null || identifierTarget == null || gameWnd == null)
		{
			End();
			return;
		}

		Identifier magicTarget = mapManager.FindIdentifier(identifierTarget.MapIndex);
		if (magicTarget == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}

		Effect effect = effectManager.Create(Effect.Type.GoBack, magicTarget.transform, identifierTarget.transform, true, true);
		if (effect == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(2);
			return;
		}
		animator = effect.GetComponent<Animator>();
		if (animator == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(3);
			return;
		}
		// Values are saved now because the target is removed in OnActionChangeToCard before
		// CreateUnit uses them.
		gameWnd.TheFieldUnitWnd.SetActive(identifierTarget.Id, false);
		targetType = identifierTarget.TheType;
		account = identifierTarget.Account;
		team = identifierTarget.TheTeam;
		id = identifierTarget.Id;
		subState = SubState.ActionAddMaterials;
	}

	protected override void OnUpdate()
	{
		if (subState == SubState.ActionAddMaterials)
		{
			OnActionAddMaterials();
		}
		else if (subState == SubState.ProcessStartAnimation)
		{
			OnProcessAnimation();
		}
		else if (subState == SubState.ProcessAlpha)
		{
			OnProcessAlpha();
		}
		else if (subState == SubState.ProcessEndAnimation)
		{
			OnProcessEndAnimation();
		}
		else if (subState == SubState.ActionChangeToCard)
		{
			OnActionChangeToCard();
		}
	}
	#endregion

	#region private - 메소드

	private void OnActionAddMaterials()
	{
		materials.Clear();

		if (identifierTarget == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}
		// Only the grandchildren of the target's transform are checked; deeper objects are not
		// visited.
		foreach (Transform transform in identifierTarget.transform)
		{
			foreach (Transform child in transform)
			{
				if (child.name.Contains(GameObjectNameShadow))
				{
					child.gameObject.SetActive(false);
				}
				if (child.name.Contains(GameObjectNameMark))
				{
					child.gameObject.SetActive(false);
				}

				SkinnedMeshRenderer renderer = child.GetComponent<SkinnedMeshRenderer>();
				if (renderer == null)
				{
					continue;
				}

				for (int i = 0; i < renderer.sharedMaterials.Length; i++)
				{
					if (renderer.sharedMaterials[i] == null)
					{
						continue;
					}

					// If the shader is missing, the method returns before changing subState, so it
					// runs again next frame.
					Shader shader = Shader.Find(ShaderName);
					if (shader == null)
					{
						MonoSingleton<CLog>.Instance.ErrorLog();
						return;
					}

					// Reading renderer.materials gives this renderer its own material instances,
					// so the fade changes only this unit and not the shared asset. A renderQueue
					// of -1 makes each material use its shader's queue.
					renderer.materials[i].shader = shader;
					renderer.materials[i].renderQueue = -1;
					materials.Add(renderer.materials[i]);
				}
			}
		}

		subState = SubState.ProcessStartAnimation;
	}

	private void OnProcessAnimation()
	{
		if (animator == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			subState = SubState.ActionChangeToCard;
			return;
		}

		// Waits until the effect animation passes 0.27 of its normalized time; without an
		// animator, the spell skips straight to the card swap.
		if (animator.GetCurrentAnimatorStateInfo(0).normalizedTime < AlphaTime)
		{
			return;
		}
		subState = SubState.ProcessAlpha;
	}

	private void OnProcessAlpha()
	{
		bool alphaClear = true;

		foreach (var material in materials)
		{
			Color originalColor = material.GetColor(ShaderColorNameColor);
			if (originalColor.a <= ColorClear)
			{
				continue;
			}
			// Exponential approach: at 60 fps the factor is about 0.1, so alpha 1.0 drops to 0.9,
			// then 0.81 and so on, passing 0.01 after about 44 frames.
			Color lerpColor = Color.Lerp(originalColor, Color.clear, Time.deltaTime * Speed);
			material.SetColor(ShaderColorNameColor, lerpColor);
			// Any material still above the threshold keeps the fade going for another frame.
			alphaClear = false;
		}

		if (alphaClear == false)
		{
			return;
		}

		subState = SubState.ProcessEndAnimation;
	}

	private void OnProcessEndAnimation()
	{
		// Waits for the effect object to be destroyed; Unity reports a destroyed Animator as null.
		if (animator != null)
		{
			return;
		}
		subState = SubState.ActionChangeToCard;
	}

	private void OnActionChangeToCard()
	{
		if (unitManager == null || identifierTarget == null || gameWnd == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}

		// The field unit is removed before a card with the same id is created.
		unitManager.DieUnit(identifierTarget.Id);
		CreateUnit();
		// The hand count for the saved team grows by one even when CreateUnit makes no card for
		// that team.
		gameWnd.TheQuantityInfoWnd.PlusHand(team, 1);
		End();
	}

	private void CreateUnit()
	{

		if (unitManager == null || gameWnd == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}
		// Only the local team gets a card object and a hand window entry.
		if (team != Identifier.Team.My)
		{
			return;
		}
		// The card takes the next inactive map index, is hidden and is marked as in hand before
		// the hand window loads it by id.
		Identifier theCard = unitManager.CreateUnit(targetType, account, unitManager.GetNextInactiveMapIndexer(), id);
		if (theCard == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(2);
			return;
		}
		MonoSingleton<UtilManager>.Instance.SetActiveObject(theCard.transform, false);
		theCard.TheState = Identifier.State.Hand;
		gameWnd.TheHandCardWnd.Load(id);
	}
	#endregion
}
