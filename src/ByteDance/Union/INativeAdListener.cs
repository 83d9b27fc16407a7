/*
 * Declares the native load callbacks: an error, or the loaded NativeAd together with a Java list
 * object.
 */
using UnityEngine;
namespace ByteDance.Union {
    public interface INativeAdListener
    {

        void OnError(int code, string message);


        void OnNativeAdLoad(AndroidJavaObject list, NativeAd ad);
    }
}
