/*
 * Gold rank effect with its own type and a local offset of (1.5, -6.5, 0), set before base
 * OnCreate reads position.
 */
using UnityEngine;

public class UIEffectLobbyRankDiamond : UIEffectLobbyRankGold
{
    protected override void SetType()
    {
        type = Type.UILobbyRankDiamond;
    }

    protected override void OnCreate()
    {
        position = new Vector3(1.5f, -6.5f, 0f);
        base.OnCreate();
    }
}
