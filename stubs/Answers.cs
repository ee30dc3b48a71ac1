// Stand-in for the analytics plug-in (Fabric.Answers): each event is logged, nothing is sent.
using System.Collections.Generic;
using UnityEngine;

namespace Fabric.Answers
{
	public static class Answers
	{
		public static void LogContentView(string contentName, string contentType, string contentId, Dictionary<string, object> customAttributes = null) =>
			Log("ContentView", contentName, contentType, contentId);

		public static void LogCustom(string eventName, Dictionary<string, object> customAttributes = null) => Log("Custom", eventName);

		public static void LogLevelStart(string level, Dictionary<string, object> customAttributes = null) => Log("LevelStart", level);

		/// <summary>
		/// The score, the success flag and the custom attributes are not logged here, while the
		/// real plug-in reports them with the event.
		/// </summary>
		public static void LogLevelEnd(string level, double? score = null, bool? success = null, Dictionary<string, object> customAttributes = null) =>
			Log("LevelEnd", level);

		public static void LogShare(string method, string contentName, string contentType) => Log("Share", method, contentName, contentType);

		static void Log(string kind, params string[] values) => Debug.Log("Answers: " + kind + " " + string.Join(", ", values));
	}
}
