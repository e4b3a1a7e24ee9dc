using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The jobs of the game, played through the start's scenes with its typed commands.
/// </summary>
public class GameTests
{
	const string Panel = "UIRoot/UILayerPanel/";
	readonly StringWriter output = new StringWriter();

	public GameTests()
	{
		// Each test gets its own output buffer for the "sound" and "not shown" lines.
		Console.SetOut(output);
		// A fixed seed makes the random drops repeatable.
		Random.InitState(1);
		Application.platform = RuntimePlatform.LinuxPlayer;
		// PlayerPrefs outlive a test, so the best score is reset before Home reads it.
		PlayerPrefs.SetInt("HighScore", 0);
		Game.Start();
	}

	static GameManager Manager { get { return GameManager.Instance; } }

	static SpawnerControl Spawner { get { return GameObject.Find("Spawner").GetComponent<SpawnerControl>(); } }

	static Transform Basket { get { return GameObject.Find("Basket").transform; } }

	static void Do(params string[] lines)
	{
		foreach (string line in lines) Game.Command(line);
	}

	/// <summary>
	/// From Home, once its play button shows, into Scene1's countdown.
	/// </summary>
	static void ToScene1()
	{
		// The play button cannot be clicked at the moment Home loads, only once it shows.
		Do("wait 0.2", "click PlayButton");
	}

	static bool Shown(string path)
	{
		return GameObject.Find(path) != null;
	}

	static string Text(string path)
	{
		return GameObject.Find(path).GetComponent<UILabel>().text;
	}

	static void Until(Func<bool> done)
	{
		// The loop is capped at 2000 frames so that a condition that never comes true fails the
		// assert instead of hanging.
		for (int frame = 0; frame < 2000 && !done(); frame++) Engine.Step();
		Assert.True(done());
	}

	static bool Gone(GameObject item)
	{
		return !Engine.Active().Contains(item);
	}

	/// <summary>
	/// Drops an item at x, y as the spawner does.
	/// </summary>
	static GameObject Drop(GameObject prefab, float x, float y)
	{
		GameObject item = (GameObject)Object.Instantiate(prefab, new Vector3(x, y), Quaternion.identity);
		item.GetComponent<FruitControl>().MoveToRelativePositionY(x, y);
		return item;
	}

	/// <summary>
	/// The names of the items just dropped under the spawner during that time.
	/// </summary>
	static HashSet<string> Dropped(float seconds)
	{
		HashSet<string> names = new HashSet<string>();
		// This steps as many frames as fit in the given time at the frame length.
		for (int frame = 0; frame < seconds / Time.deltaTime; frame++)
		{
			Engine.Step();
			// Only clones still above 0.8, near the spawner at 0.9, are counted, so items already
			// falling are not counted again.
			names.UnionWith(Engine.Active().Where(g => g.name.EndsWith("(Clone)") && g.transform.position.y > 0.8f).Select(g => g.name));
		}
		return names;
	}

	[Fact]
	public void HomeShowsTheBestScoreAndTheTitleOnceLoaded()
	{
		PlayerPrefs.SetInt("HighScore", 7);
		// Start runs again so that Home is rebuilt with the score set above.
		Game.Start();
		Assert.Equal("7", Text("UIRoot/BestScoreIcon/BestScoreLabel"));
		Assert.False(Shown("UIRoot/TitleParent"));
		Do("click PlayButton");
		Assert.Contains("PlayButton is not shown", output.ToString());
		Do("wait 0.2");
		Assert.True(Shown("UIRoot/TitleParent"));
		Assert.True(Shown("UIRoot/PlayButtonParent/PlayButton"));
	}

	[Fact]
	public void PlayButtonLoadsScene1()
	{
		ToScene1();
		Assert.Equal("Scene1", Application.loadedLevelName);
		Assert.True(Shown("Spawner"));
	}

