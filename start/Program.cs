using System;
using System.IO;
using UnityEngine;

/// <summary>
/// The player: builds the first scene (argument, default the title scene), then runs the key
/// script from standard input: "KEY" taps a key, "hold KEY N" holds it N frames, "wait N" runs N
/// frames. Input ends the run.
/// </summary>
public static partial class Program
{
	public static void Main(string[] args)
	{
		Directory.SetCurrentDirectory(AppContext.BaseDirectory);
		register();
		Host.LoadScene(args.Length > 0 ? args[0] : "TitleScene");
		string line;
		while((line = Console.ReadLine()) != null)
		{
			string[] w = line.Split(new char[] {' ', '\t'}, StringSplitOptions.RemoveEmptyEntries);
			if(w.Length == 0)
			{
				continue;
			}
			if(w[0] == "wait")
			{
				frames(int.Parse(w[1]));
			}
			else if(w[0] == "hold")
			{
				press(key(w[1]), int.Parse(w[2]));
			}
			else
			{
				press(key(w[0]), 1);
			}
		}
	}

	public static void register()
	{
		Host.layerNames[9] = "Multiplayer";
		registerScenes();
		registerPrefabs();
	}

	static KeyCode key(string name)
	{
		KeyCode k;
		if(Enum.TryParse(name, true, out k) || Enum.TryParse(name + "Arrow", true, out k))
		{
			return k;
		}
		throw new ArgumentException("unknown key " + name);
	}

	static void press(KeyCode k, int n)
	{
		Host.SetKey(k, true);
		frames(n);
		Host.SetKey(k, false);
		frames(1);
	}

	static void frames(int n)
	{
		for(int i = 0; i < n; i++)
		{
			Host.Frame();
		}
	}
}
