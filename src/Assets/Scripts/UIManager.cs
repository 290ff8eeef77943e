/*
 * Drives the game's screen-level UI from a scene-wide singleton. Every frame it refreshes the
 * score and frame-rate readouts. It maps the P, Escape and Backspace keys onto the same handlers
 * the on-screen buttons call, and it shows or hides the title, pause, lose, leaderboard, settings,
 * credits and how-to-play panels by toggling their GameObjects. Game state flows through
 * GeneralManager (points, pause and resume, character kind, score submission) and sounds go
 * through AudioManager. Starting, retrying, continuing and resuming play each run ShowCountdown,
 * which freezes Time.timeScale, animates three number texts with unscaled HOTween tweens, and
 * restores the manager's time scale only when the last tween completes.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using Holoville.HOTween;
using SimpleJSON;


public class UIManager : MonoBehaviour {

	/// <summary>
	/// Assigned in Awake, so if several UIManagers exist, the last one to wake is the one other
	/// scripts reach through this field.
	/// </summary>
	public static UIManager instance;

    public Text scoreText;
    public Text fpsText;

    public Text highscoreTextTitleScreen;
    public Text highscoreTextBananaLoseScreen;
    public Text highscoreTextMilkCartonLoseScreen;
    public Text highscoreTextYoghurtLoseScreen;

    public Text currentScoreTextBananaLoseScreen;
    public Text currentScoreTextMilkCartonLoseScreen;
    public Text currentScoreTextYoghurtLoseScreen;

    public GameObject countdownContainer;
    public GameObject bananaLoseScreen;
    public GameObject milkCartonLoseScreen;
    public GameObject yoghurtLoseScreen;
    public GameObject correctBinScreen;
    public GameObject titleScreen;
    public GameObject pauseMenu;
    public GameObject creditsScreen;
    public GameObject leaderboardScreen;
    public GameObject howToPlayScreen;
    public GameObject settingsScreen;

    /// <summary>
    /// Counts the completed scale-down tweens of the "3" and "2" texts within one countdown, so
    /// OnCompleteScalingDownCountDown can choose which sound to play; OnCompleteCountDown resets it
    /// to 0.
    /// </summary>
    private int countdownCounter = 0;
    /// <summary>
    /// Set by ShowMobileKeyboard and polled in Update until the keyboard reports done, then cleared
    /// so the name is saved and the score submitted once per opened keyboard.
    /// </summary>
    private bool isKeyboardOpened = false;
    private TouchScreenKeyboard keyboard;

	void Awake()
	{
		instance = this;
	}

	// Use this for initialization
	void Start () {
        // Concatenating with an empty string turns the stored int into text; PlayerPrefs.GetInt
        // yields 0 when no "Highscore" key has been saved yet.
        highscoreTextTitleScreen.text = "" + PlayerPrefs.GetInt("Highscore");
	}
	
	// Update is called once per frame
	void Update () {
        scoreText.text = "" + GeneralManager.instance.points;
        // Frames per second as the reciprocal of the smoothed frame time; for example, 0.016 s per
        // frame shows as 62.5.
        fpsText.text = "" + 1 / Time.smoothDeltaTime;

        CheckBackButton();

        if (isKeyboardOpened)
        {
            // The touch keyboard is polled rather than called back, so nothing happens until the
            // frame in which the user confirms the input.
            if (keyboard.done)
            {
                PlayerPrefs.SetString("USER_NAME", keyboard.text);

                if (titleScreen.activeSelf)
                {
                    ShowDebugMessageOnTitleScreen("Laster...");
                }

                Debug.Log("Submitting score");
                StartCoroutine(GeneralManager.instance.SubmitScoreToServer());

                // Cleared after starting the coroutine so the still-done keyboard does not trigger
                // another submission on the next frame.
                isKeyboardOpened = false;
            }
        }
	}

    /// <summary>
    /// P toggles pause only during play, meaning while no title or lose screen is showing. Escape
    /// and Backspace act as a back key: on the title they close the first open sub-panel in the
    /// order settings, leaderboard, credits, how-to-play, and quit if none is open; otherwise they
    /// resume from pause, reload from a lose screen, or pause during play.
    /// </summary>
    public void CheckBackButton()
    {
        if (Input.GetKeyDown(KeyCode.P))
        {
            // Key presses are ignored while any countdown number is visible, so they cannot
            // interleave with the running ShowCountdown coroutine, which sets Time.timeScale
            // itself when it ends.
            if(IsCountDownActive())
            {
                return;
            }

            if (!titleScreen.activeSelf && !bananaLoseScreen.activeSelf && !milkCartonLoseScreen.activeSelf && !yoghurtLoseScreen.activeSelf)
            {
                if (!pauseMenu.activeSelf)
                {
                    OnPauseButtonClicked();
                }
                else
                {
                    OnResumeButtonClicked();
                }   
            }
        }

        if (Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(KeyCode.Backspace))
        {
            if (IsCountDownActive())
            {
                return;
            }
                
            if (titleScreen.activeSelf)
            {
                // Settings and credits are null-checked, so scenes may leave them unassigned;
                // leaderboardScreen and howToPlayScreen are read without a check and must be
                // assigned.
                if (settingsScreen != null && settingsScreen.activeSelf)
                {
                    OnBackToTitleFromSettingsClicked();
                }
                else if (leaderboardScreen.activeSelf)
                {
                    OnBackToTitleFromLeaderboardClicked();
                }
                else if (creditsScreen != null && creditsScreen.activeSelf)
                {
                    OnBackToTitleFromCreditsClicked();
                }
                else if (howToPlayScreen.activeSelf)
                {
                    OnBackToTitleFromHowToPlayClicked();
                }
                else
                {
                    Debug.Log("Quit");
                    // Reached only when the title screen has no sub-panel open; Application.Quit
                    // has no effect inside the Unity editor.
                    Application.Quit();
                }
            }
            else if (pauseMenu.activeSelf)
            {
                OnResumeButtonClicked();
            }
            else if (bananaLoseScreen.activeSelf || milkCartonLoseScreen.activeSelf || yoghurtLoseScreen.activeSelf)
            {
                OnBackToTitleButtonClicked();
            }
            else
            {
                // Gameplay case; OnPauseButtonClicked itself returns early when the time scale is
                // already near zero.
                OnPauseButtonClicked();
            }
        }
    }

    /// <summary>
    /// Tests the visual state instead of a flag: the countdown counts as active while any child of
    /// the container has an x scale above 0.01. The countdown tweens end at scale 0, so this turns
    /// false once they finish, and it is false for a container with no children.
    /// </summary>
    public bool IsCountDownActive()
    {
        for (int x = 0; x < countdownContainer.transform.childCount; x++)
        {
            if (countdownContainer.transform.GetChild(x).gameObject.GetComponent<RectTransform>().localScale.x > 0.01f)
            {
                return true;
            }
        }

        return false;
    }

    public void ShowMobileKeyboard(string placeHolder)
    {
        // The argument becomes the keyboard's initial text; Update picks up the finished result
        // through the stored keyboard.
        keyboard = TouchScreenKeyboard.Open(placeHolder);

        isKeyboardOpened = true;
    }

    public void ShowWebKeyboard(string placeHolder)
    {
        // Looks up Base/UsernameInput under the title screen on every call, so these child names
        // must match the hierarchy exactly or the lookup chain fails.
        InputField input = titleScreen.transform.FindChild("Base").gameObject.transform.FindChild("UsernameInput").gameObject.GetComponent<InputField>();
        input.gameObject.SetActive(true);
        input.text = placeHolder;
    }

    public void HideWebKeyboard()
    {
        InputField input = titleScreen.transform.FindChild("Base").gameObject.transform.FindChild("UsernameInput").gameObject.GetComponent<InputField>();
        input.gameObject.SetActive(false);
        // Clearing the text means the next ShowWebKeyboard starts from its own argument rather
        // than from the last entry.
        input.text = string.Empty;
    }

    public void OnEndEditWebKeyboard()
    {
        InputField input = titleScreen.transform.FindChild("Base").gameObject.transform.FindChild("UsernameInput").gameObject.GetComponent<InputField>();

        // The activeSelf check skips calls while the field is hidden; HideWebKeyboard at the end
        // hides it again, so one edit leads to one submission.
        if (input.gameObject.activeSelf)
        {
            Debug.Log("Content of inputfield: " + input.text);
            PlayerPrefs.SetString("USER_NAME", input.text);

            if (titleScreen.activeSelf)
            {
                ChangeHighscoreTextAlignment(TextAnchor.UpperCenter);
                // Moves the title's highscore text to a top-centred anchored position so it can
                // hold the status message; only x and y are used.
                ChangeHighscoreTextPosition(new Vector3(0, -8614.0f, 0));
                ShowDebugMessageOnTitleScreen("Laster...");
            }

            Debug.Log("Submitting score");
            StartCoroutine(GeneralManager.instance.SubmitScoreToServer());

            HideWebKeyboard();
        }
    }

    public void ShowDebugMessageOnTitleScreen(string debugMsg)
    {
        // The title screen's HighscoreText doubles as a status line, so this overwrites the
        // highscore written in Start.
        Text debugText = titleScreen.transform.FindChild("Base").gameObject.transform.FindChild("HighscoreText").gameObject.GetComponent<Text>();
        debugText.text = debugMsg;
    }

    public void ShowLeaderboardScreen()
    {
        leaderboardScreen.SetActive(true);
    }

    public void ShowHowToPlayScreen()
    {
        howToPlayScreen.SetActive(true);
        // The MobileText child is switched on every time the panel opens; nothing in this class
        // switches it off.
        howToPlayScreen.transform.FindChild("Base").gameObject.transform.FindChild("MobileText").gameObject.SetActive(true);
    }

    public void ShowDebugMessageOnLeaderboardScreen(string debugMsg)
    {
        Text debugText = leaderboardScreen.transform.FindChild("Base").gameObject.transform.FindChild("DebugText").gameObject.GetComponent<Text>();
        debugText.gameObject.SetActive(true);
        debugText.text = debugMsg;
    }

    /// <summary>
    /// Fills the name and score columns from json["list"], reading entries 0 to 9. The text is
    /// appended to what is already there, so HideNumberNameScoreTextOnLeaderboardScreen must clear
    /// it between loads. numberText is only made visible; its text is not changed here.
    /// </summary>
    public void ShowNumberNameScoreTextOnLeaderboardScreen(JSONNode json)
    {
        Text numberText = leaderboardScreen.transform.FindChild("Base").gameObject.transform.FindChild("NumberText").gameObject.GetComponent<Text>();
        Text nameText = leaderboardScreen.transform.FindChild("Base").gameObject.transform.FindChild("NameText").gameObject.GetComponent<Text>();
        Text scoreText = leaderboardScreen.transform.FindChild("Base").gameObject.transform.FindChild("ScoreText").gameObject.GetComponent<Text>();

        numberText.gameObject.SetActive(true);
        nameText.gameObject.SetActive(true);
        scoreText.gameObject.SetActive(true);

        Debug.Log(json["list"][0]["username"].Value);

        for (int x = 0; x < 10; x++)
        {
            // Names longer than 20 characters are cut to the first 20; for example, a 25-character
            // name shows its first 20 characters followed by the newline.
            if (json["list"][x]["username"].Value.Length <= 20)
            {
                nameText.text = nameText.text + "" + json["list"][x]["username"].Value + "\n";
            }
            else
            {
                nameText.text = nameText.text + "" + json["list"][x]["username"].Value.Substring(0, 20) + "\n";
            }
        }

        // Scores are written in a second loop over the same indices, so row n of the score column
        // lines up with row n of the name column.
        for (int x = 0; x < 10; x++)
        {
            scoreText.text = scoreText.text + "" + json["list"][x]["score"].Value + "\n";
        }
    }

    public void HideNumberNameScoreTextOnLeaderboardScreen()
    {
        Text numberText = leaderboardScreen.transform.FindChild("Base").gameObject.transform.FindChild("NumberText").gameObject.GetComponent<Text>();
        Text nameText = leaderboardScreen.transform.FindChild("Base").gameObject.transform.FindChild("NameText").gameObject.GetComponent<Text>();
        Text scoreText = leaderboardScreen.transform.FindChild("Base").gameObject.transform.FindChild("ScoreText").gameObject.GetComponent<Text>();

        numberText.gameObject.SetActive(false);
        nameText.gameObject.SetActive(false);
        scoreText.gameObject.SetActive(false);

        // Clearing matters because the Show method appends; numberText is left alone because
        // nothing writes to it.
        nameText.text = "";
        scoreText.text = "";
    }

    public void HideDebugMessageOnLeaderboardScreen()
    {
        Text debugText = leaderboardScreen.transform.FindChild("Base").gameObject.transform.FindChild("DebugText").gameObject.GetComponent<Text>();
        debugText.gameObject.SetActive(false);
        debugText.text = "";
    }

    /// <summary>
    /// Picks the lose screen from character.currentKindID: 2 selects the banana screen, 3 the
    /// milk-carton screen and 4 the yoghurt screen; any other value shows nothing. The highscore
    /// shown is whatever PlayerPrefs holds at the moment of the call.
    /// </summary>
    public void ShowLoseScreen()
    {
        if (GeneralManager.instance.character.currentKindID == 2)
        {
            bananaLoseScreen.SetActive(true);
            highscoreTextBananaLoseScreen.text = "" + PlayerPrefs.GetInt("Highscore");
            currentScoreTextBananaLoseScreen.text = "" + GeneralManager.instance.points;
        }
        else if (GeneralManager.instance.character.currentKindID == 3)
        {
            milkCartonLoseScreen.SetActive(true);
            highscoreTextMilkCartonLoseScreen.text = "" + PlayerPrefs.GetInt("Highscore");
            currentScoreTextMilkCartonLoseScreen.text = "" + GeneralManager.instance.points;
        }
        else if (GeneralManager.instance.character.currentKindID == 4)
        {
            yoghurtLoseScreen.SetActive(true);
            highscoreTextYoghurtLoseScreen.text = "" + PlayerPrefs.GetInt("Highscore");
            currentScoreTextYoghurtLoseScreen.text = "" + GeneralManager.instance.points;
        }
    }

    /// <summary>
    /// The child at index id is the panel to show. Its timeline on unscaled time: it grows from 0
    /// to full size over 0.25 s, holds until 0.5 s, shrinks back to 0 by 0.75 s, and the completion
    /// callback then hides all children.
    /// </summary>
    public void ShowCorrectBinScreen(int id)
    {
        correctBinScreen.SetActive(true);

        GameObject targetScreen = correctBinScreen.transform.GetChild(id).gameObject;
        // Scale is reset to zero before activation so the grow tween always starts from nothing.
        targetScreen.GetComponent<RectTransform>().localScale = Vector3.zero;
        targetScreen.SetActive(true);

        // TimeScaleIndependentUpdate lets both tweens run even when Time.timeScale is 0.
        HOTween.To(targetScreen.GetComponent<RectTransform>(), 0.25f, new TweenParms().Prop("localScale", new Vector3(1, 1, 1), false).Ease(EaseType.EaseOutQuad).UpdateType(UpdateType.TimeScaleIndependentUpdate).Delay(0.0f));
        HOTween.To(targetScreen.GetComponent<RectTransform>(), 0.25f, new TweenParms().Prop("localScale", new Vector3(0, 0, 0), false).Ease(EaseType.EaseOutQuad).UpdateType(UpdateType.TimeScaleIndependentUpdate).Delay(0.5f).OnComplete(OnCompleteScalingDownCorrectBinScreen));
    }

    void OnCompleteScalingDownCorrectBinScreen()
    {
        HideCorrectBinScreen();
    }

    public void HideLeaderboardScreen()
    {
        leaderboardScreen.SetActive(false);
    }

    public void HideHowToPlayScreen()
    {
        howToPlayScreen.SetActive(false);
    }

    /// <summary>
    /// Deactivates and zero-scales every child but leaves the correctBinScreen parent active;
    /// OnContinueButtonCorrectBinScreenClicked is what deactivates the parent.
    /// </summary>
    public void HideCorrectBinScreen()
    {
        for (int x = 0; x < correctBinScreen.transform.childCount; x++)
        {
            correctBinScreen.transform.GetChild(x).gameObject.SetActive(false);
            correctBinScreen.transform.GetChild(x).gameObject.GetComponent<RectTransform>().localScale = Vector3.zero;
        }
    }

    public void HideTitleScreen()
    {
        titleScreen.SetActive(false);
    }

    public void ShowPauseMenu()
    {
        pauseMenu.SetActive(true);

        // Hides the first three children of the pause menu's Base and then shows the one at
        // currentKindID - 2, so kind 2 maps to child 0, 3 to child 1 and 4 to child 2; the child
        // order must follow that mapping.
        for (int x = 0; x < 3; x++)
        {
            pauseMenu.transform.FindChild("Base").gameObject.transform.GetChild(x).gameObject.SetActive(false);
        }

        pauseMenu.transform.FindChild("Base").gameObject.transform.GetChild(GeneralManager.instance.character.currentKindID - 2).gameObject.SetActive(true);
    }

    public void ShowCreditsScreen()
    {
        creditsScreen.SetActive(true);
    }

    public void ShowSettingsScreen()
    {
        settingsScreen.SetActive(true);
    }

    public void HideSettingsScreen()
    {
        settingsScreen.SetActive(false);
    }

    public void HidePauseMenu()
    {
        pauseMenu.SetActive(false);
    }

    public void HideCreditsScreen()
    {
        creditsScreen.SetActive(false);
    }

    //Buttons

    public void OnRetryButtonClicked()
    {
        // The game reset runs before the countdown, and play stays held by the countdown's time
        // scale of 0 until its final tween completes.
        AudioManager.instance.PlaySound(AudioManager.instance.pressButtonSFX);
        GeneralManager.instance.ResetGameToBeginning();
        StartCoroutine(ShowCountdown());
    }

    public void OnContinueButtonCorrectBinScreenClicked()
    {
        correctBinScreen.SetActive(false);

        for (int x = 0; x < correctBinScreen.transform.childCount; x++)
        {
            correctBinScreen.transform.GetChild(x).gameObject.SetActive(false);
        }

        // Records the current pointer position as character.startTouchPoint before play continues,
        // as OnResumeButtonClicked and OnCompleteCountDown also do.
        GeneralManager.instance.character.startTouchPoint = Input.mousePosition;

        AudioManager.instance.PlaySound(AudioManager.instance.pressButtonSFX);
        // StartCoroutine runs ShowCountdown up to its first yield within this call, so
        // Time.timeScale is set back to 0 in the same frame that ResumeGame runs.
        GeneralManager.instance.ResumeGame();
        StartCoroutine(ShowCountdown());
    }

    public void OnStartButtonTitleScreenClicked()
    {
        HideTitleScreen();

        AudioManager.instance.PlaySound(AudioManager.instance.pressButtonSFX);
        AudioManager.instance.PlayMusic(AudioManager.instance.gameplayBGM);

        StartCoroutine(ShowCountdown());
    }

    public void OnPauseButtonClicked()
    {
        // A time scale below 0.1 counts as already paused or counting down, so pause requests do
        // not stack, including during ShowCountdown, which sets it to 0.
        if (Time.timeScale < 0.1f)
        {
            return;
        }

        GeneralManager.instance.PauseGame();

        AudioManager.instance.PlaySound(AudioManager.instance.pressButtonSFX);
        ShowPauseMenu();
    }

    public void OnResumeButtonClicked()
    {
        GeneralManager.instance.ResumeGame();
        GeneralManager.instance.character.startTouchPoint = Input.mousePosition;

        AudioManager.instance.PlaySound(AudioManager.instance.pressButtonSFX);
        HidePauseMenu();
        StartCoroutine(ShowCountdown());
    }

    public void OnBackToTitleButtonClicked()
    {
        AudioManager.instance.PlaySound(AudioManager.instance.pressButtonSFX);
        // Returning to the title reloads the active level, rebuilding every scene object instead
        // of hiding the lose screen.
        Application.LoadLevel(Application.loadedLevelName);
    }

    public void OnBackToTitleFromLeaderboardClicked()
    {
        AudioManager.instance.PlaySound(AudioManager.instance.pressButtonSFX);
        HideLeaderboardScreen();
    }

    public void OnBackToTitleFromSettingsClicked()
    {
        AudioManager.instance.PlaySound(AudioManager.instance.pressButtonSFX);
        HideSettingsScreen();
    }

    public void OnBackToTitleFromHowToPlayClicked()
    {
        AudioManager.instance.PlaySound(AudioManager.instance.pressButtonSFX);
        HideHowToPlayScreen();
    }

    public void OnBackToTitleFromCreditsClicked()
    {
        AudioManager.instance.PlaySound(AudioManager.instance.pressButtonSFX);
        HideCreditsScreen();
    }

    public void OnLeaderboardButtonClicked()
    {
        AudioManager.instance.PlaySound(AudioManager.instance.pressButtonSFX);
        ShowLeaderboardScreen();
        // The panel is shown first and then filled by the GeneralManager coroutine.
        StartCoroutine(GeneralManager.instance.GetLeaderboardInfo());
    }

    public void OnHowToPlayButtonClicked()
    {
        AudioManager.instance.PlaySound(AudioManager.instance.pressButtonSFX);
        ShowHowToPlayScreen();
    }

    public void OnCreditsButtonClicked()
    {
        AudioManager.instance.PlaySound(AudioManager.instance.pressButtonSFX);
        ShowCreditsScreen();
    }

    public void OnSettingsButtonClicked()
    {
        AudioManager.instance.PlaySound(AudioManager.instance.pressButtonSFX);
        ShowSettingsScreen();
        GeneralManager.instance.InitSettingsStatus();
    }

    public void OnSubmitScoreButtonTitleScreenClicked()
    {
        StartCoroutine(GeneralManager.instance.SubmitScoreFromTitleScreen());
    }

    /// <summary>
    /// Leaves the leaderboard, settings, credits, how-to-play and countdown objects untouched.
    /// </summary>
    public void HideAllScreensAndMenus()
    {
        bananaLoseScreen.SetActive(false);
        milkCartonLoseScreen.SetActive(false);
        yoghurtLoseScreen.SetActive(false);

        correctBinScreen.SetActive(false);

        titleScreen.SetActive(false);

        pauseMenu.SetActive(false);
    }

    //Pause countdown

    public IEnumerator ShowCountdown()
    {
        // Timeline in real seconds: at 0 "3" grows to scale 2; at 0.5 it shrinks; at 0.75 "2"
        // grows to 2.5; at 1.25 it shrinks; at 1.5 "1" grows to 2; at 2.0 it shrinks, and its
        // completion at 2.25 restores the time scale. The first sound plays here, the next two
        // come from the scale-down callbacks.
        Time.timeScale = 0.0f;

        AudioManager.instance.PlaySound(AudioManager.instance.countdownSFX);
        HOTween.To(countdownContainer.transform.FindChild("3Text").gameObject.GetComponent<RectTransform>(), 0.25f, new TweenParms().Prop("localScale", new Vector3(2, 2, 2), false).Ease(EaseType.EaseInOutQuad).UpdateType(UpdateType.TimeScaleIndependentUpdate).Delay(0.0f));
        // Waits use CoroutineUtil.WaitForRealSeconds; Unity's WaitForSeconds would never finish
        // while Time.timeScale is 0.
        yield return StartCoroutine(CoroutineUtil.WaitForRealSeconds(0.5f));
        HOTween.To(countdownContainer.transform.FindChild("3Text").gameObject.GetComponent<RectTransform>(), 0.25f, new TweenParms().Prop("localScale", new Vector3(0, 0, 0), false).Ease(EaseType.EaseOutQuad).UpdateType(UpdateType.TimeScaleIndependentUpdate).Delay(0.0f).OnComplete(OnCompleteScalingDownCountDown));

        yield return StartCoroutine(CoroutineUtil.WaitForRealSeconds(0.25f));
        HOTween.To(countdownContainer.transform.FindChild("2Text").gameObject.GetComponent<RectTransform>(), 0.25f, new TweenParms().Prop("localScale", new Vector3(2.5f, 2.5f, 2.5f), false).Ease(EaseType.EaseInOutQuad).UpdateType(UpdateType.TimeScaleIndependentUpdate).Delay(0.0f));
        yield return StartCoroutine(CoroutineUtil.WaitForRealSeconds(0.5f));
        HOTween.To(countdownContainer.transform.FindChild("2Text").gameObject.GetComponent<RectTransform>(), 0.25f, new TweenParms().Prop("localScale", new Vector3(0, 0, 0), false).Ease(EaseType.EaseOutQuad).Delay(0.0f).UpdateType(UpdateType.TimeScaleIndependentUpdate).OnComplete(OnCompleteScalingDownCountDown));

        yield return StartCoroutine(CoroutineUtil.WaitForRealSeconds(0.25f));
        HOTween.To(countdownContainer.transform.FindChild("1Text").gameObject.GetComponent<RectTransform>(), 0.25f, new TweenParms().Prop("localScale", new Vector3(2, 2, 2), false).Ease(EaseType.EaseInOutQuad).UpdateType(UpdateType.TimeScaleIndependentUpdate).Delay(0.0f));
        yield return StartCoroutine(CoroutineUtil.WaitForRealSeconds(0.5f));
        HOTween.To(countdownContainer.transform.FindChild("1Text").gameObject.GetComponent<RectTransform>(), 0.25f, new TweenParms().Prop("localScale", new Vector3(0, 0, 0), false).Ease(EaseType.EaseOutQuad).Delay(0.0f).UpdateType(UpdateType.TimeScaleIndependentUpdate).OnComplete(OnCompleteCountDown));
    }

    /// <summary>
    /// The first call, when "3" finishes shrinking, raises the counter to 1 and plays countdownSFX;
    /// the second, after "2", raises it to 2 and plays countdownEndSFX. The "1" text calls
    /// OnCompleteCountDown instead, which plays no sound.
    /// </summary>
    void OnCompleteScalingDownCountDown()
    {
        countdownCounter += 1;

        if (countdownCounter <= 1)
        {
            AudioManager.instance.PlaySound(AudioManager.instance.countdownSFX);
        }
        else
        {
            AudioManager.instance.PlaySound(AudioManager.instance.countdownEndSFX);
        }
    }

    void OnCompleteCountDown()
    {
        GeneralManager.instance.character.startTouchPoint = Input.mousePosition;
        // Reset here so the next countdown starts its sound sequence from countdownSFX again.
        countdownCounter = 0;
        // Restores the manager's stored time scale rather than 1, so whatever game speed
        // GeneralManager holds resumes.
        Time.timeScale = GeneralManager.instance.currentTimeScale;
    }

    public void ShowHighscoreTitle()
    {
        // HighscoreTitleText is fetched as an Image; only its GameObject's active state is
        // changed.
        Image image = titleScreen.transform.FindChild("Base").gameObject.transform.FindChild("HighscoreTitleText").gameObject.GetComponent<Image>();
        image.gameObject.SetActive(true);
    }

    public void HideHighscoreTitle()
    {
        Image image = titleScreen.transform.FindChild("Base").gameObject.transform.FindChild("HighscoreTitleText").gameObject.GetComponent<Image>();
        image.gameObject.SetActive(false);
    }

    public void ChangeHighscoreTextAlignment(TextAnchor alignment)
    {
        Text highscoreText = titleScreen.transform.FindChild("Base").gameObject.transform.FindChild("HighscoreText").gameObject.GetComponent<Text>();
        highscoreText.alignment = alignment;
    }

    public void ChangeHighscoreTextPosition(Vector3 newPos)
    {
        Text highscoreText = titleScreen.transform.FindChild("Base").gameObject.transform.FindChild("HighscoreText").gameObject.GetComponent<Text>();
        highscoreText.gameObject.GetComponent<RectTransform>().anchoredPosition = new Vector2(newPos.x, newPos.y);
    }

    public void DeactivateButton(Button button)
    {
        // Both interactable and active state change together, so the button is hidden and cannot
        // receive clicks.
        button.interactable = false;
        button.gameObject.SetActive(false);
    }

    public void ActivateButton(Button button)
    {
        button.interactable = true;
        button.gameObject.SetActive(true);
    }

    public void OnToggleBGMClicked(int id)
    {
        Debug.Log("BGM Clicked");

        // id 0 turns music off: it shows the Off toggle, mutes all music and stores 1 under "BGM
        // Settings". Any other id turns music on and stores 0, so a stored 1 means muted.
        if (id == 0)
        {
            settingsScreen.transform.FindChild("Base").gameObject.transform.FindChild("BGMToggleOn").gameObject.SetActive(false);
            settingsScreen.transform.FindChild("Base").gameObject.transform.FindChild("BGMToggleOff").gameObject.SetActive(true);

            AudioManager.instance.MuteAllMusics();

            PlayerPrefs.SetInt("BGM Settings", 1);
        }
        else
        {
            settingsScreen.transform.FindChild("Base").gameObject.transform.FindChild("BGMToggleOn").gameObject.SetActive(true);
            settingsScreen.transform.FindChild("Base").gameObject.transform.FindChild("BGMToggleOff").gameObject.SetActive(false);

            AudioManager.instance.UnmuteAllMusics();

            PlayerPrefs.SetInt("BGM Settings", 0);
        }
    }

    public void OnToggleSFXClicked(int id)
    {
        Debug.Log("SFX Clicked");

        // Mirrors the music toggle for sound effects: id 0 mutes all sounds and stores 1 under
        // "SFX Settings", and any other id unmutes them and stores 0.
        if (id == 0)
        {
            settingsScreen.transform.FindChild("Base").gameObject.transform.FindChild("SFXToggleOn").gameObject.SetActive(false);
            settingsScreen.transform.FindChild("Base").gameObject.transform.FindChild("SFXToggleOff").gameObject.SetActive(true);

            AudioManager.instance.MuteAllSounds();

            PlayerPrefs.SetInt("SFX Settings", 1);
        }
        else
        {
            settingsScreen.transform.FindChild("Base").gameObject.transform.FindChild("SFXToggleOn").gameObject.SetActive(true);
            settingsScreen.transform.FindChild("Base").gameObject.transform.FindChild("SFXToggleOff").gameObject.SetActive(false);

            AudioManager.instance.UnmuteAllSounds();

            PlayerPrefs.SetInt("SFX Settings", 0);
        }
    }
}
