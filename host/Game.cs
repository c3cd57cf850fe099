// The start: a console program that does the engine's part for the scripts in src/. It builds the
// three scenes in code with placeholder objects, runs the frames, and turns typed commands into
// the touches and collisions a player would cause. See README.md for the commands.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Keeps the wiring of the current scene only: buttons ties each command to its buttons and
/// handlers, views and eye are set only by the main menu and decide what is on screen, and seen is
/// the last printed state that PrintChanges compares with; Load empties all of these before it
/// builds the next scene.
/// </summary>
public class Game {
	const string AdsLink = "https://ads.example/custom";
	/// <summary>
	/// Indexed by build index, in the same order as SceneManager.buildList, so Load(i) builds the
	/// scene that LoadScene(i) or LoadScene(name) asks for.
	/// </summary>
	readonly Action[] scenes;
	/// <summary>
	/// A command can be wired to several buttons, such as Back on two menu views or CarSelect on
	/// all five menu cars; Click picks among them by what is shown.
	/// </summary>
	readonly List<(string command, Button button, Action click)> buttons = new List<(string, Button, Action)>();
	readonly List<Transform> views = new List<Transform>();
	Transform eye;
	/// <summary>
	/// Null only until the constructor's first Load has taken a snapshot, which is why Load tests
	/// it before printing.
	/// </summary>
	Dictionary<string, string> seen;

	/// <summary>
	/// Reads commands until the input ends or a handler has called Application.Quit.
	/// </summary>
	static void Main() {
		var game = new Game();
		string line;
		while (!Application.quit && (line = Console.ReadLine()) != null)
			game.Command(line);
	}

	/// <summary>
	/// The build list is set before Load, which prints the scene name from it; the first Frame then
	/// runs the Loading scene's Start, and PrintChanges reports what Awake and that frame changed.
	/// </summary>
	public Game() {
		SceneManager.buildList = new[] { "Loading", "MainMenu", "GameScene" };
		scenes = new Action[] { BuildLoading, BuildMainMenu, BuildGameScene };
		Load(0);
		Frame();
		PrintChanges();
	}

	/// <summary>
	/// The first object in creation order with that name, or null; names repeat across parents
	/// (Back, ParkingArea, FinishLevel), so this reaches only the first of them.
	/// </summary>
	public GameObject this[string name] => GameObject.all.Find(g => g.name == name);

	/// <summary>
	/// Dispatches on the first word; a wait whose argument is no number falls through to default
	/// and is reported as an unknown command, as is any word that no button is wired to.
	/// </summary>
	public void Command(string line) {
		Console.WriteLine("> " + line);
		var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		var argument = words.ElementAtOrDefault(1);
		switch (words.FirstOrDefault()) {
			case null:
				return;
			case "wait" when float.TryParse(argument, out var seconds):
				// Seconds become whole frames of Time.frameTime, 1/64 s: wait 0.1 is round(6.4) =
				// 6 frames and wait 5.9 is round(377.6) = 378; timeScale does not change the
				// count, only the deltaTime that each frame gives the scripts.
				for (int frames = (int)MathF.Round(seconds / Time.frameTime); frames > 0 && !Application.quit; frames--)
					Frame();
				break;
			case "enter":
				// Triggers get the collider itself, collisions a Collision wrapping it, matching
				// the parameters of Unity's messages.
				Touch(argument, "OnTriggerEnter", collider => collider);
				break;
			case "exit":
				Touch(argument, "OnTriggerExit", collider => collider);
				break;
			case "hit":
				Touch(argument, "OnCollisionEnter", collider => new Collision { collider = collider });
				break;
			case "show":
				Show();
				// Returns before PrintChanges, so show never updates seen.
				return;
			default:
				// Rejoining drops repeated spaces, so "SelectLevel   3" matches the button command
				// "SelectLevel 3".
				Click(string.Join(" ", words));
				break;
		}
		PrintChanges();
		if (Application.quit)
			Console.WriteLine("the game quits");
	}

