/*
 * Builds the four scenes in code. Register hands each builder to EngineHost under its index. Each
 * builder then creates the scene's objects through Build, fills the public fields of its
 * components, and wires buttons to component methods so Program's click command can reach them by
 * name. Prefabs come from EngineHost.MakePrefab and get their components afterwards. The wall
 * layer constant is shared between the wall blocks and the masks that must see them.
 */
using System.Linq;
using JalbeTix.UIControllerExamples.CSS;
using JalbeTix.UIControllerExamples.Popup;
using UnityEngine;
using UnityEngine.UI;
using static Player.Build;

namespace Player
{
    /// <summary>
    /// The scenes, built in code: 0 registration, 1 lobby, 2 round, 3 cube field. Each builder makes the
    /// objects a Unity scene file would hold, with the fields it would give them.
    /// </summary>
    public static class Scenes
    {
        /// <summary>
        /// The walls are placed on layer 8, and Grid.unWalkable and FieldOfView.obstacleMask use 1
        /// &lt;&lt; 8 = 256. Changing this one constant keeps the layer and both masks in step.
        /// </summary>
        public const int WallLayer = 8;

        public static void Register()
        {
            // Program loads index 0 first, so Registration is the starting scene.
            EngineHost.RegisterScene(0, Registration);
            EngineHost.RegisterScene(1, Lobby);
            EngineHost.RegisterScene(2, Round);
            EngineHost.RegisterScene(3, CubeField);
        }

        static void Registration()
        {
            GameObject canvas = Ui("Canvas");
            Label("Title", canvas.transform, "Choose your flag");

            // Flag copies carry an Image and a Button, and their clone names let "click Flag"
            // press one.
            GameObject flagPrefab = EngineHost.MakePrefab(Ui("Flag"));
            flagPrefab.AddComponent<Image>();
            flagPrefab.AddComponent<Button>();

            Init init = Obj("Init").With<Init>();
            init.flagPrefab = flagPrefab;
            init.flagPrefabParent = Ui("Flags", canvas.transform);
            // The confirm panel starts inactive, so Yes, No, Police and Thief cannot be clicked
            // until something shows it.
            init.confirmPanel = Ui("ConfirmPanel", canvas.transform, false);
            Transform confirm = init.confirmPanel.transform;
            Label("Question", confirm, "Join this country?");
            // PoliceP starts hidden and ThiefP shown, so the Thief side is the one visible at
            // first.
            init.PoliceP = Ui("PoliceP", confirm, false);
            Label("Side", init.PoliceP.transform, "Police");
            init.ThiefP = Ui("ThiefP", confirm);
            Label("Side", init.ThiefP.transform, "Thief");
            // Each button's name is also its label, so "click Yes" calls ChooseYes.
            Press("Yes", confirm, init.ChooseYes);
            Press("No", confirm, init.ChooseNo);
            Press("Police", confirm, init.OpenPlicePanel);
            Press("Thief", confirm, init.OpenThiefPanel);

            // These objects get no fields; only their components are added.
            Obj("WebDataCon").With<WebDataCon>();
            Obj("DataConroller").With<DataConroller>();

            // Kept across loads.
            Obj("WebDB").With<WebDB>();

            GameObject loading = Ui("Loading");
            // RotationT's fields all point at children of the same Loading object, created inside
            // the setup.
            loading.With<RotationT>(r =>
            {
                r.loadingText = Label("LoadingText", loading.transform);
                r.loadingImg = Picture("Spinner", loading.transform).gameObject;
                r.subLoadingP = Ui("SubLoadingP", loading.transform, false);
                Picture("SubLoadingImg", r.subLoadingP.transform);
                // The cast holds because Ui always creates a RectTransform.
                r.loadingBackImg = (RectTransform)Picture("LoadingBackImg", loading.transform, false).transform;
            });

            GameObject matching = Ui("MatchingSystem");
            matching.With<MatchingSystem>(m =>
            {
                // The exit panel starts hidden, along with its ExitGame and NoExit buttons.
                m.exitGame_p = Ui("ExitPanel", matching.transform, false);
                Label("Question", m.exitGame_p.transform, "Quit the game?");
                Press("ExitGame", m.exitGame_p.transform, m.ExitGame);
                Press("NoExit", m.exitGame_p.transform, m.NoExitGame);
                GameObject timer = Ui("TimerPanel", matching.transform, false);
                // The Animator sits on the timer panel, which starts inactive. The countdown label
                // lies deeper, at TimerPanel/Window/Frame/Countdown.
                m.matchingFinderPannelAnimator = timer.With<Animator>();
                GameObject frame = Ui("Frame", Ui("Window", timer.transform).transform);
                Label("Countdown", frame.transform, "00:00");
                Press("CloseMatching", timer.transform, m.CloseMatchingPanel);
            });
        }

