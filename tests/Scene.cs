using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior (DisableTestParallelization = true)]

// The example's main-menu scene, built afresh for each test, with the engine's log kept.
static class Scene {
	public static StringWriter log;

	public static void Build () {
		EngineLoop.Reset ();
		log = new StringWriter ();
		Console.SetError (log);
		Program.buildScene ();
	}

	public static void Start () {
		Build ();
		EngineLoop.Run (1);
	}

	public static T Find<T> (string name) {
		return GameObject.Find (name).GetComponent<T> ();
	}

	public static void Tap (string name) {
		EngineLoop.Tap (GameObject.Find (name));
	}

	public static bool Logged (string line) {
		return log.ToString ().Contains (line);
	}
}
