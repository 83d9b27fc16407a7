/*
 * Declares the splash load callbacks: an error code with a message, or the loaded SplashAd.
 */
namespace ByteDance.Union
{
    public interface ISplashAdListener
    {
        void OnError(int code, string message);

        void OnSplashAdLoad(SplashAd ad);
    }
}
