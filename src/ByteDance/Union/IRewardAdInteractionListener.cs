/*
 * Declares the reward video's playback callbacks, including a reward check that passes a flag, an
 * amount and a name.
 */
namespace ByteDance.Union
{
    public interface IRewardAdInteractionListener {

        void OnAdShow();
        void OnAdVideoBarClick();
        void OnAdClose();
        void OnVideoComplete();
        void OnVideoError();
        void OnRewardVerify(bool rewardVerify, int rewardAmount, string rewardName);

    }
}
