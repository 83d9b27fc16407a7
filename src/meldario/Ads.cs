/*
 * Requests and plays rewarded and full-screen videos through the ad SDK, reporting each step to
 * youmeng and to network as AD_TYPE states. A request runs Prepare and then the SDK load. Each
 * load gets its own listener, which shows the ad as soon as it loads, stamps the show time, and on
 * close reports how long the ad was up. Rewards reach the game only from OnRewardVerify, and the
 * full-screen path uses type 0 throughout.
 */
using ByteDance.Union;
using UnityEngine;

namespace meldario
{
    /// <summary>
    /// 广告：激励视频（1 提示，3 宝箱）和全屏视频，并上报广告的各个状态
    /// </summary>
    public class Ads : MonoBehaviour
    {
        public GameController gameController;
        public CompleteController completeController;
        public YoumengController youmeng;
        public NetworkController network;
        public AdsTimeController adsTimeController;
        public string rewardCodeId = "reward";
        public string fullScreenCodeId = "fullscreen";

        /// <summary>
        /// Created once in Awake; both ad kinds load through it, so neither public call works
        /// before Awake has run.
        /// </summary>
        private AdNative adNative;

        private void Awake()
        {
            adNative = SDK.CreateAdNative();
        }

        //用户选择看激励视频
        public void UserChoseToWatchAd(int type)
        {
            AdSlot slot = new AdSlot.Builder().SetCodeId(rewardCodeId).SetAdSlotType(AdSlotType.RewardVideo).SetOrientation(AdOrientation.Vertical).Build();
            Prepare(type);
            adNative.LoadRewardVideoAd(slot, new RewardListener(this, type));
        }

        //全屏视频
        public void ShowExpressFullScreenVideoAd()
        {
            AdSlot slot = new AdSlot.Builder().SetCodeId(fullScreenCodeId).SetAdSlotType(AdSlotType.FullScreenVideo).SetOrientation(AdOrientation.Vertical).Build();
            Prepare(0);
            adNative.LoadExpressFullScreenVideoAd(slot, new FullScreenListener(this));
        }

        private void Prepare(int type)
        {
            youmeng.AdPrep(type.ToString());
            // The Req report carries no time, plus the interval that adsTimeController gives at
            // request time.
            network.Ads(AD_TYPE.Req, (uint)type, 0, (uint)adsTimeController.AdsPlayInterval());
        }

        private void Shown(int type)
        {
            youmeng.AdPlay(type.ToString());
            network.Ads(AD_TYPE.Show, (uint)type, 0, (uint)adsTimeController.AdsPlayInterval());
            // PlayAds runs after both reports, so the interval in the Show report is read before
            // PlayAds is told of this ad.
            adsTimeController.PlayAds();
        }

        private void Closed(int type, float showTime)
        {
            youmeng.AdStopPlay(type.ToString());
            // Time is the whole seconds from OnAdShow to close, truncated: shown at 10.4 and
            // closed at 25.9 gives 15. If close comes without a show, showTime is still 0 and the
            // time counts from game start.
            network.Ads(AD_TYPE.ShowTime, (uint)type, (uint)(Time.time - showTime), 0);
        }

        //看完激励视频给奖励
        private void Reward(int type)
        {
            // Any other type, including 0 from the full-screen path, gives nothing.
            if (type == 1)
            {
                gameController.GetTip();
            }
            else if (type == 3)
            {
                completeController.OpenBaoxiangAds();
            }
        }

        private class RewardListener : IRewardVideoAdListener, IRewardAdInteractionListener
        {
            private Ads ads;
            private int type;
            /// <summary>
            /// Per-load state that is set in OnAdShow and read in OnAdClose; a new listener per
            /// request keeps the times of two ads apart.
            /// </summary>
            private float showTime;

            public RewardListener(Ads ads, int type)
            {
                this.ads = ads;
                this.type = type;
            }

            public void OnError(int code, string message)
            {
                // A failure is only logged, and no other report follows the Req already sent.
                Debug.LogError("激励视频加载失败:" + code + " " + message);
            }

            public void OnRewardVideoAdLoad(RewardVideoAd ad)
            {
                ads.youmeng.AdReady(type.ToString());
                // Registered before showing so that the show's callbacks reach this same listener.
                ad.SetRewardAdInteractionListener(this);
                ad.ShowRewardVideoAd();
            }

            public void OnRewardVideoCached()
            {
            }

            public void OnExpressRewardVideoAdLoad(ExpressRewardVideoAd ad)
            {
            }

            public void OnAdShow()
            {
                showTime = Time.time;
                ads.Shown(type);
            }

            public void OnAdVideoBarClick()
            {
            }

            public void OnAdClose()
            {
                ads.Closed(type, showTime);
            }

            public void OnVideoComplete()
            {
            }

            public void OnVideoError()
            {
                Debug.LogError("激励视频播放失败");
            }

            public void OnRewardVerify(bool rewardVerify, int rewardAmount, string rewardName)
            {
                // Only a verified reward calls Reward; the amount and name are not used.
                if (rewardVerify)
                {
                    ads.Reward(type);
                }
            }
        }

        private class FullScreenListener : IFullScreenVideoAdListener, IFullScreenVideoAdInteractionListener
        {
            private Ads ads;
            private float showTime;

            public FullScreenListener(Ads ads)
            {
                this.ads = ads;
            }

            public void OnError(int code, string message)
            {
                Debug.LogError("全屏视频加载失败:" + code + " " + message);
            }

            public void OnFullScreenVideoAdLoad(FullScreenVideoAd ad)
            {
            }

            public void OnFullScreenVideoCached()
            {
            }

            public void OnExpressFullScreenVideoAdLoad(ExpressFullScreenVideoAd ad)
            {
                // The full-screen path reacts only to the express load, and it reports ready under
                // type 0 to match Prepare(0).
                ads.youmeng.AdReady("0");
                ad.SetFullScreenVideoAdInteractionListener(this);
                ad.ShowFullScreenVideoAd();
            }

            public void OnAdShow()
            {
                showTime = Time.time;
                ads.Shown(0);
            }

            public void OnAdVideoBarClick()
            {
            }

            public void OnAdClose()
            {
                ads.Closed(0, showTime);
            }

            public void OnVideoComplete()
            {
            }

            public void OnSkippedVideo()
            {
            }

            public void OnVideoError()
            {
                Debug.LogError("全屏视频播放失败");
            }
        }
    }
}
