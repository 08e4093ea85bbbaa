// The start: builds the scene the engine would load, then reads one command a line on standard input:
//   tap NAME | tap X Y | hold NAME SECONDS | drag X1 Y1 X2 Y2 | back | wait SECONDS | pause | resume | show | quit
// NAME is an active object's name as `show` prints it; X Y are screen pixels, origin bottom-left, on a 720x1280 screen.
// Each command then runs 1 s of frames (30 a second); end of input is quit. Run from the repository folder.
// WTQ_DATA sets the persistent data folder; WTQ_SERVER replaces WTQUtils.serverAddress (e.g. http://localhost:8000/);
// WTQ_NOTIFICATIONS replaces Interface.notificationsAddress, the alerts address (e.g. http://localhost:8000/app-notifications).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;
using Evrerel.Interface;
using Sprite = Evrerel.Interface.Sprite;

public static class Program
{
	public static int Main()
	{
		string data = Environment.GetEnvironmentVariable("WTQ_DATA");
		if (!string.IsNullOrEmpty(data))
			Application.SetPersistentDataPath(data);
		string server = Environment.GetEnvironmentVariable("WTQ_SERVER");
		if (!string.IsNullOrEmpty(server))
			WTQUtils.serverAddress = server;
		string notifications = Environment.GetEnvironmentVariable("WTQ_NOTIFICATIONS");
		if (!string.IsNullOrEmpty(notifications))
			Interface.notificationsAddress = notifications;
		Scene.Build();
		string line;
		while ((line = Console.ReadLine()) != null)
			if (!Commands.Run(line, Console.Out))
				return 0;
		Commands.Run("quit", Console.Out);
		return 0;
	}
}

/// <summary>
/// The scene's objects with the fields the scene sets. Everything is built inactive, so that
/// Awake runs once the fields are in place, as when the engine loads a scene.
/// </summary>
public static class Scene
{
	const Control.anchor MIN = Control.anchor.MIN_SIDE, MAX = Control.anchor.MAX_SIDE, BOTH = Control.anchor.BOTH_SIDE, CENTER = Control.anchor.CENTER;

	public static Interface Root { get; private set; }

