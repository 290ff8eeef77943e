using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test plays the game through the start's own scenes and typed commands; the scripts keep static instances,
// so the tests run one at a time.
public class GameTests : IDisposable {

	/// <summary>
	/// Indexed by kind ID minus 2, so carried kind 3 reads kinds[1], "MilkCarton"; the assertions
	/// use these names to find the kind's screen or pop-up line in the show text.
	/// </summary>
	static readonly string[] kinds = { "Banana", "MilkCarton", "Yoghurt" };
	/// <summary>
	/// Set only by Serve, so Dispose stops a server only in tests that started one.
	/// </summary>
	ScoreServer server;

	public GameTests() {
		// GetTempFileName makes a new empty file, so every test starts with no saved highscore,
		// settings or user id.
		PlayerPrefs.path = Path.GetTempFileName();
	}

	/// <summary>
	/// Stopping the listener makes GetContext throw in the server's thread, which ends its loop and
	/// releases the port.
	/// </summary>
	public void Dispose() {
		server?.Stop();
	}

	static Character character { get { return GeneralManager.instance.character; } }

	/// <summary>
	/// Port 0 lets the system pick an unused loopback port; the listener is stopped at once so the
	/// port is free again for the caller.
	/// </summary>
	static int FreePort() {
		TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		int port = ((IPEndPoint)listener.LocalEndpoint).Port;
		listener.Stop();
		return port;
	}

	// The address of a port where no server answers.
	static string Closed() {
		return "http://127.0.0.1:" + FreePort() + "/api/";
	}

	/// <summary>
	/// The URL ends in /api/ like the server's prefix, so the game's requests for add.php,
	/// score.php and leaderboard.php reach it.
	/// </summary>
	string Serve() {
		int port = FreePort();
		server = new ScoreServer(port);
		return "http://127.0.0.1:" + port + "/api/";
	}

	// Runs typed lines through the start and gives what `show` printed.
	static string Type(params string[] lines) {
		StringWriter output = new StringWriter();
		foreach (string line in lines) {
			// Each line is one command to the game's start; only show writes to output, so the
			// other commands add nothing to the returned text.
			Program.Command(line, output);
		}
		return output.ToString();
	}

	/// <summary>
	/// The wait of 1 s gets past the splash, which the first test shows gone by 0.6 s, so the title
	/// screen is up on return.
	/// </summary>
	static void Open(string serverURL = null) {
		Program.Start(serverURL ?? Closed());
		Type("wait 1");
	}

	/// <summary>
	/// The 2.5 s wait covers the countdown, which the countdown test shows ending by 2.6 s, so the
	/// track is moving when Play returns.
	/// </summary>
	static void Play() {
		Open();
		Type("click OnStartButtonTitleScreenClicked", "wait 2.5");
	}

	/// <summary>
	/// At most 6000 frames, which is 100 simulated seconds at Player.step; the final assert makes a
	/// condition that never holds fail the test instead of passing silently.
	/// </summary>
	static void WaitUntil(Func<bool> condition) {
		for (int x = 0; x < 6000 && !condition(); x++) {
			Player.Frame();
		}
		Assert.True(condition());
	}

	/// <summary>
	/// The first pool under poolsParent, its first child, then the child named Obstacles;
	/// HitRightBin and the obstacle tests all read this one pool.
	/// </summary>
	static Transform Obstacles() {
		return PoolManager.instance.poolsParent.transform.GetChild(0).GetChild(0).FindChild("Obstacles");
	}

	static float X(Component component) {
		return component.transform.position.x;
	}

	/// <summary>
	/// Single throws unless exactly one Bin in the pool is active, the count the pool test checks
	/// for every new pool.
	/// </summary>
	static Obstacle ActiveBin() {
		Transform obstacles = Obstacles();
		return Enumerable.Range(0, obstacles.childCount).Select(x => obstacles.GetChild(x)).Single(t => t.gameObject.name == "Bin" && t.gameObject.activeSelf).GetComponent<Obstacle>();
	}

