// The start: does the Unity player's part for the game. It registers the two scenes, loads the splash, then runs
// the frames and reads typed lines as the device's input until Quit or the end of input (see README.md).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Drives the game from typed commands. Start registers the two scene builders with Player and
/// boots Splash, then Main passes each input line to Command until Player.quit is set or input
/// ends. Command puts fake device input into the static Input and keyboard fields, or calls a
/// UIManager method, and then steps Player.Frame through Run so the scripts see it. Show prints the
/// active object tree, then the texts and the sounds that are playing.
/// </summary>
public static class Program {

	public static void Main(string[] args) {
		// With no argument serverURL is null, so Gameplay keeps GeneralManager's own default
		// address.
		Start(args.Length > 0 ? args[0] : null);
		string line;
		while (!Player.quit && (line = Console.ReadLine()) != null) {
			Command(line, Console.Out);
		}
	}

	// serverURL, when given, is the score server's address that the scene gives GeneralManager.
	public static void Start(string serverURL) {
		Scenes.serverURL = serverURL;
		Player.scenes["Splash"] = Scenes.Splash;
		Player.scenes["Gameplay"] = Scenes.Gameplay;
		Player.Boot("Splash");
	}

	public static void Command(string line, TextWriter output) {
		// The limit of two keeps all text after the first word together, so "type hello world"
		// gives rest "hello world"; an empty line gives the word "" and prints the help text.
		string[] words = line.Trim().Split(' ', 2);
		string rest = words.Length > 1 ? words[1] : "";
		switch (words[0]) {
			case "wait":
				// Seconds become a whole number of frames, rounded to the nearest: if Player.step
				// were 0.02, "wait 1.5" would run 75 frames.
				Run((int)Math.Round(float.Parse(rest, CultureInfo.InvariantCulture) / Player.step));
				break;
			case "key":
				Input.keyDown = Enum.Parse<KeyCode>(rest);
				Run(1);
				break;
			case "swipe":
				float[] d = rest.Split(' ').Select(w => float.Parse(w, CultureInfo.InvariantCulture)).ToArray();
				// The press starts at x 540 (half of 1080) and y 960, and the release comes one
				// frame later, moved by DX and DY.
				Input.mousePosition = new Vector3(UnityEngine.Screen.width / 2, 960, 0);
				Input.mouseDown = true;
				Run(1);
				Input.mousePosition += new Vector3(d[0], d[1], 0);
				Input.mouseUp = true;
				Run(1);
				break;
			case "click":
				string[] call = rest.Split(' ', 2);
				MethodInfo method = typeof(UIManager).GetMethod(call[0]);
				// Every parameter receives ARG, converted by Convert.ChangeType, so a method with
				// no parameters needs no ARG; no frame runs after the call.
				method.Invoke(UIManager.instance, method.GetParameters().Select(p => Convert.ChangeType(call[1], p.ParameterType)).ToArray());
				break;
			case "type":
				TouchScreenKeyboard keyboard = TouchScreenKeyboard.current;
				// A keyboard that is open and not done takes the text; otherwise it goes straight
				// to the scene's username field.
				if (keyboard != null && !keyboard.done) {
					keyboard.text = rest;
					keyboard.done = true;
				} else {
					Scenes.usernameInput.text = rest;
					Scenes.usernameInput.onEndEdit(rest);
				}
				break;
			case "show":
				Show(output);
				break;
			default:
				output.WriteLine("commands: wait SECONDS | key NAME | swipe DX DY | click METHOD [ARG] | type TEXT | show");
				break;
		}
	}

	static void Run(int frames) {
		for (int x = 0; x < frames && !Player.quit; x++) {
			Player.Frame();
		}
	}

	// What the screen and the speakers would give.
	static void Show(TextWriter output) {
		List<string> after = new List<string>();
		foreach (Transform root in Player.roots) {
			Show(root, "", output, after);
		}
		// OrderBy is stable and puts false before true, so text lines come before playing lines,
		// and each group keeps tree order.
		foreach (string line in after.OrderBy(l => l.StartsWith("playing"))) {
			output.WriteLine(line);
		}
		output.WriteLine("timeScale " + Time.timeScale);
	}

	static void Show(Transform transform, string indent, TextWriter output, List<string> after) {
		// Returning here also hides every descendant.
		if (!transform.gameObject.activeSelf) {
			return;
		}
		output.WriteLine(indent + transform.gameObject.name + " " + transform.position + (transform.localScale.x != 1 ? " scale " + transform.localScale.x : ""));
		Text text = transform.GetComponent<Text>();
		AudioSource audio = transform.GetComponent<AudioSource>();
		// An object with both a Text and an AudioSource reports only the text.
		if (text) {
			after.Add("text " + transform.gameObject.name + ": " + text.text.Replace("\n", "\\n"));
		} else if (audio && audio.isPlaying) {
			after.Add("playing " + transform.gameObject.name + " volume " + audio.volume + " pitch " + audio.pitch);
		}
		for (int x = 0; x < transform.childCount; x++) {
			Show(transform.GetChild(x), indent + "  ", output, after);
		}
	}
}
