// The game's two scenes, built in code in place of the Unity editor's scene files: the objects, components,
// references and Inspector values the scripts look up. Art and sound are blank placeholders.
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the game's scenes in code, and Player calls a builder when its scene loads. Splash adds
/// only the SplashManager; Gameplay creates the camera, the managers, the UI tree under Canvas, the
/// character and eight pool prefabs, and fills in the script fields and Inspector values they read.
/// Every object starts as a root in Player.roots and is then moved under its parent by Make.
/// serverURL is filled in by Program.Start before any scene builds, and usernameInput is kept so
/// that Program's type command can reach the input field.
/// </summary>
public static class Scenes {

	public static string serverURL;
	public static InputField usernameInput;
	/// <summary>
	/// The order matters: the same three names give the child order under the character, under
	/// CorrectBinScreen and under each bin, and fill indexes 1 to 3 of pools.tags.
	/// </summary>
	static readonly string[] kinds = { "Banana", "MilkCarton", "Yoghurt" };

	public static void Splash() {
		Add<SplashManager>("SplashManager", null);
	}

	public static void Gameplay() {
		Camera camera = Add<Camera>("Main Camera", null);
		camera.gameObject.tag = "MainCamera";
		camera.transform.position = new Vector3(0, 3, -6);

		GeneralManager general = Add<GeneralManager>("GeneralManager", null);
		general.pointsAddedForCorrectBin = 10;
		general.pointsAddedForOtherObstacles = 1;
		general.pointsAddedForBonuses = 5;
		general.currentTimeScale = 1;
		// The ?? keeps the field's own starting value when Program.Start was given no address.
		general.serverURL = serverURL ?? general.serverURL;

		AudioManager audio = Add<AudioManager>("AudioManager", null);
		// Sound sets loop from the container's name, so only sources under the object named
		// exactly "BGM" loop.
		audio.bgmContainer = Make("BGM", audio.gameObject);
		audio.sfxContainer = Make("SFX", audio.gameObject);
		audio.gameplayBGM = Sound("GameplayBGM", audio.bgmContainer);
		audio.titleBGM = Sound("TitleBGM", audio.bgmContainer);
		audio.gameoverBGM = Sound("GameoverBGM", audio.bgmContainer);
		audio.hitObstacleSFX = Sound("HitObstacleSFX", audio.sfxContainer);
		audio.hitCorrectBinSFX = Sound("HitCorrectBinSFX", audio.sfxContainer);
		audio.changeLaneSFX = Sound("ChangeLaneSFX", audio.sfxContainer);
		audio.pressButtonSFX = Sound("PressButtonSFX", audio.sfxContainer);
		audio.countdownSFX = Sound("CountdownSFX", audio.sfxContainer);
		audio.countdownEndSFX = Sound("CountdownEndSFX", audio.sfxContainer);
		audio.bonusSFX = Sound("BonusSFX", audio.sfxContainer);

		UIManager ui = Add<UIManager>("UIManager", null);
		GameObject canvas = Make("Canvas", ui.gameObject);
		GameObject hud = Make("HUD", canvas);
		ui.scoreText = Label("ScoreText", hud, "");
		ui.fpsText = Label("FPSText", hud, "");
		ui.countdownContainer = Make("Countdown", canvas);
		for (int x = 3; x > 0; x--) {
			// Makes 3Text, 2Text and 1Text in that order; each starts at scale 0, which Show
			// prints.
			Label(x + "Text", ui.countdownContainer, "" + x).transform.localScale = Vector3.zero;
		}

		ui.titleScreen = Make("TitleScreen", canvas);
		GameObject title = Make("Base", ui.titleScreen);
		ui.highscoreTextTitleScreen = Label("HighscoreText", title, "");
		Add<Image>("HighscoreTitleText", title);
		Add<Button>("SubmitHighscoreButton", title);
		usernameInput = Add<InputField>("UsernameInput", title);
		// Inactive, so Show skips it, but the type command still writes to it through
		// usernameInput.
		usernameInput.gameObject.SetActive(false);
		// The delegate drops the edited string and calls OnEndEditWebKeyboard with no arguments.
		usernameInput.onEndEdit = delegate { ui.OnEndEditWebKeyboard(); };

		// LoseScreen fills the two Text fields of ui through its out parameters.
		ui.bananaLoseScreen = LoseScreen("BananaLoseScreen", canvas, out ui.highscoreTextBananaLoseScreen, out ui.currentScoreTextBananaLoseScreen);
		ui.milkCartonLoseScreen = LoseScreen("MilkCartonLoseScreen", canvas, out ui.highscoreTextMilkCartonLoseScreen, out ui.currentScoreTextMilkCartonLoseScreen);
		ui.yoghurtLoseScreen = LoseScreen("YoghurtLoseScreen", canvas, out ui.highscoreTextYoghurtLoseScreen, out ui.currentScoreTextYoghurtLoseScreen);

		ui.correctBinScreen = Hidden("CorrectBinScreen", canvas);
		// "Unused" is added before the kinds, so Banana, MilkCarton and Yoghurt sit at child
		// indexes 1 to 3, as they do in pools.tags.
		Hidden("Unused", ui.correctBinScreen).transform.localScale = Vector3.zero;
		ui.pauseMenu = Hidden("PauseMenu", canvas);
		GameObject pause = Make("Base", ui.pauseMenu);
		foreach (string kind in kinds) {
			Hidden(kind, ui.correctBinScreen).transform.localScale = Vector3.zero;
			Make(kind, pause);
		}

		ui.creditsScreen = Hidden("CreditsScreen", canvas);
		ui.howToPlayScreen = Hidden("HowToPlayScreen", canvas);
		// MobileText is inactive under an active Base, inside the inactive HowToPlayScreen.
		Hidden("MobileText", Make("Base", ui.howToPlayScreen));
		ui.leaderboardScreen = Hidden("LeaderboardScreen", canvas);
		GameObject leaderboard = Make("Base", ui.leaderboardScreen);
		Label("DebugText", leaderboard, "");
		// The rank column holds 1 to 10 on separate lines, while names and scores start empty.
		Label("NumberText", leaderboard, "1\n2\n3\n4\n5\n6\n7\n8\n9\n10");
		Label("NameText", leaderboard, "");
		Label("ScoreText", leaderboard, "");
		ui.settingsScreen = Hidden("SettingsScreen", canvas);
		GameObject settings = Make("Base", ui.settingsScreen);
		foreach (string toggle in new[] { "BGMToggleOn", "BGMToggleOff", "SFXToggleOn", "SFXToggleOff" }) {
			Make(toggle, settings);
		}

		Character character = Add<Character>("Character", null);
		// A box half a unit wide and deep and one unit tall, centred on the character's origin.
		character.gameObject.AddComponent<BoxCollider>().size = new Vector3(0.5f, 1, 0.5f);
		general.character = character;
		// As under CorrectBinScreen, the "Unused" child puts the three kinds at child indexes 1 to
		// 3.
		Make("Unused", character.gameObject);
		for (int x = 0; x < 3; x++) {
			// Each kind gets a child named "2D" that holds the Animator; Banana's sits at y 3.62
			// and the other two at 3.01.
			Add<Animator>("2D", Make(kinds[x], character.gameObject)).transform.localPosition = new Vector3(0, x == 0 ? 3.62f : 3.01f, 0);
		}

		PoolManager pools = Add<PoolManager>("PoolManager", null);
		pools.poolsParent = Make("Pools", null);
		pools.speed = 4;
		pools.tags = new[] { "Untagged", kinds[0], kinds[1], kinds[2] };
		// Eight separate copies of the same prefab are built, each a root object of its own.
		pools.pools = new GameObject[8];
		for (int x = 0; x < 8; x++) {
			pools.pools[x] = Pool();
		}
	}