	/// <summary>
	/// In the 3D view key A raises x and key D lowers it, as the lane test shows; two steps cover
	/// the widest move, from one edge lane at 1 or -1 to the other, and the 0.2 s wait lets each
	/// move finish.
	/// </summary>
	static void MoveTo(float x) {
		for (int step = 0; step < 2 && Math.Abs(X(character) - x) > 0.01f; step++) {
			Type(X(character) < x ? "key A" : "key D", "wait 0.2");
		}
	}

	// Dodges the low obstacle, then runs into the pool's bin, made of the carried kind.
	static Obstacle HitRightBin() {
		Play();
		Type("key D");
		Obstacle bin = ActiveBin();
		// Copying the carried kind into the bin makes it the right bin whichever kind the pool
		// gave it.
		bin.currentKindID = character.currentKindID;
		// Changing lanes only once the low obstacle is behind the character, at z below 0, keeps
		// the move toward the bin from running into it.
		WaitUntil(() => Obstacles().FindChild("LowObstacle").position.z < 0);
		MoveTo(X(bin));
		WaitUntil(() => UIManager.instance.correctBinScreen.activeSelf);
		return bin;
	}

	[Fact]
	public void StartOpensOnTheSplashThenTheTitleWithTheSavedHighscoreAndSettings() {
		PlayerPrefs.SetInt("Highscore", 42);
		PlayerPrefs.SetInt("BGM Settings", 1);
		PlayerPrefs.SetInt("SFX Settings", 1);
		Program.Start(Closed());
		// At 0.4 s the splash is still up; by 0.6 s the Gameplay scene has replaced it with the
		// title.
		Assert.Contains("SplashManager", Type("wait 0.4", "show"));
		string shown = Type("wait 0.2", "show");
		Assert.Equal("Gameplay", Application.loadedLevelName);
		Assert.Contains("TitleScreen", shown);
		Assert.Contains("text HighscoreText: 42", shown);
		// A saved BGM setting of 1 shows as volume 0 here, and the SFX setting of 1 zeroes the
		// lane sound below.
		Assert.Contains("playing TitleBGM volume 0 pitch 1", shown);
		Assert.Contains("timeScale 0", shown);
		Assert.Equal(0, AudioManager.instance.changeLaneSFX.volume);
	}

	[Fact]
	public void StartButtonCountsDownWhileTimeStandsStillThenTheTrackMoves() {
		Open();
		string counting = Type("click OnStartButtonTitleScreenClicked", "wait 0.3", "show");
		Assert.DoesNotContain("TitleScreen", counting);
		Assert.Contains("playing GameplayBGM", counting);
		Assert.Contains("playing CountdownSFX", counting);
		// The regex needs a scale starting with a nonzero digit, so the 3 of the countdown must be
		// visible, while timeScale stays 0.
		Assert.Matches("3Text .* scale [1-9]", counting);
		Assert.Contains("timeScale 0", counting);
		// At 1.6 s the countdown end sound plays; 1 s later time runs and the track has moved more
		// than 1 unit toward negative z.
		Assert.Contains("playing CountdownEndSFX", Type("wait 1.3", "show"));
		float z = PoolManager.instance.poolsParent.transform.position.z;
		string running = Type("wait 1", "show");
		Assert.Contains("timeScale 1", running);
		Assert.Contains("text ScoreText: 0", running);
		// The reading follows from every simulated frame lasting the same Player.step.
		Assert.Contains("text FPSText: 59.99", running);
		Assert.True(PoolManager.instance.poolsParent.transform.position.z < z - 1);
	}

	[Fact]
	public void LaneKeysAndSwipesMoveOneLaneWithTheLaneSoundAndTheEdgesHold() {
		Play();
		Assert.Contains("playing ChangeLaneSFX volume 0.52", Type("key D", "show"));
		Type("wait 0.2", "key RightArrow", "wait 0.2");
		// From the middle lane D moves to -1, and RightArrow at the edge leaves it there; the left
		// keys then go back past 0 to the other edge at 1.
		Assert.Equal(-1, X(character), 3);
		Type("swipe -200 10", "wait 0.2", "key A", "wait 0.2", "key LeftArrow", "wait 0.2");
		Assert.Equal(1, X(character), 3);
		// Swipes move lanes the same way as keys: a swipe with negative x acts like A, one with
		// positive x like D.
		Type("swipe 200 -10", "wait 0.2");
		Assert.Equal(0, X(character), 3);
	}

