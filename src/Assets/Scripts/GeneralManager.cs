/*
 * Holds the run state and connects the other managers: points, the time scale, audio settings, and
 * the online score and leaderboard requests. Start freezes time at zero, plays title music and
 * applies the saved audio settings; ResetGameToBeginning later starts a run by clearing positions,
 * counters and pools and setting the time scale to 1. The score flow keeps a USER_ID and a
 * Highscore in PlayerPrefs, and the coroutines report progress through UIManager text on the title
 * or leaderboard screen, waiting in real time because the game may be paused.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;

public class GeneralManager : MonoBehaviour {

	public static GeneralManager instance;

	public Character character;

	public int points;

	public int pointsAddedForCorrectBin;
	public int pointsAddedForOtherObstacles;
		public int pointsAddedForBonuses;

	/// <summary>
	/// Last nonzero time scale seen in Update; ResumeGame restores it after PauseGame sets zero.
	/// </summary>
	public float currentTimeScale;

	public JSONNode leaderboardJSONNode;

	public string serverURL = "https://game-scores.example/api/";

	// Use this for initialization
	void Awake () {

		instance = this;

	}

	void Start () {

		// The title screen runs with the game frozen until ResetGameToBeginning sets the time
		// scale to 1.
		Time.timeScale = 0;

		AudioManager.instance.PlayMusic (AudioManager.instance.titleBGM);

		InitSettingsStatus ();
	
	}
	
	// Update is called once per frame
	void Update () {

		if(Time.timeScale > 0) {

			currentTimeScale = Time.timeScale;

		}

	}

	public void InitSettingsStatus() {

		// PlayerPrefs.GetInt returns 0 for a missing key, so music and effects default to on, and
		// any nonzero value means off.
		if(PlayerPrefs.GetInt("BGM Settings") == 0) {

			// Exactly one of the On and Off toggles under the settings Base is shown, matching the
			// stored value.
			UIManager.instance.settingsScreen.transform.FindChild ("Base").gameObject.transform.FindChild ("BGMToggleOn").gameObject.SetActive (true);
			UIManager.instance.settingsScreen.transform.FindChild ("Base").gameObject.transform.FindChild ("BGMToggleOff").gameObject.SetActive (false);

			AudioManager.instance.UnmuteAllMusics ();

		} else {

			UIManager.instance.settingsScreen.transform.FindChild ("Base").gameObject.transform.FindChild ("BGMToggleOn").gameObject.SetActive (false);
			UIManager.instance.settingsScreen.transform.FindChild ("Base").gameObject.transform.FindChild ("BGMToggleOff").gameObject.SetActive (true);

			AudioManager.instance.MuteAllMusics ();

		}
		
		if(PlayerPrefs.GetInt("SFX Settings") == 0) {

			UIManager.instance.settingsScreen.transform.FindChild ("Base").gameObject.transform.FindChild ("SFXToggleOn").gameObject.SetActive (true);
			UIManager.instance.settingsScreen.transform.FindChild ("Base").gameObject.transform.FindChild ("SFXToggleOff").gameObject.SetActive (false);

			AudioManager.instance.UnmuteAllSounds ();

		} else {

			UIManager.instance.settingsScreen.transform.FindChild ("Base").gameObject.transform.FindChild ("SFXToggleOn").gameObject.SetActive (false);
			UIManager.instance.settingsScreen.transform.FindChild ("Base").gameObject.transform.FindChild ("SFXToggleOff").gameObject.SetActive (true);

			AudioManager.instance.MuteAllSounds ();
		}

	}

    public IEnumerator SubmitScoreFromTitleScreen()
    {

        // Nothing happens unless a positive highscore is stored; the submit button is disabled for
        // the rest of the flow.
        if (PlayerPrefs.GetInt("Highscore") > 0)
        {

            UIManager.instance.DeactivateButton(UIManager.instance.titleScreen.transform.FindChild("Base").gameObject.transform.FindChild("SubmitHighscoreButton").gameObject.GetComponent<Button>());

            UIManager.instance.HideHighscoreTitle();

            // A stored nonzero USER_ID skips the server request and opens the keyboard prefilled
            // with the saved name.
            if (PlayerPrefs.GetInt("USER_ID") != 0)
            {

                UIManager.instance.ChangeHighscoreTextAlignment(TextAnchor.MiddleCenter);
                UIManager.instance.ChangeHighscoreTextPosition(new Vector3(0, -861, 0));
                UIManager.instance.ShowDebugMessageOnTitleScreen("Skriv inn ditt navn...");

                UIManager.instance.ShowMobileKeyboard(PlayerPrefs.GetString("USER_NAME"));

            }
            else
            {

                UIManager.instance.ChangeHighscoreTextAlignment(TextAnchor.MiddleCenter);
                UIManager.instance.ChangeHighscoreTextPosition(new Vector3(0, -861, 0));
                UIManager.instance.ShowDebugMessageOnTitleScreen("Laster...");

                // Without an id, add.php is requested first, and its reply must be JSON with an
                // app_id field.
                string url = serverURL + "add.php";

                WWW idGet = new WWW(url);

                yield return idGet;

                if (!string.IsNullOrEmpty(idGet.error))
                {

                    Debug.Log("There was an error getting the USER ID: " + idGet.error);
                    UIManager.instance.ChangeHighscoreTextAlignment(TextAnchor.MiddleCenter);
                    UIManager.instance.ChangeHighscoreTextPosition(new Vector3(0, -861, 0));
                    UIManager.instance.ShowDebugMessageOnTitleScreen("Mangler Internett-tilgang.");

                    // The error message stays for 1.5 real seconds, then the highscore text, title
                    // and submit button are put back.
                    yield return StartCoroutine(CoroutineUtil.WaitForRealSeconds(1.5f));

                    UIManager.instance.ChangeHighscoreTextAlignment(TextAnchor.MiddleLeft);
                    UIManager.instance.ChangeHighscoreTextPosition(new Vector3(669f, -861, 0));
                    UIManager.instance.ShowDebugMessageOnTitleScreen("" + PlayerPrefs.GetInt("Highscore"));

                    UIManager.instance.ActivateButton(UIManager.instance.titleScreen.transform.FindChild("Base").gameObject.transform.FindChild("SubmitHighscoreButton").gameObject.GetComponent<Button>());
                    UIManager.instance.ShowHighscoreTitle();

                }
                else
                {

                    JSONNode node = JSON.Parse(idGet.text);
                    Debug.Log(idGet.text);
                    // app_id is read as a string and parsed to an int before being saved as
                    // USER_ID.
                    int user_id = int.Parse(node["app_id"].Value);
                    PlayerPrefs.SetInt("USER_ID", user_id);

                    Debug.Log("Succeed getting USER ID:" + PlayerPrefs.GetInt("USER_ID"));

                    UIManager.instance.ChangeHighscoreTextAlignment(TextAnchor.MiddleCenter);
                    UIManager.instance.ChangeHighscoreTextPosition(new Vector3(0, -861, 0));
                    UIManager.instance.ShowDebugMessageOnTitleScreen("Skriv inn ditt navn...");

                    UIManager.instance.ShowMobileKeyboard("Ditt navn");
                }

            }

        }

    }

	public IEnumerator SubmitScoreToServer() {

		// The request is a GET with app_id, a level taken from the current pool speed, the stored
		// Highscore and the name; only the name is URL-escaped.
		string url = serverURL + "score.php?app_id=" + PlayerPrefs.GetInt ("USER_ID") + "&level=" + PoolManager.instance.speed + "&score=" + PlayerPrefs.GetInt ("Highscore") + "&username=" + WWW.EscapeURL (PlayerPrefs.GetString ("USER_NAME"));

		WWW scorePost = new WWW(url);

		yield return scorePost;

		if(!string.IsNullOrEmpty(scorePost.error)) {
			
			Debug.Log(scorePost.error);

            // Each UI update checks that the title screen is still active, since the request and
            // the 1.5 second wait can outlast a screen change.
            if (UIManager.instance.titleScreen.activeSelf)
            {

                UIManager.instance.ChangeHighscoreTextAlignment(TextAnchor.MiddleCenter);
                UIManager.instance.ChangeHighscoreTextPosition(new Vector3(0, -861, 0));
                UIManager.instance.ShowDebugMessageOnTitleScreen("Lagring feilet.");

            }

			// Both the failure and success branches show a message, wait 1.5 real seconds, then
			// restore the highscore text and re-enable the submit button.
			yield return StartCoroutine (CoroutineUtil.WaitForRealSeconds(1.5f));

            if (UIManager.instance.titleScreen.activeSelf)
            {

                UIManager.instance.ChangeHighscoreTextAlignment(TextAnchor.MiddleLeft);
                UIManager.instance.ChangeHighscoreTextPosition(new Vector3(733.4f, -861, 0));
                UIManager.instance.ShowDebugMessageOnTitleScreen("" + PlayerPrefs.GetInt("Highscore"));

                UIManager.instance.ActivateButton(UIManager.instance.titleScreen.transform.FindChild("Base").gameObject.transform.FindChild("SubmitHighscoreButton").gameObject.GetComponent<Button>());
                UIManager.instance.ShowHighscoreTitle();

            }
            
		} else {

			Debug.Log ("Content after submitted: " + scorePost.text);

            if (UIManager.instance.titleScreen.activeSelf)
            {

                UIManager.instance.ChangeHighscoreTextAlignment(TextAnchor.MiddleCenter);
                UIManager.instance.ChangeHighscoreTextPosition(new Vector3(0, -861, 0));
                UIManager.instance.ShowDebugMessageOnTitleScreen("Lagret!");

            }

			yield return StartCoroutine (CoroutineUtil.WaitForRealSeconds(1.5f));

            if (UIManager.instance.titleScreen.activeSelf)
            {

                UIManager.instance.ChangeHighscoreTextAlignment(TextAnchor.MiddleLeft);
                UIManager.instance.ChangeHighscoreTextPosition(new Vector3(733.4f, -861, 0));
                UIManager.instance.ShowDebugMessageOnTitleScreen("" + PlayerPrefs.GetInt("Highscore"));

                UIManager.instance.ActivateButton(UIManager.instance.titleScreen.transform.FindChild("Base").gameObject.transform.FindChild("SubmitHighscoreButton").gameObject.GetComponent<Button>());
                UIManager.instance.ShowHighscoreTitle();

            }

		}

	}

	public IEnumerator GetLeaderboardInfo() {

		string url = serverURL + "leaderboard.php";

		WWW request = new WWW(url);

		// The rows are hidden and a loading message is shown before the request is awaited, so
		// stale rows are not visible in the meantime.
		UIManager.instance.HideNumberNameScoreTextOnLeaderboardScreen();
		UIManager.instance.ShowDebugMessageOnLeaderboardScreen ("Henter\ntopplisten...");

		yield return request;

		if(!string.IsNullOrEmpty(request.error)) {

			Debug.Log ("Failed in getting leaderboard info");
			UIManager.instance.ShowDebugMessageOnLeaderboardScreen ("Mangler\nInternett-tilgang.");

		} else {

			Debug.Log ("Succeed in getting leaderboard info");
			Debug.Log ("Content: " + request.text);

			// The parsed node is kept on the field as well as passed to UIManager for display.
			leaderboardJSONNode = JSON.Parse(request.text);

			UIManager.instance.HideDebugMessageOnLeaderboardScreen ();
			UIManager.instance.ShowNumberNameScoreTextOnLeaderboardScreen (leaderboardJSONNode);

		}

	}

	public void PauseGame() {

		Time.timeScale = 0;

    }

    public void ResumeGame() {

		// currentTimeScale is only updated while time runs, so resuming after a pause taken at
		// scale 1 returns to 1 rather than 0.
		Time.timeScale = instance.currentTimeScale;

    }

	public void AddPoints(int pointsAdded) {

		points += pointsAdded;

	}

	public void HighscoreCheck(int points) {

		// This only raises the stored value: with 40 stored, a run of 35 leaves 40.
		if(points > PlayerPrefs.GetInt("Highscore")) {

			PlayerPrefs.SetInt("Highscore", points);

		}

	}

	public void ResetGameToBeginning() {

		UIManager.instance.HideAllScreensAndMenus ();

		// The pools, camera and character are put back to x = 0, undoing the lane tweens, which
		// move these objects by relative offsets.
		PoolManager.instance.poolsParent.transform.position = Vector3.zero;
		Camera.main.transform.position = new Vector3(0, Camera.main.transform.position.y, Camera.main.transform.position.z);
		instance.character.gameObject.transform.position = new Vector3(0, instance.character.gameObject.transform.position.y, instance.character.gameObject.transform.position.z);


		PoolManager.instance.poolCounter = 0;
		PoolManager.instance.ResetPoolSpeed();
		points = 0;

		// Setting currentTimeScale too keeps a later ResumeGame at 1.
		Time.timeScale = 1;
		currentTimeScale = 1;

		instance.character.ResetCharacterPosition();
		PoolManager.instance.DestroyAllGameObjectsInPoolsParent();
		PoolManager.instance.GeneratePoolsAtTheBeginning();

		// Pitch returns to 1, clearing the increases Obstacle adds per passed obstacle, before
		// gameplay music starts and the other music in the container stops.
		AudioManager.instance.SetPitch(AudioManager.instance.gameplayBGM, 1);
		AudioManager.instance.PlayMusic(AudioManager.instance.gameplayBGM);

	}
}
