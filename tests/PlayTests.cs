/*
 * Plays the level scene Play on levels 1 to 3, whose maps are stored as xml, base64 and base64
 * with zlib, and checks the built tiles and items, the ball's physics, rings, gates, checkpoints,
 * lives and thorns, buffs, winning and failing, the camera and tweens, and the direct control and
 * map query calls. Open stores the scene's manager in the static gm that Ball and the helpers
 * read, so it runs before them. Put moves the ball and zeroes its velocity, so the next frames'
 * triggers are the ones being checked. OpenGateAndWin passes every ring, waits for the gate to
 * turn into a trigger, and puts the ball in it.
 */
using System.Linq;
using BouncePlayer;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PlayTests
{
    /// <summary>
    /// The manager of the level opened last; Ball reads the ball from it.
    /// </summary>
    static GamePlayManager gm;

    static GamePlayManager Open(int level, bool fresh = true)
    {
        // With fresh false the host is not restarted, so a test can set the screen size first or
        // open a level after a win.
        if (fresh)
        {
            TestHost.Start();
        }
        SingletonClass<GameData>.Instance.currentLevel = level;
        Engine.LoadScene("Play");
        // Two frames let the scene build the map before GamePlayManager.Instance is read.
        F(2);
        return gm = GamePlayManager.Instance;
    }

    static void F(int n)
    {
        for (int i = 0; i < n; i++)
        {
            Engine.Frame();
        }
    }

    static GameObject[] All(string name)
    {
        return Engine.Objects.Where(o => o.name == name).ToArray();
    }

    static GameObject One(string name)
    {
        return All(name).First();
    }

    static string Text(string name)
    {
        return One(name).GetComponent<Text>().text;
    }

    static tmxMapReader map()
    {
        return Object.FindObjectOfType<tmxMapReader>();
    }

    static MainCharacterController Ball
    {
        get { return gm.mainChar; }
    }

    static void Put(float x, float y)
    {
        Ball.transform.position = new Vector3(x, y, 0);
        Ball.setV(Vector2.zero);
    }

    /// <summary>Moves the ball across each ring (inside its trigger, one side then the other).</summary>
    static void PassRings()
    {
        foreach (var ring in All("Ring size 1-2").Concat(All("Ring size 2-1")))
        {
            var c = ring.GetComponent<Collider2D>().bounds.center;
            // An unrotated ring is crossed along x and a turned one along y, 0.3 units each side
            // of its collider's centre; the frames between give the trigger time to fire on each
            // side.
            var d = ring.transform.rotation == Quaternion.identity ? new Vector3(0.3f, 0, 0) : new Vector3(0, 0.3f, 0);
            Put(c.x - d.x, c.y - d.y);
            F(3);
            Put(c.x + d.x, c.y + d.y);
            F(2);
        }
    }

    static void OpenGateAndWin(string gate)
    {
        PassRings();
        // 110 frames after the last ring, the gate's collider must be a trigger before the ball is
        // put on it.
        F(110);
        var g = One(gate);
        Assert.True(g.GetComponent<BoxCollider2D>().isTrigger);
        Put(g.transform.position.x, g.transform.position.y);
        F(2);
    }

    static void Near(Vector3 expected, Vector3 actual)
    {
        Assert.True(expected == actual, expected + " != " + actual);
    }

    static float MaxY(int frames)
    {
        // Starting from float.MinValue lets any height count as the first maximum.
        float max = float.MinValue;
        for (int i = 0; i < frames; i++)
        {
            Engine.Frame();
            max = Mathf.Max(max, Ball.transform.position.y);
        }
        return max;
    }

    [Fact]
    public void LevelsBuildTilesObjectsAndHeader()
    {
        // xml: 65 ground tiles; the StartPoint's size; two upright rings.
        Open(1);
        // The ball starts small and the header shows the level name, three lives, a zero score
        // with seven digits and the two rings.
        Assert.Equal(65, map().getAllLayer("ground").childCount);
        Near(new Vector3(2, -6.5f, 0), One("StartPoint size 1-1").transform.position);
        Assert.Equal(PlayerSize.SMALL, Ball.playerSize);
        Assert.Equal(2, gm.RingNumber);
        Assert.Equal(new[] { "Level 1", "X3", "0000000", "X2" }, new[] { Text("LevelName"), Text("Life"), Text("Score"), Text("RingCount") });
        Assert.All(new[] { "CheckPoint", "Gate", "Life", "Thorn" }, n => Assert.Single(All(n + " size 1-1")));
        Assert.Equal(0, map().TilePolygon.pathCount);
        // The camera's x bounds, rounded to two decimals.
        Assert.Equal(new[] { 8.39f, 14.61f }, new[] { gm.cam.minX, gm.cam.maxX }.Select(v => Mathf.Round(v * 100) / 100));

        // base64: big start, horizontal rings turned upright (one of each type), thorns turned to w, s, e.
        Open(2);
        Assert.Equal(65, map().getAllLayer("ground").childCount);
        Assert.Equal(3, map().getAllLayer("blue").childCount);
        // A big start gives PlayerSize.BIG on layer 10.
        Assert.Equal((PlayerSize.BIG, 10), (Ball.playerSize, Ball.gameObject.layer));
        var rings = All("Ring size 2-1");
        Assert.Equal(2, gm.RingNumber);
        Assert.All(rings, r => Assert.Equal(90, r.transform.rotation.eulerAngles.z, 1));
        // The two rings lie on layers 0 and 11.
        Assert.Equal(new[] { 0, 11 }, rings.Select(r => r.layer).OrderBy(l => l));
        Assert.Equal(new[] { 90f, 180, 270 }, All("Thorn size 1-1").Select(t => Mathf.Round(t.transform.rotation.eulerAngles.z)).OrderBy(z => z));
        Assert.All(new[] { "Deflater", "GravityPower", "JumpPower", "Pumper", "SpeedBuff", "SpeedUp" }, n => Assert.Single(All(n + " size 1-1")));

        // base64 + zlib: water, SubWater copies over 3x2 cells, DThorn areas and their thorns, the tile polylines.
        Open(3);
        Assert.Equal(85, map().getAllLayer("ground").childCount);
        Assert.Equal(8, map().getAllLayer("water").childCount);
        var water = All("SubWater size 3-2");
        Assert.Equal(7, water.Length);
        Assert.All(water, w => Assert.Equal(4, w.layer));
        // Seven SubWater copies on six positions, so two share a position.
        Assert.Equal(6, water.Select(w => w.transform.position).Distinct().Count());
        var dthorns = All("DThorn size 3-1").Concat(All("DThorn size 1-3")).ToArray();
        Near(new Vector3(3, 1, 0), dthorns[0].GetComponent<BoxCollider2D>().size);
        Near(new Vector3(1, 3, 0), dthorns[1].GetComponent<BoxCollider2D>().size);
        // Each DThorn's mover starts on its own area's position; the 1-3 area's mover moves
        // vertically.
        Assert.All(dthorns, d => Near(d.transform.position, d.GetComponentInChildren<ItemMapDThorn1>().transform.position));
        Assert.Equal(ItemMapDThorn1.MoveType.vertical, dthorns[1].GetComponentInChildren<ItemMapDThorn1>().myMoveType);
        Assert.Equal(2, map().TilePolygon.pathCount);
    }

    [Fact]
    public void BallRollsJumpsStandsFloatsAndIsFollowed()
    {
        Open(1);
        F(60);
        // −6.75 is the small ball's height at rest on ground.
        Assert.Equal(-6.75f, Ball.transform.position.y, 2);
        Host.Exec("key RightArrow 60");
        Assert.InRange(Ball.transform.position.x, 4, 6);
        float x = Ball.transform.position.x;
        Host.Exec("key UpArrow 1");
        // A one-frame UpArrow jump peaks between −1 and 2; after landing the ball keeps the same
        // x, so it does not roll on without input.
        Assert.InRange(MaxY(120), -1, 2);
        F(200);
        Assert.Equal(x, Ball.transform.position.x, 3);
        Assert.Equal(-6.75f, Ball.transform.position.y, 2);
        Put(30, -6.5f);
        F(120);
        // At the far right the camera stops at maxX, at y −4.5 and z −10.
        Near(new Vector3(gm.cam.maxX, -4.5f, -10), Camera.main.transform.position);

        // Landing fast with the jump held: higher off Blue ground than off ground. The small ball floats
        // in water, the big one sinks.
        Open(2);
        Engine.SetKey(KeyCode.UpArrow, true);
        // Both drops start at −6.21 falling at 12 with the jump held; Blue ground at x 13 throws
        // the ball more than five units higher than plain ground at x 2.
        Put(2, -6.21f);
        Ball.setV(new Vector2(0, -12));
        float plain = MaxY(150);
        Put(13, -6.21f);
        Ball.setV(new Vector2(0, -12));
        float blue = MaxY(150);
        Assert.True(plain > 4 && blue > plain + 5, plain + " " + blue);
        Open(3);
        Put(9.5f, -6.5f);
        F(120);
        // In the water at x 9.5 the small ball floats between −5.5 and −4.5; made big, it sinks to
        // −6.5.
        Assert.InRange(Ball.transform.position.y, -5.5f, -4.5f);
        Put(3, -5.75f);
        F(2);
        gm.ChangePlayerSize(PlayerSize.BIG);
        Put(9.5f, -5.5f);
        F(120);
        Assert.Equal(-6.5f, Ball.transform.position.y, 1);
    }

    [Fact]
    public void RingsGateCheckpointLifeThorn()
    {
        Open(1);
        Host.Exec("key RightArrow 100");
        var ring = All("Ring size 1-2").OrderBy(r => r.transform.position.x).First();
        // 100 frames of RightArrow pass the first ring: 500 points, one ring left, and that ring
        // turns gray.
        Assert.Equal((500, 1, "X1"), (gm.Score, gm.RingNumber, Text("RingCount")));
        Assert.Equal(Color.gray, ring.GetComponent<SpriteRenderer>().color);
        // The checkpoint at x 11 adds 500, shows its lit sprite and becomes the respawn point.
        Put(11, -6.5f);
        F(2);
        Assert.Equal((1000, "lit"), (gm.Score, One("CheckPoint size 1-1").GetComponent<SpriteRenderer>().sprite.name));
        Near(new Vector3(11, -6.5f, 0), gm.currentCheckPoint);
        Put(19, -6.5f);
        F(2);
        // The Life at x 19 adds 1000 and a life, and is gone one frame later.
        Assert.Equal((2000, 4, "X4"), (gm.Score, gm.LifeNum, Text("Life")));
        F(1);
        Assert.Empty(All("Life size 1-1"));
        var gate = One("Gate size 1-1").GetComponent<ItemMapGate>();
        // The gate is given the checkpoint's sprite so the sprite swap on entering can be checked.
        gate.spriteOnEnterPlayer = One("CheckPoint size 1-1").GetComponent<ItemMapCheckPoint>().spriteOnEnterPlayer;
        OpenGateAndWin("Gate size 1-1");
        Assert.Equal((PlayerStatus.WIN, gate.spriteOnEnterPlayer), (Ball.playerStatus, gate.GetComponent<SpriteRenderer>().sprite));

        // A thorn kills: a life and a star lost, back at the checkpoint with the size it had there.
        Open(2);
        // The Deflater at x 11 makes the ball small before the checkpoint at 10 saves it; the
        // Pumper at 15 then makes it big.
        Put(11, -6.5f);
        F(2);
        Put(10, -6.5f);
        F(2);
        Put(15, -6.5f);
        F(2);
        Assert.Equal(PlayerSize.BIG, Ball.playerSize);
        var thorn = All("Thorn size 1-1").First(t => t.transform.position.y < -6);
        Put(thorn.transform.position.x, -6.5f);
        F(2);
        Assert.False(Ball.gameObject.activeSelf);
        // After the thorn two lives and two stars are left.
        Assert.Equal((2, 2), (gm.LifeNum, gm.StarNum));
        // Within 100 frames the ball respawns small at the checkpoint, resting at −6.75.
        F(100);
        Assert.Equal((true, PlayerSize.SMALL, PlayerStatus.LIVE), (Ball.gameObject.activeSelf, Ball.playerSize, Ball.playerStatus));
        Near(new Vector3(10, -6.75f, 0), Ball.transform.position);
    }

    [Fact]
    public void SpeedSizeBuffsWearOffAndDThornsSlide()
    {
        Open(2);
        Put(4, -6.5f);
        F(2);
        // The SpeedUp at x 4 doubles MoveRightForce from 3 to 6 and shows the bar, which drains;
        // about 400 frames later the force is back to 3 and the bar hidden.
        Assert.Equal((6f, true), (Ball.MoveRightForce, gm.SpeedProcessBar.gameObject.activeSelf));
        F(60);
        Assert.InRange(gm.SpeedProcessBar.fillAmount, 0.7f, 0.95f);
        F(340);
        Assert.Equal((3f, false), (Ball.MoveRightForce, gm.SpeedProcessBar.gameObject.activeSelf));

        Put(11, -6.5f);
        F(2);
        // Small is layer 9 with collider radius 0.25; big is layer 10 with radius 0.5.
        Assert.Equal((PlayerSize.SMALL, 9, 0.25f), (Ball.playerSize, Ball.gameObject.layer, Ball.myCol.radius));
        Put(15, -6.5f);
        F(2);
        Assert.Equal((PlayerSize.BIG, 10, 0.5f), (Ball.playerSize, Ball.gameObject.layer, Ball.myCol.radius));

        Put(13, -6.5f);
        F(2);
        // The SpeedBuff at 13 gives force 4.5 with a yellow bar, gone within 80 frames; the
        // JumpPower at 17 also ends within 80.
        Assert.Equal((4.5f, new Color(1, 1, 0, 1)), (Ball.MoveRightForce, gm.SpeedProcessBar.color));
        F(80);
        Assert.Equal(3f, Ball.MoveRightForce);
        Put(17, -6.5f);
        F(2);
        Assert.True(gm.onJumpPower);
        F(80);
        Assert.False(gm.onJumpPower);
        Put(21, -0.5f);
        F(2);
        // The GravityPower high up at x 21 flips gravityScale to −1.
        Assert.Equal(-1, Ball.myBody.gravityScale);
        // A speed buff taken while gravity is inverted ends that effect too.
        Put(13, -6.5f);
        F(80);
        Assert.Equal((1f, 3f, false), (Ball.myBody.gravityScale, Ball.MoveRightForce, gm.SpeedProcessBar.gameObject.activeSelf));

        // DThorn movers slide out and come back.
        Open(3);
        // The horizontal mover starts at x 20; over 200 frames it goes past 20.9, and 150 frames
        // later it is back below 20.
        var spike = One("DThorn size 3-1").GetComponentInChildren<ItemMapDThorn1>().transform;
        F(20);
        Assert.Equal(20, spike.position.x);
        float far = 0;
        for (int i = 0; i < 200; i++)
        {
            Engine.Frame();
            far = Mathf.Max(far, spike.position.x);
        }
        F(150);
        Assert.True(far > 20.9f && spike.position.x < 20, far + " " + spike.position.x);
    }

    [Fact]
    public void WinKeepsProgressCountsScoreAndNextOpensTheNextLevel()
    {
        Open(1);
        var ads = Singleton<AdmobAds>.Instance;
        var data = SingletonClass<GameData>.Instance;
        // With unlock at 1, winning level 1 gives 3 stars and 1000 points, stores 2 under the
        // Level pref and reports the score and the level.
        data.CurrentUnlockLevel = 1;
        OpenGateAndWin("Gate size 1-1");
        Assert.Equal((3, 1000, 2), (data.GetLevelStar(1), data.GetLevelScore(1), PlayerPrefs.GetInt("Level")));
        Assert.Contains(Social.Reported, r => r.Item1 == 1000 && r.Item2 == "LEADERBOARD_SCORE_ID");
        Assert.Contains(Social.Reported, r => r.Item1 == 1 && r.Item2 == "LEADERBOARD_LEVEL_ID");
        Assert.Equal(Color.white, gm.UI_StarBarLevel.stars[2].color);
        F(90);
        Assert.True(One("WinPanel").activeSelf);
        // The win panel counts the score up: 90 frames in it shows a partial value, and 120 frames
        // later the full 0001000.
        int shown = int.Parse(Text("WinScore"));
        Assert.InRange(shown, 1, 999);
        F(120);
        Assert.Equal("0001000", Text("WinScore"));

        // With an interstitial requested, Next shows it and opens level 2.
        ads.RequestInterstitial();
        string log = TestHost.Output(() => Host.Exec("click Next"));
        Assert.Contains("scene: Play", log);
        Assert.Equal((2, 1), (data.currentLevel, ads.InterstitialShown));
        Assert.Equal("Level 2", Text("LevelName"));

        // After level 3 Next loads Home; with ads removed the requested interstitial is not shown,
        // so the count stays 1.
        Open(3, false);
        OpenGateAndWin("Gate size 1-1");
        F(90);
        DataManager.SetRemoveAds(true);
        ads.RequestInterstitial();
        Host.Exec("click Next");
        Assert.Equal(("Home", 1), (Engine.CurrentScene, ads.InterstitialShown));
        DataManager.SetRemoveAds(false);
    }

    [Fact]
    public void LastLifeOpensTheFailPanelAndRebornRespawns()
    {
        // Three deaths on the thorn: the last life gone opens the fail panel; Reborn gives one back at the checkpoint.
        Open(1);
        Put(11, -6.5f);
        F(2);
        // Each pass puts the ball on the thorn and waits 70 frames; the fail panel must stay
        // closed until the third death.
        var thorn = One("Thorn size 1-1").transform.position;
        for (int i = 0; i < 3; i++)
        {
            Assert.False(gm.uiMainGameMenu.failPanel.activeSelf);
            Put(thorn.x, thorn.y);
            F(70);
        }
        Assert.Equal(("X0", true), (Text("Life"), gm.uiMainGameMenu.failPanel.activeSelf));
        // Reborn gives one life and closes the panel; the ball respawns at the checkpoint, and the
        // Life pickup then brings it to X2.
        Host.Exec("click Reborn");
        Assert.Equal(("X1", false), (Text("Life"), gm.uiMainGameMenu.failPanel.activeSelf));
        F(100);
        Assert.Equal(PlayerStatus.LIVE, Ball.playerStatus);
        Near(new Vector3(11, -6.75f, 0), Ball.transform.position);
        Put(19, -6.5f);
        F(2);
        Assert.Equal("X2", Text("Life"));
    }

    [Fact]
    public void CameraScaleOptimusReplayTweenSoundAndAutoThorn()
    {
        TestHost.Start();
        // At 1024×768 the camera's aspect is still set to 16:9.
        Screen.width = 1024;
        Screen.height = 768;
        Open(1, false);
        Assert.Equal(1.7777778f, Camera.main.aspect, 4);
        var auto = One("AutoThorn").transform;
        Assert.Equal(21, auto.position.x);

        var life = One("Life size 1-1");
        var tween = life.GetComponent<DOTweenAnimation>();
        // The Life's tween is stopped by hand; with the ball near, at x 16, it plays and the
        // collider is on, and with the ball back at x 2 the collider is off.
        tween.isPlaying = false;
        Put(16, -6.5f);
        F(120);
        Assert.True(life.GetComponent<Collider2D>().enabled && tween.isPlaying);
        Put(2, -6.5f);
        F(120);
        Assert.False(life.GetComponent<Collider2D>().enabled);

        // ShowFailPanel is called directly; Reborn plays the click sound, and the AutoThorn then
        // moves past 21.8 and is back below 21 after 300 frames.
        gm.uiMainGameMenu.ShowFailPanel();
        Assert.Contains("sound: click", TestHost.Output(() => Host.Exec("click Reborn")));
        float far = 0;
        for (int i = 0; i < 300; i++)
        {
            Engine.Frame();
            far = Mathf.Max(far, auto.position.x);
        }
        Assert.True(far > 21.8f && auto.position.x < 21, far + " " + auto.position.x);
    }

    [Fact]
    public void ControlsAndMapQueries()
    {
        Open(1);
        F(60);
        // OnMoveDown(1) moves the ball right until OnMoveUp, which leaves it still; OnJumpDown
        // lifts it above −5.5, and it lands at −6.75 after OnJumpUp.
        Ball.OnMoveDown(1);
        F(40);
        Assert.True(Ball.transform.position.x > 2.5f);
        Ball.OnMoveUp(1);
        F(10);
        Assert.Equal(Vector2.zero, Ball.myBody.velocity);
        Ball.OnJumpDown();
        F(10);
        Assert.True(Ball.transform.position.y > -5.5f);
        Ball.OnJumpUp();
        F(300);
        Assert.Equal(-6.75f, Ball.transform.position.y, 2);
        // Move with (0, 500) gives an upward speed above 5 three frames later.
        Ball.Move(new Vector2(0, 500));
        F(3);
        Assert.True(Ball.myBody.velocity.y > 5);

        // Grid (3, 2) becomes world (3, −2), so the row is negated.
        Near(new Vector3(3, -2, 0), map().GetPosByMapGrid(3, 2));
        var cells = map().getTransformByObjectName("items");
        // The items group holds 7 objects, the first at (2, −6); an unknown name gives an empty
        // list and a layer the map lacks gives null.
        Assert.Equal(7, cells.Count);
        Near(new Vector3(2, -6, 0), cells[0]);
        Assert.Empty(map().getTransformByObjectName("none"));
        Assert.Equal(65, map().getAllLayer("ground").childCount);
        Assert.Null(map().getAllLayer("blue"));
    }
}
