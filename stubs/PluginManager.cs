// Stand-in for the billing and quit plugin: purchases answer unpaid unless a test sets purchaseAnswer.
using System;
using UnityEngine;

public class PluginManager
{
    public static PluginManager Instance { get; private set; } = new PluginManager();

    public bool purchaseAnswer;

    public bool IsAdRemovedByIAP { get; private set; }

    static PluginManager()
    {
        Engine.onReset += () => Instance = new PluginManager();
    }

    public void Purchase(string productId, Action<bool> onResult)
    {
        bool paid = purchaseAnswer;
        if (paid && productId == "no_ads")
        {
            IsAdRemovedByIAP = true;
        }
        onResult?.Invoke(paid);
    }

    // No video is ever shown, so it never rewards.
    public void ShowRewardVideo(Action<bool> onResult)
    {
        onResult?.Invoke(false);
    }

    public void QuitGame()
    {
        Application.Quit();
    }
}
