/*
 * Runs the game from a console. Main picks a data folder (the first argument, else GAME_DATA, else
 * a temp subfolder), builds the scene and passes each non-blank input line to Run until input ends
 * or quit is typed. Run splits a line into words and either steps frames of 1/30 s, feeds input,
 * sends a message to a scene object, drives pause, network or ads, or prints state; anything
 * unknown or malformed returns the usage text. Show prints an object's components and simple
 * public fields by reflection.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;
using Velvovex;

/// <summary>
/// The start: builds the scene, runs frames and does what typed commands ask, one a line.
/// </summary>
public static class Program {
	const string Usage = "commands: frames N | send OBJECT MESSAGE [ARG] | key NAME | touch X Y | touch off | clip NAME | ad show NAME | ad back | ad banner NAME | online on|off | pause on|off | edit N | show OBJECT | prefs | quit";

	public static void Main(string[] args) {
		string data = args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("GAME_DATA") ?? Path.Combine(Path.GetTempPath(), "game-data");
		Directory.CreateDirectory(data);
		Scene.Build(data);
		string line;
		while ((line = Console.ReadLine()) != null) {
			if (line.Trim().Length == 0) continue;
			Console.WriteLine(Run(line));
			// quit is answered before the loop ends, so its reply still prints;
			// AdServerStandIn.Stop then runs whether input ran out or quit was typed.
			if (line.Trim() == "quit") break;
		}
		AdServerStandIn.Stop();
	}

	public static string Run(string line) {
		// Each match is a quoted run taken without its quotes, or a run of non-space characters:
		// send "Play Button" OnClick gives three words.
		List<string> a = Regex.Matches(line, "\"([^\"]*)\"|(\\S+)").Cast<Match>()
			.Select(m => m.Groups[1].Success ? m.Groups[1].Value : m.Groups[2].Value).ToList();
		string cmd = a.Count > 0 ? a[0] : "";
		int n;
		switch (cmd) {
			case "frames":
				// A bad count falls through to the usage text; zero or a negative count steps no
				// frames.
				if (a.Count < 2 || !int.TryParse(a[1], out n)) break;
				for (int i = 0; i < n; i++) Engine.Frame(1 / 30f);
				return n + " frames: time " + Time.time.ToString("0.00", CultureInfo.InvariantCulture) + " s, timeScale " + Time.timeScale;
			case "send":
				if (a.Count < 3) break;
				GameObject go = Scene.Find(a[1]);
				if (go == null) return "no object " + a[1];
				// NGUI delivers a touch only to an active object whose collider is enabled.
				Collider touched = go.GetComponent<Collider>();
				// Only OnClick and OnPress are refused; other messages still reach an inactive
				// object or one with a disabled collider, and an object with no collider passes
				// the collider test.
				if ((a[2] == "OnClick" || a[2] == "OnPress") && (!go.activeInHierarchy || (touched && !touched.enabled)))
					return a[1] + " can't be touched: " + (go.activeInHierarchy ? "its collider is disabled" : "it is inactive");
				// An @ argument names an object; it is checked here because Arg reads that
				// object's components without a null check.
				if (a.Count > 3 && a[3].StartsWith("@") && Scene.Find(a[3].Substring(1)) == null) return "no object " + a[3].Substring(1);
				object arg = a.Count > 3 ? Arg(a[3]) : null;
				string to = "sent " + a[2] + (a.Count > 3 ? "(" + a[3] + ")" : "") + " to " + a[1];
				if (go.activeInHierarchy) go.SendMessage(a[2], arg);
				else if (!SendInactive(go, a[2], arg)) return a[1] + " (inactive) has no " + a[2];
				else to += " (inactive)";
				return to;
			case "key":
				KeyCode key;
				if (a.Count < 2 || !Enum.TryParse(a[1], true, out key)) break;
				Input.PressKey(key);
				return key + " is down during the next frame";
			case "touch":
				if (a.Count == 2 && a[1] == "off") { Input.ReleaseTouch(); return "finger lifted"; }
				float x, y;
				// Coordinates parse in the invariant culture, so "1.5" reads the same under any
				// locale.
				if (a.Count < 3 || !float.TryParse(a[1], NumberStyles.Float, CultureInfo.InvariantCulture, out x) || !float.TryParse(a[2], NumberStyles.Float, CultureInfo.InvariantCulture, out y)) break;
				Input.SetTouch(new Vector2(x, y));
				return "finger at " + x + " " + y;
			case "clip":
				if (a.Count < 2) break;
				Smash.Instance.animator.playingClip = a[1];
				return "hero plays " + a[1];
			case "online":
				if (a.Count < 2 || (a[1] != "on" && a[1] != "off")) break;
				Application.internetReachability = a[1] == "on" ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable;
				return "internet " + Application.internetReachability;
			case "pause":
				if (a.Count < 2 || (a[1] != "on" && a[1] != "off")) break;
				Engine.ApplicationPause(a[1] == "on");
				return a[1] == "on" ? "app in the background" : "app back";
			case "edit":
				if (a.Count < 2 || !int.TryParse(a[1], out n)) break;
				// Frames step with isPlaying false so code that checks it acts as in the editor;
				// play mode is restored afterwards.
				Application.isPlaying = false;
				for (int i = 0; i < n; i++) Engine.Frame(1 / 30f);
				Application.isPlaying = true;
				return n + " frames in the editor";
			case "show":
				if (a.Count < 2) break;
				return Show(a[1]);
			case "ad":
				if (a.Count == 3 && a[1] == "show") {
					string ad = a[2];
					// The close callback writes its own line whenever AdServer invokes it, apart
					// from this reply.
					return "ShowInterstitial(" + ad + "): " + AdServer.ShowInterstitial(ad, () => Console.WriteLine(ad + " closed"));
				}
				if (a.Count == 2 && a[1] == "back") return "OnCloseInterstitial: " + AdServer.OnCloseInterstitial();
				if (a.Count == 3 && a[1] == "banner") {
					AdServer.AdServerProperty? banner = AdServer.FindBannerAdProperties(a[2]);
					return banner == null ? "no banner " + a[2] : "banner " + banner.Value.ban_Custom_name + ": shift " + banner.Value.ban_Xoffset + " " + banner.Value.ban_Yoffset + ", pivot " + banner.Value.ban_Pivot;
				}
				break;
			case "prefs":
				// Sorting by key keeps the listing in a stable order.
				return string.Join("\n", PlayerPrefs.All.OrderBy(p => p.Key).Select(p => p.Key + " = " + p.Value));
			case "quit":
				Engine.ApplicationQuit();
				return "quit";
		}
		return Usage;
	}

	static object Arg(string s) {
		int i;
		float f;
		if (s.StartsWith("@")) {
			GameObject go = Scene.Find(s.Substring(1));
			// A Collider is preferred over the first MonoBehaviour; with neither, the argument is
			// null.
			return (object)go.GetComponent<Collider>() ?? go.GetComponent<MonoBehaviour>();
		}
		// The order matters: "5" becomes int, "5.5" float, "true" bool, and only other text stays
		// a string, so numeric text can't be sent as a string.
		if (int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out i)) return i;
		if (float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out f)) return f;
		if (s == "true" || s == "false") return s == "true";
		return s;
	}

	// Unity's SendMessage skips inactive objects; a button's handler may still be called on one.
	static bool SendInactive(GameObject go, string message, object arg) {
		bool found = false;
		foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>()) {
			MethodInfo m = null;
			// Classes are searched from the most derived up to MonoBehaviour, so a subclass's
			// method hides its base's; within a class a method whose parameter count fits the
			// argument (one if arg is non-null, else none) is preferred.
			for (Type t = mb.GetType(); t != typeof(MonoBehaviour) && m == null; t = t.BaseType)
				m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.Where(x => x.Name == message && x.GetParameters().Length <= 1)
					.OrderBy(x => x.GetParameters().Length == (arg != null ? 1 : 0) ? 0 : 1).FirstOrDefault();
			if (m == null) continue;
			found = true;
			try {
				// A one-parameter method gets arg even when it is null; an exception thrown inside
				// is logged and the remaining components still get the message.
				m.Invoke(mb, m.GetParameters().Length == 1 ? new[] { arg } : null);
			} catch (TargetInvocationException e) {
				Debug.LogException(e.InnerException);
			}
		}
		// True if any component had a matching method, even if it threw.
		return found;
	}

	static string Show(string name) {
		StringBuilder sb = new StringBuilder();
		if (name == "prm") {
			foreach (FieldInfo f in typeof(prm).GetFields(BindingFlags.Public | BindingFlags.Static))
				if (Plain(f.FieldType)) sb.Append("prm." + f.Name + " = " + Text(f.GetValue(null)) + "\n");
			return sb.ToString().TrimEnd();
		}
		GameObject go = Scene.Find(name);
		if (go == null) return "no object " + name;
		// activeSelf tells an object switched off itself apart from one hidden by an inactive
		// parent.
		sb.Append(name + ": " + (go.activeInHierarchy ? "active" : go.activeSelf ? "inactive (parent inactive)" : "inactive") + ", position " + Text(go.transform.position) + "\n");
		foreach (Component c in go.GetComponents<Component>()) {
			if (c is Transform) continue;
			sb.Append("  " + c.GetType().Name + (c is Behaviour && !((Behaviour)c).enabled ? " (disabled)" : "") + "\n");
			// Only public instance fields of Plain types print; properties are left out, hence the
			// extra lines for toggles, textures, clips and animator parameters.
			foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
				if (Plain(f.FieldType)) sb.Append("    " + f.Name + " = " + Text(f.GetValue(c)) + "\n");
			if (c is UIToggle) sb.Append("    value = " + ((UIToggle)c).value + "\n");
			if (c is UITexture) sb.Append("    mainTexture = " + (((UITexture)c).mainTexture ? ((UITexture)c).mainTexture.width + " x " + ((UITexture)c).mainTexture.height : "none") + "\n");
			if (c is AudioSource && ((AudioSource)c).clip) sb.Append("    clip = " + ((AudioSource)c).clip.name + "\n");
			if (c is Animator)
				foreach (string p in new[] { "Run", "Smash1", "Smash2", "Smash3", "OneHandWeapone", "OneHand" }) sb.Append("    " + p + " = " + ((Animator)c).GetBool(p) + "\n");
			if (c is Animator)
				foreach (string p in new[] { "Disco", "Mushroom" }) sb.Append("    " + p + " = " + Text(((Animator)c).GetFloat(p)) + "\n");
		}
		return sb.ToString().TrimEnd();
	}

	static bool Plain(Type t) {
		return t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(Vector2) || t == typeof(Vector3) || t == typeof(Vector4) || t == typeof(Color);
	}

	static string Text(object v) {
		// Floats print with at most three decimals in the invariant culture: 1.23456 shows as
		// 1.235 and 2 as 2.
		if (v is float) return ((float)v).ToString("0.###", CultureInfo.InvariantCulture);
		if (v is Vector3) { Vector3 p = (Vector3)v; return "(" + Text(p.x) + ", " + Text(p.y) + ", " + Text(p.z) + ")"; }
		if (v is string) return "\"" + v + "\"";
		return Convert.ToString(v, CultureInfo.InvariantCulture);
	}
}
