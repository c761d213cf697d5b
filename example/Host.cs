// The host's part, in place of the engine loading the game's scene: builds the scene's objects in code,
// then plays them from commands read one a line (wait, click, key, send, look; see README.md).
// Sprites and clips are blank placeholders with a name.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Host
{
	public static void Main(string[] args)
	{
		// Floats joined into strings, such as the volume in a sound line, use the current culture.
		// The invariant culture keeps a dot as the decimal separator in all output.
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		// Exactly two arguments set the screen size in pixels, parsed as integers, before anything
		// is built. Any other count keeps the Screen defaults.
		if(args.Length == 2){
			Screen.width = int.Parse(args[0]);
			Screen.height = int.Parse(args[1]);
		}
		Build();
		string line;
		// The quit flag is tested before the next read. The loop therefore stops right after the
		// command that made the game quit, and later input stays unread.
		while(!Engine.quit && (line = Console.ReadLine()) != null){
			Run(line);
		}
		if(Engine.quit){
			Console.WriteLine("quit");
		}
	}

	/// <summary>
	/// Only creates objects and wires their fields; no Awake or Start runs here, because
	/// Engine.Frame wakes behaviours on its first pass. The tests call it again after Engine.Unload
	/// to start a fresh launch.
	/// </summary>
	public static void Build()
	{
		GameObject cam = Obj("Main Camera", null, 0, 0, -10);
		cam.AddComponent<Camera>();
		Obj("Ads").AddComponent<AdmobManager>();
		GameObject log = Obj("Log");
		log.AddComponent<MyLog>().textft = log.AddComponent<Text>();

		GameObject sounds = Obj("Sounds");
		SoundsController sc = sounds.AddComponent<SoundsController>();
		sc.click = Sound(sounds, "click", false);
		sc.menuBg = Sound(sounds, "menuBg", false);
		sc.gotFish = Sound(sounds, "gotFish", true);
		sc.duck = Sound(sounds, "duck", false);
		sc.wrongFish = Sound(sounds, "wrongFish", true);

		GameObject bg = Obj("Bg");
		bg.AddComponent<MenuController>().bg = bg.transform;
		bg.AddComponent<BgBobblesFX>().bubblesFX = Obj("TapBubbles", bg).AddComponent<ParticleEmitter>();

		GameObject gui = Obj("GUI");
		GuiController gc = gui.AddComponent<GuiController>();
		gc.bg = bg.transform;
		// Placed 16 units above its parent; the tests expect it at y 0 about two seconds after
		// launch.
		gc.startScreen = Obj("StartScreen", gui, 0, 16);
		GameObject title = Obj("Title", gc.startScreen, 0, 3);
		title.AddComponent<Text>();
		title.AddComponent<LangTextUI>().langs = new[] {
			new LangTextUIPrefs { lang = SystemLanguage.English, text = "Find the same fish" },
			new LangTextUIPrefs { lang = SystemLanguage.Russian, text = "Найди такую же рыбку" }
		};
		Button("Easy", gc.startScreen, -3, 0, gui, "OnEasyStart");
		Button("Normal", gc.startScreen, 0, 0, gui, "OnNormalStart");
		Button("Hard", gc.startScreen, 3, 0, gui, "OnHardStart");
		Button("Music", gc.startScreen, -4, -3.5f, gui, "OnMusicOnOff");
		Button("Rate", gc.startScreen, 0, -3.5f, gui, "OnShowRate");
		Button("Leaderboard", gc.startScreen, 2, -3.5f, gui, "OnShowLiderBoard");
		// With no target, Mute sends OnMuteUnmute to itself, where MuteUnmute is added next. Its
		// Animator gets the states DanceBtn and stop instead of the default click.
		GameObject mute = Button("Mute", gc.startScreen, 0, 3.5f, null, "OnMuteUnmute", "DanceBtn", "stop");
		MuteUnmute mu = mute.AddComponent<MuteUnmute>();
		mu.mute = new Sprite { name = "mute" };
		mu.unmute = new Sprite { name = "unmute" };
		mu.muteBtn = mute.AddComponent<SpriteRenderer>();
		mu.muteBtn.sprite = mu.mute;
		mu.animator = mute.GetComponent<Animator>();
		// With the camera moved to x 1, the tests expect Mute at x 5, that is, the camera's x plus
		// this offset.
		AlignOnStart align = mute.AddComponent<AlignOnStart>();
		align.centerTarget = cam.transform;
		align.offset = 4;

		gc.gamePlay = Obj("GamePlay", gui, 0, 16);
		Button("Home", gc.gamePlay, -4, 4, gui, "OnShowStartMenu");
		// The target stays null here because GameController does not exist yet; it is set further
		// down, once the game object is built.
		GameObject pause = Button("Pause", gc.gamePlay, 4, -4, null, "OnPause");
		Transform target = Obj("Target", gc.gamePlay, 4.5f, 3.5f).transform;
		// Six slots in two rows of three. x is i % 3 * 3 - 3, giving -3, 0 and 3; y is 1.5 while i
		// is below 3, else -1.5. For i = 4, Pos5 sits at (0, -1.5).
		Transform[] positions = Enumerable.Range(0, 6).Select(i => Obj("Pos" + (i + 1), gc.gamePlay, i % 3 * 3 - 3, i < 3 ? 1.5f : -1.5f).transform).ToArray();
		GameObject net = Obj("Sachok", Obj("NetHolder", gc.gamePlay));
		Sachok sachok = net.AddComponent<Sachok>();
		sachok.anim = net.AddComponent<Animator>();
		// Playing the start state sends OnGotFish to this object 0.5 s later, as the clip's
		// animation event.
		sachok.anim.clips["start"] = ("OnGotFish", 0.5f);
		sachok.fishConteiner = Obj("Net", net).transform;

		gc.gameOver = Obj("GameOver", gui);
		Button("Menu", gc.gameOver, 0, -2, gui, "OnShowStartMenu");

		GameController game = Obj("GameController").AddComponent<GameController>();
		gc.gameController = game;
		pause.GetComponent<SimpleButton>().messageTarget = game.gameObject;
		game.guiController = gc;
		game.targetRect = target;
		game.sachok = sachok;
		game.hardPositions = positions;

		GameObject bubbles = Obj("Bubbles");
		BubblesFX fx = bubbles.AddComponent<BubblesFX>();
		fx.leftSide = Obj("Left", bubbles, -5, -6).transform;
		fx.rightSide = Obj("Right", bubbles, 5, -6).transform;

		// The templates sit under an inactive root, which Engine.All skips, so they never wake or
		// update. A copy takes each object's own active flag and gets no parent, so clones do run.
		GameObject prefabs = Obj("Prefabs");
		prefabs.SetActive(false);
		game.fishesPrefab = new GameObject[8];
		for(int i = 0; i < 8; i++){
			GameObject f = game.fishesPrefab[i] = Obj("Fish" + (i + 1), prefabs);
			Fish fish = f.AddComponent<Fish>();
			fish.type = (Fish.FishType)i;
			fish.bubblesFX = Obj("FishBubbles", f).AddComponent<ParticleEmitter>();
			f.AddComponent<SpriteRenderer>().sprite = new Sprite { name = "fish" + (i + 1) };
		}
		fx.bubblePrefab = Obj("Bubble", prefabs);
		fx.bubblePrefab.AddComponent<BubbleFXBulb>();
		// Negative gravity makes bubbles rise: each frame adds 9.81 × 0.1 / 30 ≈ 0.033 to the
		// upward velocity.
		fx.bubblePrefab.AddComponent<Rigidbody2D>().gravityScale = -0.1f;
	}

	public static void Run(string line)
	{
		// Splits into at most two parts, so everything after the first space stays whole. An empty
		// line gives an empty command, which does nothing.
		string[] w = line.Trim().Split(' ', 2);
		string rest = w.Length > 1 ? w[1].Trim() : "";
		switch(w[0]){
			case "wait":
				// Seconds become frames at 30 per second, rounded: wait 2.1 runs 63 frames. Zero
				// or less runs none, and text that is not a number throws.
				for(int i = (int)Math.Round(float.Parse(rest, CultureInfo.InvariantCulture) * 30); i > 0; i--){
					Engine.Frame();
				}
				break;
			case "click":
				GameObject g = Find(rest);
				if(g != null){
					// Maps the object's offset from the camera to pixels, with 10 world units
					// spanning the screen height, the inverse of Camera.ScreenToWorldPoint. At
					// 1024×768, an object 3 units right of the camera gets x = 512 + 3 × 76.8 =
					// 742.4.
					Vector3 p = g.transform.position - Camera.main.transform.position;
					Input.mousePosition = new Vector3(Screen.width / 2f + p.x * Screen.height / 10f, Screen.height / 2f + p.y * Screen.height / 10f, 0);
					// Press and release take one frame each while the pointer stays on the object.
					// The object therefore gets OnMouseDown, then OnMouseUp and OnMouseUpAsButton.
					Engine.pointer = g;
					Input.mouseDown = true;
					Engine.Frame();
					Input.mouseUp = true;
					Engine.Frame();
					Engine.pointer = null;
				}
				break;
			case "key":
				// Throws for a name KeyCode lacks; the key is set for one frame only.
				Input.key = Enum.Parse<KeyCode>(rest);
				Engine.Frame();
				break;
			case "send":
				// The last space separates the object name from the method, so names containing
				// spaces work. With no space, the name is empty and the whole text is the method.
				int space = rest.LastIndexOf(' ');
				Find(rest.Substring(0, Math.Max(space, 0)))?.SendMessage(rest.Substring(space + 1));
				break;
			case "look":
				// Takes a snapshot first, then prints every active object in tree order.
				Engine.All().ToList().ForEach(Look);
				break;
			case "":
				break;
			default:
				Console.WriteLine("unknown command: " + line);
				break;
		}
	}

	static void Look(GameObject g)
	{
		string path = g.name;
		for(Transform t = g.transform.parent; t != null; t = t.parent){
			path = t.gameObject.name + "/" + path;
		}
		Vector3 s = g.transform.localScale;
		string line = path + " " + Format(g.transform.position);
		if(s.x != 1 || s.y != 1 || s.z != 1){
			line += " scale " + Format(s);
		}
		Text text = g.GetComponent<Text>();
		SpriteRenderer sprite = g.GetComponent<SpriteRenderer>();
		AudioSource audio = g.GetComponent<AudioSource>();
		// Only the first of text, sprite or audio found is printed. Line breaks in text become " |
		// " so each object stays on one output line.
		if(text != null){
			line += " \"" + text.text?.Replace("\n", " | ") + "\"";
		}else if(sprite != null){
			line += " " + sprite.sprite.name;
		}else if(audio != null){
			line += " " + audio.clip.name + " " + audio.volume.ToString(CultureInfo.InvariantCulture);
		}
		Console.WriteLine(line);
	}

	static string Format(Vector3 v) => string.Format(CultureInfo.InvariantCulture, "({0:0.00}, {1:0.00}, {2:0.00})", v.x, v.y, v.z);

	/// <summary>
	/// Sees only active objects. A miss is reported on stdout and null is returned, which click
	/// skips and send passes over with ?.
	/// </summary>
	static GameObject Find(string name)
	{
		GameObject g = GameObject.Find(name);
		if(g == null){
			Console.WriteLine("no active object " + name);
		}
		return g;
	}

	/// <summary>
	/// Parents first, then sets the local position, so x, y and z are relative to the parent.
	/// SetParent keeps the world position, so the reverse order would leave a different local
	/// position.
	/// </summary>
	static GameObject Obj(string name, GameObject parent = null, float x = 0, float y = 0, float z = 0)
	{
		GameObject g = new GameObject(name);
		if(parent != null){
			g.transform.parent = parent.transform;
		}
		g.transform.localPosition = new Vector3(x, y, z);
		return g;
	}

	static AudioSource Sound(GameObject parent, string name, bool changes)
	{
		AudioSource s = Obj(name, parent).AddComponent<AudioSource>();
		s.clip = new AudioClip { name = name };
		if(changes){
			s.gameObject.AddComponent<SoundChanger>().clips = new[] { s.clip, new AudioClip { name = name + "2" } };
		}
		return s;
	}

	/// <summary>
	/// A SimpleButton sending message to target (itself where none), with an Animator of the given states.
	/// </summary>
	static GameObject Button(string name, GameObject parent, float x, float y, GameObject target, string message, params string[] states)
	{
		GameObject b = Obj(name, parent, x, y);
		SimpleButton button = b.AddComponent<SimpleButton>();
		button.messageTarget = target ?? b;
		button.message = message;
		Animator animator = b.AddComponent<Animator>();
		// Without named states the Animator gets a single click state; none of these states
		// carries an animation event.
		foreach(string state in states.DefaultIfEmpty("click")){
			animator.clips[state] = (null, 0);
		}
		return b;
	}
}