	void Load(int index) {
		// Changes made in the old scene are printed before its objects are cleared, or they would
		// drop out of the diff.
		if (seen != null)
			PrintChanges();
		GameObject.all.Clear();
		buttons.Clear();
		views.Clear();
		eye = null;
		// Clearing the request keeps the next Frame from loading this scene again.
		SceneManager.requested = null;
		SceneManager.active = new Scene { buildIndex = index };
		Console.WriteLine("scene " + SceneManager.buildList[index]);
		// Build, then Wire, then Awake: scripts already see their fields filled in Awake.
		scenes[index]();
		foreach (var script in Scripts())
			Wire(script);
		// Taken before Awake, so whatever Awake changes is printed as a change.
		seen = State();
		foreach (var script in Scripts())
			if (script.gameObject.activeInHierarchy)
				script.Call("Awake");
	}

	// One frame; true when it ended in a scene load.
	bool Frame() {
		// The script list is taken once, so objects made during this frame wait for the next;
		// Start for every live script runs before any Update, and coroutines resume on active
		// objects even while their script is disabled.
		var scripts = Scripts();
		foreach (var script in scripts)
			if (Live(script) && !script.started) {
				script.started = true;
				script.Call("Start");
			}
		foreach (var script in scripts)
			if (Live(script))
				script.Call("Update");
		foreach (var script in scripts)
			if (script.gameObject.activeInHierarchy)
				script.ResumeCoroutines();
		// A LoadScene call from Start, Update or a coroutine takes effect only here, after all of
		// them ran; the new scene's Start waits for the next Frame.
		if (SceneManager.requested is not int index)
			return false;
		Load(index);
		return true;
	}

	static MonoBehaviour[] Scripts() => GameObject.all.SelectMany(g => g.components).OfType<MonoBehaviour>().ToArray();
	static bool Live(MonoBehaviour script) => script.enabled && script.gameObject.activeInHierarchy;