	/// <summary>
	/// Builds and starts the scene, then runs 1 s of frames.
	/// </summary>
	public static Interface Build(int width = 720, int height = 1280)
	{
		Screen.SetResolution(width, height, false);
		var roots = new List<GameObject>();
		Func<string, GameObject> root = name => {
			var go = new GameObject(name);
			go.SetActive(false);
			roots.Add(go);
			return go;
		};

		var sound = root("SoundManager");
		sound.AddComponent<AudioSource>();
		var sm = sound.AddComponent<SoundManager>();
		sm.Select = Clip("Select");
		sm.Deselect = Clip("Deselect");
		sm.Fix = Clip("Fix");
		sm.Unfix = Clip("Unfix");
		sm.WinCoin = Clip("WinCoin");
		sm.WinCoinsSmall = Clip("WinCoinsSmall");
		sm.WinCoinsBig = Clip("WinCoinsBig");
		sm.CoinsFromShop = Clip("CoinsFromShop");
		sm.PressedCoins = Clip("PressedCoins");
		sm.SimpleButton = Clip("SimpleButton");
		sm.Swap = Clip("Swap");
		sm.PosterPaper = Clip("PosterPaper");
		sm.PosterPaperStart = Clip("PosterPaperStart");
		root("Flurry").AddComponent<WTQFlurryScript>();

		var ui = Place(root("Interface").AddComponent<Interface>(), BOTH, BOTH);
		Root = ui;
		ui.mainCamera = root("MainCamera").AddComponent<Camera>();
		ui.interfaceCamera = root("InterfaceCamera").AddComponent<Camera>();
		ui.screenshotCamera = new GameObject("ScreenshotCamera").AddComponent<Camera>();
		ui.screenshotCamera.gameObject.SetActive(false);
		Add<Sprite>(ui, "Background");

		ui.mainScreen = WithBackground(Add<MainMenu>(ui, "MainMenu"));
		var info = Add<Button>(ui.mainScreen, "InfoButton", MIN, MAX, 60, 60);
		info.mouseControl = true;
		info.BorderMin = info.BorderMax = new Vector2(10, 10);

		ui.packScreen = WithBackground(Add<PackScreen>(ui, "PackScreen"));
		ui.packScreen.pageResource = "PackPage";
		ui.levelScreen = Add<LevelScreen>(ui, "LevelScreen");
		ui.levelScreen.pageResource = "LevelPage";

		ui.gameScreen = WithBackground(Add<GameScreen>(ui, "GameScreen"));
		Add<Keyboard>(ui.gameScreen, "Keyboard", BOTH, MIN).mouseControl = true;
		// Awake at once (an active object without parent), as the scene load wakes it before GameScreen hides
		// itself: GameScreen's first UpdateStrings needs the cell sizes its Awake sets.
		var puzzle = new GameObject("PuzzleString").AddComponent<PuzzleString>();
		puzzle.Anchor = new Control.anchor[] { BOTH, MAX };
		puzzle.glyphs = new List<GameObject>();
		puzzle.transform.parent = ui.gameScreen.transform;
		Add<SpriteText>(ui.gameScreen, "LeadPanel", CENTER, MAX).BorderMax.y = 290;
		var time = Add<TimePanel>(ui.gameScreen, "TimePanel", CENTER, MAX, 100, 30);
		time.BorderMax.y = 312;
		time.timeText = Add<SpriteText>(time, "Time");
		time.arrowSprite = Add<Sprite>(time, "Arrow", MIN, CENTER, 30, 30);

		ui.hintScreen = Add<HintScreen>(ui, "HintScreen");
		ui.pauseScreen = WithBackground(Add<PauseScreen>(ui, "PauseScreen"));
		ui.shopScreen = Add<ShopPanel>(ui, "ShopPanel");
		ui.multiplayerScreen = Add<MultiplayerScreen>(ui, "MultiplayerScreen");
		ui.multiplayerScreen.stateText = Add<SpriteText>(ui.multiplayerScreen, "StateText");

		var about = ui.aboutScreen = WithBackground(Add<AboutScreen>(ui, "AboutScreen"));
		about.creditsText = Add<SpriteText>(about, "Credits", CENTER, MAX);
		about.creditsText.BorderMax.y = 120;
		about.supportButton = Add<Button>(about, "SupportButton", CENTER, MAX, 200, 50);
		about.supportButton.BorderMax.y = 260;
		about.supportButton.mouseControl = true;
		about.supportText = Add<SpriteText>(about.supportButton, "Title");
		about.ourappsText = Add<SpriteText>(about, "OurApps", CENTER, MIN);
		about.ourappsText.BorderMin.y = 230;
		Add<Control>(about, "AppLinks", BOTH, MIN, 0, 160).BorderMin.y = 60;

		ui.tutorialLayer = Add<TutorialLayer>(ui, "TutorialLayer");
		var coins = Add<Button>(ui, "CoinPanel", MAX, MAX, 110, 50);
		coins.mouseControl = true;
		coins.BorderMax = new Vector2(10, 10);
		ui.coinPanel = coins.gameObject.AddComponent<CoinPanel>();
		ui.coinPanel.coinValue = Add<SpriteText>(coins, "CoinValue");

		var dialog = ui.dialog = Add<MessageWithButtons>(ui, "Dialog");
		dialog.mouseControl = true;
		var dialogBox = Add<Control>(dialog, "Box", CENTER, CENTER, 340, 220);
		dialog.MessageText = Add<SpriteText>(dialogBox, "Text");
		dialog.okButton = DialogButton(dialogBox, "OkButton", MAX);
		dialog.cancelButton = DialogButton(dialogBox, "CancelButton", MIN);
		dialog.gameObject.SetActive(false);
		ui.AlertOk = NewAlert(ui, "AlertOk", false);
		ui.AlertOkCancel = NewAlert(ui, "AlertOkCancel", true);

		var share = ui.sharingObject = Place(root("SharingObject").AddComponent<SharingObject>(), CENTER, CENTER, 600, 400);
		share.Quote = Add<SpriteText>(share, "Quote", CENTER, MAX);
		share.Quote.BorderMax.y = 20;
		share.Origin = Add<SpriteText>(share, "Origin", CENTER, MAX);

		foreach (var go in roots)
			go.SetActive(true);
		Commands.Frames(1);
		return ui;
	}

	static T Add<T>(Component parent, string name, Control.anchor x = BOTH, Control.anchor y = BOTH, float width = 0, float height = 0) where T : Control
	{
		var go = new GameObject(name);
		go.transform.parent = parent.transform;
		return Place(go.AddComponent<T>(), x, y, width, height);
	}

	static T Place<T>(T control, Control.anchor x, Control.anchor y, float width = 0, float height = 0) where T : Control
	{
		control.Anchor = new Control.anchor[] { x, y };
		control.DesignSize = new Vector2(width, height);
		return control;
	}

	static T WithBackground<T>(T screen) where T : Control
	{
		Add<Sprite>(screen, "Background");
		return screen;
	}

	static Alert NewAlert(Component parent, string name, bool cancel)
	{
		var alert = Add<Alert>(parent, name);
		var box = Add<Control>(alert, "Box", CENTER, CENTER, 340, 220);
		Add<SpriteText>(box, "AlertTitle", CENTER, MAX).BorderMax.y = 20;
		Add<SpriteText>(box, "AlertText");
		var ok = DialogButton(box, "ButtonOk", cancel ? MAX : CENTER);
		Add<SpriteText>(ok, "normal");
		Add<SpriteText>(ok, "pressed");
		if (cancel) {
			var no = DialogButton(box, "ButtonCancel", MIN);
			Add<SpriteText>(no, "normal");
			Add<SpriteText>(no, "pressed");
		}
		return alert;
	}