	[Fact]
	public void LaneKeysDoNothingWhileCountingDownPausedOrLost() {
		Open();
		// The D during the countdown and the A while paused are both ignored, so the character
		// stays at 0.
		Type("click OnStartButtonTitleScreenClicked", "key D", "wait 2.5", "key P", "key A", "wait 0.2");
		Assert.Equal(0, X(character), 3);
		Type("key P", "wait 2.5");
		// After resuming, the character stays in the middle lane until it hits an obstacle, which
		// drops speed to 0; the later D is then ignored too.
		WaitUntil(() => PoolManager.instance.speed == 0);
		Type("key D", "wait 0.2");
		Assert.Equal(0, X(character), 3);
	}

	[Fact]
	public void UpwardSwipeJumpsOverALowObstacle() {
		Play();
		Transform low = Obstacles().FindChild("LowObstacle");
		// Swiping up once the low obstacle is within 1.2 units makes the jump cover it.
		WaitUntil(() => low.position.z < 1.2f);
		Type("swipe 0 200");
		Transform sprite = character.transform.GetChild(character.currentKindID - 1).FindChild("2D");
		// During the jump the collider centre is lifted to 1 and the sprite shown for the carried
		// kind is above 5.
		Assert.Equal(1, character.GetComponent<BoxCollider>().center.y);
		Assert.Equal("Jump", sprite.GetComponent<Animator>().state);
		Assert.True(sprite.localPosition.y > 5);
		Type("wait 0.6");
		Assert.Equal(0, character.GetComponent<BoxCollider>().center.y);
		Assert.True(sprite.localPosition.y < 4);
		// After 0.6 s the character is down again, still running at speed 4, and the passed
		// obstacle has given 1 point.
		Assert.Equal(4, PoolManager.instance.speed);
		Assert.Equal(1, GeneralManager.instance.points);
	}

	[Fact]
	public void PoolBehindIsDroppedAndANewOneMade36AheadFromTheFirstFourWhileFewHavePassed() {
		Play();
		// With the character's collider off nothing can end the run, so four pools can pass.
		character.GetComponent<BoxCollider>().enabled = false;
		Transform pools = PoolManager.instance.poolsParent.transform;
		for (int passed = 0; passed < 4; passed++) {
			Transform first = pools.GetChild(0), second = pools.GetChild(1);
			// A destroyed Transform compares as false, so this waits until the front pool is gone.
			WaitUntil(() => !first);
			Assert.Equal(2, pools.childCount);
			Assert.Same(second, pools.GetChild(0));
			// The replacement pool sits 36 units past the one now in front and is one of the first
			// four pool prefabs.
			Assert.Equal(second.position.z + 36, pools.GetChild(1).position.z, 3);
			Assert.Contains(pools.GetChild(1).gameObject.name, new[] { "Pool1", "Pool2", "Pool3", "Pool4" });
			Transform obstacles = pools.GetChild(1).GetChild(0).FindChild("Obstacles");
			Assert.Equal(1, Enumerable.Range(0, obstacles.childCount).Count(x => obstacles.GetChild(x).gameObject.activeSelf && obstacles.GetChild(x).gameObject.name == "Bin"));
		}
	}

	[Fact]
	public void PassedObstaclesScoreSpeedUpRaiseThePitchAndLoseTheirColliders() {
		Play();
		Transform low = Obstacles().FindChild("LowObstacle"), bonus = Obstacles().FindChild("Bonus");
		Type("key D");
		WaitUntil(() => low.position.z < 0);
		// The extra 0.1 s lets the passed obstacle be counted before the checks.
		Type("wait 0.1");
		Assert.Equal(1, GeneralManager.instance.points);
		// Passing speeds the game up by raising timeScale and the music pitch above 1, and turns
		// off the colliders of the low obstacle and the bonus.
		Assert.True(Time.timeScale > 1);
		Assert.True(AudioManager.instance.gameplayBGM.pitch > 1);
		Assert.False(low.GetComponent<BoxCollider>().enabled);
		Assert.False(bonus.GetComponent<SphereCollider>().enabled);
	}

