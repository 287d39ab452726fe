/*
 * Sets up one level button. Awake calls LoadButton, which shows the level number, colours the
 * stars from the star count GameData holds for that level, and enables the button only when the
 * level is at or below GameData's unlock level. A press stores the level as GameData.currentLevel
 * and loads the play scene.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonLevelSelect : MonoBehaviour {
    public Image[] starImages;
    public Text myLevelText;

    /// <summary>
    /// From 1
    /// </summary>
    [Tooltip("From 1")]
    public int myLevelIndex=1;
    
    Button myButtonRender;
    
    bool isLevelLoad;

    int levelStar;

    void Awake()
    {
        LoadButton();
    }

    public void LoadButton()
    {
        myButtonRender = GetComponent<Button>();
        myLevelText.text = myLevelIndex.ToString();

        levelStar=SingletonClass<GameData>.Instance.GetLevelStar(myLevelIndex);
        for (int i = 0; i < starImages.Length; i++)
        {
            // Stars fill from the left: with levelStar 2 and three images, indices 0 and 1 turn
            // white and index 2 turns black.
            if (i<=(levelStar-1))
            {
                starImages[i].color = Color.white;
            }
            else
            {
                starImages[i].color = Color.black;
            }
        }

        if (myLevelIndex > SingletonClass<GameData>.Instance.CurrentUnlockLevel)
        {
            myButtonRender.interactable = false;
        }
        else
        {
            myButtonRender.interactable = true;
            myButtonRender.onClick.AddListener(() => { OnButtonPress(); });
        }
    }
	// Use this for initialization
	void Start () 
    {
	}
	
	// Update is called once per frame
	void Update () 
    {
	}

    public void OnButtonPress()
    {
        SingletonClass<GameData>.Instance.currentLevel = myLevelIndex;
        Context.LoadLevelAsyn("Play",true);
    }
}