        static void Lobby()
        {
            GameObject canvas = Ui("Canvas");

            GameObject top = Ui("TopPanel", canvas.transform);
            top.With<TopPanel>(t =>
            {
                // Every public Text field of TopPanel gets a label named after the field. A field
                // named NameText would read "Name", and one named NameDataText would start empty.
                foreach (var field in typeof(TopPanel).GetFields().Where(f => f.FieldType == typeof(Text)))
                    field.SetValue(t, Label(field.Name, top.transform, Title(field.Name)));
            });

            GameObject sounds = Obj("UISoundMM");
            // Two clips and two AudioSources are made on the same object.
            sounds.With<UISoundMM>(s => s.audioClip = new[] { Clip("coinsUp"), Clip("wage") });
            sounds.AddComponent<AudioSource>();
            sounds.AddComponent<AudioSource>();

            GameObject banner = Ui("TopMsg", canvas.transform);
            banner.tag = "topMsg";
            // The strip starts 1000 units to the right of the banner's origin, and the banner can
            // be found by its topMsg tag.
            GameObject strip = Ui("Strip", banner.transform);
            strip.transform.localPosition = new Vector3(1000, 0, 0);
            Label("Message", strip.transform);

            Obj("RSManager").With<RSManager>();

            GameObject popup = Ui("CountryPopUp", canvas.transform);
            // The component is kept in a variable so the Country button's lambda below can call
            // it.
            CountryPopUpC country = popup.With<CountryPopUpC>(c =>
            {
                // Uses the same field-naming rule as TopPanel above.
                foreach (var field in typeof(CountryPopUpC).GetFields().Where(f => f.FieldType == typeof(Text)))
                    field.SetValue(c, Label(field.Name, popup.transform, Title(field.Name)));
                c.countryFalg = Picture("Flag", popup.transform);
                Press("SupportCountry", popup.transform, c.SupportToCountry);
                Press("SupportPolice", popup.transform, c.SupportToPolice);
                Press("SupportAntiPolice", popup.transform, c.SupportToAntiPolice);
                Press("Commit", popup.transform, c.CommitData);
                Press("Reset", popup.transform, c.ResetAllText);
            });
            // WebDB is looked up when the button is pressed. This scene makes none, so the call
            // relies on the one made in Registration still being present; if none is found, null
            // is passed.
            Press("Country", canvas.transform, () => country.ShowUPWithData(Object.FindObjectOfType<WebDB>(), "13"));

            SubMathcing sub = Obj("SubMathcing").With<SubMathcing>();
            // The button calls the SubMathcing object created on the line above.
            Press("Matching", canvas.transform, sub.GoMathcing);
            Ui("MatchingPanel", canvas.transform).With<MatchingPanel>();

            InAppPurchaser purchaser = Obj("InAppPurchaser").With<InAppPurchaser>();
            Press("SupportDeveloper", canvas.transform, purchaser.SupportToDevelBTN);
            Press("Restore", canvas.transform, purchaser.RestorePurchase);

            // The popup starts inactive with a Square child, and ShowPopup8 calls its Show.
            UIControllerExample8 panel = Ui("Popup8", canvas.transform, false).With<UIControllerExample8>();
            Ui("Square", panel.transform).With<Square>();
            Press("ShowPopup8", canvas.transform, panel.Show);
        }

