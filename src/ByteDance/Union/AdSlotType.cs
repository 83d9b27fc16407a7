/*
 * Lists the ad slot kinds: banner, interaction, splash, cached splash, feed, reward video,
 * full-screen video and draw feed.
 */
using UnityEngine;
namespace ByteDance.Union {
    public enum AdSlotType
    {
        Banner,
        InteractionAd,
        Splash,
        CachedSplash,
        Feed,
        RewardVideo,
        FullScreenVideo,
        DrawFeed,


    }
}
