/*
 * Drives the menu buttons: it shows the stored best score and level, shares a rendered score card,
 * opens the leaderboard or a social page, and restarts or switches scenes behind a fade. Each
 * button plays the click sound when sound is on and logs an Answers event. Slow work runs in
 * coroutines or platform callbacks, which turn controller.loadingScreen off when they finish. The
 * blocker flag lets only the first scene change proceed, and its coroutine loads the scene once
 * the fade animation ends.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using GooglePlayGames;
using CodeStage.AntiCheat;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine.Purchasing;
using Fabric.Answers;
using System.IO;

public class MainMenuScript : MonoBehaviour
{
    public GameObject canvas4share;

    public GameObject cameraForScreenShoot;

    public Text shareScoreText;

    public Text shareLevelText;

    public Text bestScoreText;

    public Text bestLevelText;

    public RenderTexture rendTex;

    public Animation fader;

    private ObscuredInt bestScore;

    private ObscuredInt bestLevel;

    private ObscuredInt dailyScore;

    private ObscuredInt bestScoreForLeaderboard;

    private bool blocker;

    public AudioSource click;

    public GameObject mainCanvas;

    public bool isPVP;

    public GameObject remAds;

    public GameObject restPur;

    public ClassicGameController controller;

    void Start()
    {
        bestScore = ObscuredPrefs.GetInt("100BallzOfflineBestScore");
        // Level defaults to 1 when nothing is saved; the labels are filled only outside the PVP
        // menu.
        bestLevel = ObscuredPrefs.GetInt("100BallzOfflineBestLevel", 1);
        if (!isPVP)
        {
            bestScoreText.text = bestScore.ToString();
            bestLevelText.text = "关卡 " + bestLevel;
        }
    }

    public void ShareGame()
    {
        // The coroutine runs up to its first yield now and finishes over later frames; its last
        // step turns controller.loadingScreen off.
        StartCoroutine(screenshoot());
        controller.Loading();
        Answers.LogShare("Native", "Best score", "nativeshare");
        if (PlayerPrefs.GetInt("SoundSettings") == 0)
        {
            click.Play();
        }
    }

    public void FBOpen()
    {
        Application.OpenURL("fb://page/000000000000000");
        Answers.LogContentView("FB Page Open", "Buttons", "buttonFB");
        if (PlayerPrefs.GetInt("SoundSettings") == 0)
        {
            click.Play();
        }
    }

    public void OpenLeaderboard()
    {
        if (!Social.localUser.authenticated)
        {
            // If authentication fails this callback does nothing, so the score is neither reported
            // nor the board shown.
            Social.localUser.Authenticate((bool success) =>
            {
                if (success)
                {
                    // Reports the stored season score, then hides the loading screen and shows the
                    // board whether or not the report succeeded.
                    Social.ReportScore(ObscuredPrefs.GetInt("100BallsSezona1"), GPGSIds.leaderboard_best_players, success1 =>

                    {
                        if (success1)
                        {
                            controller.loadingScreen.SetActive(false); 
                            PlayGamesPlatform.Instance.ShowLeaderboardUI(GPGSIds.leaderboard_best_players);
                        }
                        else
                        {
                            controller.loadingScreen.SetActive(false);
                            PlayGamesPlatform.Instance.ShowLeaderboardUI(GPGSIds.leaderboard_best_players);
                        }
                    });
                }
            });
        }
        else
        {
            Social.ReportScore(ObscuredPrefs.GetInt("100BallsSezona1"), GPGSIds.leaderboard_best_players, success1 =>
            {
                if (success1)
                {
                    controller.loadingScreen.SetActive(false);
                    PlayGamesPlatform.Instance.ShowLeaderboardUI(GPGSIds.leaderboard_best_players);
                }
                else
                {
                    controller.loadingScreen.SetActive(false);
                    PlayGamesPlatform.Instance.ShowLeaderboardUI(GPGSIds.leaderboard_best_players);
                }
            });
        }
        Answers.LogContentView("Open Leaderboard", "Buttons", "buttonLeaderboard");
        // Unlike the other buttons, this reads the sound setting from a ClassicGameController on
        // this same GameObject.
        if (gameObject.GetComponent<ClassicGameController>().Sounds == 0)
        {
            click.Play();
        }
    }

    /// <summary>
    /// On success reports the score and, if that succeeds, goes on through OpenLeaderboard; every
    /// path turns the loading screen off.
    /// </summary>
    void ProcessAuthentication(bool success)
    {
        if (success)
        {
            Debug.Log("Authenticated, checking achievements");
            Social.ReportScore(ObscuredPrefs.GetInt("100BallsSezona1"), "YOUR_BEST_SCORE_LEADERBOARD_ID", success1 =>

            {
                if (success1)
                {
                    Debug.Log("Score reported with: " + ObscuredPrefs.GetInt("100BallsSezona1") + "!");
                    controller.loadingScreen.SetActive(false);
                    OpenLeaderboard();
                }
                else
                {
                    Debug.Log("Score failed to report!");
                    controller.loadingScreen.SetActive(false);
                }
            });
        }
        else
        {
            // handle unsuccessful login
            Debug.Log("Failed to authenticate");
            controller.loadingScreen.SetActive(false);
        }
    }

    IEnumerator CloseLoadingScreen()
    {
        yield return new WaitForSeconds(0.5f);
        Debug.Log("turn off loading screen");
        controller.loadingScreen.SetActive(false);
    }

    /// <summary>
    /// Hides the loading screen after one second, then waits 0.1 s more and logs.
    /// </summary>
    IEnumerator ShowIOSLeaderboard()
    {
        Debug.Log("upload score");
        yield return new WaitForSeconds(1f);
        Debug.Log("turn off loading screen");
        controller.loadingScreen.SetActive(false);
        yield return new WaitForSeconds(0.1f);
        Debug.Log("show ui");
    }

    public void Restart(int scene)
    {
        // blocker is never cleared in this class, so once a scene change starts, further Restart
        // or SwitchMode calls are ignored.
        if (!blocker)
        {
            blocker = true;
            StartCoroutine(RestartC(scene));
            if (PlayerPrefs.GetInt("SoundSettings") == 0)
            {
                click.Play();
            }
            // Scene index 1 is logged as the classic mode and any other index as battle mode.
            if (scene == 1)
            {
                Answers.LogContentView("Restart Classic Mode", "Buttons", "buttonRestart");

            }
            else
            {
                Answers.LogContentView("Restart Battle Mode", "Buttons", "buttonRestart");

            }
        }
    }

    public void SwitchMode(int mode)
    {
       
        // Only modes 1 and 2 are handled; each loads the scene with the same build index.
        if (!blocker && mode == 1)
        {
            blocker = true;
            StartCoroutine(RestartC(1));
            if (PlayerPrefs.GetInt("SoundSettings") == 0)
            {
                click.Play();
            }
            Answers.LogContentView("Classic Mode", "Buttons", "buttonClassicMode");

        }
        else if (!blocker && mode == 2)
        {
            blocker = true;
            StartCoroutine(RestartC(2));
            if (PlayerPrefs.GetInt("SoundSettings") == 0)
            {
                click.Play();
            }
            Answers.LogContentView("Battle Mode", "Buttons", "buttonBattleMode");

        }
    }


    IEnumerator RestartC(int scene)
    {
        mainCanvas.SetActive(true);
        fader.Play();
        // Polls every 0.1 s, so the scene loads up to that long after the fade animation stops.
        while (fader.isPlaying)
        {
            yield return new WaitForSeconds(0.1f);
        }
        SceneManager.LoadScene(scene);
    }

    IEnumerator screenshoot()
    {
        cameraForScreenShoot.SetActive(true);
        canvas4share.SetActive(true);
        shareScoreText.text = ObscuredPrefs.GetInt("100BallzOfflineBestScore").ToString();
        shareLevelText.text = "Level " + ObscuredPrefs.GetInt("100BallzOfflineBestLevel");
        // Waiting until the end of the frame lets the enabled canvas and its new label text take
        // effect before the camera renders it.
        yield return new WaitForEndOfFrame();
        cameraForScreenShoot.GetComponent<Camera>().targetTexture = rendTex;
        cameraForScreenShoot.GetComponent<Camera>().Render();
        Texture2D locTex = new Texture2D(rendTex.width, rendTex.height);
        // ReadPixels copies from whichever RenderTexture is active, so rendTex is made active
        // first; the copy covers the full texture from the origin.
        RenderTexture.active = rendTex;
        locTex.ReadPixels(new Rect(0, 0, rendTex.width, rendTex.height), 0, 0);
        locTex.Apply();
        var bytes = locTex.EncodeToPNG();
        Destroy(locTex);
        // Each share overwrites the same screenshot.png in persistent storage.
        File.WriteAllBytes(Application.persistentDataPath + "/screenshot.png", bytes);
        yield return new WaitForSeconds(0.3f);
        //share screenshoot
        cameraForScreenShoot.SetActive(false);
        canvas4share.SetActive(false);
        // Outside the editor this calls Android Java classes to send the PNG through the system
        // share chooser.
        if (!Application.isEditor)
        {
            string shareFilename = Application.persistentDataPath + "/screenshot.png";
            AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
            AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
            intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));
            AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
            // A content:// address from the FileProvider in Plugins/Android, readable by the app that receives it
            AndroidJavaClass providerClass = new AndroidJavaClass("androidx.core.content.FileProvider");
            AndroidJavaObject fileObject = new AndroidJavaObject("java.io.File", shareFilename);
            // The authority is the app identifier plus ".fileprovider" and has to match the
            // authority the FileProvider declares.
            AndroidJavaObject uriObject = providerClass.CallStatic<AndroidJavaObject>("getUriForFile", currentActivity, Application.identifier + ".fileprovider", fileObject);
            intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_STREAM"), uriObject);
            // The read grant lets the receiving app open the content URI without file permissions
            // of its own.
            intentObject.Call<AndroidJavaObject>("addFlags", intentClass.GetStatic<int>("FLAG_GRANT_READ_URI_PERMISSION"));
            intentObject.Call<AndroidJavaObject>("setType", "image/png");
            intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), "Beat my score in #100balls - Play now for FREE: http://download.example/app");
            AndroidJavaObject jChooser = intentClass.CallStatic<AndroidJavaObject>("createChooser", intentObject, "YO! I Love Who Lurks!");
            currentActivity.Call("startActivity", jChooser);
        }
        // Runs in the editor as well, after the capture.
        controller.loadingScreen.SetActive(false);
    }
}
