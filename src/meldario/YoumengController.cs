/*
 * Reports game analytics to the Umeng SDK. On start it initialises the SDK, signs in with the
 * device's build serial, starts a once-per-second level timer, and sends a first-launch event
 * guarded by a saved flag. Each other public method sends one event or one GA call. GameStartOrEnd
 * resets the timer when a level starts and sends the elapsed seconds when a level is finished.
 */
using LitJson;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace meldario
{
    public class YoumengController : MonoBehaviour
    {
        /// <summary>
        /// Whole seconds counted by setLevelTime since the last reset.
        /// </summary>
        int levelTime;
        // Start is called before the first frame update
        void Start()
        {        
             levelTime = 0;
            Umeng.Analytics.StartWithAppKeyAndChannelId( "YOUR_UMENG_APP_KEY", "03_10_60_30");
            Login();

            StartCoroutine(setLevelTime());

            // The "starLevel1" flag makes event 20002 fire only on the first run that reaches this
            // point.
            if (PlayerPrefs.GetInt("starLevel1", 0) == 0)
            {
                Umeng.Analytics.Event("20002");
                PlayerPrefs.SetInt("starLevel1", 1);
            }
        }
        IEnumerator setLevelTime()
        {
            while (true)
            {
                // Incremented before each wait, so the count reads 1 straight after Start.
                levelTime++;
                yield return new WaitForSeconds(1);
            }
        }
        /// <summary>
        /// Reads the SERIAL static of android.os.Build through AndroidJavaObject, which only works
        /// in an Android player.
        /// </summary>
        public void Login()
        {
            string deviceId = SystemInfo.deviceUniqueIdentifier;
            AndroidJavaObject build = new AndroidJavaObject("android.os.Build");
            string serialno = build.GetStatic<string>("SERIAL");
            Umeng.GA.ProfileSignIn(serialno);
        }

        /// <summary>
        /// Type 0 starts a level and resets the timer. Type 1 sends the level and elapsed seconds
        /// as two events, resets the timer and finishes the level. Type 2 fails the level without
        /// touching the timer, and other values do nothing. Example: finishing "3" after 42 s sends
        /// level=3 and time=42 with value 42.
        /// </summary>
        public void GameStartOrEnd(string level, int type)
        {
            //产出事件*****
            //关卡开始或结束上报接口
            if (type == 0)
            {
                levelTime = 0;
                Umeng.GA.StartLevel(level);
            }
            else if (type == 1)
            {
                Dictionary<string, string> map = new Dictionary<string, string>();
                map.Add("level", level);
                map.Add("time", levelTime.ToString());
                Umeng.Analytics.Event("10001", map, levelTime);//自己加的
                Umeng.Analytics.Event("20000", map, levelTime);//自己加的

                levelTime = 0;
                Umeng.GA.FinishLevel(level);
                Debug.LogError("过关了");
            }
            else if (type == 2)
            {
                Umeng.GA.FailLevel(level);
            }
        }
        public void GameComplete(string level)
        {
            //一个关卡通关上报接口
            Umeng.Analytics.Event("10002", level);
        }
        public void GameSkipStage(string level)
        {
            //跳过关卡上报接口
            Umeng.Analytics.Event("10004", level);

        }
        public void GameOpenAlmanac()
        {
            //点击图鉴
            Umeng.Analytics.Event("10011");
        }
        public void GameOpenGift(string type)
        {
            Umeng.Analytics.Event("10021", type);

        }
        /// <summary>
        /// Sends the count and the source as string values in a single event.
        /// </summary>
        public void CoinGain(int coinCount, int type)
        {
            // 产出
            Dictionary<string, string> map = new Dictionary<string, string>();
            map.Add("coinCount", coinCount.ToString());
            //奖励来源（签到奖励=1，看广告=2，过关奖励=3，小花分享=4，黄色小星分享=5，任务奖励=6，转盘奖励=7）
            map.Add("type", type.ToString());
            Umeng.Analytics.Event("10101", map);

        }

        /// <summary>
        /// Like CoinGain, but the category goes under the key "index" instead of "type".
        /// </summary>
        public void CoinCost(int coinCount, int value)
        {
            // 消耗
            Dictionary<string, string> map = new Dictionary<string, string>();
            map.Add("coinCount", coinCount.ToString());
            //消耗类别（1=添加小花，2=跳关 3=购买头像框，4=小花复活箱子）
            map.Add("index", value.ToString());
            Umeng.Analytics.Event("10102", map);
        }

        public void IAP_removeAD()
        {
            //去广告
            Umeng.Analytics.Event("10201");
        }
        public void IAP_restorePurchase()
        {
            //恢复购买
            Umeng.Analytics.Event("10202");
        }
        /// <summary>
        /// AdPrep, AdReady, AdPlay and AdStopPlay each send one event id with the ad type string.
        /// </summary>
        public void AdPrep(string type)
        {
            Umeng.Analytics.Event("10901", type);

        }
        public void AdReady(string type)
        {
            Umeng.Analytics.Event("10902", type);

        }
        public void AdPlay(string type)
        {
            Umeng.Analytics.Event("10903", type);

        }
        public void AdStopPlay(string type)
        {
            Umeng.Analytics.Event("10904", type);

        }
        /// <summary>
        /// Sends the fixed values 0.01, 1 and 0.01 with every item, whatever the item is.
        /// </summary>
        public void Pay(Umeng.GA.PaySource source, string itemId)
        {
            //充值
            Umeng.GA.Pay(0.01, source, itemId, 1, 0.01);

        }
        /// <summary>
        /// Reports the item with a fixed count of 1 and the given price.
        /// </summary>
        public void Buy(string itemId, int price)
        {
            //虚拟币购买
            Umeng.GA.Buy(itemId, 1, price);
        }
        /// <summary>
        /// Sends the fixed values 0 and 0.01 with the item id for every use.
        /// </summary>
        public void Use(string itemId)
        {
            //虚拟物品消耗
            Umeng.GA.Use(itemId, 0, 0.01);
        }
        /// <summary>
        /// Always tags the bonus with the player-gift source.
        /// </summary>
        public void Bonus(int coin)
        {
            //赠送虚拟币
            Umeng.GA.Bonus(coin, Umeng.GA.BonusSource.玩家赠送);
        }
        public void StartLevel1()
        {
            Umeng.Analytics.Event("20001");
        }
    }
}
