/*
 * Throttles the present request: Do sends ClientPresent at most once per 3600 seconds of
 * Time.time, and Clear lets the next Do send at once.
 */
using UnityEngine;

public class PresentChecker 
{
    const float Length = 3600f;
    float lapse = 0;

    public void Do()
    {
        // A lapse of 0 means nothing has been sent yet. For example, after a send at 100 s, a call
        // at 3000 s returns and one at 3700 s sends.
        if(lapse != 0 && Time.time - lapse < Length)
        {
            return;
        }
        // The timestamp is recorded before the manager lookup, so a failed lookup still starts a
        // new wait period.
        lapse = Time.time;

        SendActionManager manager = MonoSingleton<UtilManager>.Instance.FindComponent<SendActionManager>("SendActionManager");
        if(null == manager)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }
        manager.Do(ClientPacketID.ClientPresent);
    }

    public void Clear()
    {
        lapse = 0;
    }
}
