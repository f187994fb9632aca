// Stand-in for the ad and analytics module layer: records the module entered and shows no ad.
using UnityEngine;

public class ModuleManager
{
    public static ModuleManager Instance { get; } = new ModuleManager();

    public void EnterModule(string module, bool showAd = false)
    {
        Engine.Print("[module] " + module);
    }
}
