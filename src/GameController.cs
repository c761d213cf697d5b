/*
 * Runs rounds of a fish-matching game. StartGame resets the score and calls InitLevel after 1 s.
 * InitLevel clears the last round, lays out fish for the difficulty and puts a small locked target
 * copy at targetRect. A matching tap plays the net animation, whose event reaches
 * OnGotFishOnAnimation through Sachok, and schedules InitLevel 1.5 s later; a wrong tap only
 * shakes the fish.
 */
using UnityEngine;

public class GameController : MonoBehaviour
{
	public Transform[] hardPositions;
	public int score;

	public static GameController instance;

	public enum Difficulty{
		EASY,
		NORMAL,
		HARD
	}

	public Difficulty levelDifficulty;


	public GuiController guiController;

	public Transform targetRect;

	public Sachok sachok;

	private int gamesCounter;
	private bool isGameReady;
	private GameObject fishConteiner;
	private Fish.FishType targetType;

	public GameObject[] fishesPrefab;

	public GameObject targetFish;

	private Transform correctFish;
	// Use this for initialization
	void Awake ()
	{
		instance = this;
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
	}
	
	void Start ()
	{
		guiController.SetScore(score);
		if(!PlayerPrefs.HasKey("score")){
			PlayerPrefs.SetInt("score", 0);
		}
	}


	private bool isGameStarted;
	private bool isPaused;
	private float totalTime = 5;
	private float plusTime = 0.03f;
	private float curTimeVal = 1;
	private bool isGameOver = true;
	public void StartGame(){
		isGameOver = false;
		isGameReady = true;
		isGameStarted = false;
		score = 0;
		guiController.SetScore(score);
		curTimeVal = 1f;
		Invoke("InitLevel", 1.0f);
	}