	// An inactive prefab: a low obstacle in the middle lane and a bonus in lane 1 at z 10, the three lane bins at z 30.
	static GameObject Pool() {
		// Hidden keeps the prefab out of Show, and copies made by Instantiate start inactive as
		// well, because the clone copies activeSelf.
		GameObject pool = Hidden("Pool", null);
		GameObject obstacles = Make("Obstacles", Make("Ground", pool));
		Obstacle low = Add<Obstacle>("LowObstacle", obstacles);
		// The low obstacle is 0.8 tall, while each bin below is 3 tall.
		low.gameObject.AddComponent<BoxCollider>().size = new Vector3(0.5f, 0.8f, 0.5f);
		low.transform.localPosition = new Vector3(0, 0, 10);
		Bonus bonus = Add<Bonus>("Bonus", obstacles);
		bonus.gameObject.tag = "Bonus";
		// The stub collider treats the sphere as a box with half-size 0.25 on each axis.
		bonus.gameObject.AddComponent<SphereCollider>().radius = 0.25f;
		bonus.transform.localPosition = new Vector3(1, 0, 10);
		// Lanes run 1, 0, -1, so under Obstacles the bins follow LowObstacle and Bonus as children
		// 2, 3 and 4.
		for (int lane = 1; lane >= -1; lane--) {
			Obstacle bin = Add<Obstacle>("Bin", obstacles);
			bin.transform.localPosition = new Vector3(lane, 0, 30);
			bin.gameObject.AddComponent<BoxCollider>().size = new Vector3(0.5f, 3, 0.5f);
			// Each bin holds a hidden Shadow, then one hidden sprite per kind in kinds order.
			Hidden("Shadow", bin.gameObject).AddComponent<SpriteRenderer>();
			foreach (string kind in kinds) {
				Hidden(kind, bin.gameObject).AddComponent<SpriteRenderer>();
			}
		}
		return pool;
	}

	static GameObject Make(string name, GameObject parent) {
		// && binds tighter than ||, so a RectTransform is used when the parent has one or the name
		// is "Canvas"; every object under Canvas therefore gets one.
		GameObject o = parent && parent.transform is RectTransform || name == "Canvas" ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
		if (parent) {
			o.transform.parent = parent.transform;
			// The parent setter keeps the world position, so an object made at the origin under a
			// parent at (0, 3, -6) would get local (0, -3, 6); resetting the local position puts
			// it at the parent's origin.
			o.transform.localPosition = Vector3.zero;
		}
		return o;
	}

	static T Add<T>(string name, GameObject parent) where T : Component, new() {
		return Make(name, parent).AddComponent<T>();
	}

	static Text Label(string name, GameObject parent, string text) {
		Text label = Add<Text>(name, parent);
		label.text = text;
		return label;
	}

	static AudioSource Sound(string name, GameObject container) {
		AudioSource source = Add<AudioSource>(name, container);
		// Only sources that loop stay in isPlaying for as long as they play.
		source.loop = container.name == "BGM";
		// ChangeLaneSFX plays at 0.52, and every other source at 1.
		source.volume = name == "ChangeLaneSFX" ? 0.52f : 1;
		return source;
	}

	static GameObject Hidden(string name, GameObject parent) {
		GameObject hidden = Make(name, parent);
		hidden.SetActive(false);
		return hidden;
	}

	static GameObject LoseScreen(string name, GameObject canvas, out Text highscore, out Text score) {
		GameObject screen = Hidden(name, canvas);
		highscore = Label("HighscoreText", screen, "");
		// Both labels start empty and are the screen's only children.
		score = Label("ScoreText", screen, "");
		return screen;
	}
}