        static void Round()
        {
            // Prefabs, made outside the scene.
            GameObject wall = EngineHost.MakePrefab(Obj("Wall"));
            // The block sits 1 unit above the prefab's pivot, and its collider is 2 high. Its
            // bottom is therefore at the pivot's height: centre 1 minus half-height 1 gives 0.
            GameObject block = Obj("Block", wall.transform, new Vector3(0, 1, 0));
            block.tag = "wall";
            block.layer = WallLayer;
            block.AddComponent<MeshRenderer>();
            Box(block, new Vector3(0.9f, 2, 0.9f));
            block.AddComponent<WallController>();

            // The coin prefabs keep the order 10, 20, 50 in ItemManager.items.
            GameObject[] coins = new[] { "Coin10", "Coin20", "Coin50" }.Select(n => EngineHost.MakePrefab(Obj(n))).ToArray();
            GameObject explosion = EngineHost.MakePrefab(Obj("Explosion"));
            explosion.AddComponent<ParticleSystem>();
            GameObject wallEffect = EngineHost.MakePrefab(Obj("WallEffect"));
            wallEffect.AddComponent<ParticleSystem>();
            GameObject bullet = EngineHost.MakePrefab(Obj("Bullet"));
            bullet.AddComponent<BulletCollision>();

            // A 1-high box centred at y -0.5 puts the ground's top surface at y 0.
            GameObject ground = Obj("Ground", null, new Vector3(0, -0.5f, 0));
            ground.tag = "Ground";
            Box(ground, new Vector3(40, 1, 40));

            GameObject grid = Obj("Grid");
            // C_MazeManager reads Grid and LoadMap through GetComponent on its own object, so all
            // three must stay on this one object.
            grid.With<Grid>(g => { g.gridWorldSize = new Vector2(20, 20); g.nodeRadius = 0.5f; g.unWalkable = 1 << WallLayer; });
            grid.AddComponent<LoadMap>();
            // CreateWalls places each wall pivot at a node's x and z and at this object's y, which
            // is 0, so each block stands on the ground.
            grid.With<C_MazeManager>(m => m.wallPrefab = wall);

            Obj("ItemManager").With<ItemManager>(m => m.items = coins);
            // Each treasure box is tagged tresure_box and gets ItemAuto, with a Contains child one
            // unit above it.
            foreach (Vector3 at in new[] { new Vector3(-4.5f, 0.5f, -4.5f), new Vector3(5.5f, 0.5f, -4.5f), new Vector3(5.5f, 0.5f, 5.5f) })
            {
                GameObject box = Obj("TresureBox", null, at);
                box.tag = "tresure_box";
                Box(box, Vector3.one);
                box.AddComponent<ItemAuto>();
                Obj("Contains", box.transform, Vector3.up).tag = "Contains";
            }

            // The exit is a 1-unit tagged box, and the circle below takes it as its destination.
            GameObject exit = Obj("Exit", null, new Vector3(-5.5f, 0.5f, 5.5f));
            exit.tag = "Exit";
            Box(exit, Vector3.one);
            exit.AddComponent<MasicStick>();

            GameObject movePoint = Obj("MovePoint", null, new Vector3(0, 0.5f, 0));
            movePoint.tag = "MovePoint";
            // With gravity off, MovePoint stays at y 0.5, and the camera controller uses it as its
            // target.
            movePoint.With<Rigidbody>(r => r.useGravity = false);
            movePoint.With<SphereCollider>(s => s.radius = 0.2f);

            GameObject circle = Obj("Circle");
            circle.tag = "circle";
            circle.With<CircleFollow>(c => c.destination = exit.transform);

            // These objects are made only to be found by their tags.
            GameObject fireButton = Obj("FireBtn");
            fireButton.tag = "firebtn";
            fireButton.AddComponent<Animator>();
            Obj("Bullets").tag = "bullets";
            // The main camera starts at (0, 12, -8), the same offset as the controller cameras and
            // as cc.height and cc.distanceZ.
            GameObject mainCamera = Obj("MainCamera", null, new Vector3(0, 12, -8));
            mainCamera.tag = "MainCamera";
            mainCamera.AddComponent<Camera>();

            GameObject cameras = Obj("CameraController");
            cameras.With<CameraController>(cc =>
            {
                // Four cameras are made under the controller, each with a Camera and a
                // FollowTarget, in the order Main, SubLeft, SubRight, SubBack.
                cc.Cameras = new[] { "Main", "SubLeft", "SubRight", "SubBack" }
                    .Select(n => { GameObject cam = Obj(n, cameras.transform, new Vector3(0, 12, -8)); cam.AddComponent<Camera>(); cam.AddComponent<FollowTarget>(); return cam; }).ToArray();
                cc.target = movePoint;
                cc.smooth = 4;
                cc.height = 12;
                cc.distanceZ = -8;
                cc.dispearRadius = 10;
            });

            // There are three runners and one policeman; the policeman starts in the far corner at
            // (8.5, 1, 8.5).
            MakeRobot("Runner1", new Vector3(-6.5f, 1, 0.5f), false, bullet, wallEffect);
            MakeRobot("Runner2", new Vector3(-4.5f, 1, 2.5f), false, bullet, wallEffect);
            MakeRobot("Runner3", new Vector3(-2.5f, 1, -1.5f), false, bullet, wallEffect);
            MakeRobot("Police", new Vector3(8.5f, 1, 8.5f), true, bullet, wallEffect);

            // DoExplosion copies this prefab and destroys each copy after explosionLifeTime, which
            // is 1.5 s by default.
            Obj("TimeManager").With<TimeManager>(t => t.explosionPrefab = explosion);
            MakeSoundM();

            GameObject canvas = Ui("Canvas");
            GameObject row = EngineHost.MakePrefab(Ui("InfoRow"));
            row.AddComponent<Image>();
            // Every info row starts with Status reading "Alive" and its other labels empty.
            foreach (string n in new[] { "Name", "Status", "Distance", "Coins" }) Label(n, row.transform, n == "Status" ? "Alive" : "");
            GameObject escaped = EngineHost.MakePrefab(Ui("EscapedRow"));
            // In an escaped row, Status reads "Escaped", and Name and Coins both read "Runner".
            foreach (string n in new[] { "Name", "Status", "Coins" }) Label(n, escaped.transform, n == "Status" ? "Escaped" : "Runner");

            GameObject uiObject = Ui("UIManager", canvas.transform);
            UIManager ui = uiObject.With<UIManager>(u =>
            {
                u.TimeTick = Label("TimeTick", uiObject.transform);
                u.infoPannel = Ui("InfoPannel", uiObject.transform);
                u.infoPrefab = row;
                // The key notice starts hidden.
                u.foundTheKey = Ui("FoundTheKey", uiObject.transform, false);
                Label("Notice", u.foundTheKey.transform, "found the key");
                // The reward panel starts hidden, so its Lobby button can be clicked only once the
                // panel is shown.
                u.rewardPannel = Ui("RewardPannel", uiObject.transform, false);
                u.CatchCountText = Label("CatchCount", u.rewardPannel.transform);
                u.TotalCoinsText = Label("TotalCoins", u.rewardPannel.transform);
                u.escapedPrefab = escaped;
                u.escapedprefabsParent = Ui("Escaped", u.rewardPannel.transform);
                u.rewardSource = uiObject.AddComponent<AudioSource>();
                u.rewardClip = Clip("reward");
                Press("Lobby", u.rewardPannel.transform, u.GetOutOfThisScene);
            });
            Press("ViewCamera", canvas.transform, ui.ShowViewCamera);
            Press("Camera1", canvas.transform, ui.CameraAlph1);
            Press("Camera2", canvas.transform, ui.CameraAlph2);
            Press("Camera3", canvas.transform, ui.CameraAlph3);
            Press("Camera4", canvas.transform, ui.CameraAlph4);
            // The player robot is looked up at press time; if no MyRobort has isPlayer set, the
            // press does nothing.
            Press("Jump", canvas.transform, () => Object.FindObjectsOfType<MyRobort>().FirstOrDefault(r => r.isPlayer)?.RobortJump());

            GameObject fade = Ui("FadeInOut", canvas.transform);
            fade.With<FadeInOut>(f =>
            {
                GameObject cover = Ui("FadeCover", fade.transform, false);
                Picture("Black", cover.transform);
                GameObject gameOver = Ui("GameOverPanel", fade.transform, false);
                Label("Text", gameOver.transform, "Game Over");
                // FadeInOut gets the cover first and the game-over panel second, and both start
                // inactive.
                f.fadeObj = new[] { cover, gameOver };
            });

            GameObject start = Ui("GameStartCanvas", canvas.transform);
            // The countdown label starts at "3".
            start.With<GameStartCanvas>(g => g.text = Label("Count", start.transform, "3"));
        }

