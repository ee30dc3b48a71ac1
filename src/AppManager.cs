/*
 * Keeps itself alive across scene loads, starts the Fyber SDK and Play Games sign-in, then loads
 * scene 1. A coroutine staggers requests for banner, interstitial and rewarded video ads. Fyber
 * callbacks store each loaded ad in a field, and the Show methods use it and then clear it. The
 * "adsi" preference blocks banner and interstitial requests and showing, but not rewarded video.
 * Video results go to the ClassicGameController found in the scene. It also counts calls for a
 * rating prompt and schedules local notifications.
 */
using UnityEngine;
using Assets.SimpleAndroidNotifications;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;
using FyberPlugin;

public class AppManager : MonoBehaviour
{
	[SerializeField] bool testMode;
	ClassicGameController controller;
	BannerAd bannerAd;
	Ad interstitialAd;
	public Ad rewardedVideoAd;
	public GameObject fb;
	bool isShowing;

	void Awake()
	{
		// Keeps this object, its Fyber event subscriptions and its stored ads alive through the
		// scene load at the end of Awake.
		DontDestroyOnLoad(this);
		Application.targetFrameRate = 80;
		isShowing = false;
		// Replace with your app ID
		var appId = "YOUR_APP_ID";

		// Replace with your security token
		var securityToken = "YOUR_SECURITY_TOKEN";
		Fyber
.With(appId)
		  // Obtain this token at the Fyber Monetization Portal: //  https://manage.fyber.com/users/sign_in
		  // Under Settings -> API Token 
		  .WithSecurityToken(securityToken)
		  .Start();
		var installReport = InstallReporter.Create(appId);
		installReport.Report();

		SceneManager.LoadScene(1);

	}

	/// <summary>
	/// Spreads the requests out in time: after 2 s the fb prefab is created, the banner follows 4 s
	/// later, the interstitial 2 s after that, and the rewarded video 2 s after that, about 10 s in
	/// total.
	/// </summary>
	IEnumerator RequestAds()
	{
		yield return new WaitForSeconds(2);
		Instantiate(fb, Vector2.zero, Quaternion.identity);
		yield return new WaitForSeconds(4);
		if (!ObscuredPrefs.GetBool("adsi"))
		{
			RequestBanner();
		}
		yield return new WaitForSeconds(2);
		if (!ObscuredPrefs.GetBool("adsi"))
		{
			RequestInterstitial();
		}
		yield return new WaitForSeconds(2);
		RequestVideoAds();
	}

	/// <summary>
	/// Acts only when "adsi" is set and a banner is loaded. It destroys the banner and clears the
	/// field.
	/// </summary>
	public void SkiniOglase()
	{
		if (ObscuredPrefs.GetBool("adsi"))
		{

			if (bannerAd != null)
			{
				bannerAd.Destroy();
				bannerAd = null;
			}
		}
	}

	void Start()
	{
		GooglePlayGames.PlayGamesPlatform.DebugLogEnabled = false;
		GooglePlayGames.PlayGamesPlatform.Activate();
		Social.localUser.Authenticate(ProcessAuthentication);
		StartCoroutine(RequestAds());
	}

