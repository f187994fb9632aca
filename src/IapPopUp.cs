using UnityEngine;

// The store. A purchase goes to the billing plugin; only a paid answer saves the product and
// tells the open page and popups. Opened as a scene lock (lockedScene), it also offers a video
// and closes once the scene is open.
public class IapPopUp : BasePopUp
{
    public enum IapShopType
    {
        Full_Level,
        Full_Decora
    }

    public static IapPopUp Instance;

    public GameObject videoOffer;
    public string lockedScene;

    void Awake()
    {
        Instance = this;
    }

    protected override void OnStart()
    {
        base.OnStart();
        videoOffer.SetActive(!string.IsNullOrEmpty(lockedScene));
    }

    public void OnClickFullVersion()
    {
        Purchase(UnlockManager.full_version);
    }

    public void OnClickAllContent()
    {
        Purchase(UnlockManager.all_content);
    }

    public void OnClickAllLevels()
    {
        Purchase(UnlockManager.all_level);
    }

    public void OnClickNoAds()
    {
        Purchase(UnlockManager.no_ads);
    }

    public void OnClickVideo()
    {
        PluginManager.Instance.ShowRewardVideo(rewarded =>
        {
            if (rewarded)
            {
                UnlockManager.instance.SaveMapSceneUnlocked(lockedScene);
                Close();
            }
        });
    }

    void Purchase(string product)
    {
        AudioManager.Instance.PlaySoundEffect("UI/button_common");
        PluginManager.Instance.Purchase(product, paid =>
        {
            if (!paid)
            {
                return;
            }
            if (product == UnlockManager.full_version)
            {
                UnlockManager.instance.SaveUnlockFullVersion();
            }
            else if (product == UnlockManager.all_content)
            {
                UnlockManager.instance.SaveUnlockAllContent();
            }
            else if (product == UnlockManager.all_level)
            {
                UnlockManager.instance.SaveUnlockAllLevel();
            }
            GamePageManager.gamePageInstance.RefreshUnlocks();
            if (!string.IsNullOrEmpty(lockedScene) && UnlockManager.instance.GetMapSceneUnlockStatus(lockedScene))
            {
                Close();
            }
        });
    }
}
