// Stand-in for the analytics service: each event is logged as one line.
using UnityEngine;

public static class Analytic
{
    public static void SendEvent(string name, int value)
    {
        Debug.Log(string.Format("Analytic event {0} {1}", name, value));
    }

    public static void SendPurchase(string eventText, string currency, string revenue, string sku)
    {
        Debug.Log(string.Format("Analytic purchase {0} {1} {2} {3}", eventText, currency, revenue, sku));
    }
}
