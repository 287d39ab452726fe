/*
 * Runs the home screen, made of a main panel and a level-select panel. Awake initialises Context,
 * fetches remote feature flags, wires the level-page arrows, and restores the last viewed page
 * from PlayerPrefs; OnDestroy saves it again. Start opens directly on level select when the static
 * onLevelSelect is set, or otherwise starts a coroutine that keeps bouncing the menu ball.
 * SwitchPanel slides between the two screens and swaps the ball coroutine. LoadCurrentLevelPanel
 * brings one level page into view and updates its dot and the arrow buttons.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using UnityEngine.UI;
using SimpleJSON;

public class UIHome : MonoBehaviour
{
    public RectTransform PanelMain;

    public Transform Panel1;
    public Transform Panel2;

    public DOTweenAnimation[] anisOn1;
    public DOTweenAnimation[] anisOn2;

    Vector3 ballStartPos;
    public Rigidbody2D ball;
    MobileNativeDialog dialog;
    MobileNativeDialog dialogQuit;

    string link = "http://remote-config.example/games/bounce.txt";

    #region GAMELEVELS
    [Header("Panel Game Levels")]
    public int currentGameLevelPanelIndex;
    public RectTransform[] gameLevelPanels;
    public Image[] gameLevelPanelsDots;

    private RectTransform currentGameLevelPanel;

    public Button UI_buttonNextGP;
    public Button UI_buttonBackGP;

    public Ease easeType;

    /// <summary>
    /// PlayerPrefs key that holds the last viewed level page index between runs.
    /// </summary>
    private static readonly string CACHED_CURRENTGAMEPANEL_INDEX = "CACHED_CURRENTGAMEPANEL_INDEX";
    #endregion

    /// <summary>
    /// Static, so the value survives scene loads; Start reads it to reopen on level select.
    /// </summary>
    public static bool onLevelSelect;

    private IEnumerator IEPus;
    
    void Awake()
    {
        Context.Init();
        // Both flags start true and stay true unless the remote request succeeds.
        Context.isEnableOnline = true;
        Context.isFacebook = true;

        StartCoroutine(MoreGameContext.LoadJSON());

        StartCoroutine(WaitForRequest(new WWW(link)));

        UI_buttonBackGP.onClick.AddListener(() => { OnGameLevelPanelSwitch(-1); });
        UI_buttonNextGP.onClick.AddListener(() => { OnGameLevelPanelSwitch(1); });

        currentGameLevelPanelIndex = PlayerPrefs.GetInt(CACHED_CURRENTGAMEPANEL_INDEX, 0);

        // Clamps the cached index into the panel array, so a cached 5 with 3 panels becomes 2.
        if (currentGameLevelPanelIndex<0)
        {
            currentGameLevelPanelIndex = 0;
        }
        else if(currentGameLevelPanelIndex> (gameLevelPanels.Length-1))
        {
            currentGameLevelPanelIndex = gameLevelPanels.Length - 1;
        }

        Debug.Log("last play=" + SingletonClass<GameData>.Instance.currentLevel);
    }

    IEnumerator WaitForRequest(WWW www)
    {
        yield return www;

        // check for errors
        if (www.error == null)
        {
            // On success, the "video" and "facebook" JSON booleans overwrite the Context flags.
            JSONNode data = JSON.Parse(www.text);

            Context.isEnableOnline = data["video"].AsBool;
            Context.isFacebook = data["facebook"].AsBool;

            Debug.Log("FACEBOOK/VIDEO:VIDEO " + Context.isEnableOnline + ",FACE " + Context.isFacebook);
        }
        else
        {
            Debug.Log("WWW Error: " + www.error);
        }
    }
    // Use this for initialization
    void Start () 
    {
        // Saved so SwitchPanel(1) can put the ball back.
        ballStartPos = ball.transform.localPosition;

        currentGameLevelPanel = gameLevelPanels[currentGameLevelPanelIndex];

        if (onLevelSelect)
        {
            LoadCurrentLevelPanel(currentGameLevelPanelIndex, 0);
            // Snaps instantly to the X that SwitchPanel(2) animates to over one second, restarts
            // the level-select animations and hides the main-panel ones.
            PanelMain.DOAnchorPosX(-1306, 0, false);
            for (int i = 0; i < anisOn2.Length; i++)
            {
                anisOn2[i].DOPause();
                anisOn2[i].DORestart(false);
            }

            for (int i = 0; i < anisOn1.Length; i++)
            {
                anisOn1[i].gameObject.SetActive(false);
            }
        }
        else
        {
            ball.isKinematic = false;
            // Stops any running push before starting a new one, so only one coroutine moves the
            // ball.
            if (IEPus != null)
            {
                StopCoroutine(IEPus);
            }
            IEPus = PushBall();
            StartCoroutine(IEPus);
        }

        DialogManager.Instance.SetLabel("NO", "YES", "CLOSE");
	}

    void LoadCurrentLevelPanel(int index,int way)
    {
        currentGameLevelPanelIndex = index;

        // Back is disabled at index 0 or below and next at the last index or beyond. With 3
        // panels, index 2 leaves only back usable.
        if (currentGameLevelPanelIndex<=0)
        {
            currentGameLevelPanelIndex = 0;
            UI_buttonBackGP.interactable = false;
            UI_buttonNextGP.interactable = true;
        }
        else if (currentGameLevelPanelIndex>=gameLevelPanels.Length-1)
        {
            currentGameLevelPanelIndex = gameLevelPanels.Length - 1;
            UI_buttonNextGP.interactable = false;
            UI_buttonBackGP.interactable = true;
        }
        else
        {
            UI_buttonBackGP.interactable = true;
            UI_buttonNextGP.interactable = true;
        }

        // Each panel's running tweens are killed first. The chosen page then moves to (0,0) and
        // the others to y = way × 1000 over 1 second, so forward sends them up and back sends them
        // down. With way 0 they snap instantly: above when the index isn't 0, and below when it
        // is.
        for (int i = 0; i < gameLevelPanels.Length; i++)
        {
            gameLevelPanels[i].DOKill(false);
            if (i == index)
            {
                if (way != 0)
                {
                    gameLevelPanels[i].DOAnchorPos(Vector2.zero, 1.0F, false).SetEase(easeType);

                }
                else
                {
                    gameLevelPanels[i].DOAnchorPos(Vector2.zero, 0F, false);
                }
                gameLevelPanelsDots[i].color = Color.white;
            }
            else
            {
                if (way != 0)
                {
                    gameLevelPanels[i].DOAnchorPos(new Vector2(0, way*1000), 1.0F, false).SetEase(easeType);
                }
                else
                {
                    if (currentGameLevelPanelIndex!=0)
                    {
                        gameLevelPanels[i].DOAnchorPos(new Vector2(0, 1000), 0, false);
                    }
                    else
                    {
                        gameLevelPanels[i].DOAnchorPos(new Vector2(0, -1000), 0F, false);
                    }
                }
                gameLevelPanelsDots[i].color = Color.gray;
            }
        }
    }
	// Update is called once per frame
	void Update () 
    {
        // On the main screen, Escape asks to quit and quits when the callback receives false. On
        // level select, it returns to the main screen.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (onLevelSelect == false)
            {
                DialogManager.Instance.ShowSelectDialog("Quit the game", "Are you sure you want to quit the game?", (bool result) =>
                    {
                        if (!result)
                        {
                            Application.Quit();
                        }
                    });
            }
            else
            {
                SwitchPanel(1);
            }
        }
	}

    IEnumerator PushBall()
    {
        // After the first wait, each cycle zeroes the ball's velocity and adds an upward force of
        // 500, looping until the coroutine is stopped.
        yield return Yielders.Get(3);

        while (true)
        {
            ball.velocity = Vector2.zero;
            ball.AddForce(new Vector2(0, 500));
            yield return Yielders.Get(3);
        }
    }

    #region GAME LEVEL SWITCH
    public void OnGameLevelPanelSwitch(int way)
    {
        // The index is stepped here and clamped inside LoadCurrentLevelPanel.
        currentGameLevelPanelIndex += way;
        LoadCurrentLevelPanel(currentGameLevelPanelIndex, way);
    }
    #endregion
    public void SwitchPanel(int index)
    {
        if (IEPus!=null)
        {
            StopCoroutine(IEPus);
        }

        switch (index)
        {
            // Returns to main: puts the ball back, restarts the push coroutine, slides the panel
            // to 0 over 1 second and replays the main animations.
            case 1:
                onLevelSelect = false;
                ball.transform.localPosition = ballStartPos;
                ball.isKinematic = false;
                IEPus = PushBall();
                StartCoroutine(IEPus);
                ball.velocity = Vector2.zero;
                PanelMain.DOAnchorPosX(0, 1, false);
                for (int i = 0; i < anisOn1.Length; i++)
                {
                    anisOn1[i].gameObject.SetActive(true);
                    anisOn1[i].DOPause();
                    anisOn1[i].DORestart(false);
                }
                break;
            case 2:
                // Lays out the level pages instantly before the slide, so the saved page is
                // already in place.
                LoadCurrentLevelPanel(currentGameLevelPanelIndex, 0);
                onLevelSelect = true;
                PanelMain.DOAnchorPosX(-1306, 1, false);
                for (int i = 0; i < anisOn2.Length; i++)
                {
                    anisOn2[i].gameObject.SetActive(true);
                    anisOn2[i].DOPause();
                    anisOn2[i].DORestart(false);
                }
                break;
            default:
                break;
        }
    }

    public void RateButtonEvent()
    {
        Application.OpenURL("market://details?id=com.classic.bounce");
    }

    void OnRatePopUpClose(MNDialogResult result)
    {
        switch (result)
        {
            case MNDialogResult.RATED:
                Debug.Log("Rate Option pickied");
                break;
            case MNDialogResult.REMIND:
                Debug.Log("Remind Option pickied");
                break;
            case MNDialogResult.DECLINED:
                Debug.Log("Declined Option pickied");
                break;
        }
    }

    public void ShowLeaderboard()
    {
        Social.ShowLeaderboardUI();
    }

    public void OnUnlockAllLevel()
    {
        // Every ButtonLevelSelect in the scene reloads, so its stars and interactable state follow
        // the new unlock level.
        SingletonClass<GameData>.Instance.CurrentUnlockLevel = 11;
        var bts = FindObjectsOfType(typeof(ButtonLevelSelect)) as ButtonLevelSelect[];

        foreach (var button in bts)
        {
            button.LoadButton();
        }
    }

    public void OnEnlessmodeClick()
    {
        Context.LoadLevelAsyn("main",true);
    }

    public void OnResetAllLevel()
    {
        SingletonClass<GameData>.Instance.CurrentUnlockLevel = 1;
        var bts = FindObjectsOfType(typeof(ButtonLevelSelect)) as ButtonLevelSelect[];

        foreach (var button in bts)
        {
            button.LoadButton();
        }
    }

    void OnDestroy()
    {
        // Saves the current page so the next Awake reopens it.
        PlayerPrefs.SetInt(CACHED_CURRENTGAMEPANEL_INDEX, currentGameLevelPanelIndex);
        PlayerPrefs.Save();
    }
}
