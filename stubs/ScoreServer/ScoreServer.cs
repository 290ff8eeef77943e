// Stand-in for the game's score server, not its code: add.php, score.php and leaderboard.php under /api/ on
// 127.0.0.1, keeping in memory what it is sent. Usage: ScoreServer PORT
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Threading;

public class ScoreServer {

	readonly HttpListener listener = new HttpListener();
	readonly Dictionary<int, (string username, int score)> scores = new Dictionary<int, (string, int)>();
	int lastId;

	public static void Main(string[] args) {
		new ScoreServer(int.Parse(args[0]));
		Console.WriteLine("Score server at http://127.0.0.1:" + args[0] + "/api/");
		Thread.Sleep(Timeout.Infinite);
	}

	public ScoreServer(int port) {
		listener.Prefixes.Add("http://127.0.0.1:" + port + "/api/");
		listener.Start();
		new Thread(Serve) { IsBackground = true }.Start();
	}

	public void Stop() {
		listener.Stop();
	}

	void Serve() {
		try {
			while (true) {
				Answer(listener.GetContext());
			}
		} catch (HttpListenerException) {
		} catch (ObjectDisposedException) {
		}
	}

	void Answer(HttpListenerContext context) {
		var query = context.Request.QueryString;
		object answer = null;
		try {
			switch (context.Request.Url.AbsolutePath) {
				case "/api/add.php":
					answer = new { app_id = ++lastId };
					break;
				case "/api/score.php":
					scores[int.Parse(query["app_id"])] = (query["username"], int.Parse(query["score"]));
					answer = new { saved = true };
					break;
				case "/api/leaderboard.php":
					answer = new { list = scores.Values.OrderByDescending(s => s.score).Take(10).Select(s => new { s.username, s.score }) };
					break;
				default:
					context.Response.StatusCode = 404;
					break;
			}
		} catch (Exception e) when (e is FormatException || e is ArgumentNullException) {
			context.Response.StatusCode = 400;
		}
		byte[] body = Encoding.UTF8.GetBytes(answer == null ? "" : JsonSerializer.Serialize(answer));
		context.Response.OutputStream.Write(body);
		context.Response.Close();
	}
}