	[Fact]
	public void RateButtonOpensThePageOfThePlatform()
	{
		foreach (RuntimePlatform platform in new[] { RuntimePlatform.Android, RuntimePlatform.IPhonePlayer, RuntimePlatform.LinuxPlayer })
		{
			Application.platform = platform;
			Do("click RateButton");
		}
		// The last line is trimmed because WriteLine may also end it with a carriage return.
		string[] lines = output.ToString().Split('\n', StringSplitOptions.RemoveEmptyEntries);
		Assert.StartsWith("open https://play.google.com/store/", lines[0]);
		Assert.StartsWith("open https://itunes.apple.com/", lines[1]);
		Assert.Equal("open http://www.samplegames.example", lines[2].Trim());
	}

	[Fact]
	public void Scene1CountsDownThenPlays()
	{
		ToScene1();
		Do("wait 0.1");
		// The counter shows one number per second, and play starts once it has run through all
		// three.
		Assert.Equal("3", Text(Panel + "Counter"));
		Do("wait 1");
		Assert.Equal("2", Text(Panel + "Counter"));
		Do("wait 1");
		Assert.Equal("1", Text(Panel + "Counter"));
		Assert.Equal(GameManager.GameMode.Before, Manager.gameMode);
		Do("wait 1");
		Assert.Equal(GameManager.GameMode.Playing, Manager.gameMode);
		Assert.False(Shown(Panel + "Counter"));
		Do("wait 0.5");
		Assert.True(Shown("Apple(Clone)"));
	}

	[Fact]
	public void SpawnerWandersBetweenItsBoundsAndDropsTheLevelsItem()
	{
		ToScene1();
		Do("wait 3.1");
		// The heart count is raised so that misses do not end play during the loop.
		Manager.heartNumber = 100;
		float left = 0, right = 0, last = 0, lastStep = 0;
		int turns = 0;
		for (int frame = 0; frame < 500; frame++)
		{
			Engine.Step();
			float x = Spawner.transform.position.x, step = x - last;
			// A change of sign between two steps counts as a turn.
			if (step * lastStep < 0) turns++;
			left = Math.Min(left, x);
			right = Math.Max(right, x);
			last = x;
			lastStep = step;
		}
		// The bounds are at ±0.5, and the range allows 0.02 of slack.
		Assert.InRange(left, -0.52f, -0.3f);
		Assert.InRange(right, 0.3f, 0.52f);
		Assert.True(turns > 5);
		Assert.Contains("Apple(Clone)", Dropped(2));
		Assert.DoesNotContain("Banana(Clone)", Dropped(4));
	}

	[Fact]
	public void ItemChoiceIsFixedByLevelAndRandomPastTheArray()
	{
		ToScene1();
		Do("wait 3");
		Manager.heartNumber = 100;
		// Level 3 picks the third item. Level 4 is past the array, so the item is picked at
		// random.
		Manager.gLevel = 3;
		HashSet<string> fixedItems = Dropped(4);
		Assert.Contains("Cherry(Clone)", fixedItems);
		Assert.DoesNotContain("Apple(Clone)", fixedItems);
		Assert.DoesNotContain("Banana(Clone)", fixedItems);
		Manager.gLevel = 4;
		HashSet<string> randomItems = Dropped(4);
		Assert.Contains("Apple(Clone)", randomItems);
		Assert.Contains("Banana(Clone)", randomItems);
	}

	[Fact]
	public void ItemsFallAlongTheCurveOnlyWhilePlaying()
	{
		ToScene1();
		Transform item = Drop(Spawner.fruitArray[0], 0.4f, 0.5f).transform;
		Do("wait 2.5");
		// Items hold still during the countdown.
		Assert.Equal(0.5f, item.position.y, 4);
		Until(() => Manager.gameMode == GameManager.GameMode.Playing);
		float start = item.position.y;
		Do("wait 1");
		// The item falls as 0.1·t². One second from t 2.02 to 3.02 takes it down 0.1·(9.1204 −
		// 4.0804) = 0.504.
		Assert.Equal(start - 0.1f * (3.02f * 3.02f - 2.02f * 2.02f), item.position.y, 3);
		Do("click PauseButton");
		float paused = item.position.y;
		Do("wait 1");
		Assert.Equal(paused, item.position.y);
	}

