/*
 * Lets tests run the game without an engine. load restores every mutable static field of the
 * game's assembly to the value captured on its first call, deletes the save files and loads a
 * scene through Host. frames, tap and hold then advance Host one frame at a time with keys set.
 * Parallel tests are turned off because all tests share these statics and files.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Builds scenes the way the start does and runs frames, after putting the game's static state
// back to how a fresh program starts.
static class Game
{
	static bool registered;
	static Dictionary<FieldInfo, object> initial;

	static object copy(object value)
	{
		// Arrays and generic lists are copied both when captured and when restored, so a test that
		// changes them cannot alter the stored starting value.
		if(value is Array) return ((Array)value).Clone();
		if(value is IList && value.GetType().IsGenericType) return Activator.CreateInstance(value.GetType(), value);
		return value;
	}

	public static void load(string scene)
	{
		Directory.SetCurrentDirectory(AppContext.BaseDirectory);
		if(!registered)
		{
			Program.register();
			registered = true;
		}
		Host.Reset();
		if(initial == null)
		{
			initial = new Dictionary<FieldInfo, object>();
			foreach(System.Type t in typeof(ControllerBehavior).Assembly.GetTypes())
			{
				if(t == typeof(InputHandler) || t.ContainsGenericParameters) continue;
				RuntimeHelpers.RunClassConstructor(t.TypeHandle);
				foreach(FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
				{
					// Constants and readonly fields are neither captured nor restored.
					if(!f.IsLiteral && !f.IsInitOnly) initial[f] = copy(f.GetValue(null));
				}
			}
		}
		foreach(KeyValuePair<FieldInfo, object> f in initial) f.Key.SetValue(null, copy(f.Value));
		foreach(string save in new[] { "eguze.sav", "Folder.bin", "1", "2", "3", "pack" }) File.Delete(save);
		Host.LoadScene(scene);
	}

	public static void frames(int n)
	{
		for(int i = 0; i < n; i++) Host.Frame();
	}

	public static void tap(KeyCode key)
	{
		Host.SetKey(key, true);
		// A tap takes two frames, one with the key down and one with it up, so the game sees a
		// press and a release.
		Host.Frame();
		Host.SetKey(key, false);
		Host.Frame();
	}

	public static void hold(KeyCode key, int n)
	{
		Host.SetKey(key, true);
		frames(n);
		Host.SetKey(key, false);
		Host.Frame();
	}
}
