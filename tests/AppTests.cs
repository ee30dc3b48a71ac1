/*
 * Checks app-wide behaviour through the Play base: each test feeds scripted waits, taps and dialog
 * answers to the host, then inspects the captured log, scene objects and saved prefs. Log()
 * empties the capture on each call, so the boot test adds its early text back before checking the
 * full list.
 */
using System.IO;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

public class AppTests : Play
{
	[Fact]
	public void BootStartsTheServicesLoadsTheClassicModeAndRequestsTheAds()
	{
		Run("wait 5");
		string early = Log();
		// No request in the first 5 seconds but every listed line by 11, so the banner is
		// requested between those times.
		Assert.DoesNotContain("BANNER requested", early);
		Run("wait 6");
		string log = early + Log();
		foreach (string line in new[] { "Fyber: started", "install reported", "Score reported with: 0!", "OnInitialized: PASS", "BANNER requested", "banner shown", "INTERSTITIAL requested", "REWARDED_VIDEO requested" })
			Assert.Contains(line, log);
		Assert.NotNull(GameObject.Find("fb(Clone)"));
		Assert.NotNull(Object.FindObjectOfType<ClassicGameController>());
	}

	[Fact]
	public void ShareRendersTheCardToAPngAndSendsAShareIntent()
	{
		PlayerPrefs.SetInt("100BallzOfflineBestScore", 33);
		Run("wait 0.1", "tap ShareGame", "wait 1");
		Assert.Equal("33", Text("shareScoreText"));
		var png = File.ReadAllBytes(Path.Combine(Application.persistentDataPath, "screenshot.png"));
		// The first four bytes of the PNG file signature.
		Assert.Equal(new byte[] { 137, 80, 78, 71 }, png.Take(4));
		string log = Log();
		Assert.Contains("currentActivity.startActivity(android.content.Intent.createChooser)", log);
		Assert.Contains("FileProvider.getUriForFile", log);
		// The image reaches the share chooser as a FileProvider URI, never as a raw file path.
		Assert.DoesNotContain("file://", log);
		Assert.Null(GameObject.Find("loadingScreen"));
	}

	[Fact]
	public void TheFacebookButtonOpensThePage()
	{
		Run("wait 0.1", "tap FBOpen");
		Assert.Contains("OpenURL: fb://page/000000000000000", Log());
	}

	[Fact]
	public void TheLeaderboardSignsInIfNeededReportsTheSeasonBestAndShowsIt()
	{
		ObscuredPrefs.SetInt("100BallsSezona1", 42);
		Run("wait 0.1");
		GooglePlayGames.PlayGamesPlatform.Activate();
		Run("tap OpenLeaderboard");
		string log = Log();
		Assert.Contains("Play Games: signed in", log);
		Assert.Contains("leaderboard YOUR_LEADERBOARD_ID, best 42", log);
	}

	[Fact]
	public void ModesFadeOutAndLoadTheirScene()
	{
		// Half a second into the switch the battle scene is not loaded yet; by 1.5 seconds it is.
		Run("wait 0.1", "tap SwitchMode 2", "wait 0.5");
		Assert.Null(Object.FindObjectOfType<PVPGameController>());
		Run("wait 1");
		Assert.NotNull(Object.FindObjectOfType<PVPGameController>());
		Run("tap Restart 1", "wait 1.5");
		Assert.NotNull(Object.FindObjectOfType<ClassicGameController>());
	}

	[Fact]
	public void TheStoreAnswersUnpaidAndOnlyAPaidPurchaseRemovesTheAds()
	{
		Run("wait 7", "tap BuyNonConsumable", "tap RestorePurchases");
		string log = Log();
		Assert.Contains("OnPurchaseFailed", log);
		Assert.Contains("RestorePurchases FAIL. Not supported on this platform", log);
		Assert.False(ObscuredPrefs.GetBool("adsi"));
		var purchaser = Object.FindObjectOfType<Purchaser>();
		var store = new PaidStore(purchaser);
		// Hands the purchaser the paying store as though initialisation had just succeeded, in
		// place of the store that failed above.
		purchaser.OnInitialized(store, store);
		Run("tap BuyNonConsumable");
		Assert.True(ObscuredPrefs.GetBool("adsi"));
		Assert.Contains("banner destroyed", Log());
		Assert.Null(GameObject.Find("remAds"));
		Assert.Null(GameObject.Find("restPur"));
	}

	/// <summary>The test's own store, where a purchase is paid.</summary>
	class PaidStore : IStoreController, IExtensionProvider
	{
		readonly IStoreListener listener;

		public PaidStore(IStoreListener listener) => this.listener = listener;

		public ProductCollection products { get; } = new ProductCollection(new() { new Product(Purchaser.kProductIDNonConsumable) });

		/// <summary>
		/// Pays at once through the listener's ProcessPurchase; there is no failing path.
		/// </summary>
		public void InitiatePurchase(Product product) => listener.ProcessPurchase(new PurchaseEventArgs(product));

		public T GetExtension<T>() where T : IStoreExtension => default;
	}

	[Fact]
	public void RemindersAreReplacedByThree()
	{
		Run("wait 0.1", "tap RequestNotification", "tap RequestNotification");
		// Two requests still leave three reminders pending, not six.
		Assert.Equal(3, Assets.SimpleAndroidNotifications.NotificationManager.Pending.Count);
	}

	[Fact]
	public void TheFifthGameSceneStartAsksOnceToRateTheGame()
	{
		// Boot is the first game scene start and three restarts make four with no dialog; the next
		// restart is the fifth and asks, yes opens the link, and the sixth asks no more.
		Run("wait 1", "tap Restart 1", "wait 2", "tap Restart 1", "wait 2", "tap Restart 1", "wait 2");
		Assert.DoesNotContain("Dialog", Log());
		Run("tap Restart 1", "wait 2", "yes", "tap Restart 1", "wait 2");
		string log = Log();
		Assert.Equal(1, Count(log, "Dialog"));
		Assert.Contains("OpenURL: http://download.example/app", log);
	}
}
