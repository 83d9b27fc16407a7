// Stand-in for the ad SDK (namespace ByteDance.Union): the ad classes that the listener interfaces
// name, and loading and showing a rewarded video and a full-screen video. Loading answers at once
// with an ad; showing calls the interaction listener as a watched ad does. No ad is fetched.
using UnityEngine;

namespace ByteDance.Union
{
    public sealed class AdSlot
    {
        public string CodeId { get; private set; }
        public AdSlotType Type { get; private set; }
        public AdOrientation Orientation { get; private set; }

        public sealed class Builder
        {
            readonly AdSlot slot = new AdSlot();
            public Builder SetCodeId(string codeId) { slot.CodeId = codeId; return this; }
            public Builder SetAdSlotType(AdSlotType type) { slot.Type = type; return this; }
            public Builder SetOrientation(AdOrientation orientation) { slot.Orientation = orientation; return this; }
            public AdSlot Build() => slot;
        }
    }

    public static class SDK
    {
        public static AdNative CreateAdNative() => new AdNative();
    }

    public sealed class AdNative
    {
        public void LoadRewardVideoAd(AdSlot slot, IRewardVideoAdListener listener)
        {
            if (slot.Type != AdSlotType.RewardVideo) listener.OnError(40006, "slot type is not RewardVideo");
            else listener.OnRewardVideoAdLoad(new RewardVideoAd());
        }

        public void LoadExpressFullScreenVideoAd(AdSlot slot, IFullScreenVideoAdListener listener)
        {
            if (slot.Type != AdSlotType.FullScreenVideo) listener.OnError(40006, "slot type is not FullScreenVideo");
            else listener.OnExpressFullScreenVideoAdLoad(new ExpressFullScreenVideoAd());
        }
    }

    public sealed class RewardVideoAd
    {
        IRewardAdInteractionListener listener;
        public void SetRewardAdInteractionListener(IRewardAdInteractionListener value) => listener = value;

        /// <summary>
        /// This stub runs the whole callback sequence at once and always verifies the reward with
        /// amount 1, so Ads.Reward fires on every show. The real SDK reports these callbacks as the
        /// user watches, and a reward verification there can come back false.
        /// </summary>
        public void ShowRewardVideoAd()
        {
            Debug.Log("[Ad] rewarded video shown");
            listener.OnAdShow();
            listener.OnVideoComplete();
            listener.OnRewardVerify(true, 1, "reward");
            listener.OnAdClose();
        }
    }

    public sealed class ExpressFullScreenVideoAd
    {
        IFullScreenVideoAdInteractionListener listener;
        public void SetFullScreenVideoAdInteractionListener(IFullScreenVideoAdInteractionListener value) => listener = value;

        public void ShowFullScreenVideoAd()
        {
            Debug.Log("[Ad] full-screen video shown");
            listener.OnAdShow();
            listener.OnVideoComplete();
            listener.OnAdClose();
        }
    }

    public sealed class BannerAd { }
    public sealed class DrawFeedAd { }
    public sealed class ExpressAd { }
    public sealed class ExpressRewardVideoAd { }
    public sealed class FeedAd { }
    public sealed class FullScreenVideoAd { }
    public sealed class InteractionAd { }
    public sealed class NativeAd { }
    public sealed class SplashAd { }
}
