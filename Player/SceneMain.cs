/*
 * Builds the endless scene. It creates the managers, a ball resting on a wide ground strip, a
 * camera carrying the recycle trigger, and a pool of obstacle, coin, transformer and effect
 * prefabs. It then builds the canvas panels and wires all of these into the GameController and the
 * GameSceneController. Only the menu starts visible; the in-game, pause, tutorial, guide and spin
 * panels start inactive. Both controllers are handed the same Level transform as their level
 * container.
 */
using System.Collections.Generic;
using Com.LuisPedroFonseca.ProCamera2D;
using UnityEngine;
using UnityEngine.UI;

namespace BouncePlayer
{
    public static partial class Scenes
    {
        /// <summary>
        /// Scene `main` (endless): the ball on a moving ground strip, the map painted from the pool into
        /// the level container (row r at y = r; the ground's top at 1.5 stands for rows 0 and 1), the
        /// camera with its recycle line, and the menu, in-game, pause, tutorial and spin panels.
        /// </summary>
        public static void BuildMain()
        {
            // The managers are created first so that gc and gsc exist when the buttons below bind
            // to their methods.
            Build.Add<ResoucesManager>(Build.Obj("ResoucesManager"));
            var gc = Build.Add<GameController>(Build.Obj("GameController"));
            var gsc = Build.Add<GameSceneController>(Build.Obj("GameSceneController"));
            Build.Add<InputHandler>(Build.Obj("InputHandler"));

            var ball = Build.Obj("Ball");
            ball.tag = "Player";
            // SmallPlayer resolves to index 9 through the names Host.Start set.
            ball.layer = LayerMask.NameToLayer("SmallPlayer");
            // The ground's top is 0.5 + 2 / 2 = 1.5, and 1.82 - 0.32 = 1.5, so the ball starts
            // exactly on it.
            ball.transform.position = new Vector3(0, 1.82f);
            Build.Add<SpriteRenderer>(ball);
            // Snappy jumps: a tap clears one box of the block files, a held tap a stack of three.
            Build.Add<Rigidbody2D>(ball).gravityScale = 2.5f;
            Build.Add<CircleCollider2D>(ball).radius = 0.32f;
            var character = Build.Add<BaseCharacterController>(ball);
            // GetMask gives 1 << 8 = 256, the Ground layer, which the ground strip below is placed
            // on.
            character.groundLayer = LayerMask.GetMask("Ground");

            var ground = Build.Obj("Ground");
            ground.layer = LayerMask.NameToLayer("Ground");
            ground.transform.position = new Vector3(0, 0.5f);
            // The strip is 60 wide and spans y -0.5 to 1.5.
            Build.Add<BoxCollider2D>(ground).size = new Vector2(60, 2);
            Build.Add<MovingObject>(ground);

            var cam = Build.Camera(new Vector3(-5, 0, -10));
            var follow = Build.Add<ProCamera2D>(cam.gameObject);
            follow.target = ball.transform;
            // The follow component is added disabled; gsc receives it as cameraFollow.
            follow.enabled = false;
            var line = Build.Obj("RecycleLine", cam.transform);
            // As a child of the camera, the line moves with it, staying 9.4 units behind the
            // camera's centre.
            line.transform.localPosition = new Vector3(-9.4f, 0);
            var lineBox = Build.Add<BoxCollider2D>(line);
            lineBox.isTrigger = true;
            lineBox.size = new Vector2(1, 20);
            // A kinematic body on the trigger lets it report overlaps while the camera moves it.
            Build.Add<Rigidbody2D>(line).isKinematic = true;
            Build.Add<RecycleLine>(line);

            var level = Build.Obj("Level").transform;
            var sprite = Build.Sprite("RollingBounder/Block");
            // Makes an Obstacle-layer trigger prefab, one cell wide. The offset keeps every
            // height's bottom at the cell's bottom: height 8 gives offset 3.5, so the box spans
            // -0.5 to 7.5, the same bottom edge as a 1-high box.
            GameObject Unit(string name, float height)
            {
                var p = Engine.NewPrefab(name);
                p.layer = LayerMask.NameToLayer("Obstacle");
                var box = Build.Add<BoxCollider2D>(p);
                box.isTrigger = true;
                box.size = new Vector2(1, height);
                box.offset = new Vector2(0, (height - 1) / 2);
                Build.Add<SpriteRenderer>(p).sprite = sprite;
                return p;
            }
            GameObject Effect(string name)
            {
                var p = Engine.NewPrefab(name);
                Build.Add<PoolableObject>(p);
                return p;
            }
            var box1 = Unit("Box", 1);
            Build.Add<BaseObstacle>(box1);
            var gold = Unit("Gold", 1);
            // A coin left behind goes back to the pool before the recycle line reaches it: Coin collects
            // itself on any collider, the line's too.
            Build.Add<Coin>(gold).recycleOffset = 7;
            var giant = Unit("GiantTransformer", 8);
            Build.Add<GiantTransform>(giant);
            var normal = Unit("NormalTransformer", 8);
            // Both transformer prefabs carry the same GiantTransform component and the same 8-unit
            // height.
            Build.Add<GiantTransform>(normal);
            var pickup = Effect("CoinPickup");
            Build.Add<PlayOnAwake>(pickup).audioClip = Build.Clip("coin_pop");
            var die = Effect("DieParticale");
            Build.Add<ParticleSystem>(die);
            var pool = Build.Add<MultipleObjectPooler>(Build.Obj("Pool"));
            // prefabs and counts are parallel arrays, paired by index, 8 entries each. Example: 20
            // Box copies and 10 Gold copies.
            pool.prefabs = new[] { box1, gold, giant, normal, pickup, die, Effect("ObstacleDieParticale"), Effect("JumpUpParticale") };
            pool.counts = new[] { 20, 10, 1, 1, 2, 1, 2, 2 };

            var canvas = Build.Obj("Canvas").transform;
            var menu = Build.Obj("Menu", canvas);
            Build.Button("Start", menu.transform, gsc.OnClickStartGame);
            var toggle = Build.Add<Toggle>(Build.Obj("Music", menu.transform));
            // isOn is set before the listener is attached, so this first assignment does not reach
            // ChangeSound.
            toggle.isOn = true;
            toggle.onValueChanged.AddListener(gsc.ChangeSound);
            var buttons = Build.Obj("ButtonPanel", menu.transform);
            Build.Button("Spin", buttons.transform, gsc.OnclickSpin);
            Build.Button("Inventory", buttons.transform, gsc.OnClickInventory);
            Build.Button("LeaderboardMain", buttons.transform, gsc.ShowLeaderBoard);

            var inGame = Build.Obj("InGame", canvas);
            inGame.SetActive(false);
            var pause = Build.Obj("PausePanel", canvas);
            pause.SetActive(false);
            Build.Button("Resume", pause.transform, gsc.OnclickResume);
            Build.Button("MainMenu", pause.transform, gsc.OnclickMainmenu);
            Build.Button("Home", pause.transform, gsc.OnClickHome);
            var tut = Build.Obj("TutorialPanel", canvas);
            tut.SetActive(false);
            Build.Button("CloseTutorial", tut.transform, gc.OnQuitTut);
            var guide = Build.Add<TutorialPanel>(Build.Obj("JumpGuide", canvas));
            guide.gameObject.SetActive(false);
            guide.guideText = Build.Text("GuideText", guide.transform);
            var spin = Build.Obj("SpinPanel", canvas);
            spin.SetActive(false);
            var spinBox = Build.Add<BaseBox>(spin);
            var close = Build.Button("CloseSpin", spin.transform, spinBox.OnClickCloseButton);
            // CloseSpin carries two listeners, run in the order added: the spin box closes first,
            // then the button panel is shown.
            close.onClick.AddListener(gsc.ShowButtonPanel);

            // gc and gsc share this one Level transform as their level container.
            gc._levelContainer = level;
            gc.objectPooler = pool;
            gc.scoreLabel = Build.Text("Distance", inGame.transform, "0 m");
            gc.coinLabel = Build.Text("Coins", inGame.transform);
            gc.jumpTutorial = guide;
            gc.Player = ball;
            gc.UI_PanelTut = tut;

            gsc.characterController = character;
            gsc.cameraFollow = follow;
            gsc.spinPanel = spin;
            gsc.inGameUI = inGame;
            gsc.mainMenuUI = menu;
            gsc.PausePanel = pause;
            gsc.coinLabel = Build.Text("MenuCoins", menu.transform);
            gsc.hightScore = Build.Text("HighScore", menu.transform);
            // The pause button lives inside the in-game panel, so it is only reachable while that
            // panel is active.
            gsc.pauseButton = Build.Button("Pause", inGame.transform, gsc.OnclickPause);
            gsc.musicToggle = toggle;
            // musicIngame is not public, so it is set by reflection, and the string must match the
            // field name exactly.
            Build.Set(gsc, "musicIngame", new List<AudioClip> { Build.Clip("music1"), Build.Clip("music2") });
            gsc.SoundBG = Build.Obj("SoundBG");
            gsc.endGameSound = Build.Clip("end_game");
            gsc.coinPickUp = Build.Clip("coin");
            gsc.destroyBlock = Build.Clip("destroy_block");
            gsc.panelButton = buttons;
            gsc._levelContainer = level;
        }
    }
}
