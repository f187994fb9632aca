/*
 * Keeps unlock and progress state in PlayerPrefs behind a lazily created singleton. Purchase flags
 * (full_version, all_content, all_level) unlock everything or a category for good. Map scenes and
 * video-locked items unlock for 24 hours: each Save method stamps the current time under the
 * item's key, and the matching Get method compares it with now. Level progress is split between
 * the static currentLv, which Init loads and SaveCurrentlv writes, and a stored highest unlocked
 * map level.
 */
using System;
using System.Text;
using UnityEngine;

public class UnlockManager
{
    public static int currentLv = 1;

    public static string full_version = "full_version";
    public static string all_content = "all_content";
    public static string all_level = "all_level";
    public static string no_ads = "no_ads";
    public const string Level1 = "Level1";
    public const string Level2 = "Level2";
    public const string Level3 = "Level3";
    public const string Level4 = "Level4";
    public const string Level5 = "Level5";
    public const string Level6 = "Level6";

    static UnlockManager m_instance;
    /// <summary>
    /// Created on first access with no other setup, so currentLv keeps its static default of 1
    /// until Init runs.
    /// </summary>
    public static UnlockManager instance
    {
        get
        {
            if (m_instance == null)
            {
                m_instance = new UnlockManager();
            }
            return m_instance;
        }
    }

    public void Init()
    {
        currentLv = PlayerPrefs.GetInt("CurrentLv", 1);
    }

    public void SaveCurrentlv()
    {
        PlayerPrefs.SetInt("CurrentLv", currentLv);
        PlayerPrefs.Save();
    }

    public int GetUnlockMapLevel()
    {
        return PlayerPrefs.GetInt("UnlockMapLevel", 1);
    }
    /// <summary>
    /// Only ever raises the stored level. For example, with 3 stored, a value of 2 does nothing.
    /// </summary>
    public void SetMapLevel(int value)
    {
        if (GetUnlockMapLevel() < value)
        {
            PlayerPrefs.SetInt("UnlockMapLevel", value);
            PlayerPrefs.Save();
        }
    }
    public void ResetMapLevel()
    {
        // Also resets the in-memory level so it matches the stored one. lv_complete_count and the
        // purchase flags are left untouched.
        currentLv = 1;
        PlayerPrefs.SetInt("UnlockMapLevel", 1);
        PlayerPrefs.SetInt("CurrentLv", currentLv);
        PlayerPrefs.Save();
    }

    public bool GetUnlockFullVersion()
    {
        if (PlayerPrefs.GetInt(UnlockManager.full_version, 0) == 1)
        {
            return true;
        }
        else if (PlayerPrefs.GetInt(UnlockManager.all_content, 0) == 1 && PlayerPrefs.GetInt(UnlockManager.all_level, 0) == 1 && PluginManager.Instance.IsAdRemovedByIAP)
        {
            return true;
        }
        return false;
    }

    public void SaveUnlockFullVersion()
    {
        PlayerPrefs.SetInt(UnlockManager.full_version, 1);
        PlayerPrefs.Save();
    }

    public bool GetUnlockAllContent()
    {
        if (PlayerPrefs.GetInt(UnlockManager.full_version, 0) == 1)
        {
            return true;
        }
        else if (PlayerPrefs.GetInt(UnlockManager.all_content, 0) == 1)
        {
            return true;
        }
        return false;
    }

    public void SaveUnlockAllContent()
    {
        PlayerPrefs.SetInt(UnlockManager.all_content, 1);
        PlayerPrefs.Save();
    }

    public bool GetUnlockAllLevel()
    {
        if (PlayerPrefs.GetInt(UnlockManager.full_version, 0) == 1)
        {
            return true;
        }
        else if (PlayerPrefs.GetInt(UnlockManager.all_level, 0) == 1)
        {
            return true;
        }
        return false;
    }

    public void SaveUnlockAllLevel()
    {
        PlayerPrefs.SetInt(UnlockManager.all_level, 1);
        PlayerPrefs.Save();
    }

    public bool GetMapSceneUnlockStatus(string id)
    {
        if (GetUnlockFullVersion())
        {
            return true;
        }
        if (GetUnlockAllLevel())
        {
            return true;
        }
        // The key holds DateTime ticks as a string. Ticks are 100 ns, so multiplying the
        // difference by 1e-7 gives seconds. If it was saved 10 hours ago, 36000 s / 3600 = 10 h,
        // which is under 24, so the scene is unlocked. A stored string that is not a number makes
        // long.Parse throw.
        if (PlayerPrefs.HasKey(("New_" + id)))
        {
            long ticks = long.Parse(PlayerPrefs.GetString(("New_" + id)));
            float time = ((DateTime.Now.Ticks - ticks) * 0.0000001f);
            float hour = time / 3600;
            if (hour < 24f)
            {
                return true;
            }
        }
        return false;
    }
    public void SaveMapSceneUnlocked(string id)
    {
        PlayerPrefs.SetString(("New_" + id), DateTime.Now.Ticks.ToString());
        PlayerPrefs.Save();
    }

