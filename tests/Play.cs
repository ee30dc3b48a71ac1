using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The engine stand-in's state is static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Boots the player as the example does, with its own data folder, and drives it with the example's commands.</summary>
public abstract class Play : IDisposable
{
	readonly string data = Path.Combine(Path.GetTempPath(), "cup-balls-test-" + Guid.NewGuid());
	readonly StringWriter log = new StringWriter();

	protected Play()
	{
		foreach (var store in new[] { "m_StoreController", "m_StoreExtensionProvider" })
			typeof(Purchaser).GetField(store, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		Console.SetOut(log);
		Restart();
	}

	/// <summary>The app started again on the same phone.</summary>
	protected void Restart() => Host.Start(data);

	/// <summary>Runs the example's commands; answers to dialogs and videos are lines among them.</summary>
	protected void Run(params string[] lines)
	{
		Console.SetIn(new StringReader(string.Join("\n", lines)));
		Host.Run();
	}

	/// <summary>What was logged since the last call.</summary>
	protected string Log()
	{
		string text = log.ToString();
		log.GetStringBuilder().Clear();
		return text;
	}

	protected static int Count(string text, string part) => text.Split(part).Length - 1;

	protected static string Enter(string trigger, string prefix, int from, int count) =>
		string.Join("\n", Enumerable.Range(from, count).Select(i => "enter " + trigger + " " + prefix + i));

	protected static string Text(string name) => GameObject.Find(name).GetComponent<Text>().text;

	protected static T Get<T>(string name) => GameObject.Find(name).GetComponent<T>();

	protected static string Clip(string name) => Get<Animation>(name).lastClip;

	public void Dispose()
	{
		Console.SetOut(new StreamWriter(Console.OpenStandardOutput()) { AutoFlush = true });
		if (Directory.Exists(data))
			Directory.Delete(data, true);
	}
}
