using System.Runtime.CompilerServices;
using Plugins;
using UnityEngine;

/// <summary>
/// Progress kept in PlayerPrefs (unlocked role index, completed levels, the rated flag) and the
/// locks that only a purchase from the app store opens. A purchase raises event_unlock_content.
/// </summary>
public class UnlockManager
{
    public static readonly UnlockManager instance = new UnlockManager();

    const string AllContentProduct = "all_content";
    const string FullVersionProduct = "full_version";

    [ModuleInitializer]
    internal static void ListenToStore()
    {
        AppStore.OnPurchased += (productId) => { Messenger.DispatchEvent("event_unlock_content"); };
    }

    /// <summary>
    /// A role (a level page) is open when it, all content or the full version is bought.
    /// </summary>
    public bool GetMapRoleUnlockStatus(string roleId)
    {
        return AppStore.IsPurchased(roleId) || GetUnlockAllContent() || GetUnlockFullVersion();
    }

    public bool GetUnlockAllContent() { return AppStore.IsPurchased(AllContentProduct); }

    public bool GetUnlockFullVersion() { return AppStore.IsPurchased(FullVersionProduct); }

    public int GetUnlockRoleIndex() { return PlayerPrefs.GetInt("unlock_role_index", 0); }

    public void SetUnlockRoleIndex(int index)
    {
        PlayerPrefs.SetInt("unlock_role_index", index);
        PlayerPrefs.Save();
    }

    public int GetLvCompleteCount() { return PlayerPrefs.GetInt("level_complete_count", 0); }

    public void SaveLvCompleteCount()
    {
        PlayerPrefs.SetInt("level_complete_count", GetLvCompleteCount() + 1);
        PlayerPrefs.Save();
    }

    public bool GetRateused() { return PlayerPrefs.GetInt("rate_used", 0) == 1; }

    public void SetRateused()
    {
        PlayerPrefs.SetInt("rate_used", 1);
        PlayerPrefs.Save();
    }
}