        /// <summary>A title label shows its own name; a data label starts empty.</summary>
        static string Title(string field) { return field.EndsWith("DataText") ? "" : field.Replace("Text", ""); }

        /// <summary>
        /// Every robot, the policeman included, is tagged enemies and gets the same 0.6 × 2 × 0.6
        /// collider.
        /// </summary>
        static void MakeRobot(string name, Vector3 at, bool police, GameObject bullet, GameObject wallEffect)
        {
            GameObject robot = Obj(name, null, at);
            robot.tag = "enemies";
            robot.With<Rigidbody>();
            Box(robot, new Vector3(0.6f, 2, 0.6f));
            robot.With<MyRobort>(r => { r.isPoliceMan = police; r.bullet = bullet; r.wallEff = wallEffect; });
            // The policeman sees 1.5 units and the runners 3, each over a 120-degree cone. Walls
            // on layer 8 block the view through mask 256.
            robot.With<FieldOfView>(f => { f.viewRadius = police ? 1.5f : 3; f.viewAngle = 120; f.obstacleMask = 1 << WallLayer; });
            // Unit moves speed * deltaTime per frame, so at 30 frames a second a runner covers
            // about 5/30 of a unit per frame and the policeman 1/30.
            robot.With<Unit>(u => u.speed = police ? 1 : 5);
            robot.AddComponent<MyRayPerception>();
            Obj("Gun_Point", robot.transform, new Vector3(0.3f, 0, 0.3f)).tag = "Gun_Point";
            GameObject bulletStart = Obj("BulletStartPoint", robot.transform, new Vector3(0, 0, 0.4f));
            bulletStart.tag = "bulletStartPoint";
            // The end point sits 1 unit beyond the start point, which sits 0.4 in front of the
            // robot, so before any rotation or scaling the end point is 1.4 in front.
            Obj("BulletEndPoint", bulletStart.transform, new Vector3(0, 0, 1));
        }