	[Fact]
	public void ContactsCountOnceAnItemIsPlacedAndTheGroundRemovesFruits()
	{
		ToScene1();
		// This item is instantiated without MoveToRelativePositionY, so it is never placed. It
		// scores nothing and costs no heart, yet the ground still removes it.
		GameObject unplaced = (GameObject)Object.Instantiate(Spawner.fruitArray[0], new Vector3(0, -0.3f), Quaternion.identity);
		Do("wait 5");
		Assert.True(Gone(unplaced));
		Assert.Equal(0, Manager.gScore);
		Assert.Equal(3, Manager.heartNumber);
	}

	[Fact]
	public void HeldPointerDragsTheBasketUntilTheGameEnds()
	{
		ToScene1();
		Do("press 400 700", "wait 0.5");
		// The held pointer at 400,700 sets the basket's x to 0.4, and y stays at -0.6.
		Assert.Equal(0.4f, Basket.position.x, 4);
		Assert.Equal(-0.6f, Basket.position.y, 4);
		// Once the game has ended, the basket ignores the pointer.
		Manager.SetGameModePreAfter();
		Do("press 80 700", "wait 0.5");
		Assert.Equal(0.4f, Basket.position.x, 4);
	}

	[Fact]
	public void CatchScoresWithSoundLabelPopAndAParticle()
	{
		ToScene1();
		Drop(Spawner.fruitArray[0], 0, -0.3f);
		Until(() => Manager.gScore == 1);
		Assert.Equal("1", Text(Panel + "CurrentScoreLabel"));
		Assert.Contains("sound score", output.ToString());
		Assert.True(GameObject.Find(Panel + "CurrentScoreLabel").GetComponent<TweenScale>().enabled);
		Assert.True(Shown("ScoreParticle(Clone)"));
		Do("wait 1.1");
		Assert.False(Shown("ScoreParticle(Clone)"));
	}

	[Fact]
	public void MissCostsAHeartWithSoundShakeAndFlash()
	{
		ToScene1();
		// At x 0.5 the item is past the basket's half-width, so it misses.
		GameObject item = Drop(Spawner.fruitArray[0], 0.5f, -0.3f);
		Until(() => Manager.heartNumber == 2);
		Assert.False(Shown("UIRoot/Heart3"));
		Assert.Contains("sound explosion", output.ToString());
		Assert.True(GameObject.Find("UIRoot/Camera").GetComponent<TweenPosition>().enabled);
		Assert.True(GameObject.Find("WhiteSheet").GetComponent<TweenAlpha>().enabled);
		// The missed item is removed one frame later.
		Engine.Step();
		Assert.True(Gone(item));
		Drop(Spawner.fruitArray[0], 0.5f, -0.3f);
		Until(() => Manager.heartNumber == 1);
		Assert.False(Shown("UIRoot/Heart2"));
		Assert.True(Shown("UIRoot/Heart1"));
	}

	[Fact]
	public void ThirdMissEndsThePlayAndShowsTheBoard()
	{
		// This best score is above anything the test can score, so no new record is set.
		PlayerPrefs.SetInt("HighScore", 1000);
		ToScene1();
		foreach (float x in new[] { -0.5f, 0.4f, 0.5f }) Drop(Spawner.fruitArray[0], x, -0.3f);
		Until(() => Manager.heartNumber == 0);
		Assert.Equal(GameManager.GameMode.PreAfter, Manager.gameMode);
		Assert.False(Shown(Panel + "ScoreBoard"));
		// PreAfter turns into After within 0.25 s, and only then does the board show.
		Do("wait 0.25");
		Assert.Equal(GameManager.GameMode.After, Manager.gameMode);
		Assert.Equal("0", Text(Panel + "ScoreBoard/CurrentScoreLabel"));
		Assert.Equal("1000", Text(Panel + "ScoreBoard/BestScoreLabel"));
		Assert.False(Shown(Panel + "ScoreBoard/NewBestScoreIcon"));
	}

