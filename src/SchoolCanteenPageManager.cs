using UnityEngine;

// Level4, the canteen: only its drink is here. The drink popup reaches the page through Instance.
public class SchoolCanteenPageManager : GamePageManager
{
    public static SchoolCanteenPageManager Instance;
    public SchoolCanteenUIController schoolCanteenUIContoller;
    public SchoolCanteenViewController schoolCanteenViewController;

    void Awake()
    {
        Instance = this;
    }
}
