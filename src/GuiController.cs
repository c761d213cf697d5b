/*
 * Switches between the start screen and gameplay by sliding them vertically, and keeps
 * isMouseLecked set during transitions so SimpleButton sends no messages. A difficulty button sets
 * levelDifficulty; 0.5 s later gameplay slides in, and the game starts 0.1 s after that. The music
 * setting is stored in PlayerPrefs.
 */
using System.Collections;

using UnityEngine;

public class GuiController : MonoBehaviour
{
	public GameObject gameOver;
	public GameObject gamePlay;
	public GameObject startScreen;
	public GameController gameController;

	public Transform bg;

	public static bool isMouseLecked;

	private static bool isStartedAlready = false;
	private float adLastTime;
	private float adDalay = 120;
	float hideY = 16f;
	void Start ()
	{
		adLastTime = -adDalay;
		iTween.Init(gameObject);
		if(isStartedAlready){
			StartCoroutine(ShowWindow(gamePlay));
		}else{
			OnShowStartMenu();
		}
		gameOver.SetActive(false);
		if(!PlayerPrefs.HasKey("music")){
			PlayerPrefs.SetInt("music", 1);
		}
		isMusicOn = PlayerPrefs.GetInt("music") == 1;
	}

	void Awake(){
		// Scales the background's x by the screen ratio relative to 4:3: at 1920×1080 that is
		// 1440/1080 ≈ 1.33, and on a 4:3 screen it is 1.
		bg.localScale = new Vector3((Screen.width / 4f * 3) / Screen.height, 1, 1);
	}

	void Update(){
		// Escape quits only when gameplay is not showing.
		if(!gamePlay.activeSelf && Input.GetKeyDown(KeyCode.Escape)){
			Application.Quit();
		}
	}
		
	private IEnumerator ShowWindow(GameObject window){
		GameObject[] windows = new GameObject[]{gamePlay, startScreen};
		float time = 1;
		foreach(GameObject g in windows){
			if(window == g){
				window.SetActive(true);
				// Stops any running tween first so it can't drag the window away from the -hideY
				// start.
				iTween.Stop(window);
				window.transform.position = Vector3.up * -hideY;
			}
			// The chosen window rises from -hideY to 0 while the others leave to hideY. After `time`
			// seconds the others are deactivated.
			iTween.MoveTo(g, iTween.Hash("y", window == g ? 0 : hideY, "time", time, "easetype", window == g ? iTween.EaseType.easeOutSine : iTween.EaseType.easeInSine));
		}
		yield return new WaitForSeconds(time);
		foreach(GameObject g in windows){
			if(window != g){
				g.SetActive(false);
			}
		}
		// Cleared only after the slide, so buttons stay inert while windows move.
		isMouseLecked = false;
	}

	public void OnShowStartMenu(){
		isMouseLecked = true;
		Invoke("ShowStartMenu", 1);
		AdmobManager.instance.Show();
	}

	private void ShowStartMenu(){
		AdmobManager.instance.ShowInterstital(false);
		StartCoroutine(ShowWindow(startScreen));
	}
	public void SetScore(int val){
	}

	public void ShowGameOver(){
		gameOver.SetActive(true);
		gamePlay.SetActive(false);
		startScreen.SetActive(false);
	}

	public void OnEasyStart(){
		gameController.levelDifficulty = GameController.Difficulty.EASY;
		OnPlay();
	}

	public void OnNormalStart(){
		gameController.levelDifficulty = GameController.Difficulty.NORMAL;
		OnPlay();
	}

	public void OnHardStart(){
		gameController.levelDifficulty = GameController.Difficulty.HARD;
		OnPlay();
	}

	public void OnPlay(){
		isMouseLecked = true;
		Invoke("ShowGame", 0.5f);
	}

	private void ShowAd(){
		print("AD");
		AdmobManager.instance.ShowInterstital(false);
	}

	private void ShowGame(){
		gameOver.SetActive(false);
		StartCoroutine(ShowWindow(gamePlay));
		// StartGame waits 1 s more before InitLevel, so fish arrive after the slide.
		gameController.Invoke("StartGame", 0.1f);
	}

	public void OnShowLiderBoard(){
	}

	private bool isMusicOn = true;
	public void OnMusicOnOff(){
		isMusicOn = !isMusicOn;
		// Stored as 1 or 0; Start reads it back, with 1 as the default.
		PlayerPrefs.SetInt("music", isMusicOn ? 1 : 0);
		SoundsController.instance.menuBg.volume = isMusicOn ? 1 : 0;
	}

	public void OnShowRate(){
	}
}