	[Fact]
	public void GameOverWithANewRecordSavesIt()
	{
		ToScene1();
		Drop(Spawner.fruitArray[0], 0, -0.3f);
		// The three misses start higher, at -0.2, so they land after the catch. A score of 1 beats
		// the reset best of 0.
		foreach (float x in new[] { -0.5f, 0.4f, 0.5f }) Drop(Spawner.fruitArray[0], x, -0.2f);
		Until(() => Manager.heartNumber == 0);
		Do("wait 0.25");
		Assert.Equal(GameManager.GameMode.BestScoreAfter, Manager.gameMode);
		Assert.Equal(1, PlayerPrefs.GetInt("HighScore"));
		Assert.Equal("1", Text(Panel + "ScoreBoard/CurrentScoreLabel"));
		Assert.Equal("1", Text(Panel + "ScoreBoard/BestScoreLabel"));
		Assert.True(Shown(Panel + "ScoreBoard/NewBestScoreIcon"));
	}

	[Fact]
	public void PauseHoldsEverythingAndResumeCountsDownFaster()
	{
		ToScene1();
		// A pause during the first countdown is ignored.
		Do("click PauseButton");
		Assert.Equal(GameManager.GameMode.Before, Manager.gameMode);
		Do("wait 3.5", "click PauseButton");
		Assert.True(Shown(Panel + "GraySheet"));
		Assert.True(Shown(Panel + "TapToResume"));
		Vector3 spawner = Spawner.transform.position, item = GameObject.Find("Apple(Clone)").transform.position;
		Do("wait 1");
		Assert.Equal(spawner, Spawner.transform.position);
		Assert.Equal(item, GameObject.Find("Apple(Clone)").transform.position);
		// The countdown after a resume runs at half a second per number.
		Do("click TapToResume", "wait 0.1");
		Assert.Equal("3", Text(Panel + "Counter"));
		Do("wait 0.5");
		Assert.Equal("2", Text(Panel + "Counter"));
		Do("wait 0.5");
		Assert.Equal("1", Text(Panel + "Counter"));
		Do("wait 0.5");
		Assert.Equal(GameManager.GameMode.Playing, Manager.gameMode);
		Assert.False(Shown(Panel + "GraySheet"));
	}

	[Fact]
	public void RetryGoesBackHomeWithTheBestScore()
	{
		PlayerPrefs.SetInt("HighScore", 5);
		ToScene1();
		Do("click RetryButton");
		Assert.Contains("RetryButton is not shown", output.ToString());
		// This forces the end of the game so that the retry button shows.
		Manager.SetGameModePreAfter();
		Do("wait 0.3", "click RetryButton");
		Assert.Equal("Home", Application.loadedLevelName);
		Assert.Equal("5", Text("UIRoot/BestScoreIcon/BestScoreLabel"));
	}

	[Fact]
	public void FortiethItemRaisesTheLevelAndCountsDownAgain()
	{
		ToScene1();
		Do("wait 3.1");
		// The heart count is raised so that forty items can fall without ending the game.
		Manager.heartNumber = 1000;
		Until(() => Manager.gLevel == 2);
		Assert.Equal(1.5f, Manager.fFallingSpeed);
		Assert.Equal(2.2f, Manager.spawnerSpeed, 4);
		Do("wait 0.5");
		// Just after the level rises, nothing drops before the new countdown.
		Assert.Empty(Dropped(1.4f));
		Do("wait 0.2");
		Assert.Equal("3", Text(Panel + "Counter"));
		Do("wait 3");
		Assert.Equal(2f, Manager.gSpeed);
		HashSet<string> items = Dropped(1);
		Assert.Contains("Banana(Clone)", items);
		Assert.DoesNotContain("Apple(Clone)", items);
	}

	[Fact]
	public void MagnetPullsItemsIntoTheBasketForFiveSeconds()
	{
		ToScene1();
		Drop(Spawner.magnet, 0, -0.3f);
		Until(() => Manager.gScore == 1);
		Assert.True(Shown("Basket/BasketMagnet"));
		// At x 0.45 the item is outside the basket but inside the magnet's box.
		GameObject pulled = Drop(Spawner.fruitArray[0], 0.45f, 0.2f);
		Until(() => Gone(pulled));
		Assert.Equal(3, Manager.heartNumber);
		Assert.Equal(2, Manager.gScore);
		// Power-up timers keep running while paused, so here only the timer can remove the magnet.
		Do("click PauseButton", "wait 5");
		Assert.False(Shown("Basket/BasketMagnet"));
	}

