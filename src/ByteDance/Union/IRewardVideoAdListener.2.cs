namespace ByteDance.Union {
    /// <summary>
    /// Load results: error, normal or express reward video loaded, and cached.
    /// </summary>
    public interface IRewardVideoAdListener {
        void OnError(int code, string message);


        void OnRewardVideoAdLoad(RewardVideoAd ad);


        void OnRewardVideoCached();


        void OnExpressRewardVideoAdLoad(ExpressRewardVideoAd ad);


    }
}
