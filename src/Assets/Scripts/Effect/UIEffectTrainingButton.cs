/*
 * Puts a particle effect on a training-tutorial button. Render order comes from the
 * "GameTrainingTutorialWnd/Panel" UIPanel found under the game window, not from the transform
 * passed as argument 0. OnCreate hands that panel to the UIParticleRenderQueueChange in the
 * effect's hierarchy and then parents the effect to the argument at the local origin. OnUpdate
 * sets the MeshRenderer of each direct child to the panel's starting render queue.
 */
using UnityEngine;

public class UIEffectTrainingButton : Effect
{

    const string PanelCardName = "GameTrainingTutorialWnd/Panel";
    Transform parentTransform = null;
    UIPanel panel = null;

    public UIEffectTrainingButton()
        : base()
    {
    }

    protected override void SetType()
    {
        type = Type.UITrainingButton;
    }

    protected override void SetArguments()
    {
        parentTransform = GetArgument(0) as Transform;
    }

    protected override void OnCreate()
    {
        // Unlike the other lookups, no name is given here, so the GameWnd is found by type alone.
        GameWnd gameWnd = UtilManager.Instance.FindComponent<GameWnd>();

        if (gameWnd == null)
        {
            CLog.Instance.ErrorLog(1);
            return;
        }

        panel = UtilManager.Instance.GetChild<UIPanel>(PanelCardName, gameWnd.transform);

        if (panel == null)
        {
            CLog.Instance.ErrorLog(2);
            return;
        }

        UIParticleRenderQueueChange uiParticleRenderQueueChange = GetComponentInChildren<UIParticleRenderQueueChange>();

        if (uiParticleRenderQueueChange == null)
        {
            CLog.Instance.ErrorLog(3);
            return;
        }
        uiParticleRenderQueueChange.OnInit(panel);

        // localScale is not set here, so the effect keeps whatever scale the reparenting leaves it
        // with.
        transform.parent = parentTransform;
        transform.localPosition = Vector3.zero;
    }

    protected override void OnUpdate()
    {
        if (panel == null)
        {
            return;
        }

        // Enumerating a Transform visits only its direct children. MeshRenderers deeper down, or
        // on this object itself, are not updated.
        foreach (Transform child in transform)
        {
            MeshRenderer particleRenderer = child.GetComponent<MeshRenderer>();

            if (particleRenderer == null)
            {
                continue;
            }

            particleRenderer.material.renderQueue = panel.startingRenderQueue;
        }
    }
}
