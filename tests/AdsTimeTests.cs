using meldario;
using UnityEngine;
using Xunit;

namespace Meldario.Tests
{
    public class AdsTimeTests
    {
        /// <summary>
        /// Drives the ad timer on simulated engine time: at 420 seconds ads are still refused and
        /// at 423 allowed, then after PlayAds they are refused 170 seconds later and allowed again
        /// at 185.
        /// </summary>
        [Fact]
        public void CanPlayAds_NoneInTheFirstSevenMinutesThenNoneWithinThreeOfTheLast()
        {
            using var play = new Play();
            Engine.BeginLoading();
            var timer = new GameObject("timer").AddComponent<AdsTimeController>();
            Engine.EndLoading();
            Engine.RunSeconds(420);
            Assert.False(timer.CanPlayAds());
            Engine.RunSeconds(3);
            Assert.True(timer.CanPlayAds());
            timer.PlayAds();
            Engine.RunSeconds(170);
            Assert.False(timer.CanPlayAds());
            Engine.RunSeconds(15);
            Assert.True(timer.CanPlayAds());
        }
    }
}
