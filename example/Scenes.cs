// The host's part: builds the game's three scenes from its own classes, with every field set as the scene
// files would set it. The scene files are not written; art, sounds and animation clips are blank placeholders.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class Scenes
{
	/// <summary>
	/// Fifteen colours run from (0, 1, 0.5) at index 0 to (1, 0, 0.5) at index 14; red rises and
	/// green falls by 1/14 each step.
	/// </summary>
	static readonly Color[] cupColours = Enumerable.Range(0, 15).Select(i => new Color(i / 14f, 1f - i / 14f, 0.5f)).ToArray();
	/// <summary>
	/// Holds the objects of the scene being built by name, so fields of the same name in different
	/// wired scripts share one object.
	/// </summary>
	static Dictionary<string, GameObject> named;

	public static void Register()
	{
		Engine.Scenes[0] = Boot;
		Engine.Scenes[1] = Classic;
		Engine.Scenes[2] = Battle;
	}

	static void Boot()
	{
		var go = new GameObject("AppManager");
		var appManager = go.AddComponent<AppManager>();
		appManager.fb = Engine.Prefab("fb");
		go.AddComponent<Purchaser>().appManager = appManager;
	}

	static void Classic()
	{
		var game = GameController<ClassicGameController>(false);
		var cups = new GameObject("CupsController").AddComponent<CupsController>();
		game.cupsController = cups;
		// The same ball array goes to both controllers: 280 objects named Ball0 to Ball279, each
		// tagged Ball.
		game.balls = cups.balls = Balls("Ball", "Ball", 280);
		cups.cups = Cups<CupScript>("Cup", "Cup", game, cups);
		// cup lists the cups' bodies in the same order as cups, so cup[i] belongs to cups[i].
		cups.cup = cups.cups.Select(c => c.GetComponent<Rigidbody2D>()).ToArray();
		cups.colorID = cupColours;
		Finish(game);
		// The extra-ball objects are created by Finish's wiring, so they can only be switched off
		// after it has run.
		foreach (var extra in new[] { game.extraballs40, game.extraballs60, game.extraballs80 })
			extra.SetActive(false);
	}

	static void Battle()
	{
		var game = GameController<PVPGameController>(true);
		var cups = new GameObject("CupsController").AddComponent<CupsControllerPVP>();
		game.cupsController = cups;
		game.ballsPlayer1 = cups.balls1 = Balls("BallPlayer1_", "BallPlayer1", 50);
		game.ballsPlayer2 = cups.balls2 = Balls("BallPlayer2_", "BallPlayer2", 50);
		// Player 1's three cups take indices 0 to 2 and player 2's take 3 to 5, in both cups and
		// cup.
		cups.cups = Cups<CupScriptPVP>("CupPlayer1_", "CupPlayer1", game, cups).Concat(Cups<CupScriptPVP>("CupPlayer2_", "CupPlayer2", game, cups)).ToArray();
		cups.cup = cups.cups.Select(c => c.GetComponent<Rigidbody2D>()).ToArray();
		cups.colorID = cupColours;
		Finish(game);
	}

	/// <summary>The "GameController" object: the mode's controller and the menu, and the bottom trigger.</summary>
	static T GameController<T>(bool isPVP) where T : MonoBehaviour
	{
		// A fresh map keeps the previous scene's objects out of this scene's wiring, so this must
		// run before any Wire in the scene.
		named = new Dictionary<string, GameObject>();
		var go = Thing("GameController", "Untagged");
		var game = go.AddComponent<T>();
		var menu = go.AddComponent<MainMenuScript>();
		menu.isPVP = isPVP;
		menu.controller = game as ClassicGameController;
		return game;
	}

	static void Finish(MonoBehaviour game)
	{
		Wire(game);
		Wire(game.GetComponent<MainMenuScript>());
		// The camera object is looked up by name, so this throws unless a wired script has a
		// cameraForScreenShoot field. The Camera is added before the object is switched off.
		Part(named["cameraForScreenShoot"], typeof(Camera));
		foreach (var hidden in new[] { "pauseMenu", "loadingScreen", "canvas4share", "cameraForScreenShoot" }.Where(named.ContainsKey))
			named[hidden].SetActive(false);
		var music = Thing("Music", "Untagged", typeof(AudioSource)).AddComponent<Music>();
		music.GetComponent<AudioSource>().enabled = false;
		Wire(music);
	}

	static GameObject[] Balls(string prefix, string tag, int count) => Enumerable.Range(0, count).Select(i =>
	{
		var ball = Thing(prefix + i, tag, typeof(Rigidbody2D), typeof(SpriteRenderer), typeof(AudioSource), typeof(Collider2D));
		ball.GetComponent<Rigidbody2D>().isKinematic = true;
		Wire(ball.AddComponent<BallAudio>());
		return ball;
	}).ToArray();

	/// <summary>
	/// dynamic sets the same field names on whichever script T is and resolves them at run time, so
	/// a field missing from T throws only when the scene is built.
	/// </summary>
	static GameObject[] Cups<T>(string prefix, string tag, dynamic game, dynamic cups) where T : MonoBehaviour => Enumerable.Range(0, 3).Select(i =>
	{
		var cup = Thing(prefix + i, tag, typeof(Rigidbody2D), typeof(SpriteRenderer), typeof(AudioSource), typeof(Collider2D));
		dynamic script = cup.AddComponent<T>();
		script.gameController = game;
		script.cupsController = cups;
		script.cupImage = cup.GetComponent<SpriteRenderer>();
		// Each cup gets two text objects named after it, for example Cup0Score and Cup0Multiplier;
		// scoreCountMesh takes the TextMesh of the first.
		script.scoreCountText = Thing(prefix + i + "Score", "Untagged", typeof(TextMesh), typeof(MeshRenderer));
		script.scoreMultiplierText = Thing(prefix + i + "Multiplier", "Untagged", typeof(TextMesh), typeof(MeshRenderer));
		script.scoreCountMesh = ((GameObject)script.scoreCountText).GetComponent<TextMesh>();
		return cup;
	}).ToArray();

	/// <summary>
	/// Fills each field the scene sets and the builder left empty: a component on an object named after the
	/// field (same-named fields share one), a plain object, a blank sprite, clip or render texture.
	/// </summary>
	static void Wire(MonoBehaviour script)
	{
		foreach (var field in script.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
		{
			var type = field.FieldType;
			// Fields already set are never replaced, so the builder's own assignments must come
			// before Wire. Script-typed fields are left to the builder, even if they are still
			// null.
			if (!(field.IsPublic || field.IsDefined(typeof(SerializeField))) || field.GetValue(script) != null || typeof(MonoBehaviour).IsAssignableFrom(type))
				continue;
			if (type == typeof(GameObject))
				field.SetValue(script, Named(field.Name));
			else if (typeof(Component).IsAssignableFrom(type))
				field.SetValue(script, Part(Named(field.Name), type));
			else if (type == typeof(Button[]))
				field.SetValue(script, new[] { 0, 1 }.Select(i => (Button)Part(Named(field.Name + i), type.GetElementType())).ToArray());
			else if (type == typeof(AudioClip[]))
				field.SetValue(script, new[] { 0, 1, 2 }.Select(i => new AudioClip { name = field.Name + i }).ToArray());
			else if (type == typeof(AudioClip))
				field.SetValue(script, new AudioClip { name = field.Name });
			else if (type == typeof(Sprite))
				field.SetValue(script, new Sprite { name = field.Name });
			else if (type == typeof(RenderTexture))
				field.SetValue(script, new RenderTexture(512, 512, 24) { name = field.Name });
		}
	}

	/// <summary>
	/// Returns this scene's object of that name, making and recording it on first use.
	/// </summary>
	static GameObject Named(string name) => named.TryGetValue(name, out var go) ? go : named[name] = new GameObject(name);

	static GameObject Thing(string name, string tag, params Type[] parts)
	{
		var go = new GameObject(name) { tag = tag };
		foreach (var part in parts)
			Part(go, part);
		return go;
	}

	static Component Part(GameObject go, Type type)
	{
		// An existing component of the type, or of a type derived from it, is returned, so wiring
		// one name twice never adds a second component.
		var part = go.GetComponent(type);
		if (part != null)
			return part;
		part = go.AddComponent(type);
		if (part is AudioSource source)
			source.clip = new AudioClip { name = go.name };
		if (part is Button button)
			button.image = go.AddComponent<Image>();
		return part;
	}
}
