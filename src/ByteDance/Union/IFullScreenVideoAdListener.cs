/*
 * Declares the full-screen video load callbacks: an error, a plain or express ad that has loaded,
 * and a signal that the video is cached.
 */
namespace ByteDance.Union {
    public interface IFullScreenVideoAdListener {

        void OnError(int code, string message);


        void OnFullScreenVideoAdLoad(FullScreenVideoAd ad);


        void OnFullScreenVideoCached();


        void OnExpressFullScreenVideoAdLoad(ExpressFullScreenVideoAd ad);

    }
}
