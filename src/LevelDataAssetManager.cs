/*
 * Holds the level text assets behind a static Instance set in Awake, and numLevel returns their
 * count. EncryptMaps encrypts each asset's text with StringCipher under EncryptKey. It writes each
 * result to a file in a fixed local folder named after the trimmed asset name, replacing any file
 * already there, and logs each file and the finish.
 */
using UnityEngine;
using EncryptStringSample;

public class LevelDataAssetManager : MonoBehaviour {
    public TextAsset[] LevelAssets;
    public static LevelDataAssetManager Instance;

    public string EncryptKey;

    void Awake()
    {
        Instance = this;
    }
	// Use this for initialization
	void Start () 
    {
	}
	
	// Update is called once per frame
	void Update () 
    {
	}

    public int numLevel()
    {
        return LevelAssets.Length;
    }
    public void EncryptMaps()
    {
        string encrypted = null;

        foreach (TextAsset t in LevelAssets)
        {
            Debug.Log("Encrypt file " + t.name);
            string destination = "C://cache/temp"+ t.name.Trim() +".txt";
            encrypted=StringCipher.Encrypt(t.text, EncryptKey);
            System.IO.File.WriteAllText(destination, encrypted);

        }

        Debug.Log("DONE");
    }
}
