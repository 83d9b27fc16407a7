/*
 * Declares the banner load callbacks: an error code with a message, or the loaded BannerAd.
 */
using UnityEngine;

namespace ByteDance.Union
{
    public interface IBannerAdListener {

        void OnError(int code, string message);


        void OnBannerAdLoad(BannerAd ad);
    }
}
