using UnityEngine;

/// <summary>
/// A setter of opponent's summon item panels.
/// </summary>
public class OpponentSummonPanelSetter
{
    // A MAX count of panel.
    private const int SummonMAX = 4;
    // A MAX count of cycle.
    private const int SummonCycleMAX = (SummonMAX + SummonMAX - 1);
    // A type of child.
    private Identifier.Type identifierType;
    // A state.
     enum State
    {
        Acyclic,      // Not cycle.
        Cycle,        // Cycle.
    }
    // A state.
    State state;
    // A count of children.
    private int childCount;
    // Positions.
    private System.Collections.Generic.SortedDictionary<int, Vector3> positions = new System.Collections.Generic.SortedDictionary<int, Vector3>();
    // A base depth.
    private int baseDepths = 16;
    /// <summary>
    /// A child type.
    /// </summary>
    public Identifier.Type ChildType
    {
        get
        {
            return identifierType;
        }
        set
        {
            identifierType = value;
        }
    }
    /// <summary>
    /// Initialize.
    /// </summary>
    public void Init()
    {
        AddPositions();
    }
    /// <summary>
    /// Add positions.
    /// </summary>
    private void AddPositions()
    {
        positions.Clear();
        positions.Add(1, new Vector3(220f, 307f, 0f));
        positions.Add(2, new Vector3(282f, 307f, 0f));
        positions.Add(3, new Vector3(344f, 307f, 0f));
        positions.Add(4, new Vector3(406f, 307f, 0f));
    }
    /// <summary>
    /// Reset panels of children.
    /// </summary>
    /// <param name="panels">Some panels includes children.</param>
    public void ResetPanels(System.Collections.Generic.IDictionary<int, Transform> panels)
    {
        // i never changes, so every panel goes back to the first slot.
        int i = 1;

        // Guards against a call before Init has filled the slots.
        if (positions.ContainsKey(i) == false)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        foreach (System.Collections.Generic.KeyValuePair<int, Transform> kvp in panels)
        {
            // Has the child.
            if (kvp.Value.childCount != 0)
            {
                DestroyPanelChild(kvp.Value);
            }
            TweenPosition tweenPosition = kvp.Value.GetComponent<TweenPosition>();
            if (tweenPosition == null)
            {
                continue;
            }
            // The panel is placed at slot 1 at once, and the tween's end is set there too.
            tweenPosition.value = positions[i];
            tweenPosition.to = positions[i];
            RestartTween(tweenPosition);
        }

        // Update the state of panel setter.
        state = State.Acyclic;

        // Reset child count.
        childCount = 0;
    }
    /// <summary>
    /// Destroy the panel child.
    /// </summary>
    /// <param name="panel">Destroyed panel.</param>
    private void DestroyPanelChild(Transform panel)
    {
        if (panel == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        NGUITools.DestroyChildren(panel);
    }
    /// <summary>
    /// Restart a tween.
    /// </summary>
    /// <param name="tweener">A tweener.</param>
    private void RestartTween(UITweener tweener)
    {
        if (tweener == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        tweener.enabled = true;
        tweener.tweenFactor = 0.0f;
        tweener.delay = 0.3f;
        tweener.duration = 0.15f;
        tweener.PlayForward();
    }
    /// <summary>
    /// Add some panels of child.
    /// </summary>
    /// <param name="panels">Some panels to add the child.</param>
    /// <param name="prefab">The game object of child.</param>
    public void AddPanelChild(System.Collections.Generic.IDictionary<int, Transform> panels, GameObject prefab)
    {
        if (panels == null || prefab == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        // Max count.
        if (childCount >= SummonMAX)
        {
            // Set cycle.
            state = State.Cycle;
            DestroyPanelChild(panels[childCount - SummonMAX + 1]);
        }

        // Fills the first empty panel in the dictionary's enumeration order.
        foreach (System.Collections.Generic.KeyValuePair<int, Transform> kvp in panels)
        {
            // Already has a child.
            if (kvp.Value.transform.childCount != 0)
            {
                continue;
            }
            GameObject child = NGUITools.AddChild(kvp.Value.gameObject, prefab);
            if (child == null)
            {
                MonoSingleton<CLog>.Instance.ErrorLog(2);
                // Returning here skips childCount++ and UpdatePanels.
                return;
            }
            GameCardItemSmall gameCardItemSmall = child.GetComponent<GameCardItemSmall>();
            if (gameCardItemSmall == null)
            {
                MonoSingleton<CLog>.Instance.ErrorLog(3);
                return;
            }
            gameCardItemSmall.Init();
            // UpdatePanels resets identifierType to None, so ChildType must be set before every
            // call.
            gameCardItemSmall.Load(identifierType, 1);
            gameCardItemSmall.gameObject.AddComponent<ButtonClicker>();
            // Make up deviation.
            gameCardItemSmall.transform.localPosition = new Vector3(-2.34f, 0.63f);
            gameCardItemSmall.transform.localScale = Vector3.one * 0.65f;

            // Update the depth of card.
            UpdateCardDepth(gameCardItemSmall.gameObject);
            // Change a font and an atlas.
            MonoSingleton<UtilManager>.Instance.SetFontAndAtlas(child.transform);

            childCount++;
            // Only cycle.
            if (childCount > SummonCycleMAX)
            {
                // Wraps the count, for example 7 to 8 becomes 4, so the freed-panel index above
                // cycles through 1 to 4.
                childCount = SummonMAX;
            }
            // Only one child is added per call.
            break;
        }

        // Update child.
        UpdatePanels(panels);
    }
    /// <summary>
    /// Update some panels.
    /// </summary>
    /// <param name="panels">Some panels to update the child.</param>
    private void UpdatePanels(System.Collections.Generic.IDictionary<int, Transform> panels)
    {
        foreach (System.Collections.Generic.KeyValuePair<int, Transform> kvp in panels)
        {
            // Nothing.
            if (kvp.Value.childCount == 0)
            {
                continue;
            }

            // The newest card gets slot 1. For example, with childCount 3, panel 1 gets slot 3,
            // panel 2 gets slot 2 and panel 3 gets slot 1.
            SetTweenPosition(panels, kvp.Value, childCount - kvp.Key + 1);
        }

        // Reset a child type.
        identifierType = Identifier.Type.None;
    }
    /// <summary>
    /// Set a tween position.
    /// </summary>
    /// <param name="panels">Some panels to have the child.</param>
    /// <param name="theTransform">A transform to set a tween position.</param>
    /// <param name="index">An index.</param>
    private void SetTweenPosition(System.Collections.Generic.IDictionary<int, Transform> panels, Transform theTransform, int index)
    {
        // Not possible.
        if (index < 0)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        if (index > panels.Count)
        {
            // Folds cycled counts back into range, for example 5 becomes 1.
            index -= SummonMAX;
        }

        TweenPosition tweenPosition = theTransform.GetComponent<TweenPosition>();
        if (tweenPosition == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }

        // The first index of cycle state.
        if (index == 1 && state == State.Cycle)
        {
            // In the cycle state, the refilled panel jumps straight to slot 1 instead of sliding
            // across from the far end.
            tweenPosition.transform.localPosition = positions[index];
        }
        else
        {
            // The slide starts from the current position, so an interrupted move carries on.
            tweenPosition.from = tweenPosition.transform.localPosition;
            tweenPosition.to = positions[index];

            SetTween(tweenPosition);
        }
    }
    /// <summary>
    /// Set a tween.
    /// </summary>
    /// <param name="tweener">A tweener.</param>
    private void SetTween(UITweener tweener)
    {
        if (tweener == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        tweener.enabled = true;
        tweener.tweenFactor = 0.0f;
        tweener.delay = 0.0f;
        tweener.duration = 0.2f;
        tweener.PlayForward();
    }
    /// <summary>
    /// Update the depth of card.
    /// </summary>
    /// <param name="theGameObejct">Any game object to update.</param>
    public void UpdateCardDepth(GameObject theGameObejct)
    {
        if (theGameObejct == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        UIPanel[] components = theGameObejct.GetComponentsInChildren<UIPanel>();
        int depthAdvanced = 0;
        foreach (UIPanel uiPanel in components)
        {
            // Panels under the card get depths 16, 17 and so on, in GetComponentsInChildren order.
            uiPanel.depth = baseDepths + depthAdvanced;
            depthAdvanced++;
        }
    }
}
