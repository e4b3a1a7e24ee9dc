// The start: does the engine's part that Unity and its scene files would do, and no more. It builds the
// Home and Scene1 scenes and the prefabs as the game's scripts look them up, in the world units of a UI
// camera 2 units tall, loads Home, runs the frames and takes typed commands from standard input.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public static class Game
{
	/// <summary>
	/// The loaded scene's buttons by name, each with the method the scene wires to it.
	/// </summary>
	static readonly Dictionary<string, Action> buttons = new Dictionary<string, Action>();

	public static void Main()
	{
		Start();
		// ReadLine returns null at the end of input, which ends the program. Command skips a blank
		// line.
		for (string line; (line = Console.ReadLine()) != null; ) Command(line);
	}

	/// <summary>
	/// Registers the prefabs and the two scenes, then loads Home.
	/// </summary>
	public static void Start()
	{
		// The array order is the level order. The tests expect level 1 to drop Apple, level 2
		// Banana and level 3 Cherry, and a random pick past the third level.
		GameObject[] fruits = { Item<FruitControl>("Apple"), Item<FruitControl>("Banana"), Item<FruitControl>("Cherry") };
		GameObject magnet = Item<MagnetControl>("Magnet");
		GameObject megaStar = Item<MegaStarControl>("MegaStar");
		GameObject particle = new GameObject("ScoreParticle");
		// The tests expect the score particle to be gone about a second after it appears.
		particle.AddComponent<DeadTime>().timer = 1f;
		// This key must match the path the game's scripts load the particle by.
		Resources.assets["Particle/ScoreParticle"] = particle;
		Engine.scenes["Home"] = Home;
		Engine.scenes["Scene1"] = () => Scene1(fruits, magnet, megaStar);
		// Input is static and Start runs again for every test, so a pointer left held would drag
		// the next basket.
		Input.mouseHeld = false;
		Application.LoadLevel("Home");
	}

	/// <summary>
	/// wait S, press X Y, release, click NAME, show.
	/// </summary>
	public static void Command(string line)
	{
		// The wait, press and click commands index their words without checking the count, so a
		// line too short for its command throws.
		string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0) return;
		switch (words[0])
		{
			case "wait":
				Engine.Run(Number(words[1]));
				break;
			case "press":
				Input.mousePosition = new Vector3(Number(words[1]), Number(words[2]));
				Input.mouseHeld = true;
				break;
			case "release":
				Input.mouseHeld = false;
				break;
			case "click":
				// Both checks are needed. A button that is inactive or not yet shown must answer
				// "not shown", as a player could not tap it.
				if (GameObject.Find(words[1]) != null && buttons.TryGetValue(words[1], out Action pressed)) pressed();
				else Console.WriteLine(words[1] + " is not shown");
				break;
			case "show":
				Show();
				break;
			default:
				Console.WriteLine("commands: wait S, press X Y, release, click NAME, show");
				break;
		}
	}

	static float Number(string word)
	{
		// The invariant culture makes "0.5" parse the same everywhere. A word that is not a number
		// throws FormatException.
		return float.Parse(word, CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// The scene's name, then each active object's path, screen position and scale, and a label's text.
	/// </summary>
	static void Show()
	{
		Console.WriteLine("scene " + Application.loadedLevelName);
		// The scene must have UIRoot/Camera. Otherwise Find returns null and this line throws.
		Camera camera = GameObject.Find("UIRoot/Camera").GetComponent<Camera>();
		foreach (GameObject g in Engine.Active())
		{
			string path = g.name;
			// Walking up to the root builds the slash path that GameObject.Find takes.
			for (Transform t = g.transform.parent; t != null; t = t.parent) path = t.gameObject.name + "/" + path;
			Vector3 p = camera.WorldToScreenPoint(g.transform.position);
			Vector3 s = g.transform.localScale;
			UILabel label = g.GetComponent<UILabel>();
			Console.WriteLine(FormattableString.Invariant($"{path} at {p.x:0},{p.y:0} scale {s.x:0.##}x{s.y:0.##}")
				+ (label != null ? " \"" + label.text + "\"" : ""));
		}
	}

	static void Home()
	{
		Transform ui = Make("UIRoot", null, 0, 0).transform;
		Make("Camera", ui, 0, 0).AddComponent<Camera>();
		Make("TitleParent", ui, 0, 0.5f);
		Make("PlayButton", Make("PlayButtonParent", ui, 0, -0.2f).transform, 0, 0);
		Make("BestScoreLabel", Make("BestScoreIcon", ui, 0, 0.1f).transform, 0.1f, 0).AddComponent<UILabel>();
		Make("RateButton", ui, 0, -0.5f);
		HomeGameManager home = Make("HomeGameManager", null, 0, 0).AddComponent<HomeGameManager>();
		// The table is cleared on every scene load so that the last scene's buttons cannot be
		// clicked.
		buttons.Clear();
		buttons["PlayButton"] = home.LoadGameScene;
		buttons["RateButton"] = home.OpenRatePage;
	}

	static void Scene1(GameObject[] fruits, GameObject magnet, GameObject megaStar)
	{
		// Scene1 has two objects named Camera: this root one with the tag and audio, and
		// UIRoot/Camera. Show and the tests reach the second one by its path.
		GameObject camera = Make("Camera", null, 0, 0);
		camera.tag = "MainCamera";
		camera.AddComponent<Camera>();
		camera.AddComponent<AudioListener>();
		camera.AddComponent<AudioSource>();

		Transform ui = Make("UIRoot", null, 0, 0).transform;
		GameObject uiCamera = Make("Camera", ui, 0, 0);
		uiCamera.AddComponent<Camera>();
		TweenPosition shake = uiCamera.AddComponent<TweenPosition>();
		shake.from = new Vector3(0.03f, 0.03f);
		shake.duration = 0.3f;
		// The hearts sit at x -0.5, -0.4 and -0.3. A miss hides the highest-numbered heart first.
		for (int i = 1; i <= 3; i++) Make("Heart" + i, ui, -0.6f + 0.1f * i, 0.9f);

		Transform panel = Make("UILayerPanel", ui, 0, 0).transform;
		// The retry button stays hidden until the game ends, so clicking it earlier reports "not
		// shown".
		Make("RetryButton", panel, 0, -0.3f).SetActive(false);
		Make("PauseButton", panel, 0.5f, 0.9f);
		Make("BestScoreLabel", Make("BestScoreIcon", panel, 0.3f, 0.9f).transform, 0.05f, 0).AddComponent<UILabel>();
		GameObject score = Make("CurrentScoreLabel", panel, 0, 0.8f);
		score.AddComponent<UILabel>();
		TweenScale pop = score.AddComponent<TweenScale>();
		pop.from = new Vector3(1.5f, 1.5f, 1);
		pop.duration = 0.2f;
		pop.enabled = false;
		GameObject board = Make("ScoreBoard", panel, 0, 0.2f);
		board.SetActive(false);
		Make("BestScoreLabel", board.transform, 0, 0.1f).AddComponent<UILabel>();
		Make("CurrentScoreLabel", board.transform, 0, 0).AddComponent<UILabel>();
		Make("NewBestScoreIcon", board.transform, 0, 0.2f);
		Make("GraySheet", panel, 0, 0).SetActive(false);
		Make("TapToResume", panel, 0, 0).SetActive(false);
		GameObject white = Make("WhiteSheet", panel, 0, 0);
		// Local z 20 under parents at the origin is world z 20. A flash brings the sheet to -19
		// and then back.
		white.transform.localPosition = new Vector3(0, 0, 20);
		white.AddComponent<Renderer>().material.color = new Color(1, 1, 1, 0);
		TweenAlpha fade = white.AddComponent<TweenAlpha>();
		fade.to = 0;
		fade.duration = 0.5f;
		fade.enabled = false;
		white.AddComponent<WhiteSheetControl>();
		Make("Counter", panel, 0, 0).AddComponent<UILabel>();

		// The spawner wanders between the bounds at x ±0.5 at height 0.9. The tests count clones
		// above 0.8 as fresh drops.
		SpawnerControl spawner = Make("Spawner", null, 0, 0.9f).AddComponent<SpawnerControl>();
		spawner.fruitArray = fruits;
		spawner.magnet = magnet;
		spawner.megaStar = megaStar;
		spawner.speed = 0.01f;
		Make("LeftBound", null, -0.5f, 0.9f);
		Make("RightBound", null, 0.5f, 0.9f);

		// The box half-width of 0.15 catches an item at x 0 and misses one at 0.4. The tests
		// expect MegaStar's scale of 2 to catch one at 0.25.
		GameObject basket = Make("Basket", null, 0, -0.6f);
		basket.tag = "Basket";
		basket.AddComponent<UISprite>();
		TweenScale grow = basket.AddComponent<TweenScale>();
		grow.to = new Vector3(2, 2, 1);
		grow.duration = 0.3f;
		grow.enabled = false;
		Box(basket, 0.3f, 0.1f);
		basket.AddComponent<BasketControl>();
		// The magnet's box reaches 0.6 to each side, which the tests rely on to pull in an item at
		// x 0.45.
		GameObject pull = Make("BasketMagnet", basket.transform, 0, 0);
		pull.tag = "BasketMagnet";
		Box(pull, 1.2f, 1f);

		GameObject ground = Make("Ground", null, 0, -0.8f);
		ground.tag = "Ground";
		Box(ground, 4, 0.1f);
		ground.AddComponent<GroundControl>();

		GameManager manager = Make("GameManager", null, 0, 0).AddComponent<GameManager>();
		// The tests look for these names in the output as "sound score" and "sound explosion".
		manager.explosionSound = new AudioClip { name = "explosion" };
		manager.scoreSound = new AudioClip { name = "score" };
		buttons.Clear();
		// Pause and resume share one handler, which toggles between them.
		buttons["PauseButton"] = buttons["TapToResume"] = manager.PauseButtonPressed;
		buttons["RetryButton"] = manager.RetryButtonPressed;
	}

	/// <summary>
	/// A falling item's prefab: tag Fruits, a sprite, a small box, its control and a Trail child.
	/// </summary>
	static GameObject Item<T>(string name) where T : FruitControl, new()
	{
		GameObject item = new GameObject(name);
		item.tag = "Fruits";
		item.AddComponent<UISprite>();
		Box(item, 0.1f, 0.1f);
		item.AddComponent<T>();
		new GameObject("Trail").transform.parent = item.transform;
		return item;
	}

	static GameObject Make(string name, Transform parent, float x, float y)
	{
		GameObject g = new GameObject(name);
		if (parent != null) g.transform.parent = parent;
		// The position is local. With no parent it is the world position, and z is 0.
		g.transform.localPosition = new Vector3(x, y);
		return g;
	}

	static void Box(GameObject g, float width, float height)
	{
		g.AddComponent<Collider2D>().size = new Vector3(width, height);
	}
}
