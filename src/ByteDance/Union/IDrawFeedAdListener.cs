/*
 * Declares the draw-feed load callbacks: an error code with a message, or the list of loaded ads.
 */
using System.Collections.Generic;

namespace ByteDance.Union {
    public interface IDrawFeedAdListener
    {
        void OnError(int code, string message);


        void OnDrawFeedAdLoad(IList<DrawFeedAd> ads);
    }
}
