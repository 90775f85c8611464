// Stand-in for the iTween tween plug-in (outside code): nothing tweens here, so Stop has nothing to
// stop.
using UnityEngine;

public class iTween
{
    public static void Stop(GameObject target)
    {
    }
}
