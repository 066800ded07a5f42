/*
 * Builds every scene and asset the game uses in code. Register must run first: it stores the sonar
 * sprites and the Hoop and Salmon prefabs as resources, and registers the three scene builders by
 * name. Engine.LoadScene calls a builder after clearing the previous scene. Each builder creates
 * GameObjects through the helpers at the bottom (Make, Sphere, Paint, Image, Label) and refills
 * Buttons. Sandbox and Level1 both start from World, which lays out the HUD, game menu, dolphin,
 * camera, water, fish school and shark; Level1 then adds its seven challenges and their hoop
 * places.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts;
using Assets.Scripts.Challenges;
using Assets.Scripts.Challenges.Puzzles;
using Assets.Scripts.Common;
using Assets.Scripts.Intelligences;
using Assets.Scripts.Rendering;
using Assets.Scripts.Statistics;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.Water;

namespace Player
{
    /// <summary>
    /// The scenes, prefabs and resources, built in code as their scene and prefab files would hold
    /// them; Buttons is the current scene's button wiring, by the name of each button's text.
    /// </summary>
    public static class Scenes
    {
        /// <summary>
        /// The dictionary is static, so it outlives scene loads. MainMenu and World clear it before
        /// filling it, which leaves only the buttons of the scene just built. Program.Run looks
        /// keys up by the name of the button's Text object.
        /// </summary>
        public static readonly Dictionary<string, Action> Buttons = new Dictionary<string, Action>();

        public static void Register()
        {
            // Each sprite is stored under its own name, so Resources.Load<Sprite>("SonarVision")
            // in World finds it.
            foreach (var name in new[] { "SonarUnknown", "SonarVision", "SonarShock", "SonarActivate" })
            {
                Engine.RegisterResource(name, new Sprite { name = name });
            }

            // A prefab stays out of the scene, so its components are not found or run until
            // Instantiate clones it. Register must therefore run before any scene that loads these
            // resources.
            var hoop = Engine.Prefab("Hoop");
            hoop.AddComponent<HoopController>();
            // The hit sphere sits at the hoop's origin as a trigger of radius 1.5, named
            // "HoopHitbox" both as an object and through Hitbox.Name.
            var hitbox = Make("HoopHitbox", new Vector3(), hoop.transform);
            hitbox.AddComponent<Hitbox>().Name = "HoopHitbox";
            Sphere(hitbox, 1.5f, true);
            Paint(Make("HoopMesh", new Vector3(), hoop.transform), new Color(1, 1, 1));
            Engine.RegisterResource("Hoop", hoop);

            var salmon = Engine.Prefab("Salmon");
            salmon.AddComponent<Nomable>();
            Sphere(salmon, 0.5f, true);
            Engine.RegisterResource("Salmon", salmon);

            // Program.Start loads "MainMenu" by this key, and a later load by another name must
            // match one of these three registrations.
            Engine.RegisterScene("MainMenu", MainMenu);
            Engine.RegisterScene("Sandbox", Sandbox);
            Engine.RegisterScene("Level1", Level1);
        }

        private static void MainMenu()
        {
            // Without this clear, handlers from the game menu, such as Resume, would stay in the
            // dictionary after returning to the main menu.
            Buttons.Clear();
            var menu = new GameObject("MainMenu").AddComponent<MainMenuManager>();
            Image(menu.gameObject, "Overlay");
            Label(menu.gameObject, "Heading", "Dolphin");
            Buttons["Level1"] = menu.Level1Click;
            Label(menu.gameObject, "Level1", "Level 1");
            Buttons["Sandbox"] = menu.SandboxClick;
            Label(menu.gameObject, "Sandbox", "Sandbox");
            Buttons["Quit"] = menu.QuitClick;
            Label(menu.gameObject, "Quit", "Quit");
        }

        private static void Sandbox()
        {
            World();
            // Paint returns the renderer, so .gameObject leads back to the pillar, and Sonarable
            // lands on the same object as the grey material.
            Paint(Make("Pillar", new Vector3(8, 5, 10)), new Color(0.5f, 0.5f, 0.5f)).gameObject.AddComponent<Sonarable>();
            // A null parent leaves the cube at the scene root, so (5, 2, 10) is its world
            // position.
            KeyCube("PuzzlePlayCube", new Vector3(5, 2, 10), null);
            // This trigger sphere of radius 1 sits 3 units straight above the play cube.
            var trigger = Make("RightTrigger", new Vector3(5, 5, 10));
            Sphere(trigger, 1f, true);
            trigger.AddComponent<TheRightTrigger>();
        }

        private static void Level1()
        {
            // World returns the shark so that both shark challenges below can be handed the same
            // object.
            var shark = World();
            var challenges = new GameObject("Challenges");
            // The manager and all seven challenges share one GameObject; their order comes from
            // the Order values 0 to 6 given through Challenge.
            challenges.AddComponent<ChellengeManager>();

            var tutorial = Challenge<FirstTutorialChallenge>(challenges, 0, "Well done, that was fast!",
                "Swim through the violet hoop ahead faster than 16.", "Tap W to speed up.");
            // A tilt of -45 turns the hoop place's forward from (0, 0, 1) to about (0, 0.71,
            // 0.71), so it points up and ahead.
            tutorial.PassageHoopTransform = Place("TutorialHoop", new Vector3(0, 5, 7), -45);

            var jump = Challenge<HoopJumpingChallenge>(challenges, 1, "What a jump!",
                "Leap out of the water through the yellow hoop.", "Down arrow lifts your nose.");
            jump.FirstHoopLocation = Place("JumpHoopRising", new Vector3(0, 11, 31), 0);
            // The water surface is at y 10 (see World). The rising hoop is 1 unit above it, and
            // the landing hoop 4 units further along z and half a unit lower.
            jump.SecondHoopLocation = Place("JumpHoopLanding", new Vector3(0, 10.5f, 35), 0);

            Challenge<SwimTroughChallenge>(challenges, 2, "Through!",
                "Swim through the violet hoop.").PassageHoopTransform = Place("SwimHoop", new Vector3(0, 4.5f, 55), -45);

            var escape = Challenge<EscapeSharkChellange>(challenges, 3, "You escaped!",
                "A shark! Swim through the violet hoop to escape it.");
            escape.PassageHoopTransform = Place("EscapeHoop", new Vector3(0, 5, 80), -45);
            // The escape and kill challenges share this one shark, so its state carries over from
            // one challenge to the next.
            escape.SharkObject = shark;

            Challenge<KillSharkChallenge>(challenges, 4, "The shark is dead!",
                "Kill the shark: stun it with the shock wave sonar (F, Left Shift).").SharkObject = shark;

            Challenge<PuzzleChallenge>(challenges, 5, "The gate is open!",
                "Lift both key cubes onto their plates with the activate sonar (F, Left Shift).");
            // Each pillar gets its own PuzzleManager, trigger plate and key cube; see Pillar.
            Pillar("PillarPuzzleA", new Vector3(-6, 3, 95));
            Pillar("PillarPuzzleB", new Vector3(6, 3, 95));
            Paint(Make("Gate", new Vector3(0, 5, 100)), new Color(0.4f, 0.3f, 0.2f));

            Challenge<LastChallenge>(challenges, 6, "You made it!",
                "Swim through the gate and the last hoop.").PassageHoopTransform = Place("LastHoop", new Vector3(0, 5, 110), -45);
        }

        /// <summary>The free world of the game scenes; returns the shark.</summary>
        private static GameObject World()
        {
            Buttons.Clear();
            // Fog and gravity are static settings that outlive a scene load, so every game scene
            // sets them afresh.
            RenderSettings.fog = false;
            Physics.gravity = new Vector3(0, -9.81f, 0);

            var canvas = new GameObject("MainCanvas");
            canvas.AddComponent<HudManager>();
            // This image starts on the SonarVision sprite; the sprite is there only because
            // Register ran first, otherwise Load would return null.
            Image(canvas, "SonarAbility").sprite = Resources.Load<Sprite>("SonarVision");
            foreach (var name in new[] { "HealthEmpty", "HealthFull", "AirEmpty", "AirFull", "DrowningIndicator", "DamageIndicator" })
            {
                Image(canvas, name);
            }

            // The message boxes start empty, so Program's screen leaves them out until text is
            // set.
            Label(canvas, "MainMessageBox", string.Empty);
            Label(canvas, "ImportantMessageBox", string.Empty);

            var gameMenu = new GameObject("GameMenu");
            var menu = gameMenu.AddComponent<GameMenuManager>();
            Image(gameMenu, "Overlay");
            Label(gameMenu, "Heading", "Game menu");
            // Each handler is bound to this scene's GameMenuManager, so it is replaced on every
            // load of a game scene.
            Buttons["Resume"] = menu.ResumeClick;
            Label(gameMenu, "Resume", "Resume");
            Buttons["MainMenu"] = menu.MainMenuClick;
            Label(gameMenu, "MainMenu", "Main menu");
            Buttons["Quit"] = menu.QuitClick;
            Label(gameMenu, "Quit", "Quit");
            Label(gameMenu, "SpecialMessage", string.Empty);

            var dolphin = Make("Dolphin", new Vector3(0, 5, 0));
            dolphin.tag = "Player";
            // The dolphin is a physical body with a solid sphere of radius 0.5, unlike the trigger
            // spheres used for hoops and hitboxes.
            dolphin.AddComponent<Rigidbody>();
            Sphere(dolphin, 0.5f, false);
            dolphin.AddComponent<Animator>();
            dolphin.AddComponent<DolphinController>();
            dolphin.AddComponent<DolphinStatisticsManager>();
            Paint(Make("DolphinMeshObject", new Vector3(), dolphin.transform), new Color(0.6f, 0.6f, 0.7f));
            // Program reads these two particle systems as the dolphin's SonarRings and
            // SplashEffect.
            Make("SonarRings", new Vector3(), dolphin.transform).AddComponent<ParticleSystem>();
            Make("SplashEffect", new Vector3(), dolphin.transform).AddComponent<ParticleSystem>();

            // This start point equals what CameraFollow computes for the dolphin at (0, 5, 0)
            // facing +z: (0, 5, 0) - 4·(0, 0, 1) + (0, 0.5, 0) = (0, 5.5, -4).
            var camera = Make("Main Camera", new Vector3(0, 5.5f, -4));
            camera.tag = "MainCamera";
            camera.AddComponent<Camera>();
            camera.AddComponent<CameraFollow>().Target = dolphin.transform;

            // The water object sits at y 10, so the dolphin, fish and shark all start 5 units
            // below it.
            var water = Make("Water", new Vector3(0, 10, 0));
            water.AddComponent<WaterBase>();
            water.AddComponent<GerstnerDisplace>();

            var school = Make("FishSchool", new Vector3(-15, 5, 15));
            var fish = school.AddComponent<FishIntelligence>();
            fish.SalmonModel = Resources.Load<GameObject>("Salmon");
            // The four waypoints form a 10 by 10 square in the plane y 5, with the first corner on
            // the school's start point.
            fish.waypoints = Route("FishWaypoint", new Vector3(-15, 5, 15), new Vector3(-15, 5, 25), new Vector3(-25, 5, 25), new Vector3(-25, 5, 15));
            var schoolNavigator = school.AddComponent<SimpleNavigator>();
            // The school moves at 0.03 against the shark's 0.1, both turning at 3.
            schoolNavigator.Speed = 0.03f;
            schoolNavigator.AngularSpeed = 3;

            var shark = Make("Shark", new Vector3(30, 5, 70));
            shark.tag = "Enemy";
            // Kinematic, so physics does not push the shark; its motion is left to its scripts.
            shark.AddComponent<Rigidbody>().isKinematic = true;
            Sphere(shark, 1f, false);
            Paint(shark, new Color(0.5f, 0.5f, 0.55f));
            // The light starts disabled, so the shark shows no halo until something enables it.
            shark.AddComponent<Light>().enabled = false;
            shark.AddComponent<Sonarable>().Interest = Sonarable.ObjectInterest.Danger;
            shark.AddComponent<SharkIntelligence>().waypoints = Route("SharkWaypoint", new Vector3(30, 5, 70), new Vector3(30, 5, 90), new Vector3(-30, 5, 90), new Vector3(-30, 5, 70));
            var sharkNavigator = shark.AddComponent<SimpleNavigator>();
            sharkNavigator.Speed = 0.1f;
            sharkNavigator.AngularSpeed = 3;
            var sharkStatistics = shark.AddComponent<SharkStatisticsManager>();
            sharkStatistics.MaxHealth = 100;
            sharkStatistics.DamagingVelocity = 8;
            sharkStatistics.StunDuration = 150;
            // Three trigger hitboxes of radius 0.8 run along the shark's local z axis: Mouth at
            // +1, Critical at its centre and Normal at -1.5. Each is tagged Enemy like the shark
            // itself.
            foreach (var (name, z) in new[] { ("Mouth", 1f), ("Critical", 0f), ("Normal", -1.5f) })
            {
                var part = Make(name, new Vector3(0, 0, z), shark.transform);
                part.tag = "Enemy";
                part.AddComponent<Hitbox>().Name = name;
                Sphere(part, 0.8f, true);
            }

            return shark;
        }

        private static T Challenge<T>(GameObject manager, int order, string success, params string[] instructions) where T : ChallengeBase
        {
            // The challenge is added to the given manager object, and the instruction lines are
            // appended in the order passed.
            var challenge = manager.AddComponent<T>();
            challenge.Order = order;
            challenge.SuccessMesssage = success;
            challenge.Instructions.AddRange(instructions);
            return challenge;
        }

        /// <summary>A hoop's place, tilted about x so that a pass straight along +z counts.</summary>
        private static Transform Place(string name, Vector3 position, float tilt)
        {
            var place = Make(name, position);
            // The rotation is about the world x axis only; a tilt of 0 leaves the place facing +z.
            place.transform.rotation = Quaternion.AngleAxis(tilt, Vector3.right);
            return place.transform;
        }

        private static void Pillar(string name, Vector3 position)
        {
            var pillar = Make(name, position);
            pillar.AddComponent<PuzzleManager>();
            // The plate sits 3 units above its pillar: for PillarPuzzleA at (-6, 3, 95), the plate
            // is at (-6, 6, 95).
            var plate = Make("TriggerPlate", new Vector3(0, 3, 0), pillar.transform);
            plate.AddComponent<Hitbox>().Name = "TriggerPlate";
            Sphere(plate, 1f, true);
            // Only the pillars' key cubes get the PuzzleKey tag; the Sandbox play cube has none.
            KeyCube("KeyCube", new Vector3(), pillar.transform).tag = "PuzzleKey";
        }

        private static GameObject KeyCube(string name, Vector3 position, Transform parent)
        {
            var cube = Make(name, position, parent);
            var body = cube.AddComponent<Rigidbody>();
            // With gravity off and a drag of 1, the cube floats where it is put and slows down
            // after being pushed.
            body.useGravity = false;
            body.drag = 1;
            Sphere(cube, 0.5f, false);
            Paint(cube, new Color(0.8f, 0.7f, 0.3f));
            cube.AddComponent<Sonarable>().Interest = Sonarable.ObjectInterest.Activeble;
            cube.AddComponent<PlayCubeActivable>();
            return cube;
        }

        private static Transform[] Route(string name, params Vector3[] points)
        {
            var route = new Transform[points.Length];
            for (var i = 0; i < points.Length; i++)
            {
                // Names count from 1: a route of four points gives "SharkWaypoint1" to
                // "SharkWaypoint4".
                route[i] = Make(name + (i + 1), points[i]).transform;
            }

            return route;
        }

        /// <summary>A new object at the position, local to the parent when there is one.</summary>
        private static GameObject Make(string name, Vector3 position, Transform parent = null)
        {
            var obj = new GameObject(name);
            // The parent must be set before localPosition so the position is measured from the
            // parent. With a null parent, the local and world positions are the same.
            obj.transform.parent = parent;
            obj.transform.localPosition = position;
            return obj;
        }

        private static SphereCollider Sphere(GameObject obj, float radius, bool trigger)
        {
            var collider = obj.AddComponent<SphereCollider>();
            collider.radius = radius;
            collider.isTrigger = trigger;
            return collider;
        }

        private static MeshRenderer Paint(GameObject obj, Color color)
        {
            var renderer = obj.AddComponent<MeshRenderer>();
            // Each object gets its own new material named after the object, so changing one
            // object's colour leaves the others unchanged.
            renderer.sharedMaterials = new[] { new Material { name = obj.name, color = color } };
            return renderer;
        }

        private static Image Image(GameObject parent, string name)
        {
            // Images and labels sit at their parent's origin; only their names and contents tell
            // them apart.
            return Make(name, new Vector3(), parent.transform).AddComponent<Image>();
        }

        private static void Label(GameObject parent, string name, string text)
        {
            Make(name, new Vector3(), parent.transform).AddComponent<Text>().text = text;
        }
    }
}
