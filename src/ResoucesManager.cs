/*
 * Loads the ball names from the JSON array in RollingBounder/Shop/data. For each name it keeps two
 * sprites in static collections that outlive the scene, and GameController.Start reads the _1 and
 * _2 entries for the current ball.
 */
using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;

public class ResoucesManager : MonoBehaviour
{

    public static Dictionary<string, Sprite> spriteDict = new Dictionary<string, Sprite>();
    public static List<string> ballDic = new List<string>();

    void Awake()
    {
        TextAsset txtdata = Resources.Load<TextAsset>("RollingBounder/Shop/data");
        JSONNode root = JSONNode.Parse(txtdata.text);

        JSONArray tree = root.AsArray;

        for (var i = 0; i < tree.Count; i++)
        {
            string ballName = tree[i].Value;
            // The collections are static, so this check stops duplicate keys when Awake runs
            // again; each new name adds both suffixed sprites and one ballDic entry.
            if (!spriteDict.ContainsKey(ballName + "_1"))
            {
                spriteDict.Add(ballName + "_1", Resources.Load<Sprite>("RollingBounder/Balls/" + ballName + "_1"));
                spriteDict.Add(ballName + "_2", Resources.Load<Sprite>("RollingBounder/Balls/" + ballName + "_2"));
                ballDic.Add(ballName);
            }
        }

    }
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
