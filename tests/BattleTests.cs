/*
 * Drives the two-player mode: Battle switches to mode 2, waits out the load and starts, Rematch
 * restarts into it, and simulated trigger entries stand for balls landing in a player's cups or,
 * on GameController, being missed. The tests follow scores, ball counts, the shared level, match
 * results, the win tallies in ObscuredPrefs and how often interstitials show.
 */
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using Xunit;

public class BattleTests : Play
{
	const string Battle = "wait 0.1\ntap SwitchMode 2\nwait 1.5\ntap StartTheGame\nwait 1";
	const string Rematch = "tap Restart 2\nwait 1.5\ntap StartTheGame\nwait 1";

	static string Misses(int player, int count) => Enter("GameController", "BallPlayer" + player + "_", 0, count);

	static string[] Results() => new[] { "gameOverText1", "gameOverText2" }.Select(Text).ToArray();

	[Fact]
	public void EachPlayersCupBallsScoreForThemAndEachDoorIsTheirOwn()
	{
		Run(Battle, "tap OpenDoorPlayer1", "enter CupPlayer1_0 BallPlayer1_0", "enter CupPlayer2_2 BallPlayer2_0", "enter CupPlayer2_2 BallPlayer2_1");
		Assert.True(Get<Animator>("doorAnimatorPlayer1").bools["Pressed"]);
		Assert.Empty(Get<Animator>("doorAnimatorPlayer2").bools);
		Assert.Equal("1", Text("scorePlayer1Text"));
		Assert.Equal("2", Text("scorePlayer2Text"));
		// Each side starts with 26 balls released; BallPlayer1_1's miss below removes it, leaves
		// 49 and frees index 26.
		Assert.Equal(26, Object.FindObjectOfType<PVPGameController>().ballsPlayer2.Count(b => !b.GetComponent<Rigidbody2D>().isKinematic));
		Run("enter GameController BallPlayer1_0");
		// A ball that has scored goes back to the top of its side rather than being spent.
		Assert.Equal(-1.4f, Get<Transform>("BallPlayer1_0").position.x);
		Run("enter GameController BallPlayer1_1");
		Assert.Null(GameObject.Find("BallPlayer1_1"));
		Assert.Equal("49", Text("ballsLeftPlayer1Text"));
		Assert.False(Get<Rigidbody2D>("BallPlayer1_26").isKinematic);
	}

	[Fact]
	public void LevelsAreSharedAndComeAfter40ThenTenMoreCupBalls()
	{
		// 39 cup balls from both sides is one short of level 2; the 40th raises both level texts,
		// then 49 more leave it and the 50th brings level 3.
		Run(Battle, Enter("CupPlayer1_0", "BallPlayer1_", 0, 20), Enter("CupPlayer2_0", "BallPlayer2_", 0, 19));
		Assert.Equal("", Text("levelPlayer1Text"));
		Run("enter CupPlayer2_0 BallPlayer2_19");
		Assert.Equal("关卡 2", Text("levelPlayer1Text"));
		Assert.Equal("关卡 2", Text("levelPlayer2Text"));
		Run(Enter("CupPlayer1_0", "BallPlayer1_", 0, 49));
		Assert.Equal("关卡 2", Text("levelPlayer2Text"));
		Run("enter CupPlayer1_0 BallPlayer1_0");
		Assert.Equal("关卡 3", Text("levelPlayer2Text"));
	}

	[Fact]
	public void TheMatchEndsWhenOnePlayerIsOutAndTheOtherAheadOrBothAreOut()
	{
		// Player 1 out at 0 against 0 ends nothing, as player 2 is not ahead; player 2's one cup
		// ball then ends it in their favour.
		Run(Battle, Misses(1, 50));
		Assert.Equal(new[] { "", "" }, Results());
		Run("enter CupPlayer2_0 BallPlayer2_0");
		Assert.Equal(new[] { "你输了", "你赢了" }, Results());
		Assert.Equal("1", Text("gameOverPlayer2Total"));
		Run(Rematch, Misses(2, 50));
		Assert.Equal(new[] { "", "" }, Results());
		Run("enter CupPlayer1_0 BallPlayer1_0");
		Assert.Equal(new[] { "你赢了", "你输了" }, Results());
		// Both out at 0 against 0 is a draw and adds to neither tally, so each holds its one win
		// from the matches above.
		Run(Rematch, Misses(1, 50), Misses(2, 50));
		Assert.Equal(new[] { "DRAW", "DRAW" }, Results());
		Assert.Equal(new[] { 1, 1 }, new[] { "Player1ScoreBattle", "Player2ScoreBattle" }.Select(k => ObscuredPrefs.GetInt(k)));
		Assert.Equal("1", Text("gameOverPlayer1Total"));
	}

	[Fact]
	public void EverySecondMatchShowsAnInterstitialButNoneOnceAdsAreRemoved()
	{
		string draw = Misses(1, 50) + "\n" + Misses(2, 50) + "\nwait 1";
		Run("wait 9", Battle, draw);
		Assert.DoesNotContain("INTERSTITIAL shown", Log());
		Run(Rematch, draw);
		Assert.Contains("INTERSTITIAL shown", Log());
		ObscuredPrefs.SetBool("adsi", true);
		Run(Rematch, draw, Rematch, draw);
		Assert.DoesNotContain("INTERSTITIAL", Log());
	}

	[Fact]
	public void TheMatchCountRestartsAtTheSecondMatchThoughTheAppClosesBeforeItsAd()
	{
		PlayerPrefs.SetInt("RateMyAppChecks", 5);
		string draw = Misses(1, 50) + "\n" + Misses(2, 50);
		Run(Battle, draw, "wait 1", Rematch, draw);
		// The app closes right after the second match, before its ad; the first match after the
		// restart still shows none, so the count was reset at the second.
		Restart();
		Run("wait 9", Battle, draw, "wait 1");
		Assert.DoesNotContain("INTERSTITIAL shown", Log());
	}

	[Fact]
	public void ResetAsksAndOnlyYesZeroesBothTallies()
	{
		ObscuredPrefs.SetInt("Player1ScoreBattle", 3);
		ObscuredPrefs.SetInt("Player2ScoreBattle", 2);
		Run("wait 0.1", "tap SwitchMode 2", "wait 1.5", "tap Reset", "no");
		Assert.Equal("3", Text("menuPlayer1Total"));
		Assert.Equal(2, ObscuredPrefs.GetInt("Player2ScoreBattle"));
		Run("tap Reset", "yes");
		Assert.Equal(new[] { "0", "0" }, new[] { "menuPlayer1Total", "menuPlayer2Total" }.Select(Text));
		Assert.Equal(new[] { 0, 0 }, new[] { "Player1ScoreBattle", "Player2ScoreBattle" }.Select(k => ObscuredPrefs.GetInt(k)));
	}
}
