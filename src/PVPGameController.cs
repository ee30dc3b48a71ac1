/*
 * Runs a local two-player match in which each side counts down from fifty balls drawn from its own
 * pool. Balls entering this object's trigger are either sent back once or removed, and each
 * removal releases that side's next pooled ball. Scores arrive through AddScore and
 * AddScorePlayer2, and both feed one shared level counter that drives the cups controller. When a
 * side runs out of balls it is marked out, and CheckForGameOver ends the match once the other side
 * is strictly ahead or is also out. FinalGameOver then runs once: it saves the win totals, plays
 * the game-over animation and counts matches toward interstitial ads.
 */
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.UI;

public class PVPGameController : MonoBehaviour
{
    /// <summary>
    /// Ball pools in release order. The spawn counters index into these pools up to 49, so each
    /// pool needs at least 50 entries if every ball is to be released.
    /// </summary>
    public GameObject[] ballsPlayer1;
    public GameObject[] ballsPlayer2;

    /// <summary>
    /// Per-ball state keyed by the ball object. A value of 0 means the next trigger hit removes the
    /// ball. A value of 1 means the ball is sent back once to its side's start point and its state
    /// is reset to 0. Start fills both dictionaries with 0.
    /// </summary>
    public Dictionary<GameObject, int> ballDictionary1 = new Dictionary<GameObject, int>();
    public Dictionary<GameObject, int> ballDictionary2 = new Dictionary<GameObject, int>();

    //Score
    ObscuredInt scorePlayer1 = 0;
    ObscuredInt scorePlayer2 = 0;
    /// <summary>
    /// Persisted match win counts. Start loads them, UpdateScore increments them, and Reset zeroes
    /// them.
    /// </summary>
    ObscuredInt player1TotalWins;
    ObscuredInt player2TotalWins;

    /// <summary>
    /// Balls each side still has. Each count starts at 50, and reaching 0 marks that side out.
    /// </summary>
    int ballCountPlayer1;
    int ballCountPlayer2;

    /// <summary>
    /// Index of the next pooled ball to release for each side, which also equals the number
    /// released so far.
    /// </summary>
    int spawnBallCountPlayer1;
    int spawnBallCountPlayer2;

    public Text scorePlayer1Text;
    public Text scorePlayer2Text;

    public Text ballsLeftPlayer1Text;
    public Text ballsLeftPlayer2Text;

    /// <summary>
    /// Level state shared by both players. ballCounterForLevel counts scores from either side since
    /// the last level-up, and ballsForNextLevel starts at 40 and grows by 10 with each level.
    /// </summary>
    ObscuredInt level = 1;
    ObscuredInt ballCounterForLevel = 0;
    public ObscuredInt scoreMultiplier = 1;
    ObscuredInt ballsForNextLevel = 40;

    public Text levelPlayer1Text;
    public Text levelPlayer2Text;

    public Animation mainMenuAnimation;
    public Animation mainCanvasControl;
   
    public Animator doorAnimatorPlayer1;
    public Animator doorAnimatorPlayer2;

    public CupsControllerPVP cupsController;

    /// <summary>
    /// isStarted is set only by StartTheGame. blockDoors stays true until the first 26 balls per
    /// side have been released.
    /// </summary>
    bool isStarted;
    bool blockDoors = true;
    bool gameOverPlayer1;
    bool gameOverPlayer2;


    //audio
    public AudioSource levelAudio;
    public AudioSource gameOverAudio;
    /// <summary>
    /// Sounds play only when this value is 0, which is also what PlayerPrefs returns for a missing
    /// key.
    /// </summary>
    public int Sounds;

    //Ads
    int ads;

    //board
    public Text menuPlayer1Total;
    public Text menuPlayer2Total;

    public Text gameOverPlayer1Total;
    public Text gameOverPlayer2Total;

    public Text gameOverText1;
    public Text gameOverText2;

    /// <summary>
    /// Makes FinalGameOver do its work only once per match.
    /// </summary>
    bool finalGameOver;
    AppManager appManager;

