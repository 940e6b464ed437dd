// Stand-in for the AdMob ad network and Unity Analytics, which cannot be had here: no ad is shown,
// the interstitial is logged, a rewarded ad reports the reward earned, and a transaction is logged.
using System;
using UnityEngine;

public class AdmobManager
{
    public static void ShowInterstitial()
    {
        Debug.Log("Interstitial ad shown");
    }

    public static void ShowReward(Action<float> onReward)
    {
        onReward(1f);
    }
}

namespace UnityEngine.Analytics
{
    public static class Analytics
    {
        public static void Transaction(string productId, decimal amount, string currency, string receiptPurchaseData, string signature)
        {
            Debug.Log("Transaction: " + productId + " " + amount + " " + currency + " " + receiptPurchaseData);
        }
    }
}
