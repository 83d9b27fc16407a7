/*
 * Declares the feed load callbacks: an error code with a message, or the list of loaded ads.
 */
using System.Collections.Generic;
namespace ByteDance.Union {
    public interface IFeedAdListener {
        void OnError(int code, string message);


        void OnFeedAdLoad(IList<FeedAd> ads);
    }
}