    /// <summary>
    /// Toggles on each qualifying Escape press, so presses alternate between sending the app to the
    /// background and doing nothing.
    /// </summary>
    bool blocker;

    void Awake()
    {
        Application.targetFrameRate = 60;
    }

    void Start()
    {
        //generate total balls for the game
        foreach (var item in ballsPlayer1)
        {
            // Add throws if the same object appears twice in a pool.
            ballDictionary1.Add(item, 0);
        }

        foreach (var item in ballsPlayer2)
        {
            ballDictionary2.Add(item, 0);
        }

        // The same 50 also caps pooled releases in OnTriggerEnter2D.
        ballCountPlayer1 = 50;
        ballCountPlayer2 = 50;


        //get sound settings
        Sounds = PlayerPrefs.GetInt("SoundSettings");


        //board
        player1TotalWins = ObscuredPrefs.GetInt("Player1ScoreBattle");
        player2TotalWins = ObscuredPrefs.GetInt("Player2ScoreBattle");
        menuPlayer1Total.text = player1TotalWins.ToString();
        menuPlayer2Total.text = player2TotalWins.ToString();

        ads = PlayerPrefs.GetInt("Ads");

        // Waits half a second, then asks AppManager to check whether to show a rate-app prompt.
        StartCoroutine(StartWait());

        // Cached for the ad calls, which look it up again if it is still null.
        if (appManager == null)
        {
            appManager = FindObjectOfType<AppManager>();
        }
    }

    IEnumerator StartWait()
    {
        
        yield return new WaitForSeconds(0.5f);
        AppManager.CheckForRateMyApp();
    }

    void Update()
    {
        //back button, quit or hide apps
            
        if (Input.GetKeyDown(KeyCode.Escape) && blocker == false && isStarted == false || Input.GetKeyDown(KeyCode.Escape) && blocker == false && gameOverPlayer1 && gameOverPlayer2)
        {
            // Escape counts only before the match starts or after both sides are out. The first
            // such press sends the Android task to the back through the current Unity activity,
            // and the next press only clears blocker.
            blocker = true;
          
            AndroidJavaObject activity = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");

            activity.Call<bool>("moveTaskToBack", true);


        
        }
        else if (Input.GetKeyDown(KeyCode.Escape) && blocker == true && isStarted == false || Input.GetKeyDown(KeyCode.Escape) && blocker == true && gameOverPlayer1 && gameOverPlayer2)
        {
            blocker = false;
        }

	}

    public void OpenDoorPlayer1()
    {
        // Opening needs a started match, this player still in play, doors no longer blocked, and a
        // time scale of exactly 1. Closing skips the game-over check, so a held door can still
        // shut after that player is out.
        if (isStarted && !gameOverPlayer1 && !blockDoors && Time.timeScale == 1)
        {
            doorAnimatorPlayer1.SetBool("Pressed", true);
        }
    }

    public void CloseDoorPLayer1()
    {
        if (isStarted && !blockDoors && Time.timeScale == 1)
        {
            doorAnimatorPlayer1.SetBool("Pressed", false);
        }
    }

    public void OpenDoorPlayer2()
    {
        // Same rules as player 1's door, checked against player 2's game-over flag.
        if (isStarted && !gameOverPlayer2 && !blockDoors && Time.timeScale == 1)
        { 
            doorAnimatorPlayer2.SetBool("Pressed", true);
        }
    }

    public void CloseDoorPLayer2()
    {
        if (isStarted && !blockDoors && Time.timeScale == 1)
        {
            doorAnimatorPlayer2.SetBool("Pressed", false);
        }
    }


    /// <summary>
    /// Works only once per scene, because isStarted is never cleared here.
    /// </summary>
    public void StartTheGame()
    {
        if (!isStarted)
        {
            // Releases the opening balls, plays the menu animation and hides the menu after 0.3 s,
            // and logs the level start to Answers. The click sound plays only when Sounds is 0.
            StartCoroutine(SpawnFirstBalls());
            mainMenuAnimation.Play();
            cupsController.ChangeSpeed(1.5f, 0);
            isStarted = true;
            StartCoroutine(StartAnim());

            Fabric.Answers.Answers.LogLevelStart("PVP Mode", null);

            if (Sounds == 0)
            {
                GetComponent<MainMenuScript>().click.Play();
            }
            mainCanvasControl.gameObject.SetActive(false);
        }

    }

