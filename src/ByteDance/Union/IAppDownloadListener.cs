/*
 * Declares callbacks for each stage of an app download, from idle through active, paused, failed
 * and finished to installed, with byte counts, file name and app name.
 */
namespace ByteDance.Union {
    public interface IAppDownloadListener
    {


        void OnIdle();

        void OnDownloadActive(long totalBytes, long currBytes, string fileName, string appName);


        void OnDownloadPaused(long totalBytes, long currBytes, string fileName, string appName);





        void OnDownloadFailed(long totalBytes, long currBytes, string fileName, string appName);



        void OnDownloadFinished(long totalBytes, string fileName, string appName);



        void OnInstalled(string fileName, string appName);

    }
}