	static Button DialogButton(Control box, string name, Control.anchor x)
	{
		var button = Add<Button>(box, name, x, MIN, 140, 50);
		button.mouseControl = true;
		button.BorderMin = new Vector2(20, 20);
		button.BorderMax = new Vector2(20, 0);
		return button;
	}

	static AudioClip Clip(string name)
	{
		return Resources.Load<AudioClip>("Sounds/" + name);
	}
}

/// <summary>
/// The typed commands (see the top of this file). Run returns false for quit.
/// </summary>
public static class Commands
{
	const float Step = 1f / 30f;
	static bool paused;

	public static bool Run(string line, TextWriter output)
	{
		string[] a = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
		if (a.Length == 0)
			return true;
		float x, y;
		// A paused application gets no frames and no input until it resumes.
		if (paused && a[0] != "resume" && a[0] != "show" && a[0] != "quit") {
			output.WriteLine("paused");
			return true;
		}
		switch (a[0]) {
		case "tap":
			if (a.Length == 3 && Number(a[1], out x) && Number(a[2], out y))
				Press(new Vector2(x, y), new Vector2(x, y), 0);
			else
				PressControl(string.Join(" ", a, 1, a.Length - 1), 0, output);
			return true;
		case "hold":
			PressControl(string.Join(" ", a, 1, a.Length - 2), float.Parse(a[a.Length - 1], CultureInfo.InvariantCulture), output);
			return true;
		case "drag":
			Press(new Vector2(Parse(a[1]), Parse(a[2])), new Vector2(Parse(a[3]), Parse(a[4])), 0);
			return true;
		case "back":
			Input.SetKey(KeyCode.Escape, true);
			Engine.Frame(Step);
			Input.SetKey(KeyCode.Escape, false);
			Frames(1);
			return true;
		case "wait":
			Frames(Parse(a[1]));
			return true;
		case "pause":
		case "resume":
			paused = a[0] == "pause";
			Engine.Broadcast("OnApplicationPause", paused);
			if (!paused)
				Frames(1);
			return true;
		case "show":
			Show(Scene.Root.transform, "", output);
			return true;
		case "quit":
			Engine.Broadcast("OnApplicationQuit");
			// The engine writes PlayerPrefs on quit.
			PlayerPrefs.Save();
			return false;
		}
		output.WriteLine("unknown command: " + line);
		return true;
	}

	public static void Frames(float seconds)
	{
		for (int i = (int)Math.Round(seconds / Step); i > 0; i--)
			Engine.Frame(Step);
	}

	static bool Number(string s, out float value)
	{
		return float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
	}

	static float Parse(string s)
	{
		return float.Parse(s, CultureInfo.InvariantCulture);
	}

	static void PressControl(string name, float seconds, TextWriter output)
	{
		Control control = Find(Scene.Root.transform, name);
		if (control == null) {
			output.WriteLine("no active control: " + name);
			return;
		}
		Vector2 centre = control.get_position() + new Vector2(Screen.width, Screen.height) / 2;
		Press(centre, centre, seconds);
	}

	/// <summary>
	/// Presses at from, holds for the given time, moves to to over 10 frames, releases, then settles.
	/// </summary>
	static void Press(Vector2 from, Vector2 to, float seconds)
	{
		Input.SetMouse(from, true);
		Engine.Frame(Step);
		Frames(seconds);
		if (from != to)
			for (int i = 1; i <= 10; i++) {
				Input.SetMouse(Vector2.Lerp(from, to, i / 10f), true);
				Engine.Frame(Step);
			}
		Input.SetMouse(to, false);
		Engine.Frame(Step);
		Frames(1);
	}

	/// <summary>
	/// The last active object of that name in drawing order, i.e. the topmost one.
	/// </summary>
	static Control Find(Transform t, string name)
	{
		Control found = t.name == name ? t.GetComponent<Control>() : null;
		foreach (Transform child in t)
			if (child.gameObject.activeSelf)
				found = Find(child, name) ?? found;
		return found;
	}

	static void Show(Transform t, string indent, TextWriter output)
	{
		var text = t.GetComponent<SpriteText>();
		var glyph = t.GetComponent<SpriteGlyph>();
		output.WriteLine(indent + t.name + (text != null && !string.IsNullOrEmpty(text.Text) ? " \"" + text.Text.Replace("\n", "\\n") + "\"" : "") + (glyph != null ? " '" + glyph.text + "'" : ""));
		foreach (Transform child in t)
			if (child.gameObject.activeSelf)
				Show(child, indent + "  ", output);
	}
}