    IEnumerator StartAnim()
    {
        yield return new WaitForSeconds(0.3f);
        mainMenuAnimation.gameObject.SetActive(false);
    }

    /// <summary>
    /// Releases 26 balls per side, one pair for each wait of at least 0.01 s, which leaves both
    /// spawn counters at 26. The doors stay blocked until the last pair is released.
    /// </summary>
    IEnumerator SpawnFirstBalls()
    {
        //Initial spawn
        for (int i = 26; i > 0; i--)
        {
            ballsPlayer1[spawnBallCountPlayer1].GetComponent<Rigidbody2D>().isKinematic = false;
            ballsPlayer2[spawnBallCountPlayer2].GetComponent<Rigidbody2D>().isKinematic = false;
            spawnBallCountPlayer1++;
            spawnBallCountPlayer2++;
            yield return new WaitForSeconds(0.01f);
        }
        blockDoors = false;
    }

    /// <summary>
    /// Adds player 1's points and refreshes the label. If player 2 is already out, each score
    /// re-checks whether player 1 has pulled ahead. Every call also counts toward the shared level.
    /// </summary>
    public void AddScore(ObscuredInt points)
    {
        scorePlayer1 += points;
            scorePlayer1Text.text = scorePlayer1.ToString();
     
        if (gameOverPlayer2 == true)
        {
            CheckForGameOver();
        }

        LevelCheck();
    }

    /// <summary>
    /// Mirrors AddScore for player 2, re-checking the end condition only once player 1 is out.
    /// </summary>
    public void AddScorePlayer2(ObscuredInt points)
    {
        scorePlayer2 += points;
            scorePlayer2Text.text = scorePlayer2.ToString();
       
        if (gameOverPlayer1 == true)
        {
            CheckForGameOver();
        }

        LevelCheck();
    }

    /// <summary>
    /// Counts one scoring event from either side and levels up once the count reaches the threshold
    /// while level is at most 30. For example, at level 1 the 40th score moves to level 2 with a
    /// threshold of 50. At level 2 the 50th score first calls ChangeSpeed(0, 1), because the old
    /// level is even, then moves to level 3 with a threshold of 60. At level 30 that extra call is
    /// skipped, and after level 31 no further level-ups occur.
    /// </summary>
    void LevelCheck()
    {
        ballCounterForLevel++;

        if (level <= 30 && ballCounterForLevel >= ballsForNextLevel)
        {
            if (level % 2 == 0 && level <= 29 && ballCounterForLevel >= ballsForNextLevel)
            {
                cupsController.ChangeSpeed(0, 1);
            }

            level++;
            cupsController.ChangeSpeed(0.095f, 0);
            ballCounterForLevel = 0;
            ballsForNextLevel += 10;
            // Both sides show the same level label.
            levelPlayer1Text.text = "关卡 " + level;
            levelPlayer2Text.text = "关卡 " + level;
            if(Sounds == 0)
            {
                levelAudio.Play();
            }
            
        }

    }