	[Fact]
	public void SpeedAndPitchAreCapped() {
		Play();
		PoolManager.instance.AddSpeed(100);
		// timeScale tracks speed over the base speed of 4, so adding 100 stops at the cap of 7.4 /
		// 4, about 1.85.
		Assert.Equal(7.4f / 4, Time.timeScale, 3);
		AudioManager.instance.AddPitch(AudioManager.instance.gameplayBGM, 1);
		Assert.Equal(1.2f, AudioManager.instance.gameplayBGM.pitch);
	}

	[Fact]
	public void RightBinScoresPopsUpTheKindAndChangesTheCarriedKind() {
		Obstacle bin = HitRightBin();
		int kind = bin.currentKindID;
		string shown = Type("wait 0.2", "show");
		Assert.Contains("playing HitCorrectBinSFX", shown);
		// The pop-up line right after CorrectBinScreen names the bin's kind; 1 s later it is gone.
		Assert.Matches("CorrectBinScreen .*\n *" + kinds[kind - 2] + " .* scale", shown);
		Assert.Equal(11, GeneralManager.instance.points);
		// The carried kind changes and the hit bin is deactivated.
		Assert.NotEqual(kind, character.currentKindID);
		Assert.False(bin.gameObject.activeSelf);
		Assert.DoesNotMatch("CorrectBinScreen .*\n *" + kinds[kind - 2], Type("wait 1", "show"));
	}

	[Fact]
	public void BonusDisappearsWithItsSoundAndPoints() {
		Play();
		Transform bonus = Obstacles().FindChild("Bonus");
		// Key A moves into the bonus's lane; picking it up deactivates it and gives 5 points.
		Type("key A");
		WaitUntil(() => !bonus.gameObject.activeSelf);
		Assert.Contains("playing BonusSFX", Type("show"));
		Assert.Equal(5, GeneralManager.instance.points);
	}

	[Theory]
	[InlineData(0, 7)]
	[InlineData(10, 10)]
	public void HittingAnObstacleStopsTheTrackAndShowsTheLoseScreenSavingABeatenHighscore(int highscore, int expected) {
		PlayerPrefs.SetInt("Highscore", highscore);
		Play();
		GeneralManager.instance.AddPoints(7);
		WaitUntil(() => PoolManager.instance.speed == 0);
		float z = PoolManager.instance.poolsParent.transform.position.z;
		string shown = Type("wait 0.1", "show");
		// Speed 0 stops the track, so its z is the same after another 0.1 s.
		Assert.Equal(z, PoolManager.instance.poolsParent.transform.position.z);
		// The lose screen is named after the carried kind, with the score text two lines below its
		// line.
		Assert.Matches(kinds[character.currentKindID - 2] + "LoseScreen .*\n.*\n.*ScoreText", shown);
		Assert.Contains("text HighscoreText: " + expected + "\ntext ScoreText: 7", shown);
		Assert.Contains("playing GameoverBGM", shown);
		Assert.Contains("playing HitObstacleSFX", shown);
		Assert.Equal(expected, PlayerPrefs.GetInt("Highscore"));
	}

	[Fact]
	public void RetryResetsTheRunAndCountsDownAgain() {
		Play();
		// The bonus plus the passed low obstacle make the 6 points; key D then leads into an
		// obstacle.
		Type("key A");
		WaitUntil(() => GeneralManager.instance.points == 6);
		Type("key D");
		WaitUntil(() => PoolManager.instance.speed == 0);
		string shown = Type("click OnRetryButtonClicked", "show");
		Assert.DoesNotContain("LoseScreen", shown);
		Assert.Contains("text ScoreText: 0", Type("wait 0.1", "show"));
		Assert.Equal(0, X(character));
		// Retry puts the character back in lane 2, the middle one at x 0, resets camera, track and
		// pitch, and starts the countdown again.
		Assert.Equal(2, character.currentLaneID);
		Assert.Equal(0, X(Camera.main));
		Assert.Equal(0, PoolManager.instance.poolsParent.transform.position.z);
		Assert.Equal(1, AudioManager.instance.gameplayBGM.pitch);
		Assert.True(UIManager.instance.IsCountDownActive());
		Assert.Contains("timeScale 1", Type("wait 2.5", "show"));
		Assert.Equal(4, PoolManager.instance.speed);
	}

