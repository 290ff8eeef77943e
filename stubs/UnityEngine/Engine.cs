// Stand-in for the Unity engine, not Unity's code: time, input, the application, saved settings, web requests,
// the on-screen keyboard, audio, physics shapes and the maths types the game's scripts call.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;

namespace UnityEngine {

	// The start moves the clock by Player.step each frame.
	public static class Time {
		public static float timeScale = 1, deltaTime, smoothDeltaTime, unscaledDeltaTime, time, realtimeSinceStartup;
		public static int frameCount;
	}

	// The start sets what is pressed for one frame.
	public static class Input {

		public static Vector3 mousePosition;
		public static KeyCode? keyDown;
		public static bool mouseDown, mouseUp;

		public static bool GetKeyDown(KeyCode key) {
			return keyDown == key;
		}

		/// <summary>
		/// The button argument is ignored here, so every button reads one flag, while Unity tracks
		/// each button on its own.
		/// </summary>
		public static bool GetMouseButtonDown(int button) {
			return mouseDown;
		}

		public static bool GetMouseButtonUp(int button) {
			return mouseUp;
		}
	}

	public static class Screen {
		/// <summary>
		/// Fixed here; in Unity it is the current screen or window width in pixels.
		/// </summary>
		public static int width = 1080;
	}

	public static class Application {

		public static string loadedLevelName { get { return Player.loadedScene; } }

		public static void LoadLevel(string name) {
			Player.nextScene = name;
		}

		public static void Quit() {
			Player.quit = true;
		}
	}

	// Kept in a file, one "key<TAB>value" a line.
	public static class PlayerPrefs {

		static string file = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "PlayerPrefs.txt");
		static Dictionary<string, string> values;

		public static string path {
			get { return file; }
			set { file = value; values = null; }
		}

		static Dictionary<string, string> Values() {
			if (values == null) {
				values = File.Exists(file) ? File.ReadLines(file).Select(l => l.Split('\t', 2)).ToDictionary(p => p[0], p => p[1]) : new Dictionary<string, string>();
			}
			return values;
		}

		public static int GetInt(string key) {
			int value;
			return int.TryParse(GetString(key), out value) ? value : 0;
		}

		public static string GetString(string key) {
			string value;
			return Values().TryGetValue(key, out value) ? value : "";
		}

		public static void SetInt(string key, int value) {
			SetString(key, value.ToString());
		}

		/// <summary>
		/// Each call rewrites the whole file at once, while Unity keeps changes in memory until
		/// PlayerPrefs.Save or the application quits.
		/// </summary>
		public static void SetString(string key, string value) {
			Values()[key] = value;
			Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(file)));
			File.WriteAllLines(file, values.Select(p => p.Key + "\t" + p.Value));
		}
	}

	// A real HTTP GET, done before the coroutine that yields it goes on.
	public class WWW {

		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
		public string text = "", error;

		/// <summary>
		/// The constructor blocks until the request ends, while Unity's WWW starts the request and
		/// returns at once.
		/// </summary>
		public WWW(string url) {
			try {
				HttpResponseMessage response = client.Send(new HttpRequestMessage(HttpMethod.Get, url));
				text = new StreamReader(response.Content.ReadAsStream()).ReadToEnd();
				if (!response.IsSuccessStatusCode) {
					error = (int)response.StatusCode + " " + response.ReasonPhrase;
				}
			} catch (Exception e) {
				error = e.Message;
			}
		}

		public static string EscapeURL(string s) {
			return WebUtility.UrlEncode(s);
		}
	}

	// The start fills in the open keyboard's text and done.
	public class TouchScreenKeyboard {

		public static TouchScreenKeyboard current;
		public string text;
		public bool done;

		public static TouchScreenKeyboard Open(string text) {
			return current = new TouchScreenKeyboard { text = text };
		}
	}

	// No sound is made: a source that does not loop plays a blank half-second clip.
	public class AudioSource : Behaviour {

		public float volume = 1, pitch = 1;
		public bool loop;
		float playedAt = -1;

		public bool isPlaying { get { return playedAt >= 0 && (loop || Time.realtimeSinceStartup - playedAt < 0.5f); } }

		public void Play() {
			playedAt = Time.realtimeSinceStartup;
		}

		public void Stop() {
			playedAt = -1;
		}
	}

	public class Animator : Behaviour {

		public string state;

		public void Play(string stateName) {
			state = stateName;
		}
	}

	public class SpriteRenderer : Component {
		public int sortingOrder;
	}

	public class Camera : Behaviour {
		/// <summary>
		/// Only root objects are searched here, while Unity's Camera.main finds an enabled camera
		/// tagged MainCamera anywhere in the scene.
		/// </summary>
		public static Camera main { get { return Player.roots.Select(r => r.GetComponent<Camera>()).FirstOrDefault(c => c && c.gameObject.tag == "MainCamera"); } }
	}

	// Boxes in the world's axes; rotation and scale are left out.
	public abstract class Collider : Component {

		public bool enabled = true;
		public Vector3 center;

		internal abstract Vector3 extents { get; }

		internal bool Overlaps(Collider other) {
			Vector3 d = transform.position + center - other.transform.position - other.center, e = extents + other.extents;
			return Mathf.Abs(d.x) < e.x && Mathf.Abs(d.y) < e.y && Mathf.Abs(d.z) < e.z;
		}
	}

	public class BoxCollider : Collider {
		public Vector3 size = new Vector3(1, 1, 1);
		internal override Vector3 extents { get { return size * 0.5f; } }
	}

	public class SphereCollider : Collider {
		public float radius = 0.5f;
		internal override Vector3 extents { get { return new Vector3(radius, radius, radius); } }
	}

	public static class Random {

		static System.Random random = new System.Random();

		public static int Range(int min, int max) {
			return random.Next(min, max);
		}
	}

	public static class Mathf {
		public static float Abs(float f) {
			return Math.Abs(f);
		}
	}

	public static class Debug {
		public static void Log(object message) {
			Console.Error.WriteLine(message);
		}
	}

	public struct Vector2 {

		public float x, y;

		public Vector2(float x, float y) {
			this.x = x;
			this.y = y;
		}
	}

	public struct Vector3 {

		public static readonly Vector3 zero;
		public float x, y, z;

		public Vector3(float x, float y, float z) {
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 operator +(Vector3 a, Vector3 b) {
			return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		}

		public static Vector3 operator -(Vector3 a, Vector3 b) {
			return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		}

		public static Vector3 operator *(Vector3 a, float d) {
			return new Vector3(a.x * d, a.y * d, a.z * d);
		}

		public override string ToString() {
			return string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2}, {2:F2})", x, y, z);
		}
	}

	public enum KeyCode { A, D, W, P, Space, LeftArrow, RightArrow, UpArrow, Escape, Backspace }

	public enum TextAnchor { UpperCenter, MiddleLeft, MiddleCenter }
}