	private void InitLevel(){
		gamesCounter++;


		// Every fish but the target is unparented, so it survives the container's destruction and
		// slides out; the target goes with the container. The prefab order is then shuffled for
		// the next round.
		if(fishConteiner != null){
			foreach(Fish f in fishConteiner.GetComponentsInChildren<Fish>()){
				if(targetFish != f.gameObject){
					f.transform.parent = null;
					f.MoveOut();
				}
			}
			Destroy(fishConteiner.gameObject);
			SortFishArray();
		}

		// The caught fish may have been moved under the net, outside the container, so it is
		// destroyed separately.
		if(correctFish != null){
			print("Destroy(targetFish)");
			Destroy(correctFish.gameObject);
		}

		fishConteiner = new GameObject("Fishes");
		fishConteiner.transform.parent =  guiController.gamePlay.transform;

		if(levelDifficulty == Difficulty.EASY){
			// The target comes from the same prefab slots spawned below, so one visible fish
			// always shares its prefab. Two fish start at y 11.3 and 15 and fall to -1.85 and
			// 1.85.
			targetFish =  Instantiate(fishesPrefab[Random.Range(0, 2)]) as GameObject;
			float dist = 3.7f;
			for(int i=0; i<2; i++){
				GameObject fish  = Instantiate(fishesPrefab[i], new Vector3(0, 15-dist + i * dist,0), Quaternion.identity) as GameObject;
				fish.transform.parent = fishConteiner.transform;
				fish.GetComponent<Fish>().defPos = new Vector3(0, -dist * 0.5f + i * dist,0);
				iTween.MoveTo(fish, iTween.Hash("y", -dist * 0.5f + i * dist, "time", 1f, "easetype", iTween.EaseType.easeOutSine, "delay", 0.3f  + i * 0.1f));
			}

		}else if(levelDifficulty == Difficulty.NORMAL){
			targetFish =  Instantiate(fishesPrefab[Random.Range(0, 4)]) as GameObject;
			float dist = 2.7f;
			for(int i=0; i<4; i++){
				// i * dist % (dist * 2) alternates 0 and 2.7, which makes a 2×2 grid: x is -1.35,
				// 1.35, -1.35, 1.35, and y is 1.35 for i 0–1 and -1.35 for i 2–3. Fish start 15
				// units to the right and slide in.
				GameObject fish  = Instantiate(fishesPrefab[i], new Vector3(15 - dist * 0.5f + i * dist % (dist * 2), dist * (i > 1 ? -0.5f : 0.5f),0), Quaternion.identity) as GameObject;
				fish.transform.parent = fishConteiner.transform;
				fish.GetComponent<Fish>().defPos =  new Vector3(-dist * 0.5f + i * dist % (dist * 2), dist * (i > 1 ? -0.5f : 0.5f),0);
				iTween.MoveTo(fish, iTween.Hash("x", -dist * 0.5f + i * dist % (dist * 2), "time", 1f, "easetype", iTween.EaseType.easeOutSine, "delay", 0.3f  + i * 0.1f));
			}
		}else{
			// One fish is spawned for each hardPositions entry, so fishesPrefab needs at least
			// that many items.
			targetFish =  Instantiate(fishesPrefab[Random.Range(0, hardPositions.Length)]) as GameObject;
			float dist = 3;
			for(int i=0; i<hardPositions.Length; i++){
				GameObject fish  = Instantiate(fishesPrefab[i], new Vector3(15 + hardPositions[i].transform.position.x, hardPositions[i].transform.position.y, 0), Quaternion.identity) as GameObject;
				fish.transform.parent = fishConteiner.transform;
				fish.GetComponent<Fish>().defPos =  new Vector3(hardPositions[i].transform.position.x, hardPositions[i].transform.position.y,0);
				fish.transform.localScale = new Vector3(0.9f, 0.9f, 0.9f);
				iTween.MoveTo(fish, iTween.Hash("x", hardPositions[i].transform.position.x, "time", 1f, "easetype", iTween.EaseType.easeOutSine, "delay", 0.3f  + i * 0.1f));
			}
		}
		targetFish.transform.SetParent(fishConteiner.transform);
		targetFish.transform.position = targetRect.position;
		// Negative x mirrors the small target copy, and the lock means tapping it never counts.
		targetFish.transform.localScale = new Vector3(-0.4f, 0.4f, 0.4f);
		targetType = targetFish.GetComponent<Fish>().type;
		targetFish.GetComponent<Fish>().isTouchesLocked = true;
		isGameReady = true;
	}

	public void OnGotFishOnAnimation(){
		if(correctFish){
			correctFish.SetParent(sachok.fishConteiner);
		}
	}

	public void OnGotFish(Fish fish){
		if(fish.type == targetType){
			print("correct");
			fish.isTouchesLocked = true;
			fish.OnCorrect();
			correctFish = fish.transform;
			correctFish.GetComponent<SpriteRenderer>().sortingOrder = 10;
			// Moves the net's parent onto the caught fish before its animation starts. OnChange
			// moves SoundChanger to the next clip before Play.
			sachok.transform.parent.position = fish.transform.position;
			sachok.anim.Play("start");
			isGameReady = false;
			Invoke("InitLevel", 1.5f);
			SoundsController.instance.gotFish.gameObject.SendMessage("OnChange");
			SoundsController.instance.duck.Play();
			SoundsController.instance.gotFish.Play();
		}else{
			print("Faild");
			fish.OnWrong();
			SoundsController.instance.wrongFish.gameObject.SendMessage("OnChange");
			SoundsController.instance.wrongFish.Play();
		}
	}

	private void SortFishArray(){
		// Swaps each slot with a randomly chosen slot, in place.
		for(int i=0; i<fishesPrefab.Length; i++){
			int k = Random.Range(0, fishesPrefab.Length);
			GameObject buf = fishesPrefab[k];
			fishesPrefab[k] = fishesPrefab[i];
			fishesPrefab[i] = buf;
		}
	}

	private void OnPause(){
		isPaused = !isPaused;
	}
}
