/*
 * Drives AdManager and AndroidInterface through text commands and direct calls, then counts the
 * calls recorded on the Java side to pin down when each kind of ad is requested. The channel
 * number sent first decides which formats and intervals apply. Banner timing is checked with a 0.1
 * second margin on either side of each expected moment. Each test starts from a freshly started
 * engine, so every call count begins at zero.
 */
using System;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class AdTests : GameTest
    {
        /// <summary>
        /// A property, not a stored field, so each read asks the singleton lookup again after the
        /// per-test restart.
        /// </summary>
        private static AdManager Ads => SingletonMonoBehaviour<AdManager>.Get();

        [Theory]
        [InlineData("3", 15)]
        [InlineData("1", 31)]
        public void BannersStartAfterTheChannelAndRepeat(string channel, float interval)
        {
            // The first banner is expected 3 seconds after the channel arrives: none at 3.0, one
            // at 3.1.
            Run("send AdManager GetChannel " + channel, "wait 3");
            Assert.Equal(0, Calls("PlayBanner"));
            Run("wait 0.1");
            Assert.Equal(1, Calls("PlayBanner"));
            // Invariant formatting writes the wait, such as 14.9, with a period whatever the
            // current culture. The interval counts from the first banner, so with 15 the second
            // banner must not come by 18.0 but must come by 18.2.
            Run(FormattableString.Invariant($"wait {interval - 0.1f}"));
            Assert.Equal(1, Calls("PlayBanner"));
            Run("wait 0.2");
            Assert.Equal(2, Calls("PlayBanner"));
        }

        [Fact]
        public void PlayedBannerStopsTheCycleAndItsCloseRestartsIt()
        {
            // OnBannerPlayed after the first banner halts the cycle, so 40 further seconds bring
            // no second banner.
            Run("send AdManager GetChannel 3", "wait 3.1", "send AdManager OnBannerPlayed", "wait 40");
            Assert.Equal(1, Calls("PlayBanner"));
            // The close restarts the cycle, and the 15 second interval is counted from the close
            // itself.
            Run("send AdManager OnBannerClosed", "wait 14.9");
            Assert.Equal(1, Calls("PlayBanner"));
            Run("wait 0.2");
            Assert.Equal(2, Calls("PlayBanner"));
        }

        [Fact]
        public void MetaWaitsAMinuteAfterACloseAndStopsAfterFiveCloses()
        {
            // On channel 2 a close delays the next banner by a full 60 seconds instead of a
            // repeating interval.
            Run("send AdManager GetChannel 2", "wait 3.1", "send AdManager OnBannerClosed", "wait 59.9");
            Assert.Equal(1, Calls("PlayBanner"));
            Run("wait 0.2");
            Assert.Equal(2, Calls("PlayBanner"));
            // Four more closes make five in all, and after them no banner comes in the next 120
            // seconds.
            for (int close = 2; close <= 5; close++)
            {
                Run("send AdManager OnBannerClosed");
            }
            Run("wait 120");
            Assert.Equal(2, Calls("PlayBanner"));
        }

        [Theory]
        [InlineData("3", 1, 0)]
        [InlineData("2", 0, 1)]
        [InlineData("0", 0, 0)]
        public void NativeAndFullScreenAdsFollowTheChannel(string channel, int natives, int fullScreens)
        {
            // Channel 3 allows only the native ad, channel 2 only the full-screen video, and
            // channel 0 neither.
            Run("send AdManager GetChannel " + channel);
            Ads.PlayNative();
            Ads.PlayFullScreenVideo();
            Assert.Equal(natives, Calls("PlayNative1"));
            Assert.Equal(fullScreens, Calls("PlayFullScreenVideo"));
        }

        [Fact]
        public void RewardVideoRunsItsCallbackWhenPlayed()
        {
            bool rewarded = false;
            Ads.PlayRewardVideo(() => rewarded = true);
            // A request with a callback is recorded with True, and the callback waits for the
            // OnRewardVideoPlayed message instead of running at once.
            Assert.Equal(1, Calls("PlayRewardVideo True"));
            Assert.False(rewarded);
            Run("send AdManager OnRewardVideoPlayed");
            Assert.True(rewarded);
        }

        [Fact]
        public void SingleRewardVideoOnOppoPlaysOnEveryThirdCall()
        {
            Run("send AdManager GetChannel 3");
            // These are running totals after each call, so only the third and sixth calls reach
            // the activity.
            int[] expected = { 0, 0, 1, 1, 1, 2 };
            foreach (int played in expected)
            {
                Ads.PlayRewardVideo();
                Assert.Equal(played, Calls("PlayRewardVideo False"));
            }
        }

        [Fact]
        public void BackAndEscapeQuitThroughBothBridges()
        {
            // One Escape press yields two Quit calls, one per bridge. The extra wait shows that
            // the key is not handled again in later frames.
            Run("key Escape", "wait 0.02");
            Assert.Equal(2, Calls("Quit"));
            Run("wait 0.02");
            Assert.Equal(2, Calls("Quit"));
            Run("key Backspace", "wait 0.02");
            Assert.Equal(4, Calls("Quit"));
        }

        [Fact]
        public void SecondBridgeHooksAndAdCallback()
        {
            AndroidInterface bridge = SingletonMonoBehaviour<AndroidInterface>.Get();
            bool played = false;
            // As with reward videos, the callback runs only when the OnAdPlayed message comes
            // back.
            bridge.PlayAd(() => played = true);
            Assert.Equal(1, Calls("PlayAd"));
            Run("send AndroidInterface OnAdPlayed");
            Assert.True(played);
            bridge.GameStart();
            bridge.GameFinish();
            Assert.Equal(1, Calls("GameStart"));
            Assert.Equal(1, Calls("GameFinish"));
        }
    }
}