	[Fact]
	public void MegaStarGrowsTheBasketToCatchWiderForFiveSeconds()
	{
		ToScene1();
		Drop(Spawner.megaStar, 0, -0.3f);
		Until(() => Manager.gScore == 1);
		Do("wait 0.4");
		Assert.Equal(2f, Basket.localScale.x);
		GameObject wide = Drop(Spawner.fruitArray[0], 0.25f, -0.3f);
		Until(() => Gone(wide));
		Assert.Equal(2, Manager.gScore);
		Assert.Equal(3, Manager.heartNumber);
		Do("click PauseButton", "wait 5");
		Assert.Equal(1f, Basket.localScale.x);
	}

	[Fact]
	public void PowerUpTimersCountFromTheLatestPickup()
	{
		ToScene1();
		Do("wait 3.1", "click PauseButton");
		Manager.TurnOnBasketMagnet();
		Manager.TurnOnMegaStar();
		Do("wait 3");
		// The second pickup comes at 3 s. The power-ups are still on at 7 s and off by 8.5 s, so
		// each timer restarts from the latest pickup.
		Manager.TurnOnBasketMagnet();
		Manager.TurnOnMegaStar();
		Do("wait 4");
		Assert.True(Shown("Basket/BasketMagnet"));
		Assert.Equal(2f, Basket.localScale.x);
		Do("wait 1.5");
		Assert.False(Shown("Basket/BasketMagnet"));
		Assert.Equal(1f, Basket.localScale.x);
	}

	[Fact]
	public void FlashWhiteSheetFadesItInFrontThenBack()
	{
		ToScene1();
		Transform sheet = GameObject.Find("WhiteSheet").transform;
		Manager.FlashWhiteSheet();
		// FlashWhiteSheet moves the sheet in front at once, before any frame runs.
		Assert.Equal(-19f, sheet.position.z);
		Do("wait 0.04");
		Material material = sheet.GetComponent<Renderer>().material;
		float alpha = material.color.a;
		Engine.Step();
		// Each frame scales the alpha by 0.9.
		Assert.Equal(alpha * 0.9f, material.color.a, 4);
		Until(() => sheet.position.z == 20f);
		Assert.True(material.color.a < 0.06f);
	}

	[Fact]
	public void ViewportFitsTheCameraBetweenItsMarkers()
	{
		UIViewport viewport = null;
		Engine.scenes["Viewport"] = () =>
		{
			GameObject source = new GameObject("Camera");
			source.tag = "MainCamera";
			source.AddComponent<Camera>();
			GameObject view = new GameObject("View");
			view.AddComponent<Camera>();
			viewport = view.AddComponent<UIViewport>();
			viewport.topLeft = new GameObject("TopLeft").transform;
			// The markers from (-0.6, 1) to the origin cover the top-left quarter of the source
			// view, so the rect is that quarter and the size halves to 0.5.
			viewport.topLeft.localPosition = new Vector3(-0.6f, 1);
			viewport.bottomRight = new GameObject("BottomRight").transform;
		};
		Application.LoadLevel("Viewport");
		Engine.Step();
		Camera camera = viewport.GetComponent<Camera>();
		Assert.Equal(0f, camera.rect.x, 4);
		Assert.Equal(0.5f, camera.rect.y, 4);
		Assert.Equal(0.5f, camera.rect.width, 4);
		Assert.Equal(0.5f, camera.rect.height, 4);
		Assert.Equal(0.5f, camera.orthographicSize, 4);
		// Without both markers, the size is left as it was set.
		viewport.bottomRight = null;
		camera.orthographicSize = 1f;
		Engine.Step();
		Assert.Equal(1f, camera.orthographicSize);
	}
}
