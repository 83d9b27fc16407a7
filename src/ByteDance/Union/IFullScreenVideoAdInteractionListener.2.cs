namespace ByteDance.Union
{
    /// <summary>
    /// Full screen video playback callbacks, including skip and error, all without arguments.
    /// </summary>
    public interface IFullScreenVideoAdInteractionListener
    {
        void OnAdShow();
        void OnAdVideoBarClick();
        void OnAdClose();
        void OnVideoComplete();
        void OnSkippedVideo();
        void OnVideoError();

    }
}