	[Theory]
	[InlineData("click OnBackToTitleButtonClicked")]
	[InlineData("key Escape")]
	public void LoseScreenGoesBackToTheTitle(string command) {
		Play();
		WaitUntil(() => PoolManager.instance.speed == 0);
		string shown = Type(command, "wait 0.1", "show");
		Assert.Contains("TitleScreen", shown);
		Assert.DoesNotContain("LoseScreen", shown);
		Assert.Contains("playing TitleBGM", shown);
	}

	[Theory]
	[InlineData("key P", "key P")]
	[InlineData("key Escape", "key Escape")]
	[InlineData("click OnPauseButtonClicked", "click OnResumeButtonClicked")]
	public void PauseStopsTimeAndResumesThroughTheCountdown(string pause, string resume) {
		Play();
		string paused = Type(pause, "show");
		// The pause menu shows a Base line, then the carried kind's line, then another capitalised
		// line.
		Assert.Matches("PauseMenu .*\n.*Base .*\n *" + kinds[character.currentKindID - 2] + " .*\n *[A-Z]", paused);
		Assert.Contains("timeScale 0", paused);
		// P and Escape during the resume countdown are ignored: the menu stays hidden and time
		// stays stopped until the countdown ends.
		string counting = Type(resume, "wait 0.3", "key P", "key Escape", "show");
		Assert.DoesNotContain("PauseMenu", counting);
		Assert.Contains("timeScale 0", counting);
		Assert.Contains("timeScale 1", Type("wait 2", "show"));
	}

	[Fact]
	public void ContinueHidesTheRightBinScreenAndResumesThroughTheCountdown() {
		HitRightBin();
		string shown = Type("click OnContinueButtonCorrectBinScreenClicked", "show");
		Assert.DoesNotContain("CorrectBinScreen", shown);
		Assert.Contains("timeScale 0", shown);
		Assert.Contains("timeScale 1", Type("wait 2.5", "show"));
	}

	[Fact]
	public void SettingsShowTheSavedTogglesMuteAndUnmuteAndApplyAtTheNextStart() {
		Open();
		string shown = Type("click OnSettingsButtonClicked", "show");
		// The fresh prefs file shows both toggles on.
		Assert.Contains("BGMToggleOn", shown);
		Assert.DoesNotContain("SFXToggleOff", shown);
		// Clicking a toggle with 0 turns it off and mutes that group; both stay off after the game
		// is started again by the second Open.
		shown = Type("click OnToggleBGMClicked 0", "click OnToggleSFXClicked 0", "show");
		Assert.Contains("BGMToggleOff", shown);
		Assert.Contains("playing TitleBGM volume 0", shown);
		Open();
		shown = Type("click OnSettingsButtonClicked", "show");
		Assert.Contains("SFXToggleOff", shown);
		Assert.Contains("playing TitleBGM volume 0", shown);
		Assert.Equal(0, AudioManager.instance.changeLaneSFX.volume);
		Type("click OnToggleBGMClicked 1", "click OnToggleSFXClicked 1");
		// Turning the toggles back on restores volume 1, except the lane sound, which goes back to
		// 0.52.
		Assert.Equal(1, AudioManager.instance.titleBGM.volume);
		Assert.Equal(1, AudioManager.instance.bonusSFX.volume);
		Assert.Equal(0.52f, AudioManager.instance.changeLaneSFX.volume);
	}

