// Stand-in for Unity's assets and Resources: textures and materials read from the placeholder
// files under the Resources folder beside the program, prefabs registered in code by the host.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public class Texture : Object
	{
		public int width, height;
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
		}
	}

	public class Shader : Object
	{
		/// <summary>
		/// Returns a shader for any name in this stub, unlike Unity, which gives null when no
		/// shader of that name is found.
		/// </summary>
		public static Shader Find(string name)
		{
			return new Shader { name = name };
		}
	}

	public class Material : Object
	{
		public Color color = Color.white;
		public Texture mainTexture;
		public Vector2 mainTextureOffset;
		public Vector2 mainTextureScale = new Vector2(1, 1);
		public Shader shader;
		private Dictionary<string, float> floats = new Dictionary<string, float>();

		public Material(Shader shader)
		{
			this.shader = shader;
		}

		public Material(Material source)
		{
			name = source.name;
			color = source.color;
			mainTexture = source.mainTexture;
			mainTextureOffset = source.mainTextureOffset;
			mainTextureScale = source.mainTextureScale;
			shader = source.shader;
			floats = new Dictionary<string, float>(source.floats);
		}

		public float GetFloat(string propertyName)
		{
			float value;
			floats.TryGetValue(propertyName, out value);
			return value;
		}

		public void SetFloat(string propertyName, float value)
		{
			floats[propertyName] = value;
		}
	}

	public class AudioClip : Object
	{
		public float length { get; private set; }

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			return new AudioClip { name = name, length = (float)lengthSamples / frequency };
		}
	}

	public class AnimationClip : Object
	{
		public float length = 1f;
		public WrapMode wrapMode;
	}

	public enum WrapMode { Default = 0, Once = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

	public static class Resources
	{
		static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

		static string file(string path, string extension)
		{
			return Path.Combine(Host.resourcesPath, path + extension);
		}

		public static Object Load(string path)
		{
			return Load(path, typeof(Object));
		}

		public static T Load<T>(string path) where T : Object
		{
			return Load(path, typeof(T)) as T;
		}

		public static Object Load(string path, Type type)
		{
			Object asset;
			if(!loaded.TryGetValue(path, out asset) || asset == null)
			{
				asset = read(path);
				if(asset == null) return null;
				loaded[path] = asset;
			}
			return type.IsInstanceOfType(asset) ? asset : null;
		}

		static Object read(string path)
		{
			if(Host.prefabs.ContainsKey(path)) return Host.buildPrefab(path);
			string png = file(path, ".png");
			if(File.Exists(png))
			{
				byte[] header = new byte[24];
				using(FileStream s = File.OpenRead(png)) s.ReadExactly(header, 0, 24);
				// Only width and height are read from the PNG header here, while Unity's loaded
				// texture also holds the pixels.
				return new Texture2D(bigEndian(header, 16), bigEndian(header, 20)) { name = Path.GetFileName(path) };
			}
			// A material loaded here has a null shader, unlike Unity, where a material asset keeps
			// its shader.
			if(File.Exists(file(path, ".mat"))) return new Material((Shader)null) { name = Path.GetFileName(path) };
			return null;
		}

		static int bigEndian(byte[] b, int at)
		{
			return b[at] << 24 | b[at + 1] << 16 | b[at + 2] << 8 | b[at + 3];
		}

		public static T[] LoadAll<T>(string path) where T : Object
		{
			List<string> names = new List<string>();
			string folder = Path.Combine(Host.resourcesPath, path);
			if(Directory.Exists(folder))
			{
				foreach(string f in Directory.GetFiles(folder))
				{
					names.Add(path + "/" + Path.GetFileNameWithoutExtension(f));
				}
			}
			names.AddRange(Host.prefabs.Keys.Where(k => Path.GetDirectoryName(k).Replace('\\', '/') == path));
			names.Sort(StringComparer.Ordinal);
			return names.Select(n => Load(n, typeof(T)) as T).Where(a => a != null).ToArray();
		}
	}
}
