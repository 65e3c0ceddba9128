using System;
using Plugins;
using UnityEngine;

/// <summary>
/// Entry to the ad network and the purchase state of "remove ads". Ads of a known AdType are
/// passed on through OnAdsShowHandler and OnAdsRemoveHandler.
/// </summary>
public class PluginManager
{
    public static readonly PluginManager Instance = new PluginManager();

    public event Action<AdType> OnAdsShowHandler;
    public event Action<AdType> OnAdsRemoveHandler;

    const string RemoveAdsProduct = "remove_ads";
    AdsPlugin m_AdsPlugin;

    public bool IsAdRemovedByIAP
    {
        get { return AppStore.IsPurchased(RemoveAdsProduct); }
    }

    public AdsPlugin adsPlugin
    {
        get
        {
            if (!m_AdsPlugin)
            {
                GameObject go = new GameObject("AdsPlugin");
                UnityEngine.Object.DontDestroyOnLoad(go);
                m_AdsPlugin = go.AddComponent<AdsPlugin>();
                m_AdsPlugin.OnAdShow += (kind) =>
                {
                    if (Enum.TryParse(kind, out AdType adType) && OnAdsShowHandler != null) OnAdsShowHandler(adType);
                };
                m_AdsPlugin.OnAdRemove += (kind) =>
                {
                    if (Enum.TryParse(kind, out AdType adType) && OnAdsRemoveHandler != null) OnAdsRemoveHandler(adType);
                };
            }
            return m_AdsPlugin;
        }
    }
}
