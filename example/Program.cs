// The host's part, which Unity plays in the game: builds the scenes in code on the Unity stand-in
// (stubs/), runs frames and feeds the buttons, keys and joystick from commands on standard input.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class Program {

	/// <summary>
	/// Every command advances the game in steps of this many seconds, so one second of game time is
	/// 30 frames, and wait converts its seconds with it.
	/// </summary>
	public const float FrameTime = 1f / 30;

	public static void Main(){
		Start ();
		string line;
		// Reading stops at the end of input or once a script has called Application.Quit, which
		// sets Engine.quit; the command that quits still finishes its own frame first.
		while (!Engine.quit && (line = Console.ReadLine ()) != null) {
			try {
				Command (line);
			} catch (Exception e) {
				// A failed command only prints its message, and the loop reads the next line;
				// exceptions from methods or fields reached through reflection arrive wrapped, so
				// the inner message is the one shown.
				Console.WriteLine ((e.InnerException ?? e).Message);
			}
		}
	}

	// Scene 1 is the main menu; level n is scene n + 1.
	public static void Start(){
		// Set before the first scene is built, so the menu's scripts already see Android when they
		// first run.
		Application.platform = RuntimePlatform.Android;
		Engine.scenes [1] = Menu;
		// The three levels share one builder; only the build index loaded,
		// Application.loadedLevel, tells them apart.
		Engine.scenes [2] = Engine.scenes [3] = Engine.scenes [4] = Level;
		Engine.Load (1);
		// Load only builds the objects; this first frame is what runs their Awake and Start.
		Engine.Frame (FrameTime);
	}

	public static void Command(string line){
		// Runs of spaces are dropped, so an empty or blank line does nothing and costs no frame.
		var words = line.Split (' ', StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0)
			return;
		switch (words [0]) {
		case "key":
			// The key counts as down only during the frame that follows, because every frame
			// releases all keys at its end.
			Input.Press (Enum.Parse<KeyCode> (words [1]));
			Engine.Frame (FrameTime);
			break;
		case "wait":
			// Seconds become a rounded frame count: wait 0.6 gives 0.6 / (1/30) = 18 frames, and
			// wait 0.01 rounds to 0 and runs none. An optional TYPE.METHOD after the seconds is
			// called again before each of those frames.
			for (int frames = (int)Math.Round (float.Parse (words [1], CultureInfo.InvariantCulture) / FrameTime); frames > 0; frames--) {
				if (words.Length > 2)
					Call (words [2], words.Skip (3).ToArray ());
				Engine.Frame (FrameTime);
			}
			break;
		case "show":
			if (words.Length > 1) {
				var c = Find (words [1]);
				// Lists the public instance and static fields of the first component with that
				// type name, whether its object is active or not.
				foreach (var f in c.GetType ().GetFields (BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static))
					Console.WriteLine (f.Name + " = " + f.GetValue (c));
			} else {
				Console.WriteLine ("scene " + Application.loadedLevel + ", timeScale " + Time.timeScale);
				// Only objects active through all their parents are listed, and a Text's object is
				// shown with its current text in quotes.
				Console.WriteLine ("active: " + string.Join (", ", GameObject.all.Where (g => g.activeInHierarchy).Select (g => g.GetComponent<Text> () ? g.name + " \"" + g.GetComponent<Text> ().text + "\"" : g.name)));
				Console.WriteLine ("prefs: " + string.Join (", ", PlayerPrefs.saved.Select (p => p.Key + "=" + p.Value)));
			}
			break;
		case "set":
			var target = Split (words [1]);
			// Only public fields can be set, not properties; Parse converts the word to the
			// field's type, so set EnemyAttack.bulletsLeft 1 stores the int 1. Unlike the other
			// commands, no frame follows.
			var field = target.component.GetType ().GetField (target.member) ?? throw new Exception ("no field " + words [1]);
			field.SetValue (target.component, Parse (words [2], field.FieldType));
			break;
		default:
			// Any other first word is taken as TYPE.METHOD and the rest as its arguments, and one
			// frame follows the call.
			Call (words [0], words.Skip (1).ToArray ());
			Engine.Frame (FrameTime);
			break;
		}
	}

	// TYPE.METHOD with its arguments, as a button's click or another script's call would make it.
	static void Call(string typeAndMethod, string[] args){
		var target = Split (typeAndMethod);
		// Public methods are looked up by name alone, so an unknown name throws here before any
		// frame runs.
		var method = target.component.GetType ().GetMethod (target.member) ?? throw new Exception ("no method " + typeAndMethod);
		// Each parameter takes the word at its position, converted to its type. A parameter past
		// the given words falls back on its declared default; one that declares none makes Invoke
		// throw, and Main prints the message. Extra words are ignored.
		method.Invoke (target.component, method.GetParameters ().Select ((p, i) => i < args.Length ? Parse (args [i], p.ParameterType) : p.DefaultValue).ToArray ());
	}

	static (Component component, string member) Split(string typeAndMember){
		// Splits at the first dot: GUIEvents.MenuStartButton_Click gives the GUIEvents component
		// and the member MenuStartButton_Click.
		int dot = typeAndMember.IndexOf ('.');
		if (dot < 0)
			throw new Exception ("no command " + typeAndMember);
		return (Find (typeAndMember.Substring (0, dot)), typeAndMember.Substring (dot + 1));
	}

	static Component Find(string type){
		// Searches every object in creation order, active or not, and takes the first component
		// whose short type name matches; destroyed components are skipped because GetComponents
		// leaves them out.
		return GameObject.all.SelectMany (g => g.GetComponents<Component> ()).FirstOrDefault (c => c.GetType ().Name == type) ?? throw new Exception ("no " + type + " in this scene");
	}

	static object Parse(string text, Type type){
		// Enum values such as Clear parse by name. Other types go through Convert with the
		// invariant culture, so 0.5 and true parse the same on any machine.
		return type.IsEnum ? Enum.Parse (type, text) : Convert.ChangeType (text, type, CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// The parent is set before the active flag. A child of an object made inactive is therefore
	/// not activeInHierarchy, even though its own flag is on.
	/// </summary>
	static GameObject Make(string name, GameObject parent = null, bool active = true){
		var go = new GameObject (name);
		if (parent != null)
			go.transform.parent = parent.transform;
		go.SetActive (active);
		return go;
	}

	static AudioSource Audio(GameObject go, string clip){
		var source = go.AddComponent<AudioSource> ();
		// The clip's name is what audio lines print, so the output reads click or music rather
		// than the object's name.
		source.clip = new AudioClip { name = clip };
		return source;
	}

	static void Sounds(){
		// Both scenes build this same object; its PlaySound becomes PlaySound.Click when it wakes.
		var sound = Make ("Sound");
		var play = sound.AddComponent<PlaySound> ();
		play.click = Audio (sound, "click");
		play.bgMusic = Audio (sound, "music");
	}

	/// <summary>
	/// The live view starts active; the map, settings, quit and loading panels start hidden, and
	/// the four sound toggles sit inside the hidden settings panel.
	/// </summary>
	public static void Menu(){
		var canvas = Make ("MenuCanvas");
		var menu = canvas.AddComponent<MenuGUIManager> ();
		menu.LiveView = Make ("LiveView", canvas);
		menu.MapView = Make ("MapView", canvas, false);
		menu.SettingsPanel = Make ("SettingsPanel", canvas, false);
		menu.QuitPanel = Make ("QuitPanel", canvas, false);
		menu.soundOn = Make ("SoundOn", menu.SettingsPanel, false);
		menu.soundOff = Make ("SoundOff", menu.SettingsPanel, false);
		menu.musicOn = Make ("MusicOn", menu.SettingsPanel, false);
		menu.musicOff = Make ("MusicOff", menu.SettingsPanel, false);
		// The loading slider sits inside a hidden LoadingPanel, and the level manager is handed
		// the same slider.
		menu.LevelLoader = Make ("LevelLoader", Make ("LoadingPanel", canvas, false)).AddComponent<Slider> ();
		var levels = menu.instance1 = canvas.AddComponent<GUIlevelManager> ();
		levels.levelSlider = menu.LevelLoader;
		levels.levelButtons = new GameObject[3];
		levels.unlocked = new Sprite[3];
		levels.current = new Sprite[3];
		for (int i = 0; i < 3; i++) {
			levels.levelButtons [i] = Make ("Level" + (i + 1), menu.MapView);
			// A sprite's name is what ToString returns, and the tests compare these names as
			// locked, unlocked and current.
			levels.levelButtons [i].AddComponent<Image> ().sprite = new Sprite { name = "locked" };
			levels.unlocked [i] = new Sprite { name = "unlocked" };
			levels.current [i] = new Sprite { name = "current" };
		}
		canvas.AddComponent<GUIEvents> ();
		Sounds ();
	}

	public static void Level(){
		var canvas = Make ("LevelCanvas");
		var control = canvas.AddComponent<LevelControl> ();
		control.playDialog = Make ("PlayDialog", canvas, false);
		control.joystick = Make ("Joystick", canvas, false);
		control.pauseDialog = Make ("PauseDialog", canvas, false);
		control.clearDialog = Make ("ClearDialog", canvas, false);
		control.failedDialog = Make ("FailedDialog", canvas, false);
		control.levelLoadingObj = Make ("LevelLoading", canvas, false);
		Make ("LoadingSlider", control.levelLoadingObj).AddComponent<Slider> ();
		control.Radar = Make ("Radar", canvas);
		control.Radar.AddComponent<IndicatorDistance> ();
		control.Map = Make ("MapView", canvas, false);
		var start = Make ("GameStart");
		var starter = start.AddComponent<GameStartManger> ();
		Audio (start, "start");
		starter.gamePlay = Make ("GamePlay", canvas, false);
		starter.menu = Make ("Menu", canvas, false);
		var hq = Make ("GHQ");
		hq.AddComponent<GHQCommunication> ();
		Audio (hq, "hq message");
		var scores = canvas.AddComponent<GameScores> ();
		scores.completeTime = Make ("ClearTime", control.clearDialog).AddComponent<Text> ();
		scores.failedTime = Make ("FailedTime", control.failedDialog).AddComponent<Text> ();
		var controls = Make ("Controls");
		var joystick = controls.AddComponent<JoystickControlsNew> ();
		joystick.inputControl = controls.AddComponent<InputControl> ();
		// The Joystick object starts hidden, yet Find still reaches its CNAbstractController, so
		// SetAxis commands work while it is hidden.
		joystick.MovementJoystick = control.joystick.AddComponent<CNAbstractController> ();
		canvas.AddComponent<GUIEvents> ();
		Sounds ();
		Make ("Env");

		var player = Make ("Player");
		player.tag = "Player";
		// A ray cast from the origin along +z hits this player, with Collider's default radius
		// 0.5, at t = 10 - 0.5 = 9.5.
		player.transform.position = new Vector3 (0, 0, 10);
		player.AddComponent<Collider> ();
		player.AddComponent<FPSPlayer> ();
		var rig = Make ("CameraRig", player);
		// The rig's Animator and the camera's blur start disabled; the death test checks that both
		// are on once the player dies.
		rig.AddComponent<Animator> ().enabled = false;
		rig.AddComponent<CameraClimber> ();
		var camera = Make ("MainCamera", rig);
		camera.tag = "MainCamera";
		camera.AddComponent<Camera> ();
		camera.AddComponent<MotionBlur> ().enabled = false;

		// The enemy stands at the origin facing +z, the player 10 m ahead.
		var enemy = Make ("Enemy");
		enemy.AddComponent<Animator> ();
		enemy.AddComponent<AnimationController> ();
		var attack = enemy.AddComponent<EnemyAttack> ();
		attack.muzzle = Make ("Muzzle", enemy, false);
		// A new Transform's forward is (0, 0, 1), so this child points from the enemy toward the
		// player.
		attack.forward = Make ("Forward", enemy).transform;
		attack.bulletTracer = enemy.AddComponent<ParticleEmitter> ();
		attack.fireSound = new AudioClip { name = "fire" };
		attack.reloadSound = new AudioClip { name = "reload" };
	}
}
