// Stand-in for Unity: PlayerPrefs, Application, Debug, Screen, Input, Time, Physics, WWW, textures and Resources.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		public static readonly IDictionary<string, object> All = new Dictionary<string, object>();
		static PlayerPrefs() { Load(); }
		static string File { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

		public static int GetInt(string key, int defaultValue = 0) { object v; return All.TryGetValue(key, out v) && v is int ? (int)v : defaultValue; }
		public static float GetFloat(string key, float defaultValue = 0) { object v; return All.TryGetValue(key, out v) && v is float ? (float)v : defaultValue; }
		public static string GetString(string key, string defaultValue = "") { object v; return All.TryGetValue(key, out v) && v is string ? (string)v : defaultValue; }
		public static void SetInt(string key, int value) { All[key] = value; }
		public static void SetFloat(string key, float value) { All[key] = value; }
		public static void SetString(string key, string value) { All[key] = value ?? ""; }
		public static bool HasKey(string key) { return All.ContainsKey(key); }
		public static void DeleteKey(string key) { All.Remove(key); }
		public static void DeleteAll() { All.Clear(); }

		// One line per key: type, key, value (key and value escaped).
		public static void Save()
		{
			Directory.CreateDirectory(Application.persistentDataPath);
			System.IO.File.WriteAllLines(File, All.Select(p => (p.Value is int ? "i" : p.Value is float ? "f" : "s") + " "
				+ Uri.EscapeDataString(p.Key) + " " + Uri.EscapeDataString(Convert.ToString(p.Value, System.Globalization.CultureInfo.InvariantCulture))));
		}
		internal static void Load()
		{
			All.Clear();
			if (!System.IO.File.Exists(File)) return;
			foreach (var line in System.IO.File.ReadAllLines(File))
			{
				var f = line.Split(' ');
				if (f.Length != 3) continue;
				string key = Uri.UnescapeDataString(f[1]), v = Uri.UnescapeDataString(f[2]);
				All[key] = f[0] == "i" ? int.Parse(v) : f[0] == "f" ? (object)float.Parse(v, System.Globalization.CultureInfo.InvariantCulture) : v;
			}
		}
	}

	public static class Application
	{
		static string dataPath = Path.Combine(Path.GetTempPath(), "unity-standin");
		public static bool isPlaying = true;
		/// <summary>
		/// These are fixed in this stub: it is never the editor and always Android, while Unity
		/// reports where it actually runs.
		/// </summary>
		public static bool isEditor { get { return false; } }
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static string lastOpenedURL;
		public static bool quitCalled;
		/// <summary>
		/// Unity's persistentDataPath is read-only; setting it here switches the folder and reloads
		/// PlayerPrefs from the new one.
		/// </summary>
		public static string persistentDataPath { get { return dataPath; } set { dataPath = value; PlayerPrefs.Load(); } }
		/// <summary>
		/// Both calls are only logged and recorded: no browser opens, and after Quit the program
		/// keeps running.
		/// </summary>
		public static void OpenURL(string url) { Debug.Log("OpenURL " + url); lastOpenedURL = url; }
		public static void Quit() { Debug.Log("Application.Quit"); quitCalled = true; }
		internal static void Reset()
		{
			isPlaying = true; internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
			lastOpenedURL = null; quitCalled = false;
		}
	}

	public static class Debug
	{
		public static void Log(object message) { Console.Out.WriteLine(message); }
		public static void LogWarning(object message) { Console.Out.WriteLine("Warning: " + message); }
		public static void LogError(object message) { Console.Out.WriteLine("Error: " + message); }
		public static void LogException(Exception e) { Console.Out.WriteLine("Error: " + e); }
	}

	public static class Screen
	{
		public static int width = 1280, height = 720;
		public static ScreenOrientation orientation = ScreenOrientation.LandscapeLeft;
	}

	public static class Time
	{
		public static float timeScale = 1;
		public static float deltaTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		public static float time { get; private set; }
		public static float realtimeSinceStartup { get; private set; }
		public static int frameCount { get; private set; }
		/// <summary>
		/// Time moves only by the step the host passes in; realtimeSinceStartup adds that same step
		/// instead of reading the real clock as Unity does.
		/// </summary>
		internal static void Advance(float dt)
		{
			frameCount++;
			unscaledDeltaTime = dt; deltaTime = dt * timeScale;
			realtimeSinceStartup += dt; time += deltaTime;
		}
		internal static void Reset() { timeScale = 1; deltaTime = unscaledDeltaTime = time = realtimeSinceStartup = 0; frameCount = 0; }
	}

	public struct Touch
	{
		public int fingerId;
		public Vector2 position, deltaPosition;
		public TouchPhase phase;
	}

	public static class Input
	{
		static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();
		static readonly Dictionary<string, bool> buttons = new Dictionary<string, bool>();
		static Vector2? pendingTouch;
		static bool release;
		static Touch[] current = new Touch[0];

		public static Touch[] touches { get { return (Touch[])current.Clone(); } }
		public static int touchCount { get { return current.Length; } }
		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
		public static bool GetButton(string name) { bool b; return buttons.TryGetValue(name, out b) && b; }

		// Host side: what the player does for the next frame.
		public static void PressKey(KeyCode key) { pressed.Add(key); }
		public static void SetButton(string name, bool value) { buttons[name] = value; }
		public static void SetTouch(Vector2 screenPos) { pendingTouch = screenPos; release = false; }
		public static void ReleaseTouch() { release = true; pendingTouch = null; }

		internal static void NextFrame()
		{
			down.Clear(); down.UnionWith(pressed); pressed.Clear();
			var was = current.Length > 0 && current[0].phase != TouchPhase.Ended ? current[0] : (Touch?)null;
			if (release) { current = was == null ? new Touch[0] : new[] { new Touch { position = was.Value.position, phase = TouchPhase.Ended } }; release = false; }
			else if (pendingTouch != null)
			{
				var p = pendingTouch.Value;
				current = new[] { was == null ? new Touch { position = p, phase = TouchPhase.Began }
					: new Touch { position = p, deltaPosition = p - was.Value.position, phase = p == was.Value.position ? TouchPhase.Stationary : TouchPhase.Moved } };
				pendingTouch = null;
			}
			else current = was == null ? new Touch[0] : new[] { new Touch { position = was.Value.position, phase = TouchPhase.Stationary } };
		}
		internal static void Clear() { pressed.Clear(); down.Clear(); buttons.Clear(); pendingTouch = null; release = false; current = new Touch[0]; }
	}

	public struct RaycastHit
	{
		public Collider collider;
		public Vector3 point;
		public float distance;
		public Transform transform { get { return collider == null ? null : collider.transform; } }
	}

	public static class Physics
	{
		// The ray segment against each active, enabled collider's box, in the collider's local space.
		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float distance = 1e5f)
		{
			var hits = new List<RaycastHit>();
			var end = origin + direction.normalized * distance;
			foreach (var go in Engine.Objects.ToArray())
				if (go.activeInHierarchy)
					foreach (var c in go.GetComponents<Collider>())
					{
						Vector3 center, size;
						if (!c.enabled || !c.Box(out center, out size)) continue;
						Vector3 a = go.transform.InverseTransformPoint(origin) - center, b = go.transform.InverseTransformPoint(end) - center;
						float t0 = 0, t1 = 1;
						for (int i = 0; i < 3 && t0 <= t1; i++)
						{
							float h = Math.Abs(size[i]) / 2, d = b[i] - a[i];
							if (Math.Abs(d) < 1e-7f) { if (Math.Abs(a[i]) > h) t0 = 2; continue; }
							float u = (-h - a[i]) / d, v = (h - a[i]) / d;
							t0 = Math.Max(t0, Math.Min(u, v)); t1 = Math.Min(t1, Math.Max(u, v));
						}
						// A ray that starts inside a box hits it at distance 0 here, whereas Unity
						// ignores colliders that contain the ray's origin.
						if (t0 <= t1) hits.Add(new RaycastHit { collider = c, point = origin + (end - origin) * t0, distance = distance * t0 });
					}
			return hits.ToArray();
		}
	}

	public class WWW
	{
		public string url;
		public byte[] bytes;
		public string error;
		volatile bool done;
		public bool isDone { get { return done; } }
		public string text { get { return bytes == null ? "" : System.Text.Encoding.UTF8.GetString(bytes); } }
		public Texture2D texture { get { var t = new Texture2D(2, 2); if (bytes != null) t.LoadImage(bytes); return t; } }

		public WWW(string url)
		{
			this.url = url;
			if (url.StartsWith("file://"))
			{
				try { bytes = File.ReadAllBytes(url.Substring(7)); } catch (Exception e) { error = e.Message; }
				done = true;
			}
			else Task.Run(Fetch);
		}
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
		async Task Fetch()
		{
			try
			{
				var r = await client.GetAsync(url);
				bytes = await r.Content.ReadAsByteArrayAsync();
				if (!r.IsSuccessStatusCode) error = (int)r.StatusCode + " " + r.ReasonPhrase;
			}
			catch (Exception e) { error = e.Message; }
			done = true;
		}
	}

	public class Texture : Object
	{
		public int width, height;
	}

	public class Texture2D : Texture
	{
		public byte[] png;
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
		public bool LoadImage(byte[] data)
		{
			png = data;
			// PNG header: width and height, big-endian, at bytes 16 and 20.
			if (data != null && data.Length >= 24 && data[1] == 'P')
			{
				width = data[16] << 24 | data[17] << 16 | data[18] << 8 | data[19];
				height = data[20] << 24 | data[21] << 16 | data[22] << 8 | data[23];
			}
			// No pixels are decoded, only a PNG header's size is read, and any non-null data
			// returns true, unlike Unity, which returns false for data it cannot decode.
			return data != null;
		}
		/// <summary>
		/// Returns the bytes last loaded, or null, instead of encoding pixels as Unity does.
		/// </summary>
		public byte[] EncodeToPNG() { return png; }
	}

	public class TextAsset : Object
	{
		public byte[] bytes;
	}

	public static class Resources
	{
		// A build holds the project's Assets/Resources folders; here they are copied beside the program.
		public static Object Load(string path)
		{
			string dir = Path.Combine(AppContext.BaseDirectory, "Assets", "Resources", Path.GetDirectoryName(path));
			string file = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault() : null;
			if (file == null) return null;
			byte[] data = File.ReadAllBytes(file);
			if (Path.GetExtension(file) != ".png") return new TextAsset { bytes = data };
			var t = new Texture2D(2, 2);
			t.LoadImage(data);
			return t;
		}
	}
}
