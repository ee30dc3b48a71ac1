/*
 * Runs one round of the classic mode. It releases physics balls, adds score as cups report
 * catches, raises the level and cup speed, and ends the round when the ball count reaches zero,
 * first offering up to three rewarded-video refills. Each ball has a numbered state in
 * ballDictionary, which this class and CupScript both write. A cup sets 1; this trigger turns 1
 * into 2 and then 2 back into 0 while returning the ball to the top. A ball that enters here with
 * state 0 goes to 3 and is counted lost, and on its next entry it is destroyed.
 */
using Assets.SimpleAndroidNotifications;
using CodeStage.AntiCheat.ObscuredTypes;
using Fabric.Answers;
using Stores;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ClassicGameController : MonoBehaviour
{
	public GameObject[] balls;

	/// <summary>
	/// Per-ball state shared with CupScript (0 free, 1 caught by a cup, 2 passed once after a
	/// catch, 3 lost); every ball in balls starts at 0 in Start.
	/// </summary>
	public Dictionary<GameObject, int> ballDictionary = new Dictionary<GameObject, int>();

	public GameObject extraballs40;

	public GameObject extraballs60;

	public GameObject extraballs80;

	/// <summary>
	/// Balls still available this round; set to 100 in Start and to 40, 60 or 80 after a rewarded
	/// video.
	/// </summary>
	public int ballCount;

	/// <summary>
	/// Index of the next ball in balls to release; new balls are released only while it is below
	/// 280.
	/// </summary>
	private int spawnBallCount;

	public Text scoreText;

	public Text ballsLeftText;

	public Text multiplierText;

	public Text levelText;

	private ObscuredInt score = 0;

	private ObscuredInt level = 1;

	public ObscuredInt scoreMultiplier = 1;

	/// <summary>
	/// Scored balls needed for the next level; it grows by 5 on each level-up, so 20, 25, 30 and so
	/// on.
	/// </summary>
	private ObscuredInt ballsForNextLevel = 20;

	public Text bestScoreText;

	public Text bestLevelText;

	public Animation textAnimation;

	public Animation mainMenuAnimation;

	public Animation mainCanvasControl;

	public Animator doorAnimator;

	public CupsController cupsController;

	private ObscuredInt ballCounterForLevel;

	/// <summary>
	/// Set by a lost ball so the next CheckForScoreMultiplier call resets the multiplier instead of
	/// advancing it.
	/// </summary>
	private bool stopScoreMultiplier;

	/// <summary>
	/// Multiplier bar progress; it rises 0.05 per counted catch, reaching 0.95 after 19 catches
	/// before the 20th resets it.
	/// </summary>
	private float fillrate;

	private ObscuredInt ballCounter;

	public Image multiplierFillImage;

	private bool isStarted;

	private bool gameOver;

	/// <summary>
	/// Static count of refill offers this round, reset in Start; values 1 to 3 choose the refill
	/// size in RewardedVideoCompleted.
	/// </summary>
	public static int videoViewLimit;

	public Image countdown0;

	private bool startCountDown;

	/// <summary>
	/// Remaining fraction of the 5-second rewarded-video countdown, from 1 down to 0.
	/// </summary>
	private float fill = 1f;

	public AudioSource levelAudio;

	public AudioSource muiltiplierAudio;

	public AudioSource multiplierEndAudio;

	public AudioSource gameOverAudio;

	/// <summary>
	/// 0 means sound on and 1 means off, as read from and saved to the SoundSettings pref.
	/// </summary>
	public int Sounds;

	public Sprite soundOn;

	public Sprite soundOff;

	public Button[] soundButton;

	public Text soundButtonText;

	public Text go_score;

	public Text go_level;

	public Text go_b_score;

	public Text go_b_level;

	/// <summary>
	/// Persisted count of game overs since the last interstitial.
	/// </summary>
	private int ads;

	public GameObject loadingScreen;

	public Animation shareIconAnim;

	public GameObject pauseMenu;

	private bool isRestarting;

	public Animation fader1;

	/// <summary>
	/// Guards the restart dialog and the back-key handling from repeated input.
	/// </summary>
	private bool blocker;

	/// <summary>
	/// Keeps the doors shut until the first balls are released, and again when the round ends or
	/// waits on a refill.
	/// </summary>
	private bool blockDoors = true;

	private AppManager appManager;

	public Text rewardedVideoButton;

	private void Awake()
	{
		Application.targetFrameRate = 60;
	}

	private void Start()
	{
		foreach (GameObject ball in balls)
		{
			ballDictionary.Add(ball, 0);
		}
		// Starting stock of balls; OnTriggerEnter2D ends the round when this reaches 0.
		ballCount = 100;
		Sounds = PlayerPrefs.GetInt("SoundSettings");
		if (Sounds == 0)
		{
			soundButton[0].image.sprite = soundOn;
			soundButton[1].image.sprite = soundOn;
			soundButtonText.text = "声音\n开";
		}
		else
		{
			soundButton[0].image.sprite = soundOff;
			soundButton[1].image.sprite = soundOff;
			soundButtonText.text = "声音\n关";
		}
		bestScoreText.text = ObscuredPrefs.GetInt("100BallzOfflineBestScore").ToString();
		bestLevelText.text = "关卡 " + ObscuredPrefs.GetInt("100BallzOfflineBestLevel");
		ads = PlayerPrefs.GetInt("Ads");
		// Waits half a second before the rate-app check so it runs after the scene has finished
		// starting.
		StartCoroutine(StartWait());
		if (appManager == null)
		{
			appManager = FindObjectOfType<AppManager>();
		}
		videoViewLimit = 0;
	}

	private IEnumerator StartWait()
	{
		yield return new WaitForSeconds(0.5f);
		AppManager.CheckForRateMyApp();
	}

	public void Loading()
	{
		mainCanvasControl.gameObject.SetActive(true);
		loadingScreen.SetActive(true);
	}

	public void Pause()
	{
		// Time.timeScale doubles as the pause flag: 1 means running, so this call pauses, and any
		// other value means paused, so it resumes.
		if (Time.timeScale == 1f)
		{
			doorAnimator.SetBool("Pressed", false);
			pauseMenu.SetActive(true);
			mainCanvasControl.gameObject.SetActive(true);
			Time.timeScale = 0f;
			if (appManager == null)
			{
				appManager = FindObjectOfType<AppManager>();
			}
			appManager.Showit();
		}
		else if (!isRestarting)
		{
			pauseMenu.SetActive(false);
			mainCanvasControl.gameObject.SetActive(false);
			Time.timeScale = 1f;
		}
		if (Sounds == 0)
		{
			GetComponent<MainMenuScript>().click.Play();
		}
	}

	public void RestartFromPause()
	{
		// Set before the dialog opens so a second tap cannot stack dialogs; only the "no" choice
		// clears it, and the restart path loads a new scene.
		if (!blocker)
		{
			blocker = true;
			if (Sounds == 0)
			{
				GetComponent<MainMenuScript>().click.Play();
			}
			MobileNative.Alert("你确定吗?", "你的进度将会丢失", "重开", delegate
			{
				isRestarting = true;
				// Time must run again, or the fader animation would not advance and the scene
				// would never load.
				Time.timeScale = 1f;
				StartCoroutine(RestartCo());
				Answers.LogContentView("Restart", "Buttons", "buttonRestart");
			}, "不", delegate
			{
				blocker = false;
			});
		}
	}

	private IEnumerator RestartCo()
	{
		fader1.Play();
		// Polls every 0.1 s until the fade finishes, then loads scene index 1.
		while (fader1.isPlaying)
		{
			yield return new WaitForSeconds(0.1f);
		}
		SceneManager.LoadScene(1);
	}

	public void SoundButton()
	{
		if (Sounds == 0)
		{
			soundButton[0].image.sprite = soundOff;
			soundButton[1].image.sprite = soundOff;
			soundButtonText.text = "声音\n关";
			Sounds = 1;
			PlayerPrefs.SetInt("SoundSettings", 1);
			// Turning sound off also stops and disables the shared music source, which the "on"
			// branch only re-enables.
			Music.audioS.Stop();
			Music.audioS.enabled = false;
		}
		else
		{
			soundButton[0].image.sprite = soundOn;
			soundButton[1].image.sprite = soundOn;
			soundButtonText.text = "声音\n开";
			Sounds = 0;
			PlayerPrefs.SetInt("SoundSettings", 0);
			Music.audioS.enabled = true;
			GetComponent<MainMenuScript>().click.Play();
		}
	}

	private void Update()
	{
		if (startCountDown)
		{
			// Subtracting deltaTime/5 empties the countdown from 1 to 0 in 5 seconds, after which
			// the offer is treated as declined.
			fill -= Time.deltaTime / 5f;
			if (fill <= 0f)
			{
				startCountDown = false;
				GameOver(true);
				Answers.LogCustom("Skip Rewarded Video");
			}
			countdown0.fillAmount = fill;
		}
		// Back key handling applies only before the round starts or after it ends. The first press
		// sends the app to the background and sets blocker, and the next press only clears it, so
		// presses take turns.
		if ((Input.GetKeyDown(KeyCode.Escape) && !blocker && !isStarted) || (Input.GetKeyDown(KeyCode.Escape) && !blocker && gameOver))
		{
			blocker = true;
			new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity").Call<bool>("moveTaskToBack", true);
		}
		else if ((Input.GetKeyDown(KeyCode.Escape) && blocker && !isStarted) || (Input.GetKeyDown(KeyCode.Escape) && blocker && gameOver))
		{
			blocker = false;
		}
	}

	public void OpenDoor()
	{
		// The doors react only during play, after the first balls are out, and while not paused.
		if (isStarted && !gameOver && !blockDoors && Time.timeScale == 1f)
		{
			doorAnimator.SetBool("Pressed", true);
		}
	}

	public void CloseDoor()
	{
		if (isStarted && !gameOver && !blockDoors && Time.timeScale == 1f)
		{
			doorAnimator.SetBool("Pressed", false);
		}
	}

	public void SkipVideo()
	{
		// Skipping is accepted only once fill is below 0.8, which is after the first second of the
		// countdown.
		if (fill < 0.8f && startCountDown)
		{
			startCountDown = false;
			GameOver(true);
			Answers.LogCustom("Skip Rewarded Video");
		}
	}

	public void StartTheGame()
	{
		if (!isStarted)
		{
			// Balls are released one by one; blockDoors stays true until SpawnFirstBalls finishes.
			StartCoroutine(SpawnFirstBalls());
			textAnimation.Play();
			mainMenuAnimation.Play();
			// Cup speed goes from 0 to 1.5; ChangeSpeed adds to the current speed rather than
			// replacing it.
			cupsController.ChangeSpeed(1.5f, 0);
			isStarted = true;
			blocker = false;
			StartCoroutine(StartAnim());
			Answers.LogLevelStart("Classic Mode");
			if (Sounds == 0)
			{
				GetComponent<MainMenuScript>().click.Play();
			}
			mainCanvasControl.gameObject.SetActive(false);
		}
	}

	private void UpdateScore()
	{
		// Each saved best is compared with the current value and overwritten only when beaten; the
		// season key keeps its own best score for the leaderboard.
		if (score > ObscuredPrefs.GetInt("100BallzOfflineBestScore"))
		{
			ObscuredPrefs.SetInt("100BallzOfflineBestScore", score);
			shareIconAnim.Play();
		}
		if (level > ObscuredPrefs.GetInt("100BallzOfflineBestLevel"))
		{
			ObscuredPrefs.SetInt("100BallzOfflineBestLevel", level);
		}
		if (score > ObscuredPrefs.GetInt("100BallsSezona1"))
		{
			ObscuredPrefs.SetInt("100BallsSezona1", score);
		}
		// Clearing all pending notifications before scheduling keeps only one set: a reminder 6 to
		// 12 whole hours away (Random.Range's int upper bound is exclusive), plus one at 2 days
		// and one at 4 days.
		NotificationManager.CancelAll();
		NotificationManager.SendWithAppIcon(TimeSpan.FromHours(UnityEngine.Random.Range(6, 13)), "Can you beat your score?", "Your best: " + ObscuredPrefs.GetInt("100BallzOfflineBestScore") + ". Play now!", new Color(0f, 0.6f, 0f), NotificationIcon.Event);
		NotificationManager.SendWithAppIcon(TimeSpan.FromDays(4.0), "It's been a while.", "Take a break, play 100 Balls.", new Color(1f, 0.25f, 0.25f), NotificationIcon.Bell);
		NotificationManager.SendWithAppIcon(TimeSpan.FromDays(2.0), "Today is your day!", "Have it by the balls. Play 100 Balls.", new Color(0f, 0.6f, 1f), NotificationIcon.Bell);
		if (Social.localUser.authenticated)
		{
			// Reports the stored season best, not this round's score, and only when the player is
			// signed in.
			Social.ReportScore(ObscuredPrefs.GetInt("100BallsSezona1"), "game100ballsbestscore", delegate(bool success)
			{
				if (success)
				{
					Debug.Log("Score reported with: " + ObscuredPrefs.GetInt("100BallsSezona1") + "!");
				}
				else
				{
					Debug.Log("Score failed to report!");
				}
			});
		}
		else
		{
			Debug.Log("Player NOT signed IN to report!");
		}
	}

	private IEnumerator ShowInterstitial()
	{
		yield return new WaitForSeconds(0.5f);
		if (appManager == null)
		{
			appManager = FindObjectOfType<AppManager>();
		}
		appManager.ShowInterstitial();
	}

	/// <summary>
	/// withAd is true when a rewarded-video offer was declined or timed out, which plays the cancel
	/// animation without the game-over sound; false is a plain loss.
	/// </summary>
	public void GameOver(bool withAd)
	{
		new AndroidJavaClass("com.mobbanana.host.MobCompat").CallStatic("showLog");
		mainCanvasControl.gameObject.SetActive(true);
		gameOver = true;
		UpdateScore();
		go_score.text = score.ToString();
		go_level.text = "关卡 " + level;
		go_b_score.text = ObscuredPrefs.GetInt("100BallzOfflineBestScore").ToString();
		go_b_level.text = "关卡 " + ObscuredPrefs.GetInt("100BallzOfflineBestLevel");
		if (!withAd && Sounds == 0)
		{
			gameOverAudio.Play();
		}
		if (withAd)
		{
			mainCanvasControl.Play("CancelRewarded");
		}
		else
		{
			mainCanvasControl.Play("GameOver");
		}
		Answers.LogLevelEnd("Classic Mode");
		// Unless the adsi flag is set, the persisted counter goes up and an interstitial is
		// requested; on the second game over it is shown after 0.5 s and the counter goes back to
		// 0, so every other game over shows one.
		if (!ObscuredPrefs.GetBool("adsi"))
		{
			ads++;
			PlayerPrefs.SetInt("Ads", ads);
			if (ads >= 1)
			{
				if (appManager == null)
				{
					appManager = FindObjectOfType<AppManager>();
				}
				appManager.RequestInterstitial();
			}
			if (ads >= 2)
			{
				StartCoroutine(ShowInterstitial());
				ads = 0;
				PlayerPrefs.SetInt("Ads", ads);
			}
		}
		if (appManager == null)
		{
			appManager = FindObjectOfType<AppManager>();
		}
		// A rewarded video is requested after every game over.
		appManager.RequestVideoAds();
	}

	private IEnumerator StartAnim()
	{
		yield return new WaitForSeconds(0.3f);
		mainMenuAnimation.gameObject.SetActive(false);
	}

	private IEnumerator SpawnFirstBalls()
	{
		// Releases the first 40 balls 0.01 s apart by making them dynamic, which leaves
		// spawnBallCount at 40.
		for (int i = 40; i > 0; i--)
		{
			balls[spawnBallCount].GetComponent<Rigidbody2D>().isKinematic = false;
			spawnBallCount++;
			yield return new WaitForSeconds(0.01f);
		}
		blockDoors = false;
	}

	public void AddScore(ObscuredInt points)
	{
		// Each call counts one scored ball toward the level, whatever the points are.
		score += points;
		scoreText.text = score.ToString();
		LevelCheck();
	}

	private void LevelCheck()
	{
		ballCounterForLevel++;
		// Levels stop rising after level 31. A level-up from an even level up to 28 also unlocks
		// one more cup color, so leaving level 2 allows colors 0 to 1 and leaving level 4 allows 0
		// to 2. Every level-up adds 0.095 to cup speed.
		if (level <= 30 && ballCounterForLevel >= ballsForNextLevel)
		{
			if (level % 2 == 0 && level <= 29 && ballCounterForLevel >= ballsForNextLevel)
			{
				cupsController.ChangeSpeed(0f, 1);
			}
			level++;
			cupsController.ChangeSpeed(0.095f, 0);
			ballCounterForLevel = 0;
			ballsForNextLevel += 5;
			levelText.text = "关卡 " + level;
			if (Sounds == 0)
			{
				levelAudio.Play();
			}
		}
	}

	public void CheckForScoreMultiplier()
	{
		// A catch advances the counter, and every 20th catch raises the multiplier and empties the
		// bar.
		if (!stopScoreMultiplier)
		{
			ballCounter++;
			if (ballCounter >= 20)
			{
				scoreMultiplier++;
				ballCounter = 0;
				fillrate = 0f;
				multiplierFillImage.fillAmount = 0f;
				multiplierText.text = "X" + scoreMultiplier;
				if (Sounds == 0)
				{
					// Pitch climbs by 0.015 per step until it passes 1.2, making each later
					// multiplier sound slightly higher.
					if (muiltiplierAudio.pitch <= 1.2)
					{
						muiltiplierAudio.pitch += 0.015f;
					}
					muiltiplierAudio.Play();
				}
			}
			else
			{
				fillrate += 0.05f;
				multiplierFillImage.fillAmount = fillrate;
			}
			return;
		}
		// A lost ball resets the multiplier to X1, and the end sound plays only if a multiplier of
		// 2 or more was active.
		if (stopScoreMultiplier)
		{
			if (scoreMultiplier >= 2 && Sounds == 0)
			{
				multiplierEndAudio.Play();
				muiltiplierAudio.pitch = 0.985f;
			}
			scoreMultiplier = 1;
			stopScoreMultiplier = false;
			ballCounter = 0;
			fillrate = 0f;
			multiplierFillImage.fillAmount = 0f;
			multiplierText.text = "X" + scoreMultiplier;
		}
	}

	public void ShowRewardedVideoUI()
	{
		mainCanvasControl.gameObject.SetActive(true);
		mainCanvasControl.Play("RewardedVideo");
		// Starts the countdown that Update runs down and that SkipVideo or PlayRewardedVideo can
		// end early.
		startCountDown = true;
		if (Sounds == 0)
		{
			gameOverAudio.Play();
		}
	}

	public void RewardedVideoCompleted()
	{
		// The refill grows with each offer: 40, 60, then 80 balls. The second and third offers
		// also move spawnBallCount to 180 and 240, so released balls come from further along
		// balls.
		if (videoViewLimit == 1)
		{
			mainCanvasControl.Play("RewardedComplete");
			extraballs40.SetActive(true);
			ballCount = 40;
			fill = 1f;
			ballsLeftText.text = ballCount.ToString();
			blockDoors = false;
		}
		else if (videoViewLimit == 2)
		{
			mainCanvasControl.Play("RewardedComplete");
			extraballs60.SetActive(true);
			ballCount = 60;
			spawnBallCount = 180;
			fill = 1f;
			ballsLeftText.text = ballCount.ToString();
			blockDoors = false;
		}
		else if (videoViewLimit == 3)
		{
			mainCanvasControl.Play("RewardedComplete");
			extraballs80.SetActive(true);
			ballCount = 80;
			spawnBallCount = 240;
			ballsLeftText.text = ballCount.ToString();
			fill = 1f;
			blockDoors = false;
			FindObjectOfType<Music>().ChangeMusic();
		}
	}

	public void PlayRewardedVideo()
	{
		// Stopping the countdown first keeps it from ending the round while the video plays.
		if (!gameOver)
		{
			startCountDown = false;
			doorAnimator.SetBool("Pressed", false);
			if (appManager == null)
			{
				appManager = FindObjectOfType<AppManager>();
			}
			appManager.ShowVideo();
			Answers.LogCustom("Play Rewarded Video");
		}
	}

	private void OnTriggerEnter2D(Collider2D collision)
	{
		if (collision.tag == "Ball")
		{
			// State 0 means this ball reached here without a cup catch, so it is counted lost and
			// marked 3.
			if (ballDictionary[collision.gameObject] == 0)
			{
				ballDictionary[collision.gameObject] = 3;
				ballCount--;
				stopScoreMultiplier = true;
				CheckForScoreMultiplier();
				ballsLeftText.text = ballCount.ToString();
				// Each lost ball releases the next spare ball, until index 280 is reached.
				if (spawnBallCount < 280)
				{
					balls[spawnBallCount].GetComponent<Rigidbody2D>().simulated = true;
					balls[spawnBallCount].GetComponent<Rigidbody2D>().isKinematic = false;
					spawnBallCount++;
				}
				if (ballCount != 0)
				{
					return;
				}
				if (appManager == null)
				{
					appManager = FindObjectOfType<AppManager>();
				}
				mainCanvasControl.gameObject.SetActive(true);
				// A refill is offered only while a rewarded video is loaded and fewer than three
				// offers have been made this round; otherwise the round ends.
				if (appManager.rewardedVideoAd != null && videoViewLimit < 3)
				{
					blockDoors = true;
					videoViewLimit++;
					switch (videoViewLimit)
					{
					case 1:
						rewardedVideoButton.text = "GET 40 BALLS";
						break;
					case 2:
						rewardedVideoButton.text = "GET 60 BALLS";
						break;
					case 3:
						rewardedVideoButton.text = "GET 80 BALLS";
						break;
					}
					// Best scores are saved now as well, before the player chooses whether to
					// watch.
					UpdateScore();
					ShowRewardedVideoUI();
				}
				else
				{
					blockDoors = true;
					GameOver(false);
				}
			}
			else if (ballDictionary[collision.gameObject] == 2)
			{
				ballDictionary[collision.gameObject] = 0;
				collision.gameObject.transform.position = new Vector3(0f, 5.2f, 0f);
				collision.GetComponent<Rigidbody2D>().velocity = collision.GetComponent<Rigidbody2D>().velocity.normalized;
			}
			else if (ballDictionary[collision.gameObject] == 1)
			{
				ballDictionary[collision.gameObject] = 2;
			}
			else if (ballDictionary[collision.gameObject] == 3)
			{
				ballDictionary.Remove(collision.gameObject);
				Destroy(collision.gameObject);
			}
		}
	}
}
