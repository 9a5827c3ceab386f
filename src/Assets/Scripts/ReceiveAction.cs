/*
 * Base for server packet handlers: Init and InitWnd are optional setup hooks, and Do handles one
 * packet.
 */
using UnityEngine;

public abstract class ReceiveAction
{
    public virtual void Init()
    {

    }

    public virtual void InitWnd()
    {

    }

    public abstract void Do(SP2Packet respond);
}