        static void MakeSoundM()
        {
            GameObject sound = Obj("SoundM");
            sound.With<SoundM>(s =>
            {
                // SoundM.Play uses the same index for clip and source, so this order must match
                // Sound_Fire 0, Sound_Jump 1 and Sound_FootStep 2.
                s.audioClips = new[] { Clip("fire"), Clip("jump"), Clip("footStep") };
                s.audioSources = new[] { sound.AddComponent<AudioSource>(), sound.AddComponent<AudioSource>(), sound.AddComponent<AudioSource>() };
            });
        }

        static void CubeField()
        {
            GameObject ground = Obj("Ground", null, new Vector3(0, -0.5f, 0));
            ground.tag = "Ground";
            // The 110-wide ground matches BulletFoward.fieldHalfSize of 55, beyond which a cube
            // bullet is parked.
            Box(ground, new Vector3(110, 1, 110));

            GameObject field = Obj("EnvironmentR");
            Obj("Cube", field.transform).AddComponent<MeshRenderer>();
            // The cube bullet starts 10 below the ground with a zero direction, so it does not
            // move until PoolingGoFireBack gives it one.
            Obj("CubeBullet", field.transform, new Vector3(0, -10, 0)).AddComponent<BulletFoward>();
            // The bullet parent is created at the root, not under EnvironmentR.
            EnvironmentR environment = field.With<EnvironmentR>(e => { e.bulletParent = Obj("BulletParent"); e.cubeCount = 10; });
            MakeSoundM();

            GameObject canvas = Ui("Canvas");
            Press("Left", canvas.transform, environment.Btn_Left);
            Press("Right", canvas.transform, environment.Btn_Right);
            Press("Back", canvas.transform, environment.Btn_Back);
            Press("Forward", canvas.transform, environment.Btn_Forward);
        }
    }
}
