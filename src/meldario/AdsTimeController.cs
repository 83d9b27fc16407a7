/*
 * Counts whole seconds of play in a coroutine and uses that clock to gate ads: allowed only after
 * seven minutes, up to twenty-two minutes, and more than three minutes after the last ad. Callers
 * check CanPlayAds, then call PlayAds to stamp the current play time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
namespace meldario
{
    public class AdsTimeController : MonoBehaviour
    {
        int playTime;
        int lastAdsTime;
        // Start is called before the first frame update
        void Start()
        {
            lastAdsTime = 0;
            playTime = 0;
            StartCoroutine(StartTime());
        }
        IEnumerator StartTime()
        {
            while (true)
            {
                yield return new WaitForSeconds(1f);
                playTime += 1;
            }
        }
    
        /// <summary>
        /// Limits are in seconds, e.g. 60*7 = 420.
        /// </summary>
        public bool CanPlayAds()
        {
            //开始玩游戏7分钟内不能发广告
            if(playTime <=60*7)
            {
                return false;
            }
            //开始玩游戏7分钟后到22分钟,距上次广告3分钟内不能发广告
            if (playTime >60*7 && playTime <= 60*22 && playTime - lastAdsTime <= 60*3)
            {
                // E.g. at playTime 500 with lastAdsTime 400 the gap is 100, which is within 180,
                // so this branch refuses.
                return false;
            }
            if (playTime > 60*22)
            {
                return false;
            }
            return true;
        }
        public int AdsPlayInterval()
        {
            if (lastAdsTime == 0)
            {
                // Zero means no ad has been recorded yet, so the interval reads 0 instead of the
                // whole play time.
                return 0;
            }
            else
            {
                return playTime - lastAdsTime;
            }
        }
        public void PlayAds()
        {
            lastAdsTime = playTime;
        }
    }
}
