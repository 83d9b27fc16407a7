// Stand-in for the Umeng analytics SDK: each call prints the event and its values through
// Debug.Log instead of sending it. Only the calls that YoumengController makes.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Umeng
{
    public class Analytics
    {
        protected static void Print(string what, params object[] values) =>
            Debug.Log("[Umeng] " + what + " " + string.Join(" ", values.Select(v => v is Dictionary<string, string> d
                ? "{" + string.Join(", ", d.Select(p => p.Key + "=" + p.Value)) + "}" : v)));

        public static void StartWithAppKeyAndChannelId(string appKey, string channelId) => Print("Start", appKey, channelId);
        public static void Event(string eventId) => Print("Event", eventId);
        public static void Event(string eventId, string label) => Print("Event", eventId, label);
        public static void Event(string eventId, Dictionary<string, string> attributes) => Print("Event", eventId, attributes);
        public static void Event(string eventId, Dictionary<string, string> attributes, int value) => Print("Event", eventId, attributes, value);
    }

    public class GA : Analytics
    {
        /// <summary>
        /// No pay source is named in this stub, so GA.Pay can only be given a cast number; the
        /// Umeng SDK's PaySource enum names its payment channels.
        /// </summary>
        public enum PaySource { }
        public enum BonusSource { 玩家赠送 = 1 }

        public static void ProfileSignIn(string userId) => Print("ProfileSignIn", userId);
        public static void StartLevel(string level) => Print("StartLevel", level);
        public static void FinishLevel(string level) => Print("FinishLevel", level);
        public static void FailLevel(string level) => Print("FailLevel", level);
        public static void Pay(double cash, PaySource source, string item, int amount, double price) => Print("Pay", cash, source, item, amount, price);
        public static void Buy(string item, int amount, double price) => Print("Buy", item, amount, price);
        public static void Use(string item, int amount, double price) => Print("Use", item, amount, price);
        public static void Bonus(double coin, BonusSource source) => Print("Bonus", coin, source);
    }
}
