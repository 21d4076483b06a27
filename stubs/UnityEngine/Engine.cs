// Stand-in for Unity: the player loop (scene load, lifecycle callbacks, frames, coroutines, Invoke, Destroy) and yield instructions.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class YieldInstruction { }
	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal object wait;
		internal float resumeAt;
		internal int steppedFrame = -1;
		internal bool done;

		internal void Stop() { done = true; Engine.coroutines.Remove(this); }

		internal void Step()
		{
			steppedFrame = Time.frameCount;
			wait = null;
			bool more = false;
			try { more = routine.MoveNext(); }
			catch (Exception e) { Debug.LogException(e); }
			if (done) return;
			if (!more)
			{
				Stop();
				foreach (var c in Engine.coroutines.Where(c => c.wait == this).ToArray()) c.Step();
				return;
			}
			wait = routine.Current;
			if (wait is IEnumerator) wait = Engine.StartCoroutine(owner, (IEnumerator)wait, true);
			else if (wait is WaitForSeconds) resumeAt = Time.time + ((WaitForSeconds)wait).seconds;
		}

		internal bool Ready(bool endOfFrame)
		{
			if (wait is WaitForEndOfFrame) return endOfFrame;
			if (endOfFrame || steppedFrame == Time.frameCount) return false;
			if (wait is WaitForSeconds) return Time.time >= resumeAt;
			if (wait is Coroutine) return ((Coroutine)wait).done;
			if (wait is WWW) return ((WWW)wait).isDone;
			return true;
		}
	}

	public static class Engine
	{
		public static readonly List<GameObject> Objects = new List<GameObject>();
		internal static readonly List<GameObject> assets = new List<GameObject>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<Pending> invokes = new List<Pending>();
		static readonly List<Pending> destroys = new List<Pending>();
		static readonly Dictionary<Type, Dictionary<string, MethodInfo[]>> methods = new Dictionary<Type, Dictionary<string, MethodInfo[]>>();
		static bool loaded, inFrame;

		internal class Pending { public MonoBehaviour owner; public Object target; public string method; public float at; }

		public static void Load()
		{
			loaded = true;
			foreach (var go in Objects.ToArray())
				foreach (var c in go.components.ToArray())
					if (c is MonoBehaviour) UpdateState((MonoBehaviour)c);
		}

		public static void Reset()
		{
			foreach (var go in Objects.Concat(assets).ToArray()) MarkDestroyed(go);
			Objects.Clear(); assets.Clear(); coroutines.Clear(); invokes.Clear(); destroys.Clear();
			loaded = inFrame = false;
			Time.Reset();
			Input.Clear();
			Application.Reset();
			Screen.width = 1280; Screen.height = 720;
			PlayerPrefs.Load();
		}

		public static void MakeAsset(GameObject go)
		{
			go.isAsset = true;
			if (Objects.Remove(go)) assets.Add(go);
			foreach (var t in go.transform.children) MakeAsset(t.gameObject);
			Refresh(go);
		}

		/// <summary>
		/// Unlike Unity's frame, this one never calls FixedUpdate, OnGUI or a physics step. It runs
		/// Start, Update, coroutines, invokes, LateUpdate and end-of-frame coroutines, in that
		/// order.
		/// </summary>
		public static void Frame(float dt)
		{
			inFrame = true;
			Time.Advance(dt);
			Input.NextFrame();
			// As Unity does, a behaviour hears OnApplicationPause(false) once after its Awake and OnEnable, before its Start.
			foreach (var mb in Behaviours())
				if (mb.isOn && !mb.started && Alive(mb))
				{
					mb.started = true;
					Call(mb, "OnApplicationPause", false, true);
					if (Alive(mb)) Call(mb, "Start");
				}
			foreach (var mb in Behaviours())
				if (mb.isOn && mb.started && Alive(mb)) Call(mb, "Update");
			FlushDestroys();
			RunCoroutines(false);
			foreach (var p in invokes.Where(p => p.at <= Time.time).ToArray())
			{
				invokes.Remove(p);
				if (Object.Alive(p.owner)) Call(p.owner, p.method);
			}
			FlushDestroys();
			foreach (var mb in Behaviours())
				if (mb.isOn && mb.started && Alive(mb)) Call(mb, "LateUpdate");
			FlushDestroys();
			RunCoroutines(true);
			FlushDestroys();
			inFrame = false;
		}

		public static void ApplicationPause(bool paused) { SendAll("OnApplicationPause", paused, true); }
		/// <summary>
		/// Only the message is sent: behaviours hear no OnDisable or OnDestroy afterwards, unlike
		/// Unity, which tears the scene down after OnApplicationQuit.
		/// </summary>
		public static void ApplicationQuit() { SendAll("OnApplicationQuit", null, false); }
		static void SendAll(string name, object arg, bool hasArg)
		{
			foreach (var mb in Behaviours()) if (mb.awoken && Alive(mb)) Call(mb, name, arg, hasArg);
		}

		static IEnumerable<MonoBehaviour> Behaviours()
		{
			return Objects.ToArray().SelectMany(go => go.components.ToArray()).OfType<MonoBehaviour>().ToArray();
		}

		static bool Alive(MonoBehaviour mb) { return Object.Alive(mb) && Live(mb.gameObject) && Allowed(mb); }
		static bool Live(GameObject go) { return loaded && !go.isAsset && go.activeInHierarchy; }
		static bool Allowed(MonoBehaviour mb) { return Application.isPlaying || mb.GetType().IsDefined(typeof(ExecuteInEditMode), true); }

		// Brings a behaviour's Awake/OnEnable/OnDisable state in line with its object's state.
		internal static void UpdateState(MonoBehaviour mb)
		{
			if (!Object.Alive(mb)) return;
			bool live = Live(mb.gameObject) && Allowed(mb);
			if (live && !mb.awoken)
			{
				mb.awoken = true;
				Call(mb, "Awake");
				live = Live(mb.gameObject) && Object.Alive(mb);
			}
			bool on = live && mb.enabled;
			if (on && !mb.isOn) { mb.isOn = true; Call(mb, "OnEnable"); }
			else if (!on && mb.isOn) { mb.isOn = false; Call(mb, "OnDisable"); }
			if (!Live(mb.gameObject)) foreach (var c in coroutines.Where(c => c.owner == mb).ToArray()) c.Stop();
		}

		internal static void Refresh(GameObject go)
		{
			foreach (var c in go.components.ToArray()) if (c is MonoBehaviour) UpdateState((MonoBehaviour)c);
			foreach (var t in go.transform.children.ToArray()) Refresh(t.gameObject);
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, bool nested = false)
		{
			if (!nested && !owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var c = new Coroutine { owner = owner, routine = routine };
			coroutines.Add(c);
			c.Step();
			return c;
		}

		static void RunCoroutines(bool endOfFrame)
		{
			foreach (var c in coroutines.ToArray())
				if (!c.done && c.Ready(endOfFrame)) c.Step();
		}

		// Calls a message or callback by name, private ones too; a method without parameters is called without the argument.
		internal static bool Call(MonoBehaviour mb, string name, object arg = null, bool hasArg = false)
		{
			bool found;
			var r = Invoke(mb, name, arg, hasArg, out found) as IEnumerator;
			if (r != null) StartCoroutine(mb, r, true);
			return found;
		}
		internal static object Invoke(MonoBehaviour mb, string name, object arg, bool hasArg)
		{
			bool found;
			return Invoke(mb, name, arg, hasArg, out found);
		}
		static object Invoke(MonoBehaviour mb, string name, object arg, bool hasArg, out bool found)
		{
			var ms = Methods(mb.GetType(), name);
			var m = ms.FirstOrDefault(x => x.GetParameters().Length == (hasArg ? 1 : 0)) ?? ms.FirstOrDefault(x => x.GetParameters().Length == 0);
			found = m != null;
			if (m == null) return null;
			try
			{
				return m.Invoke(mb, m.GetParameters().Length == 1 ? new[] { arg } : null);
			}
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return null; }
			catch (ArgumentException e) { Debug.LogException(e); return null; }
		}

		static MethodInfo[] Methods(Type type, string name)
		{
			Dictionary<string, MethodInfo[]> byName;
			if (!methods.TryGetValue(type, out byName)) methods[type] = byName = new Dictionary<string, MethodInfo[]>();
			MethodInfo[] ms;
			if (!byName.TryGetValue(name, out ms))
			{
				var list = new List<MethodInfo>();
				for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
					list.AddRange(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.Where(m => m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition));
				byName[name] = ms = list.ToArray();
			}
			return ms;
		}

		internal static void Destroy(Object obj, float t)
		{
			if (!Object.Alive(obj)) return;
			if (!inFrame && t <= 0) DestroyNow(obj);
			else destroys.Add(new Pending { target = obj, at = Time.time + t });
		}

		static void FlushDestroys()
		{
			foreach (var p in destroys.Where(p => p.at <= Time.time).ToArray()) { destroys.Remove(p); DestroyNow(p.target); }
		}

		internal static void DestroyNow(Object obj)
		{
			if (!Object.Alive(obj)) return;
			var go = obj as GameObject;
			if (go == null && obj is Component && !(obj is Transform))
			{
				var c = (Component)obj;
				Quit(c as MonoBehaviour);
				c.destroyed = true;
				c.gameObject.components.Remove(c);
				return;
			}
			// Destroying a Transform here destroys its whole game object. Unity refuses and logs
			// an error that the Transform can't be destroyed and that Destroy should be called on
			// the game object.
			if (go == null) { go = (obj as Transform)?.gameObject; if (go == null) { obj.destroyed = true; return; } }
			foreach (var t in go.GetComponentsInChildren<Transform>(true)) foreach (var c in t.gameObject.components.ToArray()) Quit(c as MonoBehaviour);
			var parent = go.transform.parent;
			if (parent != null) parent.children.Remove(go.transform);
			MarkDestroyed(go);
		}

		static void Quit(MonoBehaviour mb)
		{
			if (!Object.Alive(mb)) return;
			if (mb.isOn) { mb.isOn = false; Call(mb, "OnDisable"); }
			if (mb.awoken) Call(mb, "OnDestroy");
			foreach (var c in coroutines.Where(c => c.owner == mb).ToArray()) c.Stop();
			invokes.RemoveAll(p => p.owner == mb);
		}

		static void MarkDestroyed(GameObject go)
		{
			go.destroyed = true;
			Objects.Remove(go);
			foreach (var c in go.components) c.destroyed = true;
			foreach (var t in go.transform.children) MarkDestroyed(t.gameObject);
		}
	}
}
