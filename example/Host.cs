// The host's part: starts the player at build index 0, as the phone does, then turns typed lines into the
// player's taps, the physics' contacts, the back button and frames, until standard input ends.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

// With no argument the save data goes into a cup-balls folder under the user's local application
// data; a first argument names another folder.
Host.Start(args.Length > 0 ? args[0] : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "cup-balls"));
Host.Run();

public static class Host
{
	public static void Start(string dataPath)
	{
		// Register must come before LoadScene(0), which runs the builder that Engine.Scenes holds
		// for index 0.
		Scenes.Register();
		Engine.Boot(dataPath);
		Engine.LoadScene(0);
	}

	/// <summary>The dialog and ad stand-ins read their answers from the same input.</summary>
	public static void Run()
	{
		string line;
		// The loop ends when standard input ends and ReadLine gives null; a blank line splits into
		// no words and does nothing.
		while ((line = Console.ReadLine()) != null)
		{
			try
			{
				Do(line.Split(' ', StringSplitOptions.RemoveEmptyEntries));
			}
			catch (Exception e)
			{
				// The error is printed and reading goes on. For a method called by reflection, the
				// inner exception holds the script's own message.
				Console.WriteLine("error: " + (e.InnerException ?? e).Message);
			}
		}
	}

	static void Do(string[] w)
	{
		// Commands are keyed by their first word and their word count, so "tap X 2" matches "tap
		// 3". A known word with the wrong count falls to the default case.
		string command = w.Length == 0 ? "" : w[0] + " " + w.Length;
		switch (command)
		{
			case "":
				break;
			case "tap 2":
			case "tap 3":
				Tap(w[1], w.Length == 3 ? w[2] : null);
				break;
			case "enter 3":
				var trigger = GameObject.Find(w[1]);
				var collider = GameObject.Find(w[2])?.GetComponent<Collider2D>();
				if (trigger == null || collider == null)
					Console.WriteLine("no live object named " + (trigger == null ? w[1] : w[2]) + " to enter with");
				else
					trigger.SendMessage("OnTriggerEnter2D", collider);
				break;
			case "hit 3":
				var ball = GameObject.Find(w[1]);
				// The number becomes the x of the contact's relative velocity and is read with the
				// invariant culture, so "hit Ball3 4.5" sends (4.5, 0) to the ball's scripts.
				if (ball == null)
					Console.WriteLine("no live object named " + w[1]);
				else
					ball.SendMessage("OnCollisionEnter2D", new Collision2D { relativeVelocity = new Vector2(float.Parse(w[2], CultureInfo.InvariantCulture), 0f) });
				break;
			// The press is copied into Input.down for the one frame run here and cleared at the
			// end of it, so scripts see it only in that frame.
			case "key 2" when w[1] == "escape":
				Engine.Press(KeyCode.Escape);
				Engine.Frame();
				break;
			case "wait 2":
				Engine.Wait(float.Parse(w[1], CultureInfo.InvariantCulture));
				break;
			case "show 1":
				Show();
				break;
			default:
				Console.WriteLine("unknown command: " + string.Join(" ", w));
				break;
		}
	}

	/// <summary>A button press: calls the public method of the live script that has it.</summary>
	static void Tap(string name, string number)
	{
		// Looks for a public instance method of that name declared on the script's own class, not
		// inherited, among the scripts of active live objects; the first match wins.
		var target = UnityEngine.Object.FindObjectsOfType<MonoBehaviour>()
			.Select(s => (script: s, method: s.GetType().GetMethod(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)))
			.FirstOrDefault(t => t.method != null);
		if (target.method == null)
		{
			Console.WriteLine("no live script has a button method " + name);
			return;
		}
		var parameters = target.method.GetParameters();
		// The method's first parameter takes the second word converted to its type, or "0" when
		// none was typed: "tap X 3" on X(int) calls X(3).
		target.method.Invoke(target.script, parameters.Length == 0 ? null : new[] { Convert.ChangeType(number ?? "0", parameters[0].ParameterType, CultureInfo.InvariantCulture) });
	}

	static void Show()
	{
		foreach (var text in UnityEngine.Object.FindObjectsOfType<Text>())
			Console.WriteLine(text.name + ": " + text.text.Replace("\n", "\\n"));
		foreach (var text in UnityEngine.Object.FindObjectsOfType<TextMesh>())
			Console.WriteLine(text.name + ": " + text.text.Replace("\n", "\\n"));
		foreach (var animator in UnityEngine.Object.FindObjectsOfType<Animator>())
			Console.WriteLine(animator.name + ": " + string.Join(" ", animator.bools.Select(b => b.Key + "=" + b.Value)));
		foreach (var animation in UnityEngine.Object.FindObjectsOfType<Animation>().Where(a => a.lastClip != null))
			Console.WriteLine(animation.name + ": played " + animation.lastClip);
		foreach (var source in UnityEngine.Object.FindObjectsOfType<AudioSource>().Where(s => s.isPlaying))
			Console.WriteLine(source.name + ": playing " + source.clip.name);
		Console.WriteLine("hidden: " + string.Join(", ", UnityEngine.Object.FindObjectsOfType<Transform>(true).Where(t => !t.gameObject.activeSelf).Select(t => t.name)));
	}
}