    public bool GetFoodContentUnlockStatus(string content)
    {
        if (PlayerPrefs.GetInt(UnlockManager.full_version, 0) == 1)
        {
            return true;
        }
        else if (PlayerPrefs.GetInt(UnlockManager.all_level, 0) == 1)
        {
            return true;
        }
        else if (!string.IsNullOrEmpty(content))
        {
            // Time is in whole minutes: ticks times 1e-7 give seconds, then divided by 60. A
            // missing key defaults to two days (2880 minutes) ago, which is outside the
            // 1440-minute window, so unsaved content is locked. If it was saved 600 minutes ago,
            // 600 < 1440, so it is unlocked.
            int time = (int)(DateTime.Now.Ticks * 0.0000001f / 60);
            int index = PlayerPrefs.GetInt(content, time - (24 * 60 * 2));
            if (time - index < 24 * 60)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Stores the current minute count under the raw content key, which GetFoodContentUnlockStatus
    /// reads back.
    /// </summary>
    public void SaveFoodContentUnlock(string content)
    {
        if (!string.IsNullOrEmpty(content))
        {
            int time = (int)(DateTime.Now.Ticks * 0.0000001f / 60);
            PlayerPrefs.SetInt(content, time);
            PlayerPrefs.Save();
        }
    }

    public bool GetSideIconUnlockStatus(ToolIconButton icon)
    {
        if (PlayerPrefs.GetInt(UnlockManager.full_version, 0) == 1)
        {
            return true;
        }
        // Category purchases count only for the matching shop type: all_content for Full_Decora
        // icons, all_level for Full_Level ones.
        if (icon.iapShopType == IapPopUp.IapShopType.Full_Decora)
        {
            if (PlayerPrefs.GetInt(UnlockManager.all_content, 0) == 1)
            {
                return true;
            }
        }
        else if (icon.iapShopType == IapPopUp.IapShopType.Full_Level)
        {
            if (PlayerPrefs.GetInt(UnlockManager.all_level, 0) == 1)
            {
                return true;
            }
        }
        // The timed unlock applies only to video-locked icons. Food content checks no lock type.
        if (icon.lockType == ToolIconButton.LockType.Video && !string.IsNullOrEmpty(icon.id))
        {
            int time = (int)(DateTime.Now.Ticks * 0.0000001f / 60);
            int index = PlayerPrefs.GetInt(icon.id, time - (24 * 60 * 2));
            if (time - index < 24 * 60)
            {
                return true;
            }
        }
        return false;
    }

    public void SaveSideIconUnlock(ToolIconButton icon)
    {
        if (!string.IsNullOrEmpty(icon.id))
        {
            int time = (int)(DateTime.Now.Ticks * 0.0000001f / 60);
            PlayerPrefs.SetInt(icon.id, time);
            PlayerPrefs.Save();
        }
    }

    /// <summary>
    /// Writes the same minute timestamp as the other Save methods, so an id saved here passes any
    /// timed status check that reads that key.
    /// </summary>
    public void SaveById(string id)
    {
        if (!string.IsNullOrEmpty(id))
        {
            int time = (int)(DateTime.Now.Ticks * 0.0000001f / 60);
            PlayerPrefs.SetInt(id, time);
            PlayerPrefs.Save();
        }
    }

    public bool GetToolUnlockStatus(BaseTool icon)
    {
        if (PlayerPrefs.GetInt(UnlockManager.full_version, 0) == 1)
        {
            return true;
        }

        // all_level unlocks every tool, whatever its lock type.
        if (PlayerPrefs.GetInt(UnlockManager.all_level, 0) == 1)
        {
            return true;
        }
        if (icon.lockType == BaseTool.LockType.Video)
        {
            if (!string.IsNullOrEmpty(icon.id))
            {
                int time = (int)(DateTime.Now.Ticks * 0.0000001f / 60);
                int index = PlayerPrefs.GetInt(icon.id, time - (24 * 60 * 2));
                if (time - index < 24 * 60)
                {
                    return true;
                }
            }
        }

        return false;
    }

    public void SaveToolUnlock(BaseTool icon)
    {
        if (!string.IsNullOrEmpty(icon.id))
        {
            int time = (int)(DateTime.Now.Ticks * 0.0000001f / 60);
            PlayerPrefs.SetInt(icon.id, time);
            PlayerPrefs.Save();
        }
    }



    public void SaveRateused()
    {
        PlayerPrefs.SetInt("rate_us", 1);
        PlayerPrefs.Save();
    }

    public bool GetRateused()
    {
        return PlayerPrefs.GetInt("rate_us", 0) == 1;
    }

    /// <summary>
    /// Reads the stored count and writes it back plus one, so each call adds exactly one.
    /// </summary>
    public void SaveLvCompleteCount()
    {
        PlayerPrefs.SetInt("lv_complete_count", GetLvCompleteCount() + 1);
        PlayerPrefs.Save();
    }

    public void ResetLvCompleteCount()
    {
        PlayerPrefs.SetInt("lv_complete_count", 0);
        PlayerPrefs.Save();
    }

    public int GetLvCompleteCount()
    {
        return PlayerPrefs.GetInt("lv_complete_count", 0);
    }
}
