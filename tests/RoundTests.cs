/*
 * Plays rounds in the town on channel 3 and checks steering, eating, fights, the leaderboard
 * crown, the camera and the end panels. Play reaches the menu and touches the play button,
 * WaitUntil steps frames until a condition holds, and Grow sets a uniform scale to make a creature
 * bigger. Objects that may be destroyed are tested with Unity's overloaded == null, which
 * Assert.Null and Assert.NotNull do not use. NPC indices rely on creation order.
 */
using System;
using System.Linq;
using BubbleManIO.Core.GamePlay;
using BubbleManIO.Core.UI;
using UnityEngine;
using Object = UnityEngine.Object;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class RoundTests : GameTest
    {
        /// <summary>
        /// Found again on each read, so once the player is destroyed this returns null.
        /// </summary>
        private static Player Player => Object.FindObjectOfType<Player>();

        /// <summary>In creation order: hidden behind building B, then the two that see the player.</summary>
        private static NPC[] Npcs => Object.FindObjectsOfType<NPC>();

        private static string TextOf(string name) => GameObject.Find(name).GetComponent<Text>().text;

        /// <summary>
        /// Returns null when no label carries that text, and throws if two labels do.
        /// </summary>
        private static Text Label(NPC npc) =>
            Object.FindObjectsOfType<Text>().SingleOrDefault(text => text.text == "玩家 #" + npc.ID);

        /// <summary>
        /// Counts only instantiated copies, which Unity names with a "(Clone)" suffix.
        /// </summary>
        private static int Clones(string name) => Object.FindObjectsOfType<Transform>().Count(t => t.gameObject.name == name + "(Clone)");

        /// <summary>
        /// The Oppo channel arrives on the splash, then the play button is touched; beforeTouch runs
        /// on the loaded town in between.
        /// </summary>
        private static void Play(Action beforeTouch = null)
        {
            // The 1.1 second wait passes the one second splash, so Main is active before the
            // touch.
            Run("send AdManager GetChannel 3", "wait 1.1");
            beforeTouch?.Invoke();
            Run("down PlayButton 540 400", "wait 0.02");
        }

        private static void WaitUntil(Func<bool> condition, float seconds)
        {
            // Runs at most seconds divided by Engine.FrameTime waits of 0.02 seconds each and
            // stops early once the condition holds. The final Assert fails the test if it never
            // held.
            for (int frame = 0; frame < seconds / Engine.FrameTime && !condition(); frame++)
            {
                Run("wait 0.02");
            }
            Assert.True(condition());
        }

        private static void Grow(ScalableCreature creature, float scale) => creature.transform.localScale = new Vector3(scale, scale, scale);

        [Fact]
        public void PlayButtonSwapsTheMenuForTheGameplay()
        {
            Play();
            Assert.Null(GameObject.Find("Menu"));
            Assert.Null(GameObject.Find("PlayButton"));
            Assert.NotNull(GameObject.Find("Gameplay"));
            Assert.All(Object.FindObjectsOfType<ScalableCreature>(), creature => Assert.True(creature.enabled));
            Assert.True(Object.FindObjectOfType<ObjectSeeker>().enabled);
            Assert.True(Object.FindObjectOfType<GameEndTimer>().enabled);
            Assert.Equal("您 0", TextOf("Row1"));
            Assert.All(Npcs, npc => Assert.Equal(GameObject.Find("Canvas").transform, Label(npc).transform.parent));
        }

        [Fact]
        public void DragOnTheJoystickTurnsTheRunningPlayer()
        {
            Play();
            // Dragging 200 pixels to the right of the press point must turn the player to face +x.
            Run("down Joystick 540 300", "drag Joystick 740 300", "wait 1");
            Vector3 position = Player.Position;
            Assert.True(Player.transform.forward.x > 0.9f);
            Run("wait 0.1");
            Assert.True(Player.Position.x > position.x);
        }

        [Fact]
        public void PlayerEatsASphereGrowsOneStepAndSpeedsUp()
        {
            Play();
            WaitUntil(() => Player.Size > 0, 1);
            // Size is (length of the scale vector − 1) / 0.1. One sphere gives a scale of 0.67735,
            // so the length is 0.67735 × √3 ≈ 1.1732 and the size is about 1.732.
            Assert.Equal((new Vector3(0.67735f, 0.67735f, 0.67735f).magnitude - 1) / 0.1f, Player.Size, 3);
            Assert.Equal(3.02f, Field<float>(Player, "m_speed"), 4);
            GameObject indicator = GameObject.Find("SizeUp(Clone)");
            Assert.Equal("+1", indicator.GetComponent<Text>().text);
            Assert.Equal(GameObject.Find("Canvas").transform, indicator.transform.parent);
            Run("wait 0.02");
            // The eaten sphere at z = 2 is gone one frame after the bite.
            Assert.DoesNotContain(GameObject.FindGameObjectsWithTag("SizeSphere"), sphere => sphere.transform.position.z == 2);
            float height = indicator.transform.position.y;
            Run("wait 0.1");
            // The +1 indicator rises and is destroyed within about half a second.
            Assert.True(indicator.transform.position.y > height);
            Run("wait 0.4");
            Assert.True(indicator == null);
        }

        [Fact]
        public void HiddenNpcEatsTheNearestSphereAndLabelFollows()
        {
            Play();
            NPC hidden = Npcs[0];
            Run("wait 0.5");
            // The sphere at x = 15 is the hidden NPC's nearest and must be eaten within half a
            // second.
            Assert.DoesNotContain(GameObject.FindGameObjectsWithTag("SizeSphere"), sphere => sphere.transform.position.x == 15);
            Assert.True(hidden.Size > 1);
            // The label is expected 60 pixels above the screen point half a unit over the NPC,
            // within 10 pixels.
            Vector3 screen = Camera.main.WorldToScreenPoint(hidden.transform.position + Vector3.up * 0.5f);
            // The label is placed before the agent's step in a frame, so it trails by that step.
            Assert.True(Vector3.Distance(screen + new Vector3(0, 60, 0), Label(hidden).transform.position) < 10);
        }

        [Fact]
        public void NpcHuntsTheVisiblePlayerAndGivesUpWhenItGrowsEightBigger()
        {
            // Building B stands behind the player as the hunter sees it.
            Play(() => GameObject.Find("Building B").transform.position = new Vector3(5, 2, 1));
            NPC hunter = Npcs[1];
            Run("wait 0.5");
            float x = hunter.transform.position.x;
            // Staying right of −11.5 shows that the hunter has moved toward the player.
            Assert.True(x > -11.5f);
            // By the size formula, a scale of 1.17735 gives (2.0392 − 1) / 0.1 ≈ 10.4, enough for
            // the hunter to turn away and fall back by more than 0.5.
            Grow(Player, 1.17735f);
            Run("wait 0.5");
            Assert.True(hunter.transform.position.x < x - 0.5f);
        }

        [Fact]
        public void BiggerPlayerWinsTheBattleAfterTheClip()
        {
            Play();
            NPC npc = Npcs[2];
            Text label = Label(npc);
            Grow(Player, 1.17735f);
            npc.transform.position = Player.Position + new Vector3(0, 0, 1);
            Run("wait 0.1");
            // Still alive after 0.1 seconds, because the death waits for the battle clip.
            Assert.True(npc != null);
            // Read while the NPC is alive. For example, a size of 1.7 gives ceil(4.7) = 5 dropped
            // spheres.
            int drops = (int)Math.Ceiling(3 + npc.Size);
            WaitUntil(() => npc == null, 1.1f);
            // The NPC's label is destroyed along with it.
            Assert.True(label == null);
            Assert.Equal(drops, Clones("SizeSphere"));
            Assert.Equal(1, Clones("Explosion"));
            Assert.Equal("击败 1", TextOf("Kills"));
            Run("wait 1");
            // The explosion clone is removed within one second.
            Assert.Equal(0, Clones("Explosion"));
        }

        [Fact]
        public void EqualSizesFightWithoutADeath()
        {
            Play();
            NPC npc = Npcs[2];
            npc.transform.position = Player.Position + new Vector3(0, 0, 0.5f);
            Run("wait 1.2");
            Assert.True(npc != null);
            Assert.True(Player != null);
            // Without a kill, the Kills text stays empty.
            Assert.Equal("", TextOf("Kills"));
        }

        [Fact]
        public void LeaderBoardRanksBySizeAndCrownsTheLeader()
        {
            Play();
            Transform crown = GameObject.Find("Crown(Clone)").transform;
            Assert.Equal(Player.transform, crown.parent);
            // The crown is parented to the leader and sits twice the leader's world scale above
            // it.
            Assert.True(Vector3.Distance(Player.Position + Vector3.up * 2 * Player.transform.lossyScale.x, crown.position) < 1e-4f);
            NPC npc = Npcs[1];
            Grow(npc, 1.17735f);
            Run("wait 0.02");
            // Row1 shows the leader's size truncated to an integer.
            Assert.Equal("玩家 #" + npc.ID + " " + (int)npc.Size, TextOf("Row1"));
            Assert.StartsWith("您 ", TextOf("Row2"));
            Assert.Equal(npc.transform, crown.parent);
            npc.Die();
            // After the leader dies, the crown returns to the player within two frames.
            Run("wait 0.04");
            Assert.Equal(Player.transform, GameObject.Find("Crown(Clone)").transform.parent);
        }

        [Fact]
        public void CameraFollowsMovesOutAndSeesThroughBuildings()
        {
            // Without touching play, the menu shows building A at alpha 0.2.
            Run("wait 1.1");
            Material building = GameObject.Find("Building A").GetComponent<MeshRenderer>().sharedMaterial;
            Assert.Equal(0.2f, building.color.a);
            Run("down PlayButton 540 400", "wait 0.3");
            Transform camera = Camera.main.transform;
            // The camera keeps 10 units above the player at the start.
            Assert.Equal(10, camera.position.y - Player.Position.y, 4);
            // The seeker moves before the player in a frame, so it trails by one step.
            Assert.InRange(camera.position.z - Player.Position.z, -6.1f, -6);
            Run("wait 1");
            Assert.Equal(1, building.color.a);
            Assert.True(Player.Size > 1);
            // After the player grows, the camera sits more than 10.1 units above.
            Assert.True(camera.position.y - Player.Position.y > 10.1f);
            // Building B, sunk to the player's height, stands behind the player as the camera sees it.
            GameObject.Find("Building B").transform.position = Player.Position + new Vector3(0, 0, 3);
            Run("wait 0.04");
            // A building behind the player is not made see-through.
            Assert.Equal(1, GameObject.Find("Building B").GetComponent<MeshRenderer>().sharedMaterial.color.a);
        }

        [Fact]
        public void TimerCountsDownAndTimeUpWins()
        {
            Play();
            Run("wait 2.1");
            // 02:58 after 2.1 seconds means the round starts at three minutes, so a 185 second cap
            // covers it.
            Assert.Equal("02:58", TextOf("Timer"));
            WaitUntil(() => GameObject.Find("WinPanel") != null, 185);
            Assert.Null(GameObject.Find("LosePanel"));
            // The best stored on a win is the player's size at that moment.
            Assert.Equal(Player.Size, PlayerPrefs.GetFloat("Best"));
            Run("wait 1");
            Assert.Equal(1, Calls("PlayNative1"));
        }

        [Fact]
        public void LastOneAliveWinsAndRestartShowsTheNewBest()
        {
            Play();
            WaitUntil(() => Player.Size > 0, 1);
            Engine.Set(Npcs[0], "m_explosionParticles", null);
            foreach (NPC npc in Npcs)
            {
                npc.Die();
            }
            Run("wait 0.1");
            Assert.Empty(Npcs);
            Assert.NotNull(GameObject.Find("WinPanel"));
            // The native ad is requested as soon as the win panel shows.
            Assert.Equal(1, Calls("PlayNative1"));
            Run("click Restart", "wait 0.04");
            Assert.Equal("Main", SceneManager.GetActiveScene().name);
            Assert.Equal("最佳 " + (int)PlayerPrefs.GetFloat("Best"), Object.FindObjectOfType<Recorder>().GetComponent<Text>().text);
            // One sphere gives a size of about 1.73, so the stored best truncates to 1.
            Assert.Equal(1, (int)PlayerPrefs.GetFloat("Best"));
        }

        [Fact]
        public void KilledPlayerLosesAndSavesTheBest()
        {
            Play();
            WaitUntil(() => Player.Size > 0, 1);
            float size = Player.Size;
            // Only the killer is left after the player.
            Npcs[0].Die();
            Npcs[1].Die();
            NPC npc = Npcs[2];
            Grow(npc, 1.17735f);
            npc.transform.position = Player.Position + new Vector3(0, 0, 1);
            // The kill waits for the battle clip, so up to 1.5 seconds are allowed.
            WaitUntil(() => Player == null, 1.5f);
            Run("wait 0.1");
            Assert.NotNull(GameObject.Find("LosePanel"));
            Assert.Null(GameObject.Find("WinPanel"));
            // A loss stores the size the player had before death.
            Assert.Equal(size, PlayerPrefs.GetFloat("Best"));
            Assert.Equal(1, Calls("PlayNative1"));
        }
    }
}