	[Fact]
	public void ScreensOpenAndCloseByButtonOrEscapeAndEscapeOnTheBareTitleQuits() {
		Open();
		Assert.Contains("MobileText", Type("click OnHowToPlayButtonClicked", "show"));
		Assert.DoesNotContain("HowToPlayScreen", Type("key Escape", "show"));
		Assert.Contains("CreditsScreen", Type("click OnCreditsButtonClicked", "show"));
		Assert.DoesNotContain("CreditsScreen", Type("click OnBackToTitleFromCreditsClicked", "show"));
		Assert.DoesNotContain("SettingsScreen", Type("click OnSettingsButtonClicked", "key Escape", "show"));
		Assert.DoesNotContain("LeaderboardScreen", Type("click OnLeaderboardButtonClicked", "key Escape", "show"));
		Assert.False(Player.quit);
		// Escape closes an open screen first; only on the title with nothing open does it set
		// Player.quit.
		Type("key Escape");
		Assert.True(Player.quit);
	}

	[Fact]
	public void LeaderboardListsTheServersBestNamesCutAt20Characters() {
		string url = Serve();
		// Both scores are sent straight to the server before the game opens; the server ignores
		// level and keys each score by app_id.
		new WWW(url + "score.php?app_id=1&level=4&score=50&username=Kari");
		new WWW(url + "score.php?app_id=2&level=4&score=90&username=" + WWW.EscapeURL("Ola Nordmann fra Nordkapp"));
		Open(url);
		Assert.Contains("text DebugText: Henter\\ntopplisten...", Type("click OnLeaderboardButtonClicked", "show"));
		string shown = Type("wait 0.1", "show");
		Assert.DoesNotContain("DebugText", shown);
		// Names are cut to 20 characters, so "Ola Nordmann fra Nordkapp" shows as "Ola Nordmann
		// fra Nor", listed above Kari because 90 beats 50.
		Assert.Contains("text NameText: Ola Nordmann fra Nor\\nKari\\n\\n", shown);
		Assert.Contains("text ScoreText: 90\\n50\\n\\n", shown);
	}

	[Fact]
	public void LeaderboardWithoutTheServerSaysInternetIsMissing() {
		Open();
		// With no server listening the request fails and the leaderboard shows the
		// missing-internet message.
		Assert.Contains("text DebugText: Mangler\\nInternett-tilgang.", Type("click OnLeaderboardButtonClicked", "wait 0.1", "show"));
	}

	[Fact]
	public void SubmittedHighscoreIsListedUnderTheTypedNameAndTheUserIdIsKept() {
		string url = Serve();
		PlayerPrefs.SetInt("Highscore", 30);
		Open(url);
		string shown = Type("click OnSubmitScoreButtonTitleScreenClicked", "show");
		// Submitting hides the button and shows a loading text, then asks for a name on the touch
		// keyboard with its default text.
		Assert.DoesNotContain("SubmitHighscoreButton", shown);
		Assert.Contains("text HighscoreText: Laster...", shown);
		Assert.Contains("text HighscoreText: Skriv inn ditt navn...", Type("wait 0.1", "show"));
		Assert.Equal("Ditt navn", TouchScreenKeyboard.current.text);
		Assert.Contains("text HighscoreText: Lagret!", Type("type Kari", "wait 0.1", "show"));
		// The saved message stays for under 1.6 s before the highscore and the button come back.
		shown = Type("wait 1.6", "show");
		Assert.Contains("text HighscoreText: 30", shown);
		Assert.Contains("SubmitHighscoreButton", shown);
		Assert.Contains("text NameText: Kari\\n", Type("click OnLeaderboardButtonClicked", "wait 0.1", "show"));
		Type("click OnBackToTitleFromLeaderboardClicked", "click OnSubmitScoreButtonTitleScreenClicked");
		Assert.Equal("Kari", TouchScreenKeyboard.current.text);
		// The stored id is 1 because add.php on a fresh server gives ++lastId, starting from 0;
		// the kept name fills the keyboard on the next submit.
		Assert.Equal(1, PlayerPrefs.GetInt("USER_ID"));
	}

