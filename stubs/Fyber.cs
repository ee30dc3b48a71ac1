// Stand-in for the ad SDK (FyberPlugin): no ad is fetched or shown. Every request is filled, and every
// callback is raised on a later frame, as the SDK's answers reach the game. A rewarded video asks the
// player on standard input whether it was watched to the end.
using System;
using UnityEngine;

namespace FyberPlugin
{
	public enum AdFormat
	{
		BANNER,
		INTERSTITIAL,
		REWARDED_VIDEO
	}

	public enum AdStatus
	{
		OK,
		Error
	}

	public class AdResult
	{
		public AdFormat AdFormat { get; internal set; }
		public AdStatus Status { get; internal set; }
		public string Message { get; internal set; }
	}

	public class RequestError
	{
		public string Description { get; internal set; }
	}

	public static class FyberCallback
	{
		public static event Action<Ad> AdAvailable;
		public static event Action<AdFormat> AdNotAvailable;
		public static event Action<RequestError> RequestFail;
		public static event Action<Ad> AdStarted;
		public static event Action<AdResult> AdFinished;

		internal static void Available(Ad ad) => Engine.Later(() => AdAvailable?.Invoke(ad));

		internal static void Started(Ad ad, AdResult result) => Engine.Later(() =>
		{
			AdStarted?.Invoke(ad);
			if (result != null)
				Engine.Later(() => AdFinished?.Invoke(result));
		});
	}

	public class Ad
	{
		internal Ad(AdFormat format) => AdFormat = format;

		public AdFormat AdFormat { get; }

		public virtual void Start()
		{
			var result = new AdResult { AdFormat = AdFormat, Status = AdStatus.OK, Message = "CLOSE_FINISHED" };
			if (AdFormat == AdFormat.REWARDED_VIDEO)
			{
				Console.WriteLine("Fyber: rewarded video playing. Watched to the end? [yes/no]");
				if (Console.ReadLine()?.Trim() != "yes")
					result.Message = "CLOSE_ABORTED";
			}
			Debug.Log("Fyber: " + AdFormat + " shown, closed with " + result.Message);
			FyberCallback.Started(this, result);
		}
	}

	/// <summary>Shown from Start until Destroy.</summary>
	public class BannerAd : Ad
	{
		internal BannerAd() : base(AdFormat.BANNER)
		{
		}

		public override void Start()
		{
			Debug.Log("Fyber: banner shown");
			FyberCallback.Started(this, null);
		}

		public void Destroy() => Debug.Log("Fyber: banner destroyed");
	}

	public class Requester
	{
		readonly AdFormat format;

		protected Requester(AdFormat format) => this.format = format;

		public void Request()
		{
			Debug.Log("Fyber: " + format + " requested");
			FyberCallback.Available(format == AdFormat.BANNER ? new BannerAd() : new Ad(format));
		}
	}

	public class BannerRequester : Requester
	{
		BannerRequester() : base(AdFormat.BANNER)
		{
		}

		public static BannerRequester Create() => new BannerRequester();

		/// <summary>
		/// The size is ignored here, while the real requester asks the network for a banner of that
		/// size.
		/// </summary>
		public BannerRequester WithNetworkSize(NetworkBannerSize size) => this;
	}

	public class InterstitialRequester : Requester
	{
		InterstitialRequester() : base(AdFormat.INTERSTITIAL)
		{
		}

		public static InterstitialRequester Create() => new InterstitialRequester();
	}

	public class RewardedVideoRequester : Requester
	{
		RewardedVideoRequester() : base(AdFormat.REWARDED_VIDEO)
		{
		}

		public static RewardedVideoRequester Create() => new RewardedVideoRequester();

		/// <summary>
		/// The flag is ignored here; in the SDK it decides whether the user gets a notice once the
		/// video is completed.
		/// </summary>
		public RewardedVideoRequester NotifyUserOnCompletion(bool notify) => this;
	}

	public class NetworkBannerSize
	{
	}

	public static class AdMobNetworkBannerSizes
	{
		public static readonly NetworkBannerSize SMART_BANNER = new NetworkBannerSize();
	}

	public static class FacebookNetworkBannerSizes
	{
		public static readonly NetworkBannerSize BANNER_50 = new NetworkBannerSize();
	}

	public class Fyber
	{
		readonly string appId;

		Fyber(string appId) => this.appId = appId;

		public static Fyber With(string appId) => new Fyber(appId);

		/// <summary>
		/// The token is dropped here.
		/// </summary>
		public Fyber WithSecurityToken(string securityToken) => this;

		public void Start() => Debug.Log("Fyber: started for " + appId);
	}

	public class InstallReporter
	{
		readonly string appId;

		InstallReporter(string appId) => this.appId = appId;

		public static InstallReporter Create(string appId) => new InstallReporter(appId);

		public void Report() => Debug.Log("Fyber: install reported for " + appId);
	}
}