	// Fills each public field of a script as the Unity scene would: with the object named after the
	// field (Name[0], Name[1]... for an array), or a blank sprite of that name.
	void Wire(MonoBehaviour script) {
		// Only public instance fields; a plain field whose placeholder is null keeps its value,
		// while an array field is always replaced, by an empty array when Name[0] is missing.
		foreach (var field in script.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance)) {
			var type = field.FieldType.GetElementType() ?? field.FieldType;
			if (!field.FieldType.IsArray) {
				var value = Placeholder(field.Name, type);
				if (value != null)
					field.SetValue(script, value);
				continue;
			}
			var items = new List<object>();
			// Stops at the first index that gives null, so Cars[0] to Cars[4] make five items, and
			// a gap or an object without the field's component ends the array there.
			for (object item; (item = Placeholder($"{field.Name}[{items.Count}]", type)) != null;)
				items.Add(item);
			// Array.CreateInstance gives an array of the field's own element type, which the
			// List<object> could not be assigned as.
			var array = Array.CreateInstance(type, items.Count);
			Array.Copy(items.ToArray(), array, items.Count);
			field.SetValue(script, array);
		}
	}

	/// <summary>
	/// A Sprite field always gets a new sprite named after it; any other type needs an object of
	/// that name, and then takes that object itself for GameObject or its first component of the
	/// type, else null.
	/// </summary>
	object Placeholder(string name, Type type) {
		if (type == typeof(Sprite))
			return new Sprite { name = name };
		var placeholder = this[name];
		return type == typeof(GameObject) ? placeholder : placeholder?.GetComponent(type);
	}

	/// <summary>
	/// Objects start active and Untagged unless told otherwise; a hidden parent still hides the
	/// child in activeInHierarchy when the child itself is active.
	/// </summary>
	GameObject AddObject(string name, Transform parent = null, bool active = true, string tag = "Untagged") {
		var placeholder = new GameObject(name) { tag = tag };
		placeholder.transform.parent = parent;
		placeholder.SetActive(active);
		return placeholder;
	}

	// A button wired to a handler of target, as a Unity scene's onClick is. Its command is the
	// handler's name, with the argument where that is a number.
	Button AddButton(string name, Transform parent, Component target, string handler, object argument = null) {
		var button = AddObject(name, parent).AddComponent<Button>();
		// The handler is looked up once, by name, on the target's type; arguments stays null for
		// handlers without a parameter, and a string argument such as AdsLink is passed but left
		// out of the command, so CustomAds is typed alone.
		var method = target.GetType().GetMethod(handler);
		var arguments = argument == null ? null : new[] { argument };
		buttons.Add((argument is int ? $"{handler} {argument}" : handler, button, () => method.Invoke(target, arguments)));
		return button;
	}

	/// <summary>
	/// The sprite name is the button's starting image, which State prints and the scripts may swap.
	/// </summary>
	static void AddImage(Button button, string sprite) {
		button.gameObject.AddComponent<Image>().sprite = new Sprite { name = sprite };
	}

	void BuildLoading() {
		AddObject("Loading").AddComponent<Loading>();
		AddObject("sound");
	}

	void BuildMainMenu() {
		var main = AddObject("MenuCamera").AddComponent<Main>();
		// Setting eye turns on view-based visibility: from here on, OnScreen hides what lies under
		// any view the camera is not nearest to.
		eye = main.transform;
		AddObject("Cam");
		Transform View(string name) {
			var view = AddObject(name).transform;
			// Each view sits 100 units further along x and is turned 90° more about the down axis:
			// Mainpanel at 0 and 0°, CarSelection at 100 and 90°, LevelSelection at 200 and 180°,
			// QuitPanel at 300 and 270°.
			view.position = new Vector3(100 * views.Count, 0, 0);
			view.rotation = Quaternion.AngleAxis(90 * views.Count, Vector3.down);
			views.Add(view);
			return view;
		}
		var mainP = AddObject("MainP", View("Mainpanel")).transform;
		var carS = AddObject("CarS", View("CarSelection")).transform;
		var levelSelection = View("LevelSelection");
		var quitp = AddObject("Quitp", View("QuitPanel")).transform;
		AddObject("LoadingPenal", null, false);

		AddButton("removeAdsBtn", mainP, main, "removeAds").gameObject.AddComponent<Animator>();
		AddObject("unlockAllLevelBtn", mainP).AddComponent<Button>().gameObject.AddComponent<Animator>();
		foreach (var handler in new[] { "Play", "Quit", "Rateus", "PrivacyPolicy" })
			AddButton(handler, mainP, main, handler);
		AddButton("CustomAds", mainP, main, "CustomAds", AdsLink);
		AddImage(AddButton("Soundbtn", mainP, main, "SoundBt"), "soundoff");

		for (int i = 0; i < 5; i++) {
			// All menu cars start hidden; car 0 carries CarSelectbt, cars 1 to 4 carry CarSltbt,
			// Cartxt and CarLock numbered from 0, so car i pairs with index i - 1, and every
			// select button answers to CarSelect.
			var car = AddObject($"Cars[{i}]", carS, false).transform;
			car.gameObject.AddComponent<ObjectRotate>();
			if (i == 0) {
				AddButton("CarSelectbt", car, main, "CarSelect");
				continue;
			}
			AddButton($"CarSltbt[{i - 1}]", car, main, "CarSelect").gameObject.SetActive(false);
			AddObject($"Cartxt[{i - 1}]", car);
			AddObject($"CarLock[{i - 1}]", car);
		}
		AddButton("nextbt", carS, main, "next");
		AddButton("prevbt", carS, main, "prev");
		AddObject("cartext", carS);
		AddObject("carlockicon", carS);
		AddButton("Back", carS, main, "Back");

		var pages = Enumerable.Range(0, 3).Select(page => AddObject($"LevelPanels[{page}]", levelSelection, false).transform).ToArray();
		AddButton("FirstLevelButton", pages[0], main, "SelectLevel", 0);
		for (int a = 0; a < 19; a++) {
			// Level a + 1 goes on page 0 below 7, on page 1 up to 15 and on page 2 above: a = 5
			// (level 6) is on page 0, a = 6 (level 7) on page 1, a = 15 (level 16) on page 2; with
			// FirstLevelButton, page 0 holds levels 0 to 6.
			var button = AddButton($"LevelButton[{a}]", pages[a + 1 < 7 ? 0 : a + 1 <= 15 ? 1 : 2], main, "SelectLevel", a + 1);
			// Every level button but the first starts locked, with a Buttonlock child.
			button.interactable = false;
			AddObject($"Buttonlock[{a}]", button.transform);
		}
		AddButton("levnextbtn", levelSelection, main, "nextlevl");
		AddButton("levprevbtn", levelSelection, main, "prevlev");
		AddButton("Back", levelSelection, main, "Back");

		AddButton("Yes", quitp, main, "Yes");
		AddButton("No", quitp, main, "No");
	}

	void BuildGameScene() {
		var play = AddObject("GamePlay").AddComponent<GamePlay>();
		foreach (var camera in new[] { "CameraMain", "CameraLeft", "CameraRight", "CameraFront", "CameraUp" })
			AddObject(camera, null, false);
		AddObject("OrbitCamera").AddComponent<RCC_CameraOrbit>().enabled = false;
		// Each panel starts hidden with its one button inside, so that button is off screen until
		// the panel is shown.
		foreach (var (panel, handler) in new[] { ("Pausepanel", "Resume"), ("LevelFailed", "Retry"), ("LevelComplete", "Next") })
			AddButton(handler, AddObject(panel, null, false).transform, play, handler);
		AddObject("Broken", null, false);
		AddObject("life").AddComponent<Slider>().value = 3;
		// Parkingsld sits under the hidden Parkingtime and is hidden along with it.
		AddObject("Parkingsld", AddObject("Parkingtime", null, false).transform).AddComponent<Slider>().value = 100;
		AddObject("ParkingAlram", null, false);

		for (int i = 0; i < 5; i++) {
			// Five hidden cars tagged Player; each tyre child is tagged by its own name, so enter
			// FrontTyre finds the front tyre of whichever car is shown.
			var car = AddObject($"Cars[{i}]", null, false, "Player");
			car.AddComponent<PlayerController>();
			foreach (var tyre in new[] { "FrontTyre", "BackTyre" })
				AddObject(tyre, car.transform, true, tyre).AddComponent<Collider>();
		}
		for (int i = 0; i < 20; i++) {
			var level = AddObject($"levels[{i}]", null, false).transform;
			// Every fifth level, i = 4, 9, 14 and 19, gets a ReverseParkingArea; the others get a
			// ParkingArea.
			if (i % 5 == 4)
				AddObject("ReverseParkingArea", level).AddComponent<ReverseParkingArea>();
			else
				AddObject("ParkingArea", level).AddComponent<ParkingArea>();
			// hit FinishLevel finds this collider only in the level that is shown, since a hidden
			// level hides it.
			AddObject("FinishLevel", level, true, "FinishLevel").AddComponent<Collider>();
			// Start poses lie outside the levels, at (10i, 0, 5i) turned 18i° about down:
			// positions[7] is at (70, 0, 35) and 126°.
			var start = AddObject($"positions[{i}]").transform;
			start.position = new Vector3(10 * i, 0, 5 * i);
			start.rotation = Quaternion.AngleAxis(18 * i, Vector3.down);
		}

		AddObject("timerBar").AddComponent<Text>();
		AddImage(AddButton("changebt", null, play, "ChnageController"), "tilt");
		AddImage(AddButton("Musicbt", null, play, "Music"), "musicoff");
		foreach (var handler in new[] { "Home", "OnCameraChange", "Pause", "Restart" })
			AddButton(handler, null, play, handler);
		for (int i = 0; i < 5; i++)
			AddButton($"CameraView{i}", null, play, "CameraView", i);
		AddButton("CustomAds", null, play, "CustomAds", AdsLink);
	}

	// A click reaches its handler only through a wired button that is on screen and interactable.
	void Click(string command) {
		var wired = buttons.Where(b => b.command == command).ToArray();
		var shown = wired.Where(b => b.button.gameObject.activeInHierarchy && OnScreen(b.button.transform)).ToArray();
		var open = shown.FirstOrDefault(b => b.button.interactable);
		// Reports how far the command got: no button, none shown, none interactable; open is the
		// default tuple, with a null click, when no shown button is interactable.
		if (wired.Length == 0)
			Console.WriteLine("unknown command: " + command);
		else if (shown.Length == 0)
			Console.WriteLine(command + ": not on screen");
		else if (open.click == null)
			Console.WriteLine(command + ": not interactable");
		else {
			open.click();
			// One frame runs the click's effects; if it ended in a scene load, a second frame runs
			// the new scene's Start before the changes are printed.
			if (Frame())
				Frame();
		}
	}

	// A collider tagged tag touches what takes the message: the parking area of the level being
	// played for a trigger, the player's car for a collision.
	void Touch(string tag, string message, Func<Collider, object> argument) {
		// The first active object with the tag, so hidden cars and levels are skipped.
		var collider = GameObject.FindGameObjectWithTag(tag)?.GetComponent<Collider>();
		// Every live script whose type has a public method of that name gets the message, each
		// with its own argument built from the same collider.
		var takers = Scripts().Where(script => Live(script) && script.GetType().GetMethod(message) != null).ToArray();
		if (collider == null || takers.Length == 0) {
			Console.WriteLine($"nothing here for {message} with {tag}");
			return;
		}
		foreach (var script in takers)
			script.GetType().GetMethod(message).Invoke(script, new[] { argument(collider) });
		// One frame follows, as after a click, so the touch's effects run before the changes are
		// printed.
		Frame();
	}

	// In the menu, what lies under a view is on screen only while the camera is nearest that view.
	bool OnScreen(Transform transform) =>
		transform == null || (views.Contains(transform) ? transform == LookedAt() : OnScreen(transform.parent));

	/// <summary>
	/// The view nearest the camera; OrderBy keeps ties in views order, so a camera at x = 50 counts
	/// as looking at Mainpanel, not CarSelection. Reached only in the main menu, where eye is set
	/// along with views.
	/// </summary>
	Transform LookedAt() => views.OrderBy(view => System.Numerics.Vector3.Distance(view.position, eye.position)).First();

	/// <summary>
	/// Gives the one value that State and Show print for a component; Transform, Collider and other
	/// kinds give null and are left out.
	/// </summary>
	static string Describe(Component component) => component switch {
		Text text => text.text,
		Slider slider => slider.value.ToString("0.##"),
		Image image => image.sprite?.name,
		Button button => button.interactable ? "interactable" : "not interactable",
		Behaviour behaviour => behaviour.enabled ? "enabled" : "disabled",
		_ => null
	};

	Dictionary<string, string> State() {
		// Global settings outlast scene loads, so their changes print like any other.
		var state = new Dictionary<string, string> { ["timeScale"] = $"{Time.timeScale}", ["volume"] = $"{AudioListener.volume}",
			["steering wheel"] = $"{RCC_Settings.instance.useSteeringWheelForSteering}", ["tilt"] = $"{RCC_Settings.instance.useAccelerometerForSteering}" };
		foreach (var pref in PlayerPrefs.values)
			state["PlayerPrefs " + pref.Key] = $"{pref.Value}";
		if (eye != null)
			state["camera looks at"] = LookedAt().gameObject.name;
		foreach (var placeholder in GameObject.all) {
			// Keys are object names, so of objects sharing a name only the last one in creation
			// order is tracked, such as the second Back in the menu.
			state[placeholder.name] = placeholder.activeSelf ? "shown" : "hidden";
			foreach (var component in placeholder.components)
				if (Describe(component) is string value)
					state[$"{placeholder.name} {component.GetType().Name}"] = value;
		}
		return state;
	}

	void PrintChanges() {
		var state = State();
		// New keys and changed values print; a key that vanished, such as an object of the scene
		// just left, prints nothing.
		foreach (var (key, value) in state)
			if (seen.GetValueOrDefault(key) != value)
				Console.WriteLine($"{key} {value}");
		seen = state;
	}

	void Show() {
		// Ignores seen and lists every active object on screen, each with its described
		// components.
		Console.WriteLine("scene " + SceneManager.buildList[SceneManager.active.buildIndex] + (eye == null ? "" : ", camera looks at " + LookedAt().gameObject.name));
		var onScreen = GameObject.all.Where(g => g.activeInHierarchy && OnScreen(g.transform))
			.Select(g => string.Join(" ", g.components.Select(Describe).Where(value => value != null).Prepend(g.name)));
		Console.WriteLine("on screen: " + string.Join(", ", onScreen));
	}
}
