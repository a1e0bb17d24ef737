/*
 * Builds the scene for the platform named by the first argument, or Google when there is none,
 * runs three seconds of frames, prints the store and language state, then quits.
 */
using System;
using UnityEngine;

public static class Program
{
    public static void Main(string[] args)
    {
        var platform = (AndroidPlatform)Enum.Parse(typeof(AndroidPlatform), args.Length > 0 ? args[0] : "Google");

        Scene.Build(platform);
        Scene.Run(3);

        Console.WriteLine(string.Format("Platform: {0}", platform));
        Console.WriteLine(string.Format("Store initialized: {0}", PaymentManager.Instance.IsInitialized));
        Console.WriteLine(string.Format("Language: {0}", LocalizationManager.Instance.CurrentLanguage));
        Application.Quit();
    }
}
