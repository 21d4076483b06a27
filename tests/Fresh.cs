using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The game and its plugins keep state in statics: each test starts from their first values, a new
/// data folder, the same random numbers and the host's scene. The console is kept in log: the
/// engine prints there the exceptions that it caught, as "Error: " lines.
/// </summary>
public abstract class Fresh : IDisposable {
	static readonly Dictionary<FieldInfo, object> first = typeof(Smash).Assembly.GetTypes()
		.Concat(typeof(PlayGameServices).Assembly.GetTypes().Where(t => t.Namespace != "UnityEngine" && t != typeof(AdServerStandIn)))
		.Where(t => !t.ContainsGenericParameters)
		.SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
		.Where(f => !f.IsLiteral && !f.IsInitOnly)
		.ToDictionary(f => f, f => Copy(f.GetValue(null)));

	protected readonly string data = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
	protected readonly StringWriter log = new StringWriter();
	readonly TextWriter console = Console.Out;

	protected Fresh() {
		Console.SetOut(log);
		foreach (var f in first) f.Key.SetValue(null, Copy(f.Value));
		Directory.CreateDirectory(data);
		// As on a device, the working folder holds none of the project's files.
		Environment.CurrentDirectory = data;
		UnityEngine.Random.seed = 1;
		Scene.Build(data);
	}

	public void Dispose() {
		Console.SetOut(console);
	}

	static object Copy(object v) {
		if (v is Array) return ((Array)v).Clone();
		if (v is IList || v is IDictionary) return Activator.CreateInstance(v.GetType(), v);
		return v;
	}

	protected static Smash S { get { return Smash.Instance; } }

	protected static string Run(string line) {
		return Program.Run(line);
	}

	protected static GameObject Find(string name) {
		return Scene.Find(name);
	}
}
