/*
 * Drives the one-player mode: Started begins a game once the menu is up and StartedWithVideo after
 * 11 seconds, when a rewarded video has been requested, while trigger entries stand for balls
 * landing in cups or, on GameController, being missed. The tests follow score, multiplier, level
 * and balls left, the video extensions, game over and its saved bests, interstitial frequency and
 * the pause, sound and back controls.
 */
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ClassicTests : Play
{
	const string Started = "wait 0.1\ntap StartTheGame\nwait 1";
	const string StartedWithVideo = "wait 11\ntap StartTheGame\nwait 1";

	static string Misses(int from, int count) => Enter("GameController", "Ball", from, count);

	[Fact]
	public void MenuShowsTheSavedBestsAndSoundSetting()
	{
		PlayerPrefs.SetInt("100BallzOfflineBestScore", 57);
		PlayerPrefs.SetInt("100BallzOfflineBestLevel", 4);
		PlayerPrefs.SetInt("SoundSettings", 1);
		Restart();
		Run("wait 0.1");
		Assert.Equal("57", Text("bestScoreText"));
		Assert.Equal("关卡 4", Text("bestLevelText"));
		// SoundSettings 1 is the off setting, as the toggle test below saves 1 on turning sound
		// off.
		Assert.Equal("声音\n关", Text("soundButtonText"));
		Assert.Equal("soundOff", Get<Button>("soundButton1").image.sprite.name);
	}

	[Fact]
	public void StartReleasesFortyBallsStartsTheCupsAndFreesTheDoorAfterTheSpawn()
	{
		Run("wait 0.1", "tap StartTheGame", "tap OpenDoor");
		// Door taps before the one-second spawn are ignored.
		Assert.Empty(Get<Animator>("doorAnimator").bools);
		Run("wait 1", "tap OpenDoor");
		// After the spawn all 40 opening balls fall, the cups move left at 1.5 and the start
		// overlay is gone.
		Assert.Equal(40, Object.FindObjectOfType<ClassicGameController>().balls.Count(b => !b.GetComponent<Rigidbody2D>().isKinematic));
		Assert.Equal(-1.5f, Get<Rigidbody2D>("Cup0").velocity.x);
		Assert.Null(GameObject.Find("mainCanvasControl"));
		Assert.True(Get<Animator>("doorAnimator").bools["Pressed"]);
		Run("tap CloseDoor");
		Assert.False(Get<Animator>("doorAnimator").bools["Pressed"]);
		Run("tap Pause", "tap OpenDoor");
		Assert.False(Get<Animator>("doorAnimator").bools["Pressed"]);
	}

	[Fact]
	public void ACupBallScoresTheCupsValueAndTakesItsColour()
	{
		Run(Started);
		var red = new Color(1f, 0f, 0f);
		Get<CupScript>("Cup1").CupChange(red, 2);
		Run("enter Cup1 Ball0", "enter Cup1 Ball1");
		// Two balls in the cup changed to value 2 add 6 in all, to the score and to that cup's own
		// label, and the ball takes its red.
		Assert.Equal("6", Text("scoreText"));
		Assert.Equal("+ 6", Get<TextMesh>("Cup1Score").text);
		Assert.Equal(red, Get<SpriteRenderer>("Ball0").color);
	}

	[Fact]
	public void AMissSpendsABallAndReleasesTheNextWhileAScoredBallGoesBackToTheTop()
	{
		Run(Started, "enter GameController Ball5");
		// A miss spends one of the 100 balls and releases the next held one, index 40.
		Assert.Equal("99", Text("ballsLeftText"));
		Assert.False(Get<Rigidbody2D>("Ball40").isKinematic);
		Assert.True(Get<Rigidbody2D>("Ball41").isKinematic);
		Run("enter GameController Ball5", "enter Cup0 Ball0", "enter GameController Ball0", "enter GameController Ball0");
		// Neither a second miss of the removed Ball5 nor either return of the scored Ball0 spends
		// a ball; a scored ball goes back up to y 5.2.
		Assert.Null(GameObject.Find("Ball5"));
		Assert.Equal(5.2f, Get<Transform>("Ball0").position.y);
		Assert.Equal("99", Text("ballsLeftText"));
	}

	[Fact]
	public void EveryTwentiethCupBallRaisesTheMultiplierAndAMissResetsIt()
	{
		Run(Started, Enter("Cup0", "Ball", 0, 19));
		Assert.Equal("19", Text("scoreText"));
		// The 20th cup ball raises the multiplier before scoring: 19 at X1 plus 2 makes 21.
		Run("enter Cup0 Ball19");
		Assert.Equal("X2", Text("multiplierText"));
		Assert.Equal("21", Text("scoreText"));
		Run(Enter("Cup0", "Ball", 20, 20));
		Assert.Equal("X3", Text("multiplierText"));
		// Balls 21 to 39 add 2 each, 59, the 40th raises X3 and adds 3, 62; the miss resets X1, so
		// the next cup ball adds 1, 63.
		Run("enter GameController Ball50", "enter Cup0 Ball0");
		Assert.Equal("X1", Text("multiplierText"));
		Assert.Equal("63", Text("scoreText"));
	}

	[Fact]
	public void LevelsComeAfter20Then25Then30CupBallsAndEverySecondUnlocksACupColour()
	{
		Run(Started, Enter("Cup0", "Ball", 0, 19));
		Assert.Equal(new[] { 0 }, Colours());
		Run("enter Cup0 Ball19", "wait 0.05");
		Assert.Equal("关卡 2", Text("levelText"));
		Assert.Equal(-1.595f, Get<Rigidbody2D>("Cup0").velocity.x, 3);
		// Level 3 takes 25 more cup balls: 24 leave level 2, the 25th raises it and adds colour id
		// 1; 30 more reach level 4 with no new colour.
		Run(Enter("Cup0", "Ball", 0, 24));
		Assert.Equal("关卡 2", Text("levelText"));
		Run("enter Cup0 Ball0");
		Assert.Equal("关卡 3", Text("levelText"));
		Assert.Equal(new[] { 0, 1 }, Colours());
		Run(Enter("Cup0", "Ball", 0, 30));
		Assert.Equal("关卡 4", Text("levelText"));
		Assert.Equal(new[] { 0, 1 }, Colours());
	}

	/// <summary>The colours a cup takes at the edge trigger, 60 times over.</summary>
	int[] Colours() => Enumerable.Range(0, 60).Select(_ =>
	{
		Run("enter CupsController Cup2", "wait 0.05");
		return Get<CupScript>("Cup2").cupColorID;
	}).Distinct().OrderBy(i => i).ToArray();

	[Fact]
	public void ACupAtTheEdgeClearsItsScoreAndWrapsToTheOtherSide()
	{
		Run(Started, "enter Cup0 Ball0", "enter CupsController Cup0");
		Assert.Equal("", Get<TextMesh>("Cup0Score").text);
		Assert.Equal(6f, Get<Transform>("Cup0").position.x);
	}

	[Fact]
	public void WatchedVideosGive40Then60Then80BallsAndThenTheGameEnds()
	{
		// Videos give 40, then 60, then 80 balls with the special music, and losing those 80 ends
		// the game; new balls carry on the indices, so misses start at 100, 140 and 200.
		Run(StartedWithVideo, Misses(0, 100));
		Assert.Equal("GET 40 BALLS", Text("rewardedVideoButton"));
		Run("tap PlayRewardedVideo", "yes", "wait 0.2");
		Assert.Equal("40", Text("ballsLeftText"));
		Run(Misses(100, 40), "tap PlayRewardedVideo", "yes", "wait 0.2");
		Assert.Equal("60", Text("ballsLeftText"));
		Run(Misses(140, 60));
		Assert.Equal("GET 80 BALLS", Text("rewardedVideoButton"));
		Run("tap PlayRewardedVideo", "yes", "wait 0.2");
		Assert.Equal("80", Text("ballsLeftText"));
		Assert.Equal("specialMusic", Music.audioS.clip.name);
		Run(Misses(200, 80));
		Assert.Equal("GameOver", Clip("mainCanvasControl"));
	}

	[Fact]
	public void AVideoClosedEarlySkippedAfterASecondOrTimedOutEndsTheGame()
	{
		Run(StartedWithVideo, Misses(0, 100), "tap PlayRewardedVideo", "no", "wait 0.2");
		// Answering no closes the video early and cancels the extension.
		Assert.Equal("CancelRewarded", Clip("mainCanvasControl"));
		Run("tap Restart 1", "wait 2", "tap StartTheGame", "wait 1", Misses(0, 100), "wait 0.5", "tap SkipVideo");
		// Once the balls run out the video screen plays by itself; SkipVideo is ignored at half a
		// second and cancels at 1.1.
		Assert.Equal("RewardedVideo", Clip("mainCanvasControl"));
		Run("wait 0.6", "tap SkipVideo");
		Assert.Equal("CancelRewarded", Clip("mainCanvasControl"));
		Run("tap Restart 1", "wait 2", "tap StartTheGame", "wait 1", Misses(0, 100), "wait 4.8");
		// Left alone, the screen is still up at 4.8 seconds and has timed out by 5.1.
		Assert.Equal("RewardedVideo", Clip("mainCanvasControl"));
		Run("wait 0.3");
		Assert.Equal("CancelRewarded", Clip("mainCanvasControl"));
	}

	[Fact]
	public void GameOverWithoutAVideoShowsAndSavesTheBestsAndReplacesTheReminders()
	{
		Run(Started, Enter("Cup0", "Ball", 0, 20), Misses(20, 100));
		// 20 cup balls score 21 at level 2; with no video on offer the 100 misses end the game at
		// once.
		Assert.Equal("GameOver", Clip("mainCanvasControl"));
		Assert.Equal(new[] { "21", "关卡 2", "21", "关卡 2" }, new[] { "go_score", "go_level", "go_b_score", "go_b_level" }.Select(Text));
		Assert.Equal(21, ObscuredPrefs.GetInt("100BallsSezona1"));
		Assert.Equal(3, Assets.SimpleAndroidNotifications.NotificationManager.Pending.Count);
		Assert.Contains("Score reported with: 21!", Log());
		Restart();
		Run("wait 0.1");
		Assert.Equal("21", Text("bestScoreText"));
		Assert.Equal("关卡 2", Text("bestLevelText"));
	}

	[Fact]
	public void EverySecondGameOverShowsAnInterstitialButNoneOnceAdsAreRemoved()
	{
		// Six seconds after the last miss gives the interstitial time to show.
		string gameOver = "tap StartTheGame\nwait 1\n" + Misses(0, 100) + "\nwait 6";
		Run("wait 11", gameOver);
		Assert.DoesNotContain("INTERSTITIAL shown", Log());
		Run("tap Restart 1", "wait 2", gameOver);
		Assert.Contains("INTERSTITIAL shown", Log());
		ObscuredPrefs.SetBool("adsi", true);
		Restart();
		Run("wait 11");
		string boot = Log();
		// With ads removed boot requests no banner or interstitial, only the rewarded video.
		Assert.DoesNotContain("BANNER requested", boot);
		Assert.DoesNotContain("INTERSTITIAL requested", boot);
		Assert.Contains("REWARDED_VIDEO requested", boot);
		Run(gameOver, "tap Restart 1", "wait 2", gameOver);
		Assert.DoesNotContain("INTERSTITIAL", Log());
	}

	[Fact]
	public void TheGameOverCountRestartsAtTheSecondGameOverThoughTheAppClosesBeforeItsAd()
	{
		PlayerPrefs.SetInt("RateMyAppChecks", 5);
		string gameOver = "tap StartTheGame\nwait 1\n" + Misses(0, 100);
		// The second game over gets only 5.2 seconds, so the app restarts before its ad; the first
		// game over after that still shows none.
		Run("wait 0.1", gameOver, "tap Restart 1", "wait 2", gameOver, "wait 5.2");
		Restart();
		Run("wait 11", gameOver, "wait 6");
		Assert.DoesNotContain("INTERSTITIAL shown", Log());
	}

	[Fact]
	public void PauseStopsTimeAndRestartFromPauseAsksFirst()
	{
		Run(Started, "enter Cup0 Ball0", "tap Pause");
		Assert.Equal(0f, Time.timeScale);
		Run("tap Pause");
		Assert.Equal(1f, Time.timeScale);
		Run("tap Pause", "tap RestartFromPause", "no", "wait 2");
		// No keeps the game paused with its score; yes restarts it unpaused with an empty score.
		Assert.Equal(0f, Time.timeScale);
		Assert.Equal("1", Text("scoreText"));
		Run("tap RestartFromPause", "yes", "wait 2");
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal("", Text("scoreText"));
	}

	[Fact]
	public void TheSoundButtonTogglesSoundAndMusicPlaysItsClipsInTurn()
	{
		Run("wait 0.1");
		Assert.Equal("otherClip0", Music.audioS.clip.name);
		Run("wait 1");
		Assert.Equal("otherClip1", Music.audioS.clip.name);
		Run("tap SoundButton", "wait 2");
		Assert.False(Music.audioS.isPlaying);
		Assert.Equal("声音\n关", Text("soundButtonText"));
		Assert.Equal("soundOff", Get<Button>("soundButton0").image.sprite.name);
		Assert.Equal(1, PlayerPrefs.GetInt("SoundSettings"));
		Run("tap SoundButton", "wait 0.1");
		Assert.True(Music.audioS.isPlaying);
		Assert.Equal("声音\n开", Text("soundButtonText"));
	}

	[Fact]
	public void BallsSoundOnFastCollisionsAndNothingPlaysWithSoundOff()
	{
		Run("wait 0.1", "hit Ball0 4", "hit Ball1 6");
		Assert.False(Get<AudioSource>("Ball0").isPlaying);
		Assert.True(Get<AudioSource>("Ball1").isPlaying);
		Run("tap SoundButton", "tap Restart 1", "wait 2", Started, "hit Ball1 6", "enter Cup0 Ball0");
		Assert.DoesNotContain(new[] { "Ball1", "Cup0", "click" }, n => Get<AudioSource>(n).isPlaying);
		Assert.False(Music.audioS.isPlaying);
	}

	[Fact]
	public void TheBackButtonSendsTheAppBackOnEveryOtherPressOnTheMenuOrAfterGameOver()
	{
		Run("wait 0.1", "key escape", "key escape", "key escape");
		// On the menu the first and third presses send the app back, the second does not.
		Assert.Equal(2, Count(Log(), "moveTaskToBack"));
		Run("tap StartTheGame", "wait 1", "key escape");
		Assert.Equal(0, Count(Log(), "moveTaskToBack"));
		Run(Misses(0, 100), "key escape");
		// During play escape does nothing; after game over a press sends the app back.
		Assert.Equal(1, Count(Log(), "moveTaskToBack"));
	}
}
