/*
 * Holds two settable hooks, each taking an action to invoke; both are null until assigned.
 */
using System;

public static class Dispatcher
{
    public static Action<Action> InvokeOnAppThread { get; set; }

    public static Action<Action> InvokeOnUIThread { get; set; }
}
