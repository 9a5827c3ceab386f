/*
 * Keeps every MeshRenderer under this object drawing in the render queue of an assigned UI panel,
 * reapplying the panel's startingRenderQueue to each child material on every Update; nothing
 * happens until SetPanel is called.
 */
using GALRIVO;
using UnityEngine;

public class LoadingCircle : MonoBehaviour
{
    private UIPanel panel;

    public void SetPanel(UIPanel thePanel)
    {
        this.panel = thePanel;
    }

    private void Update()
    {
        this.UpdateRenderQueue();
    }

    private void UpdateRenderQueue()
    {
        if (this.panel == null)
        {
            return;
        }
        MeshRenderer[] componentsInChildren = base.transform.GetComponentsInChildren<MeshRenderer>();
        if (componentsInChildren == null)
        {
            return;
        }
        for (int i = 0; i < componentsInChildren.Length; i++)
        {
            MeshRenderer meshRenderer = componentsInChildren[i];
            meshRenderer.material.renderQueue = this.panel.startingRenderQueue;
        }
    }
}
