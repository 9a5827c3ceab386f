/*
 * Child window that lists the buffs on one unit as BuffCardItem cards in a UIGrid. ShowBuff clears
 * the previous cards and instantiates cards for up to MaxBuffCount of the last buffs from prefab
 * 0. It then moves the panel according to whether the unit is a leader and how many buffs it has,
 * and asks the grid to reposition. It relies on OnInit having found the grid and the panel.
 */
using UnityEngine;

public class BuffWnd : Wnd
{
    /// <summary>
    /// Size of the index window scanned per call: only the last five Buff components are
    /// considered.
    /// </summary>
    private const int MaxBuffCount = 5;
    private const string PanelName = "PanelBuff";
    private const string GridName = "PanelBuff/Grid";
    private Transform grid;
    private UIPanel panel;
    /// <summary>
    /// The first position is for non-leaders; the other two are for leaders, chosen by buff count.
    /// </summary>
    private Vector3 originalPanelPostion = new Vector3(325.4f, 133.0f);
    private Vector3 leaderPanelPostion = new Vector3(325.4f, 20.0f);
    private Vector3 leaderPanelPostion2 = new Vector3(325.4f, 80.0f);

    public override void SetType()
    {
        this.wndType = WndType.Buff;
    }

    protected override void OnInit()
    {
        grid = transform.FindChild(GridName);

        if (grid == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        panel = MonoSingleton<UtilManager>.Instance.GetChild<UIPanel>(PanelName, transform);

        if (panel == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }
    }

    /// <summary>
    /// Returns false when there are no buffs or a prefab or card step fails. Otherwise returns
    /// true, even if every buff was skipped and no card was added.
    /// </summary>
    public bool ShowBuff(Identifier identifier)
    {
        DestroyGridChilds();
        Buff[] buffs = identifier.GetComponents<Buff>();

        if (buffs == null ||
            buffs.Length == 0)
        {
            return false;
        }

        var prefab = GetPrefab(0);

        if (prefab == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return false;
        }

        // Walks from the end so later components appear first. With 8 buffs, indexes 7 down to 3
        // are visited, and the loop breaks at 2 because 8 - 5 > 2.
        for (int i = (buffs.Length - 1); 0 <= i; i--)
        {
            if ((buffs.Length - MaxBuffCount) > i)
            {
                break;
            }

            // Buffs with no explanation get no card but still use up one of the five slots.
            if (buffs[i].GetExplanation() == string.Empty)
            {
                continue;
            };

            GameObject cardItemObject = NGUITools.AddChild(grid.gameObject, prefab);

            if (cardItemObject == null)
            {
                MonoSingleton<CLog>.Instance.ErrorLog(2);
                return false;
            }

            var buffCardItem = cardItemObject.GetComponentInChildren<BuffCardItem>();

            if (buffCardItem == null)
            {
                MonoSingleton<CLog>.Instance.ErrorLog(3);
                return false;
            }

            buffCardItem.Init();
            buffCardItem.SetLabelAndSprite(buffs[i], identifier);

            MonoSingleton<UtilManager>.Instance.SetFontAndAtlas(cardItemObject.transform);
        }

        // Compares the full component count, including skipped and capped buffs; a leader with
        // exactly 3 buffs takes this first branch.
        if (identifier.IsLeader() && buffs.Length <= 3)
        {
            panel.gameObject.transform.localPosition = leaderPanelPostion;
        }
        else if (identifier.IsLeader() && buffs.Length >= 3)
        {
            panel.gameObject.transform.localPosition = leaderPanelPostion2;
        }
        else
        {
            panel.gameObject.transform.localPosition = originalPanelPostion;
        }

        // repositionNow makes the UIGrid lay out the newly added cards.
        Reposition();
        return true;
    }

    private void DestroyGridChilds()
    {
        if (grid == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        NGUITools.DestroyChildren(grid);
    }

    private void Reposition()
    {
        UIGrid uiGrid = grid.GetComponent<UIGrid>();

        if (uiGrid == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        uiGrid.repositionNow = true;
    }
}
