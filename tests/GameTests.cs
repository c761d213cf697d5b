/*
 * Drives the example through Host.Run command lines and direct Engine.Frame calls, then checks the
 * scene, PlayerPrefs and everything printed. Output is captured per test and drained by Said, so
 * each check sees only what was printed since the previous one. Engine, Input, Screen and
 * PlayerPrefs are static and shared, which is why tests run one at a time and each starts from
 * Engine.Unload and a rebuilt scene.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test loads the example's scene afresh, with fresh prefs, and plays it through the example's commands.
/// </summary>
public class GameTests : IDisposable
{
	readonly StringWriter output = new StringWriter();
	/// <summary>
	/// The real console writer, restored in Dispose.
	/// </summary>
	readonly TextWriter console = Console.Out;

	public GameTests()
	{
		Console.SetOut(output);
		Screen.width = 1024;
		Screen.height = 768;
		// Prefs are wiped before the first frame, so the scripts' start-up code sees no keys.
		PlayerPrefs.DeleteAll();
		Relaunch();
	}

	public void Dispose()
	{
		Console.SetOut(console);
	}

	/// <summary>
	/// Unload destroys every root, clears timers and resets the frame count, volume, log callback
	/// and ad state, but keeps prefs.txt. That makes this a second launch that remembers saved
	/// settings.
	/// </summary>
	static void Relaunch()
	{
		Engine.Unload();
		Host.Build();
	}

	static void Run(params string[] lines)
	{
		foreach(string line in lines){
			Host.Run(line);
		}
	}

	static GameObject Find(string name) => GameObject.Find(name);

	/// <summary>
	/// Fish in tree order under Fishes; the tests take the last one as the sample to match.
	/// </summary>
	static Fish[] Fishes() => Find("Fishes").GetComponentsInChildren<Fish>();

	/// <summary>
	/// Unlike the click command, this presses or releases in a single frame, so a test can look at
	/// the state between the two.
	/// </summary>
	static void Press(GameObject target, bool down)
	{
		Engine.pointer = target;
		Input.mouseDown = down;
		Input.mouseUp = !down;
		Engine.Frame();
	}

	string Said()
	{
		string s = output.ToString();
		output.GetStringBuilder().Clear();
		return s;
	}

	[Fact]
	public void LaunchSlidesInTheStartMenu()
	{
		Screen.width = 1920;
		Screen.height = 1080;
		// One second is 30 frames, and the start screen is still above y 1. After 1.1 s more, 63
		// frames in all, it has arrived.
		Run("wait 1");
		Assert.True(Find("StartScreen").transform.position.y > 1);
		Run("wait 1.1");
		Assert.Equal(0, Find("StartScreen").transform.position.y, 3);
		Assert.Null(Find("GamePlay"));
		Assert.Contains("ad banner smartBanner BottomCenter", Said());
		Assert.Equal(1, PlayerPrefs.GetInt("music"));
		Assert.Equal(1.333f, Find("Bg").transform.localScale.x, 3);
	}

	[Theory]
	[InlineData("Easy", "0.00 -1.85,0.00 1.85")]
	[InlineData("Normal", "-1.35 1.35,1.35 1.35,-1.35 -1.35,1.35 -1.35")]
	[InlineData("Hard", "-3.00 1.50,0.00 1.50,3.00 1.50,-3.00 -1.50,0.00 -1.50,3.00 -1.50")]
	public void DifficultySpawnsItsFishAndTheSample(string button, string places)
	{
		Run("wait 2.1", "click " + button, "wait 4");
		Assert.Null(Find("StartScreen"));
		Assert.Equal(0, Find("GamePlay").transform.position.y, 3);
		Fish[] fishes = Fishes();
		// SkipLast(1) drops the sample, and the remaining positions must match the slots in order.
		// For Hard, these are Pos1 to Pos6 as built by Host.
		string spawned = string.Join(",", fishes.SkipLast(1).Select(f => string.Format(CultureInfo.InvariantCulture, "{0:0.00} {1:0.00}", f.transform.position.x, f.transform.position.y)));
		Assert.Equal(places, spawned);
		Fish sample = fishes.Last();
		Assert.Equal(4.5f, sample.transform.position.x, 3);
		Assert.Equal(3.5f, sample.transform.position.y, 3);
		Assert.Equal(-0.4f, sample.transform.localScale.x, 3);
		Assert.Contains(fishes.SkipLast(1), f => f.type == sample.type);
	}

	[Fact]
	public void MatchingFishIsCaughtAndANewRoundComes()
	{
		Run("wait 2.1", "click Easy", "wait 4");
		// Three rounds in a row; the catch sound alternates between clips.
		string[] clips = { "gotFish2", "gotFish", "gotFish2" };
		foreach(string clip in clips){
			Fish[] fishes = Fishes();
			Fish caught = fishes.SkipLast(1).First(f => f.type == fishes.Last().type);
			Fish other = fishes.SkipLast(1).First(f => f != caught);
			Vector3 at = caught.transform.position;
			Run("click " + caught.gameObject.name, "wait 0.4");
			string said = Said();
			Assert.Contains("correct", said);
			Assert.Contains("sound duck 1", said);
			Assert.Contains("sound " + clip + " 1", said);
			// By 0.4 s the net holder has moved to the caught fish's height, but the fish is not
			// yet in the net.
			Assert.Equal(at.y, Find("NetHolder").transform.position.y, 3);
			Assert.Equal("Fishes", caught.transform.parent.gameObject.name);
			Run("wait 0.1");
			// After 0.5 s the fish is inside the net, matching the 0.5 s OnGotFish event on the
			// net's start state.
			Assert.Equal("Net", caught.transform.parent.gameObject.name);
			Run("wait 1.5");
			// Destroyed objects compare equal to null through the overloaded ==.
			Assert.True(caught == null);
			Assert.Null(other.transform.parent);
			Assert.True(other.transform.position.x < at.x - 1);
			Run("wait 1");
			Assert.True(other == null);
			Assert.Equal(3, Fishes().Length);
			Run("wait 1");
		}
	}

	[Fact]
	public void WrongFishShakesAndStaysWhereItWas()
	{
		Run("wait 2.1", "click Easy", "wait 4");
		Fish[] fishes = Fishes();
		Fish wrong = fishes.SkipLast(1).First(f => f.type != fishes.Last().type);
		Vector3 at = wrong.transform.position;
		// No wait after the click: the shake is visible within the click's own two frames.
		Run("click " + wrong.gameObject.name);
		Assert.NotEqual(at.x, wrong.transform.position.x, 3);
		Run("wait 0.5");
		string said = Said();
		Assert.Contains("Faild", said);
		Assert.Contains("sound wrongFish2 1", said);
		Assert.DoesNotContain("correct", said);
		Assert.Equal(at.x, wrong.transform.position.x, 3);
		Assert.Equal("Fishes", wrong.transform.parent.gameObject.name);
	}

	[Fact]
	public void HomeBringsBackTheMenuAndAnInterstitialOnlyAfterTheCooldown()
	{
		// The first return to the menu prints the try line but shows no interstitial; a later
		// return does.
		Run("wait 2.1", "click Easy", "wait 2", "click Home", "wait 1.1");
		string said = Said();
		Assert.Contains("ad banner", said);
		Assert.Contains("try Sho ad", said);
		Assert.DoesNotContain("ad interstitial", said);
		Run("wait 1", "click Easy", "wait 4", "click Home", "wait 2.1");
		Assert.Contains("ad interstitial", Said());
		Assert.Equal(0, Find("StartScreen").transform.position.y, 3);
		Assert.Null(Find("GamePlay"));
	}

	[Fact]
	public void MusicButtonTogglesThePrefAndTheMenuMusic()
	{
		AudioSource menuBg = Find("menuBg").GetComponent<AudioSource>();
		Run("wait 2.1", "click Music");
		Assert.Equal(0, PlayerPrefs.GetInt("music"));
		Assert.Equal(0, menuBg.volume);
		Run("click Music");
		Assert.Equal(1, PlayerPrefs.GetInt("music"));
		Assert.Equal(1, menuBg.volume);
	}

	[Fact]
	public void MuteButtonMutesFirstAndIsKeptForTheNextLaunch()
	{
		Run("wait 2.1");
		Said();
		// The click sound prints 0 because it plays with the listener volume already muted.
		Run("click Mute");
		Assert.Equal(1, PlayerPrefs.GetInt("mute"));
		Assert.Equal("unmute", Find("Mute").GetComponent<SpriteRenderer>().sprite.name);
		Assert.Equal("stop", Find("Mute").GetComponent<Animator>().state);
		Assert.Contains("sound click 0", Said());
		Run("click Mute");
		Assert.Equal(0, PlayerPrefs.GetInt("mute"));
		Assert.Equal("mute", Find("Mute").GetComponent<SpriteRenderer>().sprite.name);
		Assert.Equal("DanceBtn", Find("Mute").GetComponent<Animator>().state);
		Assert.Contains("sound click 1", Said());
		// A third click leaves mute on, and the relaunch must restore it from prefs.
		Run("click Mute");
		Relaunch();
		Run("wait 0.1");
		Assert.Equal("unmute", Find("Mute").GetComponent<SpriteRenderer>().sprite.name);
		Assert.Equal("stop", Find("Mute").GetComponent<Animator>().state);
		Assert.Equal(0, AudioListener.volume);
	}

	[Fact]
	public void ButtonsPressSendOnlyWhenUnlockedAndClick()
	{
		GameObject music = Find("Music");
		// Buttons already respond on the very first frames, before the menu has slid in.
		Run("click Music");
		Assert.Equal(1, PlayerPrefs.GetInt("music"));
		Assert.Contains("sound click 1", Said());
		Run("wait 2.1");
		Press(music, true);
		// While held, the button sits 0.1 below its rest y of -3.5.
		Assert.Equal(-3.6f, music.transform.localPosition.y, 3);
		Press(music, false);
		Assert.Equal(-3.5f, music.transform.localPosition.y, 3);
		Assert.Equal(0, PlayerPrefs.GetInt("music"));
		music.GetComponent<SimpleButton>().isLocked = true;
		Said();
		Run("click Music");
		Assert.Equal(0, PlayerPrefs.GetInt("music"));
		Assert.DoesNotContain("sound click", Said());
		// Unfreez, sent by name, unlocks the button again.
		Run("send Music Unfreez", "click Music");
		Assert.Equal(1, PlayerPrefs.GetInt("music"));
	}

	[Fact]
	public void TapOnTheBackgroundEmitsBubblesButNotOnAFish()
	{
		ParticleEmitter bubbles = Find("TapBubbles").GetComponent<ParticleEmitter>();
		Run("wait 2.1");
		// At 1024×768, ScreenToWorldPoint gives x = (768 - 512) × 10 / 768 ≈ 3.333 and y = (576 -
		// 384) × 10 / 768 = 2.5.
		Input.mousePosition = new Vector3(768, 576, 0);
		Press(Find("Bg"), true);
		Assert.True(bubbles.emit);
		Assert.Equal(3.333f, bubbles.transform.position.x, 3);
		Assert.Equal(2.5f, bubbles.transform.position.y, 3);
		Assert.Equal(0, bubbles.transform.position.z, 3);
		Press(Find("Bg"), false);
		Assert.False(bubbles.emit);
		Run("click Easy", "wait 4");
		Press(Fishes()[0].gameObject, true);
		Assert.False(bubbles.emit);
		Press(Fishes()[0].gameObject, false);
	}

	[Fact]
	public void BubbleEffectRisesForFourSecondsAndClearsAway()
	{
		// Clones are found by the (Clone) suffix that Instantiate adds.
		Func<GameObject[]> bubbles = () => Engine.All().Where(g => g.name == "Bubble(Clone)").ToArray();
		Run("send Bubbles StartFX", "wait 0.05");
		GameObject[] row = bubbles();
		Assert.InRange(row.Length, 20, 21);
		// The first row spreads between the Left and Right markers at ±5 on x and -6 on y, with a
		// small margin.
		Assert.All(row, b => Assert.InRange(b.transform.position.x, -5.25f, 5.25f));
		Assert.All(row, b => Assert.InRange(b.transform.position.y, -6.3f, -5.7f));
		Run("wait 4.1");
		int made = bubbles().Length;
		Assert.True(made > 700);
		Assert.True(row[0].transform.position.y > 0);
		Run("wait 0.5");
		// No new bubbles appear after about four seconds, and the existing ones are gone within
		// the next ten.
		Assert.Equal(made, bubbles().Length);
		Run("wait 10");
		Assert.Empty(bubbles());
	}

	[Fact]
	public void EscapeQuitsOnTheMenuOnly()
	{
		// Escape is ignored during play; on the menu it calls Application.Quit, which only sets
		// Engine.quit.
		Run("wait 2.1", "click Easy", "wait 2", "key Escape");
		Assert.False(Engine.quit);
		Run("click Home", "wait 2.1", "key Escape");
		Assert.True(Engine.quit);
	}

	[Fact]
	public void AdsFollowThePrefs()
	{
		Run("wait 3");
		string said = Said();
		Assert.Equal("true", PlayerPrefs.GetString("canShowAd"));
		Assert.Contains("ad banner", said);
		Assert.DoesNotContain("ad interstitial", said);
		Relaunch();
		// On the second launch the interstitial appears within 1.1 s, since the ad stub delivers a
		// requested one after 1 s of game time.
		Run("wait 1.1");
		Assert.Contains("ad interstitial", Said());
		PlayerPrefs.SetString("no_ads", "true");
		Relaunch();
		Run("wait 2.1", "click Easy", "wait 2", "click Home", "wait 15", "click Easy", "wait 2", "click Home", "wait 3");
		// With no_ads set, not a single line starting with "ad " is printed across two menu
		// returns.
		Assert.DoesNotContain("ad ", Said());
	}

	[Fact]
	public void LogTextShowsTheLastLinesCut()
	{
		Run("wait 0.1");
		for(int i = 0; i < 35; i++){
			Debug.Log("entry " + i.ToString("00"));
		}
		Debug.Log("a long line that goes on and on past the fiftieth character");
		Run("wait 0.4");
		string text = Find("Log").GetComponent<UnityEngine.UI.Text>().text;
		// After 35 entries and the long line, the oldest entries up to 05 have dropped out of the
		// shown text.
		Assert.DoesNotContain("entry 05", text);
		Assert.Contains("entry 06", text);
		// The long line is cut at a word boundary and ends in an ellipsis.
		Assert.Contains("\n[Log] : a long line that goes on and on past the...\n", text);
	}

	[Fact]
	public void TruncateAtWordKeepsShortTextAndCutsAtASpace()
	{
		// Text within the limit is returned as is. "hello world foo" at 8 is cut back to the last
		// space, giving "hello...". With no space within 4 characters, "abcdefghij" is cut hard,
		// giving "abcd...".
		Assert.Equal("hello", MyLog.TruncateAtWord("hello", 8));
		Assert.Equal("hello...", MyLog.TruncateAtWord("hello world foo", 8));
		Assert.Equal("abcd...", MyLog.TruncateAtWord("abcdefghij", 4));
	}

	[Fact]
	public void TitleFollowsTheSystemLanguageAndTheLastMatchWins()
	{
		// The UI culture is process-wide, so it is saved here and restored in finally.
		CultureInfo culture = CultureInfo.CurrentUICulture;
		try{
			// systemLanguage takes the first word of the culture's English name: "Russian
			// (Russia)" gives Russian.
			CultureInfo.CurrentUICulture = new CultureInfo("ru-RU");
			// Created before the first frame, so it wakes together with the rest of the scene.
			GameObject other = new GameObject("Other");
			other.AddComponent<UnityEngine.UI.Text>();
			other.AddComponent<LangTextUI>().langs = new[] {
				new LangTextUIPrefs { lang = SystemLanguage.Russian, text = "first" },
				new LangTextUIPrefs { lang = SystemLanguage.Russian, text = "last" }
			};
			Run("wait 0.1");
			Assert.Equal("Найди такую же рыбку", Find("Title").GetComponent<UnityEngine.UI.Text>().text);
			Assert.Equal("last", other.GetComponent<UnityEngine.UI.Text>().text);
			// The invariant culture's English name starts with "Invariant", which is not a
			// SystemLanguage name, so the language is Unknown. The title still shows the English
			// text.
			CultureInfo.CurrentUICulture = CultureInfo.InvariantCulture;
			Relaunch();
			Run("wait 0.1");
			Assert.Equal("Find the same fish", Find("Title").GetComponent<UnityEngine.UI.Text>().text);
		}finally{
			CultureInfo.CurrentUICulture = culture;
		}
	}

	[Fact]
	public void GameOverShowsAloneAndPauseToggles()
	{
		// isPaused is private, so it is read by reflection.
		FieldInfo paused = typeof(GameController).GetField("isPaused", BindingFlags.Instance | BindingFlags.NonPublic);
		GameController game = Find("GameController").GetComponent<GameController>();
		Run("wait 2.1", "click Easy", "wait 2", "click Pause");
		Assert.True((bool)paused.GetValue(game));
		Run("click Pause");
		Assert.False((bool)paused.GetValue(game));
		Run("send GUI ShowGameOver");
		Assert.NotNull(Find("GameOver"));
		Assert.Null(Find("GamePlay"));
		Assert.Null(Find("StartScreen"));
	}

	[Fact]
	public void MuteIsAlignedToTheCamera()
	{
		// The camera is moved before the first frame, so AlignOnStart sees x 1 and adds its offset
		// of 4.
		Find("Main Camera").transform.position = new Vector3(1, 0, -10);
		Run("wait 0.1");
		Assert.Equal(5, Find("Mute").transform.position.x, 3);
	}

	[Fact]
	public void InterstitialCooldownRefusesAnEqualGapUnlessImmediate()
	{
		Run("wait 10");
		Said();
		// After 10 s the call without the immediate flag shows nothing, while the immediate call
		// shows the interstitial.
		AdmobManager.instance.ShowInterstital(false);
		Assert.DoesNotContain("ad interstitial", Said());
		AdmobManager.instance.ShowInterstital(true);
		Assert.Contains("ad interstitial", Said());
	}
}
