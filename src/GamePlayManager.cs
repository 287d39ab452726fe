/*
 * Runs one play level. Awake registers the singleton and subscribes to ring-pass and status-change
 * events. Ini pushes lives, score, level name and movement forces into the UI and character, then
 * records the start as the first checkpoint. Ring passes count RingNumber down and announce when
 * all are passed; status changes adjust lives, score and stars. Timed buffs share one coroutine
 * slot, IEEffect, so a new buff first cancels and resets the old one. Death either respawns at the
 * checkpoint or ends in the fail panel. A win saves stars, score and unlock progress, reports them
 * to the leaderboards and counts the score up on the win dialog.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;

public class GamePlayManager : MonoBehaviour {
	public static GamePlayManager Instance;

	public int LifeNum = 888888888;
	/// <summary>
	/// Stars start at 3 and each life loss removes one, but never below 1.
	/// </summary>
	public int StarNum = 3;

	public PlayerSize playerStartSize = PlayerSize.SMALL;

	[Header("Config")]
	public CameraFollowB cam;

	public MainCharacterController mainChar;

	public GameObject mainCharDeadEffect;

	public LayerMask ground_layers;    // A mask determining what is ground to the character
	public LayerMask water_layers;

	public Image SpeedProcessBar;
	public Text[] Text_LevelNames;
	public Text Text_FPS_Debug;
	public Text Text_Life;
	public Text Text_Score;
	public Text Text_Score_onWinDialog;
	public UIStarBar UI_StarBarLevel;
	public Image Image_LoadingScene;

	[Header("Physic Config")]
	public float MoveRightForceAdd = 5f;
	public float MoveRightForce = 3f;

	public float waterForce = 15f;
	public float waterForceDown = 10f;

	[Header("Global Value")]
	public Vector3 currentCheckPoint;
	public PlayerSize curentCheckPointSize;

	//Manager For Ring
	public int RingNumber;
	public GameObject GateObject;

	public bool onJumpPower;

	//Score
	public int Score;

	[Header("Manager")]
	public UIGameHeader uiGameHeader;
	public UIMainGameMenu uiMainGameMenu;

	// Use this for initialization
	void Awake(){
		Instance = this;
		RingNumber = 0;
		onJumpPower = false;
		// The loading image starts visible and blocks clicks; Ini fades it out and releases the
		// raycast block.
		SpeedProcessBar.gameObject.SetActive (false);
		Image_LoadingScene.gameObject.SetActive (true);
		Image_LoadingScene.raycastTarget=true;
		UIHome.onLevelSelect = true;

		GameUtils.EventHandlerIni ();
		GameUtils.AddHandler<GameEvent.OnPlayerPassRingEvent>(OnPlayerPassRing);
		GameUtils.AddHandler<GameEvent.OnPlayerStatusChange>(OnPlayerStatusChangeEvent);
	}
	void OnDestroy(){
		GameUtils.RemoveHandler<GameEvent.OnPlayerPassRingEvent> (OnPlayerPassRing);
		GameUtils.RemoveHandler<GameEvent.OnPlayerStatusChange> (OnPlayerStatusChangeEvent);
	}

	void OnPlayerPassRing(GameEvent.OnPlayerPassRingEvent msg){
		RingNumber--;
		uiGameHeader.ShowPanelCount (RingNumber);
		// The check uses <= 0, so once the count reaches zero, every further pass raises the
		// all-rings event again.
		if (RingNumber <= 0) {
			GameUtils.RaiseMessage(GameEvent.OnPlayerPassAllRingEvent.Instance);
		}
	}
	void OnPlayerStatusChangeEvent(GameEvent.OnPlayerStatusChange msg){
		LifeNum += msg.LifeAdd;
		Score += msg.ScoreAdd;
		// Example: 3 stars become 2, then 1, after two life losses; later losses leave 1.
		if (msg.LifeAdd < 0 && StarNum > 1)
		{
			StarNum--;
		}
		Text_Life.text = "X" + LifeNum;
		// The "0000000" format pads to seven digits, so 1500 shows as 0001500.
		Text_Score.text = Score.ToString("0000000");
	}

	public void Ini(){
		Debug.Log ("ini with ringnum= " + RingNumber);
		// Reports the previous level number, which is the last completed level.
		PostLevel (GameData.Instance.currentLevel - 1);
		uiGameHeader.ShowPanelCount (RingNumber);
		Text_Life.text = "X" + LifeNum;
		Text_Score.text = Score.ToString("0000000");
		mainChar.MoveRightForce = MoveRightForce;
		mainChar.MoveRightForceAdd = MoveRightForceAdd;
		foreach (Text t in Text_LevelNames)
		{
			t.text = "Level " + GameData.Instance.currentLevel;
		}

		//Reset Loading Scene
		Image_LoadingScene.DOFade (0, 1);
		Image_LoadingScene.raycastTarget = false;

		// The size is set and loaded before the checkpoint is taken, so the first respawn restores
		// this start position and size.
		ChangePlayerSize (playerStartSize);
		mainChar.LoadSize ();
		currentCheckPoint = mainChar.transform.position;
		curentCheckPointSize = mainChar.playerSize;
	}

	void Start () {
	}
	
	void updateFPS()
	{
		Text_FPS_Debug.text = (int)(1.0f / Time.deltaTime) + string.Empty;
	}

	// Update is called once per frame
	void Update () {
		if (mainChar.playerStatus == PlayerStatus.WIN)
		{
			// myScoreRun is tweened by DoWinGame, so the win text counts up frame by frame.
			Text_Score_onWinDialog.text = myScoreRun.ToString("0000000");
			//score animation
		}
	}

	public void ChangePlayerSize(PlayerSize sizeType)
	{	
		mainChar.setSize(sizeType);
	}

	public void JumpPowerPlayer(){
	}

	#region Speed UP Player Time
	//-----------------EFFECT TIME----------
	public void SpeedUpPlayer(){
		// Only one timed effect runs at a time; starting a new one stops the previous one first
		// and resets its effect.
		if (IEEffect != null) {
			StopBuffPlayer ();
		}
		IEEffect = DoSpeedUpPlayer ();
		StartCoroutine (IEEffect);
	}

	IEnumerator IEEffect;
	public void BuffPlayer(ItemMapPlaylerBuff.BuffType buffType, float buffTime, Color BarColor){
		if (IEEffect != null) {
			StopBuffPlayer ();
		}
		IEEffect = DoBuffPlayer (buffType, buffTime,BarColor);
		StartCoroutine (IEEffect);
	}

	/// <summary>
	/// Resets everything any buff could change, whatever buff was active: jump flag, constant
	/// force, both move forces and gravity.
	/// </summary>
	public void StopBuffPlayer(){
		if (IEEffect != null) {
			StopCoroutine (IEEffect);
		}
		onJumpPower = false;
		mainChar.setConstanForce (Vector2.zero);
		mainChar.MoveRightForce = MoveRightForce;
		mainChar.MoveRightForceAdd = MoveRightForceAdd;
		mainChar.setGravityScale (1);

		SpeedProcessBar.gameObject.SetActive (false);
	}
	
	IEnumerator DoBuffPlayer(ItemMapPlaylerBuff.BuffType buffType,float buffTime, Color BarColor){
		SpeedProcessBar.color = BarColor;
		SpeedProcessBar.gameObject.SetActive (true);
		switch (buffType) {
		case ItemMapPlaylerBuff.BuffType.JumpPower:
			onJumpPower = true;
			break;
		case ItemMapPlaylerBuff.BuffType.SpeedUp:	
			mainChar.MoveRightForce = MoveRightForce * 1.5f;
                mainChar.MoveRightForceAdd = MoveRightForceAdd * 1.5f;
			break;
		case ItemMapPlaylerBuff.BuffType.GravityPower:
			// A gravity scale of -1 reverses gravity for the buff's length.
			mainChar.setGravityScale (-1);
			break;
		}
		speedProcessValue = 1;
		// There are ceil(buffTime / 0.1) ticks of 0.1 s. Example: buffTime 3 gives 30 ticks, each
		// removing about 0.033 from the bar, so it empties in about 3 s.
		for (int i = 0; i < buffTime / 0.1f; i++) {
			speedProcessValue -= 0.1f/buffTime;
			SpeedProcessBar.fillAmount = speedProcessValue;         
			yield return Yielders.Get (0.1f);
		}
		switch (buffType) {
		case ItemMapPlaylerBuff.BuffType.JumpPower:
			onJumpPower = false;
			mainChar.setConstanForce (Vector2.zero);
			break;
		case ItemMapPlaylerBuff.BuffType.SpeedUp:
			mainChar.MoveRightForce = MoveRightForce;	
			mainChar.MoveRightForceAdd = MoveRightForceAdd;
			break;
		case ItemMapPlaylerBuff.BuffType.GravityPower:
			mainChar.setGravityScale (1);
			break;
		}
		SpeedProcessBar.gameObject.SetActive (false);
	}

	IEnumerator DoSpeedUpPlayer(){
		SpeedProcessBar.gameObject.SetActive (true);
		mainChar.MoveRightForce = MoveRightForce*2;
		speedProcessValue = 1;
		// About 50 ticks of 0.02 every 0.1 s, so the speed-up lasts about 5 s.
		while (speedProcessValue > 0) {
			speedProcessValue -= 0.02f;
			SpeedProcessBar.fillAmount = speedProcessValue;
			yield return Yielders.Get (0.1f);
		}
		mainChar.MoveRightForce = MoveRightForce;	
		SpeedProcessBar.gameObject.SetActive (false);
	}
	float speedProcessValue =0 ;

	IEnumerator DoJumpPowerPlayer(){
		SpeedProcessBar.gameObject.SetActive (true);
		mainChar.MoveRightForce = MoveRightForce*2;
		speedProcessValue = 1;
		while (speedProcessValue > 0) {
			speedProcessValue -= 0.02f;
			SpeedProcessBar.fillAmount = speedProcessValue;
			yield return Yielders.Get (0.1f);
		}
		mainChar.MoveRightForce = MoveRightForce;	
		SpeedProcessBar.gameObject.SetActive (false);
	}
	//-------------------------------------
	#endregion

	IEnumerator DoFailGame()
	{
		mainChar.setStatus(PlayerStatus.DEAD);
		mainChar.Kill ();
		mainChar.gameObject.SetActive (false);
		//Kill player
		GameObject temp = Instantiate (mainCharDeadEffect, mainChar.transform.position, Quaternion.identity);
		yield return Yielders.Get(1f);
		Destroy (temp);
		mainChar.playerStatus = PlayerStatus.WIN;
		//Show fail 
		uiMainGameMenu.ShowFailPanel ();
	}

	IEnumerator DoKillPlayer()
	{
		mainChar.setStatus(PlayerStatus.DEAD);
		mainChar.Kill ();
		mainChar.gameObject.SetActive (false);
		//Kill player
		GameObject temp = Instantiate (mainCharDeadEffect, mainChar.transform.position, Quaternion.identity);
		yield return Yielders.Get(1f);
		// After the 1 s death effect, motion and forces are zeroed before reactivating, then the
		// player is moved to the checkpoint with its saved size.
		mainChar.setStatus(PlayerStatus.LIVE);
		Destroy (temp);
		mainChar.myBody.velocity = Vector2.zero;
		mainChar.setAV(0);
		mainChar.setConstanForce (Vector2.zero);
		mainChar.gameObject.SetActive (true);
		mainChar.transform.position= currentCheckPoint;
		mainChar.setSize(curentCheckPointSize);
	}

	public void RebornPlayer()
	{
		// Continuing gives one life, restarts through the same respawn path and resumes normal
		// time scale.
		LifeNum = 1;
		Text_Life.text = "X" + LifeNum;
		StopBuffPlayer ();
		StartCoroutine(DoKillPlayer());
		Time.timeScale = 1f;
		uiMainGameMenu.HideFailPanel ();
	}

	public void KillPlayer()
	{
		GameEvent.OnPlayerStatusChange.Instance.LifeAdd = -1;
		GameEvent.OnPlayerStatusChange.Instance.ScoreAdd = 0;
		// If the handler runs during RaiseMessage, LifeNum below already includes the -1, so a
		// player on their last life takes the fail path.
		GameUtils.RaiseMessage (GameEvent.OnPlayerStatusChange.Instance);
		StopBuffPlayer ();
		if (LifeNum > 0) {
			StartCoroutine (DoKillPlayer ());
		} else {
			mainChar.setV (Vector2.zero);
			mainChar.setAV (0);
			StartCoroutine(DoFailGame());
		}
	}

	public void WinGame()
	{	
		PostLevel (GameData.Instance.currentLevel);
		// The level after the current one becomes unlocked; GameData ignores this if it is already
		// unlocked.
		GameData.Instance.UpdateLevelUnlock(GameData.Instance.currentLevel + 1);
		UI_StarBarLevel.ShowStar (StarNum);
		GameData.Instance.SetLevelStar (GameData.Instance.currentLevel, StarNum);
		GameData.Instance.SetLevelScore (GameData.Instance.currentLevel, Score);
		// The total is summed after the current score is stored, so it includes this level.
		PostScore (GameData.Instance.GetTotalScore ());
		mainChar.playerStatus = PlayerStatus.WIN;
		mainChar.setV (Vector2.zero);
		mainChar.setAV (0);
		StartCoroutine (DoWinGame());
	}

	public void PlayNextLevel()
	{
		// After the last level the game returns to Home; otherwise it moves to the next level and
		// reloads the Play scene.
		if (GameData.Instance.currentLevel >= LevelDataAssetManager.Instance.numLevel())
		{
			uiMainGameMenu.showAds();
			Context.LoadLevelAsyn("Home", true);

		}
		else
		{
			GameData.Instance.currentLevel++;
			uiMainGameMenu.showAds();
			Context.LoadLevelAsyn ("Play", true);
		}
	}

	IEnumerator DoWinGame()
	{
		yield return Yielders.Get(1f);
		uiMainGameMenu.ShowWinPanel ();
		myScoreRun = 0;
		Debug.Log ("Run Score");
		// Tweens myScoreRun from 0 to Score over 2 s; Update copies it into the win text.
		DOTween.To (()=>myScoreRun, x=>myScoreRun = x, Score, 2.0f);
		yield return Yielders.Get(2.0f);
		Debug.Log ("Run Score done " +myScoreRun);

	}
	float myScoreRun=0;

	#region PostData
	// ----------- Post data ranking ----------//
	public void PostLevel(int level)
	{
		Debug.Log("Post Level="+level);
		// The completion callback ignores whether the report succeeded.
		Social.ReportScore (level, "LEADERBOARD_LEVEL_ID", success => { });
	}

	public void PostScore(int value)
	{
		Social.ReportScore (value, "LEADERBOARD_SCORE_ID", success => { });
	}
	#endregion
}
