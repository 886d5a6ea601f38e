// The engine's part: the two scenes of the build, made from the game's own scripts with this
// example's tuning. Scene 0 "Splash" starts the bridges and analytics; scene 1 "Main" is the town.
using System;
using BubbleManIO.Core.GamePlay;
using BubbleManIO.Core.UI;
using BubbleManIO.Core.UserInput;
using BubbleManIO.Core.UserInterface;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// Builds both scenes by hand: each builder creates GameObjects with the game's scripts
    /// attached and writes their serialized fields by reflection through Engine.Set, which gives
    /// the scripts their references and tuning. The builders run inside Engine's scene load, so
    /// every field is set before any Awake or OnEnable runs. The Main builder creates the templates
    /// first and the objects that refer to them afterwards, and it wires cross links (camera to
    /// player, joystick to player, timer to panels) once both sides exist.
    /// </summary>
    public static class Scenes
    {
        /// <summary>
        /// Layer index of both buildings. The NPCs' m_buildingsLayers and the camera's m_xRayLayers
        /// use it as the mask 1 &lt;&lt; 8 = 256, which selects this layer alone, so changing it
        /// here moves all three together.
        /// </summary>
        public const int BuildingsLayer = 8;

        public static void Register()
        {
            // Registration order sets the build index: Splash is 0, which Engine.Start loads, and
            // Main is 1.
            Engine.AddScene("Splash", SplashScene);
            Engine.AddScene("Main", MainScene);
        }

        /// <summary>
        /// Each object carries a single script, and no fields are written, so every script keeps
        /// its field defaults.
        /// </summary>
        private static void SplashScene()
        {
            new GameObject("AdManager", typeof(AdManager));
            new GameObject("AndroidInterface", typeof(AndroidInterface));
            new GameObject("GameAnalytics", typeof(GAManager));
            new GameObject("Splash", typeof(Splash));
        }

        /// <summary>
        /// Builds the town in dependency order: templates, then camera and player, then NPCs and
        /// spheres, then buildings and UI. The links between UI scripts and the panels are written
        /// last, once both sides exist.
        /// </summary>
        private static void MainScene()
        {
            // Engine.Prefab objects are templates that the frame loop does not run, since
            // Engine.IsLive excludes prefabs; the scripts below only receive references to them.
            GameObject sphere = Engine.Prefab("SizeSphere", typeof(MeshRenderer), typeof(BoxCollider));
            // Engine.Copy copies the tag, so every clone of this template carries it too.
            sphere.tag = "SizeSphere";
            sphere.transform.localScale = new Vector3(0.4f, 0.4f, 0.4f);
            GameObject explosion = Engine.Prefab("Explosion", typeof(ParticleSystem), typeof(AutoDestroy));
            // The delay is written on the template, and Instantiate copies every field, so each
            // explosion clone carries 1 second.
            Engine.Set(explosion.GetComponent<AutoDestroy>(), "delayTime", 1f);
            GameObject playerInfo = Engine.Prefab("PlayerInfo", typeof(Text));
            GameObject crown = Engine.Prefab("Crown", typeof(MeshRenderer));
            crown.GetComponent<MeshRenderer>().sharedMaterial.color = new Color(1, 0.84f, 0);
            GameObject sizeUp = Engine.Prefab("SizeUp", typeof(Text), typeof(SizeUpIndicator));
            sizeUp.GetComponent<Text>().text = "+1";
            Set(sizeUp.GetComponent<SizeUpIndicator>(), ("m_maxTimeOfIndication", 0.5f), ("m_flightSpeed", 200f),
                ("m_spawnBias", new Vector3(0, 40, 0)));

            // The camera starts at (0, 10, -6), which, with the player at the origin, equals the
            // seeker's m_bias set below.
            GameObject camera = Make("Main Camera", null, new Vector3(0, 10, -6), typeof(Camera), typeof(ObjectSeeker),
                typeof(CameraXRay), typeof(BoxCollider), typeof(Rigidbody));
            GameObject player = Make("Player", null, Vector3.zero, typeof(Player), typeof(CharacterAnimator),
                typeof(Animator), typeof(Rigidbody), typeof(BoxCollider));
            Creature(player, new Color(0.2f, 0.4f, 1), sphere, explosion);
            Set(player.GetComponent<Player>(), ("m_speed", 3f), ("m_rotationSmoothness", 0.2f), ("m_sizeUpIndicator", sizeUp));

            camera.tag = "MainCamera";
            // Scale 0.2 shrinks the camera's unit box collider to 0.2 on each side.
            camera.transform.localScale = new Vector3(0.2f, 0.2f, 0.2f);
            camera.GetComponent<Camera>().orthographicSize = 10;
            // The seeker starts disabled; Set still writes its fields, since reflection ignores
            // the enabled state.
            camera.GetComponent<ObjectSeeker>().enabled = false;
            Set(camera.GetComponent<ObjectSeeker>(), ("m_speedOfSeeking", 0.2f),
                ("m_transformOfObjectToSeek", player.transform), ("m_bias", new Vector3(0, 10, -6)));
            Set(camera.GetComponent<CameraXRay>(), ("m_playerTransform", player.transform),
                ("m_xRayLayers", (LayerMask)(1 << BuildingsLayer)), ("m_xRayAlpha", 0.2f),
                ("m_xRayMaterial", new Material { color = new Color(0.6f, 0.6f, 0.6f, 0.2f) }),
                ("m_defaultMaterial", new Material { color = new Color(0.6f, 0.6f, 0.6f) }));
            // A trigger collider on a kinematic rigidbody reports contacts without being moved by
            // physics.
            camera.GetComponent<BoxCollider>().isTrigger = true;
            camera.GetComponent<Rigidbody>().isKinematic = true;

            // This one array instance goes to all three NPCs, so a change made to it through one
            // NPC is seen by all of them.
            var colours = new[] { new Color(1, 0.2f, 0.2f), new Color(0.2f, 0.8f, 0.2f), new Color(1, 0.9f, 0.2f) };
            // The first stands where building B hides it from the player; the others see the player.
            foreach (Vector3 position in new[] { new Vector3(14, 0, 14), new Vector3(-12, 0, 0), new Vector3(12, 0, 2) })
            {
                GameObject npc = Make("NPC", null, position, typeof(NPC), typeof(CharacterAnimator), typeof(Animator),
                    typeof(NavMeshAgent), typeof(Rigidbody), typeof(BoxCollider));
                Creature(npc, new Color(1, 1, 1), sphere, explosion);
                Set(npc.GetComponent<NPC>(), ("m_buildingsLayers", (LayerMask)(1 << BuildingsLayer)), ("m_heightOfEyes", 0.5f),
                    ("m_playerInfoIndicator", playerInfo), ("m_playerInfoIndicatorSpawnBias", new Vector3(0, 60, 0)),
                    ("m_colors", colours));
                // Speed and acceleration of 2 keep the NPCs slower than the player's m_speed of 3.
                npc.GetComponent<NavMeshAgent>().speed = 2;
                npc.GetComponent<NavMeshAgent>().acceleration = 2;
            }

            // Twenty placed spheres. The first five form a row in front of the player at z = 2,
            // 3.5, 5, 6.5 and 8, each 1.5 apart.
            foreach (Vector3 position in new[]
            {
                new Vector3(0, 0, 2), new Vector3(0, 0, 3.5f), new Vector3(0, 0, 5), new Vector3(0, 0, 6.5f),
                new Vector3(0, 0, 8), new Vector3(15, 0, 16), new Vector3(16, 0, 12), new Vector3(-6, 0, -8),
                new Vector3(-14, 0, 6), new Vector3(-8, 0, 14), new Vector3(6, 0, -10), new Vector3(12, 0, -6),
                new Vector3(-16, 0, -4), new Vector3(4, 0, 16), new Vector3(-4, 0, -14), new Vector3(17, 0, 0),
                new Vector3(-18, 0, 12), new Vector3(8, 0, 4), new Vector3(-10, 0, -12), new Vector3(2, 0, -18),
            })
            {
                Make("SizeSphere", null, position, typeof(MeshRenderer), typeof(BoxCollider)).tag = "SizeSphere";
            }
            // Building A stands between the camera's start position and the player.
            Building("Building A", new Vector3(0, 2, -1.5f), new Vector3(3, 4, 1.4f));
            // A centre at height 2 with a height of 4 puts the box from y = 0 to 4, standing on
            // the ground; in plan it covers x and z from 8 to 12.
            Building("Building B", new Vector3(10, 2, 10), new Vector3(4, 4, 4));

            Transform canvas = Make("Canvas", null, Vector3.zero, typeof(RectTransform), typeof(Canvas)).transform;
            Transform menu = Make("Menu", canvas, new Vector3(540, 1600), typeof(RectTransform), typeof(Menu)).transform;
            Make("contactus", menu, new Vector3(100, 1800), typeof(RectTransform), typeof(Image), typeof(Button));
            Make("privacybtn", menu, new Vector3(540, 1800), typeof(RectTransform), typeof(Image), typeof(Button));
            Make("moregamesbtn", menu, new Vector3(980, 1800), typeof(RectTransform), typeof(Image), typeof(Button));
            Make("Recorder", menu, new Vector3(540, 1500), typeof(RectTransform), typeof(Text), typeof(Recorder))
                .GetComponent<Text>().text = "最佳 ";
            GameObject playButton = Make("PlayButton", canvas, new Vector3(540, 400), typeof(RectTransform), typeof(Image),
                typeof(PlayButton));

            GameObject gameplay = Make("Gameplay", canvas, Vector3.zero, typeof(RectTransform));
            // Gameplay starts inactive, so its children's scripts get no Awake, because
            // Engine.Wake needs the object active in the hierarchy, until Gameplay is switched on.
            gameplay.SetActive(false);
            GameObject leaderBoard = Make("LeaderBoard", gameplay.transform, new Vector3(900, 1800), typeof(RectTransform),
                typeof(LeaderBoard));
            // Besides the inactive parent, LeaderBoard and later GameEndTimer are disabled
            // themselves. Turning Gameplay on gives them Awake, but they get no OnEnable or Start
            // until they are enabled too.
            leaderBoard.GetComponent<LeaderBoard>().enabled = false;
            Engine.Set(leaderBoard.GetComponent<LeaderBoard>(), "m_crownPrefab", crown);
            for (int row = 0; row < 3; row++)
            {
                // Rows step 50 downward: Row1 at y 1800, Row2 at 1750 and Row3 at 1700.
                Make("Row" + (row + 1), leaderBoard.transform, new Vector3(900, 1800 - 50 * row), typeof(RectTransform), typeof(Text));
            }
            Make("Kills", gameplay.transform, new Vector3(100, 1800), typeof(RectTransform), typeof(Text), typeof(KillsCounter));
            GameObject timer = Make("Timer", gameplay.transform, new Vector3(540, 1850), typeof(RectTransform), typeof(Text),
                typeof(GameEndTimer));
            timer.GetComponent<Text>().text = "03:00";
            timer.GetComponent<GameEndTimer>().enabled = false;
            GameObject joystick = Make("Joystick", gameplay.transform, new Vector3(540, 300), typeof(RectTransform), typeof(Image),
                typeof(PlayerDirectionSetter));
            Engine.Set(joystick.GetComponent<PlayerDirectionSetter>(), "m_playerToControl", player.GetComponent<Player>());

            // Both panels are built inactive at the same centre, each with its own Restart button.
            GameObject win = Panel("WinPanel", canvas), lose = Panel("LosePanel", canvas);
            // These two field names have no m_ prefix; Set needs them exactly as they are declared
            // on GameEndTimer.
            Set(timer.GetComponent<GameEndTimer>(), ("WinPanel", win), ("LosePanel", lose));
            // PlayButton gets each layer as a one-element GameObject array.
            Set(playButton.GetComponent<PlayButton>(), ("m_uiLayer", new[] { menu.gameObject }),
                ("m_gameplayUIlayer", new[] { gameplay }));
        }

        /// <summary>
        /// The position is assigned through transform.position, which is world space, so a child's
        /// value is absolute rather than an offset from its parent. Menu at (540, 1600) and its
        /// buttons at y 1800 are 200 apart.
        /// </summary>
        private static GameObject Make(string name, Transform parent, Vector3 position, params Type[] components)
        {
            var gameObject = new GameObject(name, components);
            gameObject.transform.parent = parent;
            gameObject.transform.position = position;
            return gameObject;
        }

        /// <summary>
        /// Writes the pairs in order through Engine.Set, which finds each field by exact name on
        /// the class and its bases. A misspelled name throws from First, and reflection rejects a
        /// value whose type the field cannot take, which is why literals such as 3u and the
        /// LayerMask casts carry explicit types.
        /// </summary>
        private static void Set(object target, params (string field, object value)[] fields)
        {
            foreach ((string field, object value) in fields)
            {
                Engine.Set(target, field, value);
            }
        }

        /// <summary>
        /// Disabled until play; scale 0.57735 on each axis is magnitude 1, where Size is 0. Spheres
        /// spawn at height 0, as there is no gravity to bring them down.
        /// </summary>
        private static void Creature(GameObject creature, Color colour, GameObject sphere, GameObject explosion)
        {
            creature.transform.localScale = new Vector3(0.57735f, 0.57735f, 0.57735f);
            ScalableCreature script = creature.GetComponent<ScalableCreature>();
            script.enabled = false;
            Set(script, ("m_scalingValue", 0.1f), ("m_sphereToSpawn", sphere),
                ("m_explosionParticles", explosion.GetComponent<ParticleSystem>()), ("m_startSpheresToSpawn", 3u),
                ("m_sphereSpawnRandomizeRadius", 2f), ("m_endBattleDistance", 2f), ("m_sizeUpIndicatorSpawnHeight", 0f));
            // The coloured Body is a child placed at the creature's own position, so it follows
            // the creature's moves and scale.
            Make("Body", creature.transform, creature.transform.position, typeof(SkinnedMeshRenderer))
                .GetComponent<SkinnedMeshRenderer>().sharedMaterial.color = colour;
        }

        private static void Building(string name, Vector3 position, Vector3 size)
        {
            GameObject building = Make(name, null, position, typeof(BoxCollider), typeof(MeshRenderer));
            building.layer = BuildingsLayer;
            // The unit box collider and mesh are scaled by the size, so the building takes exactly
            // those dimensions.
            building.transform.localScale = size;
            building.GetComponent<MeshRenderer>().sharedMaterial.color = new Color(0.6f, 0.6f, 0.6f);
        }

        private static GameObject Panel(string name, Transform canvas)
        {
            GameObject panel = Make(name, canvas, new Vector3(540, 960), typeof(RectTransform), typeof(Image));
            GameObject restart = Make("Restart", panel.transform, new Vector3(540, 800), typeof(RectTransform), typeof(Image),
                typeof(Button), typeof(RestartButton));
            // A click on Restart, including one made by the click command, reaches
            // RestartButton.Restart through this listener.
            restart.GetComponent<Button>().onClick.AddListener(restart.GetComponent<RestartButton>().Restart);
            // While the panel is inactive, neither it nor its Restart button is awoken until
            // something activates the panel.
            panel.SetActive(false);
            return panel;
        }
    }
}
