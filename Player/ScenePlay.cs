/*
 * Builds the level-play scene. It loads the numbered level assets and builds the HUD, win and fail
 * panels and the GamePlayManager that holds them. It then adds the ball with its size sprites and
 * physics parts, a following camera and a self-moving thorn. Next it makes the item and tile
 * prefabs through the Item, Buff, Tile and Per helpers. The map reader is created last, because
 * its building tables refer to all of those prefabs by object or layer name. The three sprites and
 * the Ground and Water layer indices are shared by every prefab made here.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace BouncePlayer
{
    public static partial class Scenes
    {
        /// <summary>
        /// Scene `Play`: the level data, the HUD and its panels, the game manager, the ball, the camera, and last
        /// the map reader, whose Awake builds the chosen level from the item and tile prefabs below.
        /// </summary>
        public static void BuildPlay()
        {
            Sprite small = Build.Sprite("Play/small"), big = Build.Sprite("Play/big"), lit = Build.Sprite("Play/lit");
            // These are 8 and 4, the indices Host.Start gave these names.
            int ground = LayerMask.NameToLayer("Ground"), water = LayerMask.NameToLayer("Water");

            var levels = Build.Add<LevelDataAssetManager>(Build.Obj("LevelData"));
            levels.EncryptKey = "bounce-levels";
            var assets = new List<TextAsset>();
            // Loads level1, level2 and so on, stopping at the first name that fails to load. A gap
            // therefore ends the list: if level3 is missing, level4 is never loaded. With no
            // level1, the array is empty.
            for (TextAsset t; (t = Resources.Load<TextAsset>("Levels/level" + (assets.Count + 1))) != null;)
            {
                assets.Add(t);
            }
            levels.LevelAssets = assets.ToArray();

            var gm = Build.Add<GamePlayManager>(Build.Obj("GamePlay"));
            gm.LifeNum = 3;
            var canvas = Build.Obj("Canvas").transform;
            var header = Build.Add<UIGameHeader>(Build.Obj("Header", canvas));
            header.UI_text_ringCount = Build.Text("RingCount", header.transform);
            gm.uiGameHeader = header;
            gm.Text_FPS_Debug = Build.Text("FPS", canvas);
            gm.Text_Life = Build.Text("Life", canvas);
            gm.Text_Score = Build.Text("Score", canvas);
            gm.SpeedProcessBar = Build.Image("SpeedBar", canvas);
            gm.Image_LoadingScene = Build.Image("LoadingCover", canvas);

            var menu = Build.Add<UIMainGameMenu>(Build.Obj("Menu", canvas));
            menu.winPanel = Build.Obj("WinPanel", menu.transform);
            var win = menu.winPanel.transform;
            // Two level-name labels, one on the HUD and one inside the win panel.
            gm.Text_LevelNames = new[] { Build.Text("LevelName", canvas), Build.Text("WinLevelName", win) };
            gm.Text_Score_onWinDialog = Build.Text("WinScore", win);
            gm.UI_StarBarLevel = Build.Add<UIStarBar>(Build.Obj("StarBar", win));
            gm.UI_StarBarLevel.stars = new[] { Build.Image("Star1", win), Build.Image("Star2", win), Build.Image("Star3", win) };
            var next = Build.Button("Next", win, gm.PlayNextLevel);
            // Next and Reborn both get a click sound through the non-public sound field, set by
            // name.
            Build.Set(Build.Add<PlaySoundOnClick>(next.gameObject), "sound", Build.Clip("click"));
            menu.failPanel = Build.Obj("FailPanel", menu.transform);
            var reborn = Build.Button("Reborn", menu.failPanel.transform, gm.RebornPlayer);
            Build.Set(Build.Add<PlaySoundOnClick>(reborn.gameObject), "sound", Build.Clip("click"));
            // Both panels are built and filled first, then hidden, so the scene starts with
            // neither showing.
            menu.winPanel.SetActive(false);
            menu.failPanel.SetActive(false);
            gm.uiMainGameMenu = menu;
            // The death effect is made as a prefab for the manager, not as a scene object.
            gm.mainCharDeadEffect = Engine.NewPrefab("DeadEffect");
            Build.Add<ParticleSystem>(gm.mainCharDeadEffect);
            // With the layer indices from Host.Start, these masks are 1 << 8 = 256 and 1 << 4 =
            // 16.
            gm.ground_layers = LayerMask.GetMask("Ground");
            gm.water_layers = LayerMask.GetMask("Water");

            // The ball gets no layer, so it stays on the default layer 0.
            var ball = Build.Obj("Ball");
            ball.tag = "Player";
            var mc = Build.Add<MainCharacterController>(ball);
            // The mask is 1 << 11 = 2048, the layer the small ring prefab is moved to below.
            mc.SmallRingLayer = LayerMask.GetMask("SmallRing");
            mc.SmallSizeSprite = small;
            mc.BigSizeSprite = big;
            mc.mysr = Build.Add<SpriteRenderer>(ball);
            // The ball starts with the small sprite; BigSizeSprite is the one handed over for the
            // big size.
            mc.mysr.sprite = small;
            mc.myCol = Build.Add<CircleCollider2D>(ball);
            mc.myCol.radius = 0.25f;
            mc.myBody = Build.Add<Rigidbody2D>(ball);
            mc.constanForce = Build.Add<ConstantForce2D>(ball);
            gm.mainChar = mc;

            var cam = Build.Camera(new Vector3(0, 0, -10)).gameObject;
            gm.cam = Build.Add<CameraFollowB>(cam);
            // The camera tracks the ball's transform; CamBound is only passed as its debugPrefab.
            gm.cam.target = ball.transform;
            gm.cam.debugPrefab = Engine.NewPrefab("CamBound");
            Build.Add<CameraScale>(cam);

            // A mover of the scene itself, near the right wall of every map: it starts sliding 3 s in and turns back at ground.
            var auto = Build.Obj("AutoThorn");
            // The mover is placed at x 21, y -3 in world space, outside any map root.
            auto.transform.position = new Vector3(21, -3, 0);
            Build.Add<SpriteRenderer>(auto).sprite = small;
            Build.Add<BoxCollider2D>(auto).isTrigger = true;
            var autoThorn = Build.Add<ItemMapDThorn>(auto);
            autoThorn.AutoPlay = true;
            autoThorn.delay = 3;
            autoThorn.myMoveType = ItemMapDThorn.MoveType.horizon;
            // It turns on the same ground mask the manager uses, 256.
            autoThorn.ChangeDirectLayerChecker = gm.ground_layers;

            // Both rings use a 0.5 × 2 box with its centre 0.5 below the pivot, so they span y
            // -1.5 to 0.5. Only the small ring is moved to the SmallRing layer; the big ring keeps
            // the default layer.
            var ringBig = Item<ItemMapRing>("Ring", big, "ring", new Vector2(0.5f, 2), new Vector2(0, -0.5f));
            ringBig.AllSpriteRender = new[] { ringBig.GetComponent<SpriteRenderer>() };
            var ringSmall = Item<ItemMapRing>("RingSmall", small, "ring", new Vector2(0.5f, 2), new Vector2(0, -0.5f));
            ringSmall.AllSpriteRender = new[] { ringSmall.GetComponent<SpriteRenderer>() };
            ringSmall.gameObject.layer = LayerMask.NameToLayer("SmallRing");
            // The 1 × 10 box is centred 4.5 up, so it spans -0.5 to 9.5, the same bottom edge as a
            // one-cell item. As the gate, its collider is the only item collider that is not a
            // trigger.
            var gate = Item<ItemMapGate>("Gate", big, "gate", new Vector2(1, 10), new Vector2(0, 4.5f));
            gate.gateRender = gate.GetComponent<SpriteRenderer>();
            gate.OpenGateStepTime = 0.01f;
            var check = Item<ItemMapCheckPoint>("CheckPoint", big, "checkpoint", Vector2.one, Vector2.zero);
            // The lit sprite is handed over for the checkpoint's entered state.
            check.spriteOnEnterPlayer = lit;
            var life = Item<ItemMapLife>("Life", big, "life", Vector2.one, Vector2.zero);
            // Only the Life item carries these extra tween and visibility components.
            Build.Add<OptimusObject>(life.gameObject);
            Build.Add<DOTweenAnimation>(life.gameObject);
            Build.Add<ReplayTweenWhenVision>(life.gameObject);
            var pumper = Item<ItemMapChangeSize>("Pumper", big, "pump", Vector2.one, Vector2.zero);
            // The pumper and deflater share the pump clip and differ in sprite and size type: BIG
            // for the pumper, SMALL for the deflater.
            pumper.mySizeType = PlayerSize.BIG;
            var deflater = Item<ItemMapChangeSize>("Deflater", small, "pump", Vector2.one, Vector2.zero);
            deflater.mySizeType = PlayerSize.SMALL;

            // The DThorn prefab is a parent holding only a trigger box, the ray. The spike is made
            // as its child through Item's parent argument. The spike's mover gets the ray, and the
            // parent's ray component points back at the mover, so the two are linked both ways.
            var dthorn = Engine.NewPrefab("DThorn");
            var ray = Build.Add<BoxCollider2D>(dthorn);
            ray.isTrigger = true;
            // Spike is never listed in the tables below; it reaches the map only as part of
            // DThorn.
            var spike = Item<ItemMapThorn>("Spike", small, "thorn", new Vector2(0.8f, 0.8f), Vector2.zero, dthorn.transform);
            var mover = Build.Add<ItemMapDThorn1>(spike.gameObject);
            mover.myRay = ray;
            mover.ChangeDirectLayerChecker = gm.ground_layers;
            Build.Add<ItemMap_DThornRay>(dthorn).DThorn = mover;

            var map = Build.Add<tmxMapReader>(Build.Obj("Map"));
            map.autoLoad = true;
            map.startPosToRender = Build.Obj("MapRoot").transform;
            map.BoundMapPrefab = Engine.NewPrefab("MapBound");
            // Both prefab sizes are 100, set in one chained assignment; mapScale is set to 0.01.
            map.PrefabXSize = map.PrefabYSize = 100;
            map.mapScale = 0.01f;
            // Both map dimensions are set to 40.
            map.MapXSize = map.MapYSize = 40;
            map.TilePolygon = Build.Add<PolygonCollider2D>(Build.Obj("TilePolygon"));
            map.MapObjectBuildings = new List<tmxMapBuildingObject>
            {
                new tmxMapBuildingObject
                {
                    // Objects on the items layer are matched by name against perObject. The
                    // StartPoint prefab is the layer's own prefab, with LoadDefaultObject set.
                    // Ring is the one entry with nested types, ring_small and ring_big, and its
                    // own prefab is the big ring.
                    layerName = "items", prefab = Engine.NewPrefab("StartPoint"), LoadDefaultObject = true, perObject = new[]
                    {
                        Per("Ring", ringBig.gameObject, Per("ring_small", ringSmall.gameObject), Per("ring_big", ringBig.gameObject)),
                        Per("Gate", gate.gameObject),
                        Per("CheckPoint", check.gameObject),
                        Per("Life", life.gameObject),
                        Per("Thorn", Item<ItemMapThorn>("Thorn", small, "thorn", new Vector2(0.8f, 0.8f), Vector2.zero).gameObject),
                        Per("SpeedUp", Item<ItemMapSpeedUp>("SpeedUp", big, "speed", Vector2.one, Vector2.zero).gameObject),
                        Per("Pumper", pumper.gameObject),
                        Per("Deflater", deflater.gameObject),
                        Per("JumpPower", Buff("JumpPower", ItemMapPlaylerBuff.BuffType.JumpPower, 1, new Color(0, 1, 0, 1), big)),
                        Per("GravityPower", Buff("GravityPower", ItemMapPlaylerBuff.BuffType.GravityPower, 1, new Color(1, 0, 1, 1), big)),
                        Per("SpeedBuff", Buff("SpeedBuff", ItemMapPlaylerBuff.BuffType.SpeedUp, 1, new Color(1, 1, 0, 1), big)),
                        Per("DThorn", dthorn),
                        Per("SubWater", Tile("SubWater", water, true, big)),
                    },
                },
            };
            // The blue tile is made ahead of the list so that its tag can be set before it goes
            // into the table.
            var blue = Tile("BlueTile", ground, false, big);
            blue.tag = "Blue";
            map.MapLayerBuildings = new List<tmxMapBuildingObject>
            {
                new tmxMapBuildingObject { layerName = "ground", prefab = Tile("GroundTile", ground, false, big) },
                new tmxMapBuildingObject { layerName = "water", prefab = Tile("WaterTile", water, true, big) },
                new tmxMapBuildingObject { layerName = "blue", prefab = blue },
            };
        }

        /// <summary>An item prefab: sprite, collider (a trigger unless the item is the gate) and its script with a sound.</summary>
        static T Item<T>(string name, Sprite sprite, string clip, Vector2 size, Vector2 offset, Transform parent = null) where T : ItemMapInterface
        {
            // The parent is optional; Spike is the one caller that passes it.
            var go = Engine.NewPrefab(name, parent);
            Build.Add<SpriteRenderer>(go).sprite = sprite;
            var box = Build.Add<BoxCollider2D>(go);
            // The test is exact type equality, so only ItemMapGate itself gets a solid collider,
            // and a subclass of it would get a trigger.
            box.isTrigger = typeof(T) != typeof(ItemMapGate);
            box.size = size;
            box.offset = offset;
            var item = Build.Add<T>(go);
            // Each item gets a new clip made from the name passed in; several items share names
            // such as ring or thorn.
            item.au = Build.Clip(clip);
            return item;
        }

        /// <summary>
        /// Wraps Item with the buff clip and a one-cell box, and returns the GameObject because
        /// that is what Per takes.
        /// </summary>
        static GameObject Buff(string name, ItemMapPlaylerBuff.BuffType type, float time, Color bar, Sprite sprite)
        {
            var buff = Item<ItemMapPlaylerBuff>(name, sprite, "buff", Vector2.one, Vector2.zero);
            buff.myBuffType = type;
            buff.timeEffect = time;
            buff.BarColor = bar;
            return buff.gameObject;
        }

        /// <summary>A one-cell tile prefab on that layer.</summary>
        static GameObject Tile(string name, int layer, bool trigger, Sprite sprite)
        {
            // The collider keeps its default size, since Tile sets none.
            var go = Engine.NewPrefab(name);
            go.layer = layer;
            Build.Add<SpriteRenderer>(go).sprite = sprite;
            Build.Add<BoxCollider2D>(go).isTrigger = trigger;
            return go;
        }

        /// <summary>
        /// When no nested types are passed, params gives an empty array, so perObjectType is never
        /// null from this helper.
        /// </summary>
        static tmxMapBuildingPerObject Per(string name, GameObject prefab, params tmxMapBuildingPerObject[] types)
        {
            return new tmxMapBuildingPerObject { objectName = name, prefab = prefab, perObjectType = types };
        }
    }
}
