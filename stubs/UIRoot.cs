// Stand-in for NGUI's UIRoot: Broadcast hands a message to each live behaviour with a method of that name.
using UnityEngine;

public static class UIRoot
{
    public static void Broadcast(string funcName, object param)
    {
        foreach (var behaviour in MonoBehaviour.Live.ToArray())
        {
            behaviour.Send(funcName, param);
        }
    }
}
