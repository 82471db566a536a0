using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts from an empty engine world with a fresh persistentDataPath.</summary>
public abstract class TestWorld : IDisposable
{
	protected readonly string dataPath;

	protected TestWorld()
	{
		// A fresh directory per test keeps saves written by one test from seeding the next.
		dataPath = Path.Combine(Path.GetTempPath(), "raidcraft-test-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dataPath);
		Engine.Quiet = true;
		// Points persistentDataPath at the new directory, so every test starts with no save files.
		Engine.Reset(dataPath);
	}

	/// <summary>A scene object built inactive, wired, then activated, as a scene load does.</summary>
	protected static T Make<T>(string name, Action<T> wire = null) where T : Component
	{
		T c = null;
		Engine.Build(name, g => { c = g.AddComponent<T>(); if (wire != null) wire(c); });
		return c;
	}

	/// <summary>How many handlers listen to the scene's TouchEventHandler.</summary>
	protected static int TouchListeners()
	{
		// Reads the event's private backing field. With no subscribers that field is null and
		// GetInvocationList throws, so call this only while at least one handler is attached.
		return ((Delegate)typeof(TouchEventHandler).GetField("TouchEvent", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(TouchEventHandler.instance)).GetInvocationList().Length;
	}

	public virtual void Dispose()
	{
		// Resets the engine before deleting, so the directory is no longer the engine's data path
		// when it goes.
		Engine.Reset();
		// A file still held open must not fail the test, so an IOException here is ignored.
		try { Directory.Delete(dataPath, true); } catch (IOException) { }
	}
}
