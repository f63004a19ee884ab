/*
 * Every test class derives from this. The constructor resets Host and routes Console output into a
 * StringWriter, so Log and Count see only the output of the current test.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts from an empty scene, with the log caught.</summary>
public abstract class Scene
{
	readonly StringWriter log = new StringWriter();

	protected Scene()
	{
		Host.Reset();
		Console.SetOut(log);
	}

	protected string Log => log.ToString();

	/// <summary>
	/// Each removed occurrence shortens Log by text.Length: "ab" found twice in 10 characters
	/// leaves 6, so (10 - 6) / 2 = 2.
	/// </summary>
	protected int Count(string text) => (Log.Length - Log.Replace(text, "").Length) / text.Length;

	protected static void Near(Vector3 expected, Vector3 actual) => Assert.True(Vector3.Distance(expected, actual) < 0.001f, expected + " is not " + actual);

	protected static T Make<T>(string name, Vector3 position, Transform parent = null) where T : Component
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent;
		go.transform.position = position;
		// A new GameObject already carries a Transform, so asking for one returns that Transform
		// instead of adding a second.
		return go.GetComponent<T>() ?? go.AddComponent<T>();
	}
}