	[Fact]
	public void SubmitDoesNothingWithoutAHighscoreAndSaysWhenTheServerFails() {
		Open();
		// With no highscore saved the click changes nothing and the button stays.
		Assert.Contains("SubmitHighscoreButton", Type("click OnSubmitScoreButtonTitleScreenClicked", "wait 0.1", "show"));
		PlayerPrefs.SetInt("Highscore", 30);
		Assert.Contains("text HighscoreText: Mangler Internett-tilgang.", Type("click OnSubmitScoreButtonTitleScreenClicked", "wait 0.1", "show"));
		string shown = Type("wait 1.6", "show");
		Assert.Contains("text HighscoreText: 30", shown);
		Assert.Contains("SubmitHighscoreButton", shown);
		PlayerPrefs.SetInt("USER_ID", 5);
		// With a USER_ID already saved the submit gets as far as the name, and the failing save
		// gives its own message rather than the missing-internet one.
		Assert.Contains("text HighscoreText: Lagring feilet.", Type("click OnSubmitScoreButtonTitleScreenClicked", "type Kari", "wait 0.1", "show"));
	}

	[Fact]
	public void WebNameFieldSavesTheNameSubmitsTheScoreAndHides() {
		string url = Serve();
		PlayerPrefs.SetInt("Highscore", 30);
		Open(url);
		// ShowWebKeyboard shows the username field filled with the given text; typing ends the
		// edit through onEndEdit.
		Assert.Contains("UsernameInput", Type("click ShowWebKeyboard Ditt navn", "show"));
		Assert.Equal("Ditt navn", Scenes.usernameInput.text);
		string shown = Type("type Ola", "show");
		Assert.DoesNotContain("UsernameInput", shown);
		Assert.Contains("text HighscoreText: Laster...", shown);
		Assert.Contains("text HighscoreText: Lagret!", Type("wait 0.1", "show"));
		// Ending the edit hides the field, saves the name under USER_NAME and submits the
		// highscore under it.
		Assert.Equal("Ola", PlayerPrefs.GetString("USER_NAME"));
		Assert.Contains("text NameText: Ola\\n", Type("click OnLeaderboardButtonClicked", "wait 0.1", "show"));
	}

	[Fact]
	public void In2DTheCameraMovesWithTheCharacter() {
		Play();
		// Switching on is2D makes the camera follow the character's x, so one D move puts both at
		// 1.
		character.is2D = true;
		Type("key D", "wait 0.2");
		Assert.Equal(1, X(character), 3);
		Assert.Equal(1, X(Camera.main), 3);
	}

	[Fact]
	public void Character2DSwipesShiftTheTrackThreeUnitsALane() {
		// A scene built here holds only a PoolManager, disabled so its Update does not move the
		// track, and a Character2D.
		Player.scenes["Character2D"] = () => {
			PoolManager pools = new GameObject("PoolManager").AddComponent<PoolManager>();
			pools.poolsParent = new GameObject("Pools");
			pools.enabled = false;
			new GameObject("Character2D").AddComponent<Character2D>();
		};
		Player.Boot("Character2D");
		// Each lane is 3 units and the edges hold: two right swipes go 0 to -3 and stay, two left
		// swipes go back through 0 to 3.
		Type("swipe 200 0", "wait 0.2", "swipe 200 0", "wait 0.2");
		Assert.Equal(-3, X(PoolManager.instance.poolsParent.transform), 3);
		Type("swipe -200 0", "wait 0.2", "swipe -200 0", "wait 0.2");
		Assert.Equal(3, X(PoolManager.instance.poolsParent.transform), 3);
	}

	[Fact]
	public void AudioManagerPlaysOneMusicAtATimeAndStopsAllSounds() {
		Open();
		AudioManager audio = AudioManager.instance;
		// Starting the gameplay music stops the title music.
		audio.PlayMusic(audio.gameplayBGM);
		Assert.False(audio.titleBGM.isPlaying);
		audio.PlaySound(audio.bonusSFX);
		audio.PlaySound(audio.hitObstacleSFX);
		audio.StopAllSounds();
		string shown = Type("show");
		Assert.Contains("playing GameplayBGM", shown);
		// No sound effect shows as playing after StopAllSounds, while the music keeps playing
		// until StopAllMusics.
		Assert.DoesNotContain("SFX volume", shown);
		audio.StopAllMusics();
		Assert.DoesNotContain("playing", Type("show"));
	}
}
