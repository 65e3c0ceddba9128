// Plain stand-ins of the ad network and the app store behind PluginManager. No ad is fetched
// and nothing is sold: an ad is logged, shown and closed again on the next frame; the store
// answers unpaid for every product, and only a test's own call (SetPurchased) changes that.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Plugins
{
    public class AdsPlugin : MonoBehaviour
    {
        /// <summary>Raised with the ad's kind when it shows and when it is removed.</summary>
        public event Action<string> OnAdShow, OnAdRemove;

        public void ShowAd(int adId) { Show("ad " + adId); }

        public void ShowInterstitialWithLoading() { Show("Interstitial"); }

        /// <summary>Shows an ad of the given kind; it closes on the next frame.</summary>
        public void Show(string kind)
        {
            Debug.Log("ad: " + kind);
            OnAdShow?.Invoke(kind);
            StartCoroutine(CloseNextFrame(kind));
        }

        System.Collections.IEnumerator CloseNextFrame(string kind)
        {
            yield return null;
            Debug.Log("ad closed: " + kind);
            OnAdRemove?.Invoke(kind);
        }
    }

    public static class AppStore
    {
        static readonly HashSet<string> s_Purchased = new HashSet<string>();

        /// <summary>Raised with the product id when a purchase goes through.</summary>
        public static event Action<string> OnPurchased;

        static AppStore() { Engine.reset += () => s_Purchased.Clear(); }

        public static bool IsPurchased(string productId) => s_Purchased.Contains(productId);

        /// <summary>For tests only: marks a product bought and announces it.</summary>
        public static void SetPurchased(string productId)
        {
            s_Purchased.Add(productId);
            OnPurchased?.Invoke(productId);
        }
    }
}
