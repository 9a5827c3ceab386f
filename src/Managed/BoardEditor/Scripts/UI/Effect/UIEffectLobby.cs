/*
 * Parents a lobby effect to the argument transform at a fixed local offset; when no transform was
 * given, it logs code 0 and does nothing.
 */
using UnityEngine;

public class UIEffectLobby : Effect
{
    protected Transform parentTransform;

    protected override void SetType()
    {
        type = Type.UILobby;
    }

    protected override void SetArguments()
    {
        parentTransform = GetArgument(0) as Transform;
    }

    protected override void OnCreate()
    {
        if (parentTransform == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(0);
            return;
        }
        transform.parent = parentTransform;
        transform.localPosition = new Vector3(1.216684f, 5.02825f);
    }
}
