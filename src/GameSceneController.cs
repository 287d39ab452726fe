/*
 * Runs the game scene around GameController and BaseCharacterController: menu, start, pause,
 * resume, end and restart, plus music, sound effects, pooled particles and labels.
 * OnClickStartGame resets both controllers, enables camera following and sets gameStarted.
 * PrepareEndGame waits two seconds before OnEndGame. OnEndGame sets isEndGame and after one more
 * second calls OnclickResume, which with isEndGame set runs ReStart and then OnClickStartGame, so
 * a lost run starts again by itself. Escape closes an open BaseBox, pauses a running game, resumes
 * from the pause panel, or otherwise loads the Home scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Com.LuisPedroFonseca.ProCamera2D;


public class GameSceneController : BaseGameScene
{
    #region Singleton

    //Instance variable
    protected static GameSceneController _instance;

    public static GameSceneController Instance
    {
        get { return _instance; }
    }

    #endregion

    [Header("Prefabs")]
    public BaseCharacterController characterController;
    /// <summary>
    /// The x limit read by CheckRecycleCondition; StartGame sets it to -10.
    /// </summary>
    protected float _recycleX;
    public ProCamera2D cameraFollow;
    public GameObject spinPanel;
    public GameObject inGameUI;
    public GameObject mainMenuUI;
    public GameObject PausePanel;
    public Text coinLabel;
    public Text hightScore;
    public Button pauseButton;
    public Toggle musicToggle;


    //------------------- Music and Sound -----------------
    [Header("Music and Sound")]
    [SerializeField]
    private List<AudioClip> musicIngame;
    
    public GameObject SoundBG;
    public AudioClip endGameSound;
    public AudioClip coinPickUp;
    public AudioClip destroyBlock;

    public GameObject panelButton;
    public Transform _levelContainer;

    void Awake()
    {
        _instance = this;
        UpdateInApp();

        hightScore.text = "High Score: " + DataManager.GetHightScore() + "m";

        RequestAds();
    }

    protected override void OnStart()
    {
        // Volume counts as on when above 0. The values 1 and -80 written here and in ChangeSound
        // are the two states, and ChangeSound also starts or stops the music.
        if (MusicManager.Instance.MasterVolume > 0)
        {
            MusicManager.Instance.MasterVolume = 1;
            musicToggle.isOn = true;
            ChangeSound(true);
        }
        else
        {
            MusicManager.Instance.MasterVolume = -80;
            musicToggle.isOn = false;
            ChangeSound(false);
        }


        base.OnStart();

    }

    private void RequestAds()
    {
        Debug.Log("request ads");
        Singleton<AdmobAds>.Instance.RequestInterstitial();
    }


    protected override void Update()
    {
        base.Update();

        // Branches are tried in order: an open box wins over pausing, and Home loads only when no
        // box is open, no game runs and the pause panel is hidden.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            BaseBox baseBox = FindObjectOfType<BaseBox>();
            if (baseBox != null && baseBox.isActiveAndEnabled)
            {
                baseBox.OnClickCloseButton();
                ShowButtonPanel();
            }
            else if (GameController.Instance.gameStarted)
            {
                OnPause();
            }
            else if (this.PausePanel.activeInHierarchy)
            {
                OnclickResume();
            }
            else
            {
                OnPressEscape();
            }
        }
    }

    protected virtual void InstanceCharacter()
    {
        GameController.Instance.Character = characterController;
    }

    protected override void OnPause()
    {
		// The pause panel does not open over the main menu or after the game has ended.
		if (!this.mainMenuUI.activeInHierarchy && !isEndGame) {
			this.PausePanel.SetActive(true);
			GameController.Instance.gameStarted = false;
			MusicManager.Instance.PauseMusic ();
		}
    }

    protected override void OnPressEscape()
    {

        OnClickHome();
    }

    protected override void OnResume()
    {

    }

    /// <summary>
    /// Example: after StartGame, a right edge at -25 with destroyDistance 10 gives -15 &lt; -10, so
    /// the object can be recycled.
    /// </summary>
    public virtual bool CheckRecycleCondition(Bounds objectBounds, float destroyDistance)
    {
        if (objectBounds.max.x + destroyDistance < _recycleX)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Returns to the main menu without starting play. It resets the character, resets the level
    /// controller without the tutorial, and moves the camera to (-5, 0, -10) with following turned
    /// off. Music is reshuffled only when volume is on.
    /// </summary>
    public void ReStart()
    {
        Debug.Log("restart");
        this.inGameUI.SetActive(false);
        this.mainMenuUI.SetActive(true);
        hightScore.text = "High Score: " + DataManager.GetHightScore() + "m";
        BaseCharacterController.Instance.Reset();
        GameController.Instance.Reset(false);
        cameraFollow.Reset(true);
        this.cameraFollow.transform.position = new Vector3(-5, 0, -10);
        this.cameraFollow.enabled = false;
        UpdateInApp();
        if (MusicManager.Instance.MasterVolume > 0)
        {
            MusicManager.Instance.StopMusic();
            MusicManager.Instance.RandomizeMusic(musicIngame.ToArray());
            this.musicToggle.isOn = true;
        }
        Block.map.Clear();
    }

    protected override void StartGame()
    {
        _recycleX = -10;

        Debug.Log("start game");
        InstanceCharacter();
    }

    /// <summary>
    /// GameController.Reset sets gameStarted to false, so gameStarted is set to true only after
    /// both resets. The default Reset also shows the tutorial panel and leaves canControl false
    /// until OnQuitTut.
    /// </summary>
    public void OnClickStartGame()
    {
        GameController.Instance.Reset();

        BaseCharacterController.Instance.Reset();
        BaseCharacterController.Instance.StartGame();

        this.cameraFollow.enabled = true;
        GameController.Instance.gameStarted = true;
        this.inGameUI.SetActive(true);
        this.mainMenuUI.SetActive(false);
        pauseButton.interactable = true;
    }

    public void RestartUI()
    {
        this.mainMenuUI.SetActive(true);
        hightScore.text = "High Score: " + DataManager.GetHightScore() + "m";
        this.inGameUI.SetActive(false);
    }


    public void UpdateInApp()
    {
        coinLabel.text = DataManager.GetCoin().ToString();
    }


    public void OnclickPause()
    {
        OnPause();
    }

    /// <summary>
    /// After a pause this only sets gameStarted again; when isEndGame is set it clears the flag and
    /// restarts play. Music is unpaused in both cases.
    /// </summary>
    public void OnclickResume()
    {
        this.PausePanel.SetActive(false);
        if (isEndGame)
        {
            isEndGame = false;
            ReStart();
            OnClickStartGame();
        }
        else
        {
            GameController.Instance.gameStarted = true;
        }
        MusicManager.Instance.UnPauseMusic();
    }


    public void OnclickMainmenu()
    {
        ReStart();
        this.PausePanel.SetActive(false);
    }

    public void OnClickInventory()
    {
        Debug.LogError("WHAT");
        this.panelButton.SetActive(false);
    }

    public void OnclickSpin()
    {

        this.panelButton.SetActive(false);
        this.spinPanel.SetActive(true);
    }


    public void OnClickHome()
    {
        MusicManager.Instance.StopMusic();
        Context.LoadLevelAsyn("Home", true);
    }

    public override void OnEndGame(bool isWin)
    {
        // isEndGame is set before base.OnEndGame runs, so OnPause ignores input and a later
        // OnclickResume restarts instead of resuming.
        isEndGame = true;
        base.OnEndGame(isWin);
        StartCoroutine(StartNewGame());

    }

    public void ChangeSound(bool value)
    {
        Debug.Log("changeSound " + value);
        if (value)
        {
			MusicManager.Instance.MasterVolume = 1;
            MusicManager.Instance.RandomizeMusic(musicIngame.ToArray());
        }
        else
        {
			MusicManager.Instance.MasterVolume = -80;
            MusicManager.Instance.StopMusic();
        }
    }

    public void PrepareEndGame()
    {
        pauseButton.interactable = false;
        // The pause button is disabled at once, so the two-second wait in EndGame cannot be paused
        // from that button.
        StartCoroutine(
            EndGame()
            );
    }

    IEnumerator EndGame()
    {
        yield return new WaitForSeconds(2);
        Instance.OnEndGame(false);
    }

    bool isEndGame = false;
    /// <summary>
    /// Invoke finds the private RequestAds by name on this component and calls it five seconds
    /// after the restart begins.
    /// </summary>
    IEnumerator StartNewGame()
    {
        yield return new WaitForSeconds(1);
        Debug.Log("START NEW GAME");
        Invoke("RequestAds", 5);
        OnclickResume();
    }

    public void PlaySoundEndGame()
    {
        MusicManager.Instance.StopMusic();
        MusicManager.Instance.PlayOneShot(this.endGameSound);
    }

    public void PlayCoinPickup()
    {
        MusicManager.Instance.PlayOneShot(this.coinPickUp);
    }

    public void PlayDestroyBlock()
    {
        MusicManager.Instance.PlayOneShot(this.destroyBlock);
    }

    /// <summary>
    /// The given color's alpha becomes 150/255, about 0.59, before it is used as the particle start
    /// color.
    /// </summary>
    public void DestroyParticle(Vector3 position, Color color)
    {
        GameObject p = GameController.Instance.objectPooler.GetPooledGameObjectOfType("DieParticale");
        p.transform.position = position;
        p.transform.SetParent(_levelContainer);
        p.SetActive(true);
        color.a = 150f / 255f;
        p.GetComponent<ParticleSystem>().startColor = color;
    }

    /// <summary>
    /// BaseObstacle.GiantDestroy spawns this one unit above the destroyed obstacle.
    /// </summary>
    public void DestroyObstacleParticle(Vector3 position)
    {
        GameObject p = GameController.Instance.objectPooler.GetPooledGameObjectOfType("ObstacleDieParticale");
        p.transform.position = position;
        p.transform.SetParent(_levelContainer);
        p.SetActive(true);
    }
    public void JumpParticle(Vector3 position)
    {
        GameObject p = GameController.Instance.objectPooler.GetPooledGameObjectOfType("JumpUpParticale");
        p.transform.position = position;
        p.transform.SetParent(_levelContainer);
        p.SetActive(true);
    }

    public void ShowButtonPanel()
    {
        this.panelButton.SetActive(true);
    }

    public void ShowLeaderBoard()
    {
        Context.ShowLeaderBoard();
    }

}
