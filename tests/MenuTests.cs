/*
 * Launches the game from the splash scene and checks the main menu that it loads: the launch
 * timing, analytics start-up, the bridge objects, and which buttons each channel leaves in place.
 * Buttons are found and clicked by object name, so renaming a menu object breaks these tests.
 */
using BubbleManIO.Core.UI;
using GameAnalyticsSDK;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class MenuTests : GameTest
    {
        [Fact]
        public void LaunchStartsAnalyticsAndTheBridgesThenLoadsMainAfterOneSecond()
        {
            // The switch to Main is expected at exactly one second: the scene is still Splash at
            // 0.98 and Main at 1.0.
            Run("wait 0.98");
            Assert.Equal("Splash", SceneManager.GetActiveScene().name);
            Assert.True(GameAnalytics.Initialized);
            Run("wait 0.02");
            Assert.Equal("Main", SceneManager.GetActiveScene().name);
            // Both bridge objects are still found after the scene change, so they outlive the
            // splash.
            Assert.NotNull(GameObject.Find("AdManager"));
            Assert.NotNull(GameObject.Find("AndroidInterface"));
            Assert.Equal(1, Calls("ContactUsControl"));
        }

        /// <summary>
        /// Channel 3 keeps all three buttons, channel 1 none of them, and channel 4 all but more
        /// games.
        /// </summary>
        [Theory]
        [InlineData("3", true, true, true)]
        [InlineData("1", false, false, false)]
        [InlineData("4", true, true, false)]
        public void MenuButtonsFollowTheChannel(string channel, bool contactUs, bool privacy, bool moreGames)
        {
            Run("send AdManager GetChannel " + channel, "wait 1.1");
            Assert.Equal(contactUs, GameObject.Find("contactus") != null);
            Assert.Equal(privacy, GameObject.Find("privacybtn") != null);
            Assert.Equal(moreGames, GameObject.Find("moregamesbtn") != null);
            // With no saved best, the recorder shows a score of zero.
            Assert.Equal("最佳 0", Object.FindObjectOfType<Recorder>().GetComponent<Text>().text);
        }

        [Fact]
        public void PrivacyPanelOpensAndItsConfirmButtonClosesIt()
        {
            Run("send AdManager GetChannel 3", "wait 1.1", "click privacybtn");
            Assert.NotNull(Object.FindObjectOfType<PrivacyView>());
            Run("click confirmbtn");
            // The close takes effect a frame later, so the panel still exists right after the
            // click.
            Assert.NotNull(Object.FindObjectOfType<PrivacyView>());
            Run("wait 0.02");
            Assert.Null(Object.FindObjectOfType<PrivacyView>());
            Assert.Null(GameObject.Find("confirmbtn"));
        }

        [Fact]
        public void MoreGamesButtonAsksTheActivity()
        {
            Run("send AdManager GetChannel 3", "wait 1.1", "click moregamesbtn");
            Assert.Equal(1, Calls("MoreGames"));
        }
    }
}
