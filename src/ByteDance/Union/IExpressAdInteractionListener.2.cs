namespace ByteDance.Union
{
    /// <summary>
    /// Render, show, click and close callbacks; render success reports width and height.
    /// </summary>
    public interface IExpressAdInteractionListener
    {
        void OnAdViewRenderSucc(ExpressAd ad, float width, float height);


        void OnAdViewRenderError(ExpressAd ad, int code, string message);


        void OnAdShow(ExpressAd ad);
        void OnAdClicked(ExpressAd ad);
        void OnAdClose(ExpressAd ad);
    }
}