    /// <summary>
    /// Handles balls entering this trigger. A ball in state 0 is destroyed: its side loses one
    /// ball, the label updates, and while fewer than 50 balls have been released the next pooled
    /// ball is made simulated and dynamic. A ball in state 1 is moved back to its side's start
    /// point at unit speed, and its state is reset to 0.
    /// </summary>
    void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.tag == "BallPlayer1")
        {  
            // The indexer throws if the ball is missing from the dictionary.
            if (ballDictionary1[collision.gameObject] == 0)
            {
                ballCountPlayer1--;
                ballDictionary1.Remove(collision.gameObject);
                Destroy(collision.gameObject);
                ballsLeftPlayer1Text.text = ballCountPlayer1.ToString();
              
                if (spawnBallCountPlayer1 < 50)
                { 
                    ballsPlayer1[spawnBallCountPlayer1].GetComponent<Rigidbody2D>().simulated = true;
                    ballsPlayer1[spawnBallCountPlayer1].GetComponent<Rigidbody2D>().isKinematic = false;
                    spawnBallCountPlayer1++;
                }

                // With player 2 already out, each lost ball re-checks whether player 1 is ahead.
                // Running out of balls afterwards goes through GameOver, which checks again with
                // both sides out.
                if (gameOverPlayer2 == true)
                {
                    CheckForGameOver();
                }

                if (ballCountPlayer1 == 0)
                {
                    // Zero balls left marks player 1 out.
                    GameOver(true);
                }
            }
            else if (ballDictionary1[collision.gameObject] == 1)
            {
                ballDictionary1[collision.gameObject] = 0;
                // Player 2's start point mirrors this one through the origin.
                collision.gameObject.transform.position = new Vector3(-1.4f, 2.02f, 0);
                // Normalizing keeps the direction but sets the speed to 1; a zero velocity stays
                // zero.
                collision.GetComponent<Rigidbody2D>().velocity = collision.GetComponent<Rigidbody2D>().velocity.normalized;
            }
        }


        if (collision.tag == "BallPlayer2")
        {
            if (ballDictionary2[collision.gameObject] == 0)
            {
                ballCountPlayer2--;
                ballDictionary2.Remove(collision.gameObject);
                Destroy(collision.gameObject);
                ballsLeftPlayer2Text.text = ballCountPlayer2.ToString();

                if (spawnBallCountPlayer2 < 50)
                { 
                    ballsPlayer2[spawnBallCountPlayer2].GetComponent<Rigidbody2D>().simulated = true;
                    ballsPlayer2[spawnBallCountPlayer2].GetComponent<Rigidbody2D>().isKinematic = false;
                    spawnBallCountPlayer2++;
                }

                if (gameOverPlayer1 == true)
                {
                    CheckForGameOver();
                }

                if (ballCountPlayer2 == 0)
                {
                    GameOver(false);
                }
            }
            else if (ballDictionary2[collision.gameObject] == 1)
            {
                ballDictionary2[collision.gameObject] = 0;
                collision.gameObject.transform.position = new Vector3(1.4f, -2.02f, 0);
                collision.GetComponent<Rigidbody2D>().velocity = collision.GetComponent<Rigidbody2D>().velocity.normalized;
            }
        }
    }

    /// <summary>
    /// Shows a native yes/no alert. Only the yes callback zeroes both saved win totals and
    /// refreshes both the menu and the game-over boards. Opening the dialog and each choice are
    /// logged to Answers.
    /// </summary>
    public void Reset()
    {
        MobileNative.Alert("重置?", "玩家的分数归零", "是", delegate ()
        {
            player1TotalWins = 0;
            player2TotalWins = 0;
            ObscuredPrefs.SetInt("Player1ScoreBattle", 0);
            ObscuredPrefs.SetInt("Player2ScoreBattle", 0);
            menuPlayer1Total.text = player1TotalWins.ToString();
            menuPlayer2Total.text = player2TotalWins.ToString();
            gameOverPlayer1Total.text = player1TotalWins.ToString();
            gameOverPlayer2Total.text = player2TotalWins.ToString();

            Fabric.Answers.Answers.LogContentView("Reset Stats - Yes", "Buttons", "buttonResetStatsYes", null);

        }, "否", delegate ()
        {
            Fabric.Answers.Answers.LogContentView("Reset Stats - No", "Buttons", "buttonResetStatsNo", null);
        });

        Fabric.Answers.Answers.LogContentView("Reset Stats", "Buttons", "buttonResetStats", null);
    }



    /// <summary>
    /// Gives the match to the higher score, increments and saves only that player's total, and sets
    /// the win and loss texts for each side. Equal scores show DRAW and leave both totals
    /// unchanged. For example, a 42 to 37 result adds one win to player 1.
    /// </summary>
    void UpdateScore()
    {
        if (scorePlayer1 > scorePlayer2)
        {
            player1TotalWins++;

            ObscuredPrefs.SetInt("Player1ScoreBattle", player1TotalWins);

            gameOverPlayer1Total.text = player1TotalWins.ToString();
            gameOverPlayer2Total.text = player2TotalWins.ToString();

            gameOverText1.text = "你赢了";
            gameOverText2.text = "你输了";
        }

        else if (scorePlayer2 > scorePlayer1)
        {
            player2TotalWins++;

            ObscuredPrefs.SetInt("Player2ScoreBattle", player2TotalWins);

            gameOverPlayer1Total.text = player1TotalWins.ToString();
            gameOverPlayer2Total.text = player2TotalWins.ToString();

            gameOverText1.text = "你输了";
            gameOverText2.text = "你赢了";
        }

        else
        {
            gameOverPlayer1Total.text = player1TotalWins.ToString();
            gameOverPlayer2Total.text = player2TotalWins.ToString();
            gameOverText1.text = "DRAW";
            gameOverText2.text = "DRAW";
        }
        Fabric.Answers.Answers.LogLevelEnd("PVP Mode", null, null, null);
    }

    /// <summary>
    /// Waits 0.5 s, finds AppManager if it is not cached, then shows the interstitial.
    /// </summary>
    IEnumerator ShowInterstitial()
    {
        yield return new WaitForSeconds(0.5f);
        if (appManager == null)
        {
            appManager = FindObjectOfType<AppManager>();
        }
        appManager.ShowInterstitial();
    }

    /// <summary>
    /// Every caller reaches this method with at least one side out, so the last branch covers the
    /// case where both sides are out. When only one side is out, the match ends once the other side
    /// strictly passes its score. For example, if player 1 goes out with 30 and player 2 is also at
    /// 30, the match ends on the score that brings player 2 to 31. A tie instead keeps play going
    /// until player 2 is also out.
    /// </summary>
    void CheckForGameOver()
    {

        if (gameOverPlayer1 && !gameOverPlayer2)
        {
            if (scorePlayer2 > scorePlayer1 || gameOverPlayer2)
            {
                FinalGameOver();
            }
        }

        else if (gameOverPlayer2 && !gameOverPlayer1)
        {
            if (scorePlayer1 > scorePlayer2|| gameOverPlayer1)
            {
                FinalGameOver();
            }
        }
        else
        {
            FinalGameOver();
        }
    }

    void GameOver(bool isPlayer1)
    {
        // Calls a static showLog method on a Java class through the Android bridge before marking
        // the side out.
        new AndroidJavaClass("com.mobbanana.host.MobCompat").CallStatic("showLog");


        // Marks the given side out, then re-checks the end condition.
        if (isPlayer1)
        {
            gameOverPlayer1 = true;
            Debug.Log("Player1 off");
            CheckForGameOver();
        }

            else
        {
            gameOverPlayer2 = true;
            Debug.Log("Player2 off");
            CheckForGameOver();
        }
        
    }

    /// <summary>
    /// Unless the saved adsi flag is set, each match end adds one to the persisted ad counter. With
    /// the counter starting at 0, every end requests an interstitial, and every second end also
    /// shows one after 0.5 s and resets the counter: 0 becomes 1 and requests, then 1 becomes 2,
    /// requests, shows, and returns to 0.
    /// </summary>
    void FinalGameOver()
    {
        if (!finalGameOver)
        {
            finalGameOver = true;
            // The main canvas is reactivated so that its game-over animation can play.
            mainCanvasControl.gameObject.SetActive(true);
            UpdateScore();
            if (Sounds == 0)
            {
                gameOverAudio.Play();
            }
            mainCanvasControl.Play("GameOverBattle");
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
            Fabric.Answers.Answers.LogLevelEnd("PVP Mode", null, null, null);
        }
    }
}
