// Stand-in for Unity's runtime statics: Time, Input and KeyCode, Screen, GUI and GUIUtility,
// Application, Debug, LayerMask and the coroutine yield instructions.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction
	{
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	public static class Time
	{
		public static float timeScale = 1f;
		/// <summary>
		/// The frame step is a fixed sixtieth of a second times timeScale, while Unity measures the
		/// real time of each frame.
		/// </summary>
		public static float deltaTime { get { return timeScale / 60f; } }
		public static float time { get { return (float)Host.clock; } }
		public static int frameCount { get; internal set; }
	}

	public enum KeyCode
	{
		None, Return, Escape, Space, UpArrow, DownArrow, RightArrow, LeftArrow,
		A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z
	}

	public static class Input
	{
		internal static readonly Dictionary<KeyCode, bool> held = new Dictionary<KeyCode, bool>();
		internal static readonly Dictionary<KeyCode, bool> previous = new Dictionary<KeyCode, bool>();

		static bool state(Dictionary<KeyCode, bool> keys, KeyCode key)
		{
			bool down;
			return keys.TryGetValue(key, out down) && down;
		}

		public static bool GetKey(KeyCode key) { return state(held, key); }
		public static bool GetKeyDown(KeyCode key) { return state(held, key) && !state(previous, key); }
		public static bool GetKeyUp(KeyCode key) { return !state(held, key) && state(previous, key); }

		internal static void endFrame()
		{
			previous.Clear();
			foreach(KeyValuePair<KeyCode, bool> k in held) previous[k.Key] = k.Value;
		}
	}

	public static class Screen
	{
		public static int width = 1024;
		public static int height = 768;
	}

	public static class GUI
	{
		public static Color color = Color.white;
		public static int depth;
		static readonly Stack<Rect> groups = new Stack<Rect>();
		internal static float angle;

		internal static void beginCall()
		{
			color = Color.white;
			groups.Clear();
			angle = 0;
		}

		public static void DrawTexture(Rect position, Texture image)
		{
			if(image == null)
			{
				Host.report("ArgumentNullException: Argument cannot be null. Parameter name: image (GUI.DrawTexture)", Host.warnings);
				return;
			}
			foreach(Rect g in groups)
			{
				position.x += g.x;
				position.y += g.y;
			}
			Host.draws.Add(new Host.Draw { texture = image, rect = position, color = color, angle = angle });
		}

		/// <summary>
		/// The texture coordinates and alphaBlend are ignored, so the whole texture is drawn, while
		/// Unity draws only the given part of it.
		/// </summary>
		public static void DrawTextureWithTexCoords(Rect position, Texture image, Rect texCoords, bool alphaBlend)
		{
			DrawTexture(position, image);
		}

		public static void BeginGroup(Rect position)
		{
			groups.Push(position);
		}

		public static void EndGroup()
		{
			groups.Pop();
		}
	}

	public static class GUIUtility
	{
		// Rotation turns the later draws of the same OnGUI call, as GUI.matrix does; only the angle
		// is kept, not the pivot.
		public static void RotateAroundPivot(float angle, Vector2 pivotPoint)
		{
			GUI.angle += angle;
		}
	}

	public static class Application
	{
		public static int targetFrameRate = -1;
		public static string loadedLevelName { get; internal set; }

		public static void LoadLevel(string name)
		{
			Host.pendingLevel = name;
		}
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			Console.WriteLine(message);
		}

		public static void LogWarning(object message)
		{
			Host.report(message == null ? "Null" : message.ToString(), Host.warnings);
		}
	}

	public static class LayerMask
	{
		public static int NameToLayer(string layerName)
		{
			return Array.IndexOf(Host.layerNames, layerName);
		}
	}
}
