namespace ByteDance.Union
{
    /// <summary>
    /// Splash callbacks for click, show, skip, and display time running out.
    /// </summary>
    public interface ISplashAdInteractionListener
    {
        void OnAdClicked(int var2);
        void OnAdShow(int var2);
        void OnAdSkip();

        void OnAdTimeOver();
    }
}
