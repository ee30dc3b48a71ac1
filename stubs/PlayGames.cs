// Stand-in for the sign-in and leaderboard service (GooglePlayGames): no server. Signing in always
// succeeds; each leaderboard keeps the best score reported while signed in. The other types are bare
// declarations for the plug-in's files in src/ that name them.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
	public class PlayGamesPlatform : ISocialPlatform, ILocalUser
	{
		public static bool DebugLogEnabled;
		readonly Dictionary<string, long> best = new Dictionary<string, long>();

		public static PlayGamesPlatform Instance { get; private set; }

		public ILocalUser localUser => this;

		public bool authenticated { get; private set; }

		/// <summary>Makes Instance the active Social platform.</summary>
		public static PlayGamesPlatform Activate()
		{
			Instance = new PlayGamesPlatform();
			Social.Active = Instance;
			return Instance;
		}

		public void Authenticate(Action<bool> callback)
		{
			authenticated = true;
			Debug.Log("Play Games: signed in");
			callback(true);
		}

		public void ReportScore(long score, string board, Action<bool> callback)
		{
			if (authenticated)
				best[board] = Math.Max(score, best.GetValueOrDefault(board));
			callback(authenticated);
		}

		public void ShowLeaderboardUI(string board) => Debug.Log("Play Games: leaderboard " + board + ", best " + best.GetValueOrDefault(board));
	}
}

namespace GooglePlayGames.BasicApi
{
	public enum CommonStatusCodes
	{
	}

	public class PlayerStats
	{
	}

	public enum Gravity
	{
	}

	public class PlayGamesClientConfiguration
	{
	}
}

namespace GooglePlayGames.Native.PInvoke
{
	public class PlatformConfiguration
	{
	}
}

namespace Com.Google.Android.Gms.Common.Api
{
	public class Status
	{
	}

	public class PendingResult<R>
	{
	}

	public class GoogleApiClient
	{
	}
}

namespace Com.Google.Android.Gms.Games.Stats
{
	public class Stats_LoadPlayerStatsResultObject
	{
	}
}