	void ProcessAuthentication(bool success)
	{
		if (success)
		{
			Debug.Log("Authenticated, reporting score");
			Social.ReportScore(ObscuredPrefs.GetInt("100BallsSezona1"), "game100ballsbestscore", (bool success1) =>
			{
				if (success1)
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
			Debug.Log("Failed to authenticate");
		}
	}

	/// <summary>
	/// isShowing is set by StartShowing or OnAdAvailable, so once a banner has started, repeated
	/// calls do nothing.
	/// </summary>
	public void Showit()
	{
		if (!isShowing)
		{
			if(!ObscuredPrefs.GetBool("adsi"))
			StartShowing();
		}
	}

	/// <summary>
	/// The field is cleared after Start, so each interstitial shows only once, and another needs a
	/// new RequestInterstitial.
	/// </summary>
	public void ShowInterstitial()
	{
		if (interstitialAd != null)
			if (!ObscuredPrefs.GetBool("adsi"))
			{
				PlayerPrefs.SetInt("Ads", 0);
				interstitialAd.Start();
				interstitialAd = null;
			}
	}

	public void RequestInterstitial()
	{
		if (interstitialAd == null)
		{
			if (!ObscuredPrefs.GetBool("adsi"))
			{
				InterstitialRequester
  				.Create()
  				.Request();
			}
		}
	}

	public void RequestBanner()
	{
		if (bannerAd == null)
		{
			if (!ObscuredPrefs.GetBool("adsi"))
			{
				BannerRequester
  	.Create()
  	.WithNetworkSize(AdMobNetworkBannerSizes.SMART_BANNER)
  	.WithNetworkSize(FacebookNetworkBannerSizes.BANNER_50)
  	.Request();
			}
		}
	}

	/// <summary>
	/// With no banner loaded, this requests one and leaves isShowing false. OnAdAvailable then
	/// starts the banner when it arrives.
	/// </summary>
	void StartShowing()
	{
		if (bannerAd != null)
		{
			bannerAd.Start();
			isShowing = true;
		}
		else
		{
			RequestBanner();
			isShowing = false;
		}
	}

	/// <summary>
	/// Unlike the other formats, this ignores "adsi", so videos are still requested when other ads
	/// are off.
	/// </summary>
	public void RequestVideoAds()
	{
		if(rewardedVideoAd == null)
		RewardedVideoRequester
.Create()
.NotifyUserOnCompletion(false)
.Request();
	}

	public void ShowVideo()
	{
		if (rewardedVideoAd != null)
		{
			rewardedVideoAd.Start();
			rewardedVideoAd = null;
		}
	}

	void OnEnable()
	{
		FyberCallback.AdAvailable += OnAdAvailable;
		FyberCallback.AdNotAvailable += OnAdNotAvailable;
		FyberCallback.RequestFail += OnRequestFail;

		FyberCallback.AdNotAvailable += OnAdNotAvailable;
		FyberCallback.RequestFail += OnRequestFail;
		FyberCallback.AdStarted += OnAdStarted;
		FyberCallback.AdFinished += OnAdFinished;
	}

	void OnDisable()
	{
		FyberCallback.AdAvailable -= OnAdAvailable;
		FyberCallback.AdNotAvailable -= OnAdNotAvailable;
		FyberCallback.RequestFail -= OnRequestFail;

		FyberCallback.AdNotAvailable -= OnAdNotAvailable;
		FyberCallback.RequestFail -= OnRequestFail;
		FyberCallback.AdStarted -= OnAdStarted;
		FyberCallback.AdFinished -= OnAdFinished;
	}

	/// <summary>
	/// Clearing the field lets the matching Request method ask again, because each one skips while
	/// an ad is stored.
	/// </summary>
	void OnAdNotAvailable(AdFormat adFormat)
	{
		if (adFormat == AdFormat.BANNER)
		{
			bannerAd = null;
		}

		if (adFormat == AdFormat.INTERSTITIAL)
		{
			interstitialAd = null;
		}

		if (adFormat == AdFormat.REWARDED_VIDEO)
		{
			rewardedVideoAd = null;
		}
	}

	void OnAdStarted(Ad ad)
	{
		// Mute the game's audio, so the ad's audio doesn't overlap
		if (ad.AdFormat == AdFormat.REWARDED_VIDEO)
		{
			rewardedVideoAd = null;
			AudioListener.volume = 0f;
		}
	}

	public void OnAdFinished(AdResult result)
	{
		// Unmute the game's audio
		if (result.AdFormat == AdFormat.REWARDED_VIDEO)
		{
			AudioListener.volume = 1f;
			Debug.Log("Rewarded video closed with result: " + result.Status + " and message: " + result.Message);

			// Only an OK status with the "CLOSE_FINISHED" message grants the reward. Any other
			// close ends the game through GameOver(true). In both cases a new video is then
			// requested.
			if (result.Status == AdStatus.OK && result.Message == "CLOSE_FINISHED")
			{
				FindObjectOfType<ClassicGameController>().RewardedVideoCompleted();
			}
			else
			{
				FindObjectOfType<ClassicGameController>().GameOver(true);
			}
			RequestVideoAds();
		}
	}

	void OnRequestFail(RequestError error)
	{
		Debug.Log("OnRequestError: " + error.Description);
	}

	/// <summary>
	/// A banner starts as soon as it arrives and sets isShowing. Interstitials and videos wait in
	/// their fields for ShowInterstitial and ShowVideo.
	/// </summary>
	void OnAdAvailable(Ad ad)
	{
		if (ad.AdFormat == AdFormat.BANNER)
		{
			bannerAd = ad as BannerAd;
			bannerAd.Start();
			isShowing = true;
		}
		if (ad.AdFormat == AdFormat.INTERSTITIAL)
		{
			interstitialAd = ad;
		}
		if (ad.AdFormat == AdFormat.REWARDED_VIDEO)
		{
			rewardedVideoAd = ad;
		}
	}

	public static void CheckForRateMyApp()
	{
		// The stored count rises on every call, so the prompt appears on the fifth call only.
		int checks = PlayerPrefs.GetInt("RateMyAppChecks") + 1;
		PlayerPrefs.SetInt("RateMyAppChecks", checks);
		if (checks == 5)
		{
			MobileNative.Alert("喜欢这个游戏吗?", "请给我们评分", "评分", delegate
			{
				Application.OpenURL("http://download.example/app");
			}, "不", delegate
			{
			});
		}
	}

	public void RequestNotification()
	{
		NotificationManager.CancelAll();
		// Cancels pending notifications first so that repeated calls don't stack up. It then
		// schedules three: one after 6 to 12 hours (integer Random.Range excludes 13) showing the
		// best score, and others after 2 and 4 days.
		NotificationManager.SendWithAppIcon(System.TimeSpan.FromHours(UnityEngine.Random.Range(6, 13)), "Can you beat your score?", "Your best: " + ObscuredPrefs.GetInt("100BallzOfflineBestScore") + ". Play now!", new Color(0, 0.6f, 0), NotificationIcon.Event);
		NotificationManager.SendWithAppIcon(System.TimeSpan.FromDays(4), "It's been a while.", "Take a break, play 100 Balls.", new Color(1, 0.25f, 0.25f), NotificationIcon.Clock);
		NotificationManager.SendWithAppIcon(System.TimeSpan.FromDays(2), "Today is your day!", "Have it by the balls. Play 100 Balls.", new Color(0, 0.6f, 1f), NotificationIcon.Star);
	}
}
