/*
 * Builds an endless level from comma-separated text block files and keeps the score, coin and
 * tutorial UI. Awake caches the text of every block id in listBlock in a static dictionary. Reset
 * deactivates the level's objects, zeroes the counters and seeds Block with one tier-0 block.
 * While gameStarted is true, Update appends blocks when columnPainted + 10 exceeds
 * Block.map.Count, and paints a column from Block into pooled objects under _levelContainer as the
 * character approaches. ReturnBlock picks harder tiers as Block.map grows.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GameController : MonoBehaviour
{
    #region Singleton

    //Instance variable
    protected static GameController _instance;

    /// <summary>
    /// Parent of every painted and pooled object; Reset deactivates each active child so it returns
    /// to its pool.
    /// </summary>
    public Transform _levelContainer;
    public static GameController Instance
    {
        get { return _instance; }
    }

    void Awake()
    {
        _instance = this;
        // The cache is static, so a key added by an earlier instance is skipped, and LoadBlock
        // usually finds its text here.
        foreach (int[] blocks in listBlock)
        {
            foreach (int block in blocks)
            {
                if (!listBlockResources.ContainsKey(block + string.Empty))
                {
                    // Block files are read from Resources at RollingBounder/Blocks/<id>. If the
                    // file is missing, blockAsset is null and reading .text throws.
                    blockAsset = Resources.Load<TextAsset>("RollingBounder/Blocks/" + block);
                    blockString = blockAsset.text;
                    listBlockResources.Add(block + string.Empty, blockString);
                }
            }
        }
    }
    void Start()
    {
        // Sprites are keyed by ball name plus _1 for the small form and _2 for the giant form; a
        // name missing from the dictionary makes the indexer throw.
        string currentBall = DataManager.GetCurrentBall();
        Sprite small = ResoucesManager.spriteDict[currentBall + "_1"];
        Sprite giant = ResoucesManager.spriteDict[currentBall + "_2"];
        BaseCharacterController.Instance.SetSprite(small, giant);
    }
    #endregion

    /// <summary>
    /// Static and reset to 0 by Reset: currentPosX is the rounded distance shown as metres,
    /// columnPainted the count of columns already turned into objects.
    /// </summary>
    public static int currentPosX = 0;
    public static int columnPainted = 0;
    int oldX = 0;

    public MultipleObjectPooler objectPooler;
    public Text scoreLabel;
    public Text coinLabel;
    public TutorialPanel jumpTutorial;

    public bool gameStarted;
    public GameObject Player;
    public GameObject UI_PanelTut;

    /// <summary>
    /// Seven difficulty tiers of block file ids; ReturnBlock picks the tier and LoadBlock picks one
    /// id at random from it. Tiers 4 and 6 merge two neighbouring groups.
    /// </summary>
    List<int[]> listBlock = new List<int[]>(){new int[] { 11 },
         new int[] { 21, 22, 23 },
         new int[] { 31, 32, 33, 34 },
         new int[] { 41, 42, 43, 44, 45, 46, 47 },
         new int[] { 41, 42, 43, 44, 45, 46, 47, 51, 52, 53, 54, 55, 56, 57 },
         new int[] { 51, 52, 53, 54, 55, 56, 57 },
         new int[] { 51, 52, 53, 54, 55, 56, 57, 61, 62, 63, 64, 65, 66, 67 }
    };
    List<GameController.CheckPoint> listCheckpoint;
    float nextGiantCheckPoint;
    float nextNormalCheckPoint;

    static Dictionary<string, string> listBlockResources = new Dictionary<string, string>();
    string blockString = string.Empty;
    float total;
    public bool canControl = true;
    bool addedHoldJump = false;

    string[,] levels;
    int y;
    int x;
    TextAsset blockAsset;
    int block;
    string[] line;

    public void OnQuitTut()
    {
        canControl = true;
        UI_PanelTut.SetActive(false);
    }

    /// <summary>
    /// canControl stays false until OnQuitTut, and gameStarted stays false until the caller sets it
    /// again.
    /// </summary>
    public void Reset(bool showTut = true)
    {
        Debug.Log("game contrller resset");
        if (showTut)
        {
            this.UI_PanelTut.SetActive(true);
        }
        else
        {
            this.UI_PanelTut.SetActive(false);
        }
        canControl = false;

        gameStarted = false;

		for (var i = 0; i < _levelContainer.childCount; i++) {
			var child = _levelContainer.GetChild (i).gameObject;
			if (_levelContainer.GetChild (i).gameObject.activeInHierarchy)
			{
				child.SetActive (false);	
			}
		}
        currentGiantCheckPoint = 0;
        currentNormalCheckPoint = 0;

        listCheckpoint = new List<GameController.CheckPoint>();

        currentPosX = 0;
        columnPainted = 0;
        InitMap();
        InitUI();
        UpdateCoin();
        oldX = 0;
        scoreLabel.text = currentPosX + " m";
    }

    void Update()
    {
        if (gameStarted)
        {

            // Example: with columnPainted 25 and 30 entries in Block.map, 35 > 30, so five blocks
            // of the current tier and a transformer block are appended in this frame.
            if (columnPainted + 10 > Block.map.Count)
            {
                for (var i = 0; i < 5; i++)
                    LoadBlock(ReturnBlock()); //next 5,

                LoadTransformBlock(ReturnBlock()); //load tranformer
            }

            currentPosX = Mathf.RoundToInt(BaseCharacterController.distanceTraveled);

            // At most one column is painted per frame, which keeps painting about 10 columns ahead
            // of currentPosX.
            if (currentPosX + 10 > columnPainted)
            {
                // Entries from index 2 up are painted, with the index as local y and columnPainted
                // as local x.
                List<Unit> column = Block.getColumn(columnPainted + 1);
                for (int j = 2; j < column.Count; j++)
                    paint(column[j], columnPainted, j);

                columnPainted++;
            }
            if (currentPosX > oldX)
            {
                scoreLabel.text = currentPosX + " m";
            }
        }
    }

    /// <summary>
    /// Thresholds are checked from highest down, so the first match wins. For example, a count of
    /// 75 is above 60 but not 80, which returns tier 3; a count of 10 or fewer returns tier 0.
    /// </summary>
    int[] ReturnBlock() //return block type to generate map
    {
        int listMapCountBlock = Block.map.Count;
        if (listMapCountBlock > 200)
        {
            return listBlock[6];
        }
        else if (listMapCountBlock > 130)
        {
            return listBlock[5];

        }
        else if (listMapCountBlock > 80)
        {
            return listBlock[4];
        }
        else if (listMapCountBlock > 60)
        {
            return listBlock[3];
        }
        else if (listMapCountBlock > 30)
        {
            return listBlock[2];
        }
        else if (listMapCountBlock > 10)
            return listBlock[1];
        else
            return listBlock[0];
    }

    public void InitMap()
    {

        Block.Clear();

        LoadBlock(listBlock[0]);

    }

    public void InitUI()
    {
        coinLabel.text = DataManager.GetCoin() + string.Empty;
    }

    //randomized the block, and add it
    //input: array of integer
    int LoadBlock(int[] listBlock)
    {

        // Range with int bounds excludes the maximum, so every index of the array can be chosen.
        block = UnityEngine.Random.Range(0, listBlock.Length); //pick a random block

        if (!listBlockResources.ContainsKey(listBlock[block] + string.Empty))
        {
            blockAsset = Resources.Load<TextAsset>("RollingBounder/Blocks/" + listBlock[block]);
            blockString = blockAsset.text;
            listBlockResources.Add(listBlock[block] + string.Empty, blockString);
        }
        else
        {
            blockString = listBlockResources[listBlock[block] + string.Empty];
        }

        // While DataManager has no HoldJump key, the first call on this instance uses the HoldJump
        // file in place of the random block. addedHoldJump limits this to once, and the HoldJump
        // text is not cached.
        if (!addedHoldJump && !DataManager.isKey("HoldJump"))
        {
            blockAsset = Resources.Load<TextAsset>("RollingBounder/Blocks/HoldJump");
            blockString = blockAsset.text;
            addedHoldJump = true;
            Debug.LogError("Hold Jump");
        }

        // The final empty piece after a trailing newline is dropped, and the width comes from the
        // first line. Example: "a,b\nc,d\n" gives y 2 and x 2.
        y = blockString.Split('\n').Length - 1;
        x = blockString.Split('\n')[0].Split(',').Length;
        levels = new string[x, y];

        // levels is indexed [column, row]; a row with fewer fields than the first line throws
        // IndexOutOfRangeException.
        for (var i = y - 1; i >= 0; i--)
        { //load from bot to top

            line = blockString.Split('\n')[i].Split(',');

            for (var j = 0; j < x; j++)
            {
                levels[j, i] = line[j];
            }
        }

        Block.AddUnits(levels);

        // The width is returned so LoadTransformBlock can add its own two columns.
        return x;
    }

    //add new block of tranformer
    int LoadTransformBlock(int[] listBlock)
    {
        string[,] block = new string[1, 3];
        block[0, 0] = "Ground7";
        block[0, 1] = "Ground3";
        block[0, 2] = "GiantTransformer";
        Block.AddUnits(block);

        int columns = LoadBlock(listBlock);

        string[,] block2 = new string[1, 3];
        block2[0, 0] = "Ground7";
        block2[0, 1] = "Ground3";
        block2[0, 2] = "NormalTransformer";
        Block.AddUnits(block2);

        return columns + 2;
    }

    void paint(Unit u, int x, int y)
    {
        // Coin entries and empty ids create nothing. Any other id is fetched from the pool by type
        // name and logged as an error when none comes back.
        if (u.id.Equals("Coin"))
        {
            return;
        }

        if (string.IsNullOrEmpty(u.id))
        {
            return;
        }

        GameObject a = objectPooler.GetPooledGameObjectOfType(u.id);

        if (a != null)
        {
            a.transform.SetParent(_levelContainer);
            // The position is local to _levelContainer, so each map column is one unit of x.
            a.transform.localPosition = new Vector3(x, y);
            a.SetActive(true);
        }
        else
        {
            Debug.LogError(u.id);
        }
    }

    /// <summary>
    /// The label shows the total returned by DataManager.PlusCoin, and a pooled CoinPickup effect
    /// appears at the given world position.
    /// </summary>
    public void PlusCoin(Vector3 position)
    {
        coinLabel.text = DataManager.PlusCoin() + string.Empty;
        GameObject c = objectPooler.GetPooledGameObjectOfType("CoinPickup");
        if (c != null)
        {
            c.transform.SetParent(_levelContainer);
            c.transform.position = position;
            c.SetActive(true);
        }
    }

    public void UpdateCoin()
    {
        coinLabel.text = DataManager.GetCoin() + string.Empty;
    }

    public void ShowHoldJumpTutorial(string guide)
    {
        jumpTutorial.SetGuide(guide);
    }

    public void HideHoldJumpTutorial()
    {
        this.jumpTutorial.gameObject.SetActive(false);
    }

    public void ShowJumpTutorial(string guide)
    {
        jumpTutorial.SetGuide(guide);
    }

    public void HideJumpTutorial()
    {
        this.jumpTutorial.gameObject.SetActive(false);
    }


    int currentGiantCheckPoint = 0;
    int currentNormalCheckPoint = 0;


    BaseCharacterController character;
    /// <summary>
    /// GameSceneController.InstanceCharacter sets this, and InputHandler sends the player's actions
    /// to it.
    /// </summary>
    public BaseCharacterController Character { get { return character; } set { character = value; } }



    /// <summary>
    /// Pairs a giant and a normal value; Reset starts listCheckpoint as an empty list of these.
    /// </summary>
    public struct CheckPoint
    {
        public float giant;
        public float normal;
        public CheckPoint(float giant, float normal)
        {
            this.giant = giant;
            this.normal = normal;
        }
    }
}
