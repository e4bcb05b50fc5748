// Stand-in for Unity's built-in components: renderers, mesh filter, particle system, camera,
// audio source and the legacy Animation with its states. Nothing is drawn or heard; clips and
// sources keep their time as Unity's do.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Renderer : Component
	{
		public bool enabled = true;
		public bool castShadows;
		private Material[] shared = new Material[0];
		[System.NonSerialized] private bool instanced;

		public Material[] sharedMaterials { get { return shared; } set { shared = value; instanced = false; } }
		public Material sharedMaterial { get { return shared.Length > 0 ? shared[0] : null; } set { sharedMaterials = new Material[] { value }; } }

		public Material[] materials
		{
			get
			{
				if(!instanced)
				{
					for(int i = 0; i < shared.Length; i++) shared[i] = shared[i] == null ? null : new Material(shared[i]);
					instanced = true;
				}
				return (Material[])shared.Clone();
			}
			set { shared = (Material[])value.Clone(); instanced = true; }
		}

		public Material material
		{
			get { Material[] m = materials; return m.Length > 0 ? m[0] : null; }
			set { materials = new Material[] { value }; }
		}

		/// <summary>
		/// Centred on the position with the lossy scale as its size in this stub, unlike Unity,
		/// which derives renderer bounds from the mesh.
		/// </summary>
		public Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }
	}

	public class MeshRenderer : Renderer
	{
	}

	public class SkinnedMeshRenderer : Renderer
	{
	}

	public class MeshFilter : Component
	{
	}

	public class ParticleSystem : Component
	{
		public bool isPlaying { get; private set; }

		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}

	public class Camera : Behaviour
	{
		public float pixelsPerUnit = 100f;

		public static Camera main
		{
			get
			{
				foreach(GameObject g in Host.objects)
				{
					if(!g.destroyed && g.tag == "MainCamera" && g.camera != null) return g.camera;
				}
				return null;
			}
		}

		// A plain projection: the camera's x/y position is the middle of the screen.
		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 d = p - transform.position;
			return new Vector3(Screen.width / 2f + d.x * pixelsPerUnit, Screen.height / 2f + d.y * pixelsPerUnit, d.z);
		}
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public float time;
		public bool isPlaying { get; private set; }

		public void Play()
		{
			time = 0;
			isPlaying = clip != null;
		}

		public void Stop()
		{
			isPlaying = false;
			time = 0;
		}

		internal void advance(float dt)
		{
			if(!isPlaying) return;
			time += dt;
			if(time < clip.length) return;
			if(loop) time %= clip.length;
			else Stop();
		}
	}

	public class AnimationState
	{
		public string name;
		public AnimationClip clip;
		public float speed = 1f;
		public float time;
		public bool enabled;
		public WrapMode wrapMode;

		public float length { get { return clip.length; } }
	}

	public class Animation : Behaviour, IEnumerable
	{
		public AnimationClip clip;
		public WrapMode wrapMode;
		private readonly List<AnimationState> states = new List<AnimationState>();

		public AnimationState this[string name]
		{
			get { return states.Find(s => s.name == name); }
		}

		public void AddClip(AnimationClip clip, string newName)
		{
			states.RemoveAll(s => s.name == newName);
			states.Add(new AnimationState { name = newName, clip = clip, wrapMode = clip.wrapMode == WrapMode.Default ? wrapMode : clip.wrapMode });
			if(this.clip == null) this.clip = clip;
		}

		public IEnumerator GetEnumerator()
		{
			return states.GetEnumerator();
		}

		internal void copyStates(Animation source)
		{
			foreach(AnimationState s in source.states) states.Add(new AnimationState { name = s.name, clip = s.clip, wrapMode = s.wrapMode });
		}

		public bool isPlaying { get { return states.Exists(s => s.enabled); } }

		public bool IsPlaying(string name)
		{
			AnimationState s = this[name];
			return s != null && s.enabled;
		}

		public bool Play()
		{
			AnimationState s = states.Find(x => x.clip == clip);
			return s != null && Play(s.name);
		}

		public bool Play(string name)
		{
			AnimationState s = this[name];
			if(s == null)
			{
				Debug.LogWarning("The animation state " + name + " could not be played because it couldn't be found!");
				return false;
			}
			foreach(AnimationState other in states) other.enabled = false;
			s.enabled = true;
			s.time = 0;
			return true;
		}

		public void CrossFade(string name)
		{
			Play(name);
		}

		/// <summary>
		/// Both CrossFade overloads switch at once in this stub and ignore fadeLength, whereas
		/// Unity blends the new state in over that time.
		/// </summary>
		public void CrossFade(string name, float fadeLength)
		{
			Play(name);
		}

		public void Stop()
		{
			foreach(AnimationState s in states) s.enabled = false;
		}

		internal void advance(float dt)
		{
			foreach(AnimationState s in states)
			{
				if(!s.enabled) continue;
				s.time += dt * s.speed;
				if(s.time >= s.length && s.wrapMode != WrapMode.Loop && s.wrapMode != WrapMode.PingPong && s.wrapMode != WrapMode.ClampForever)
				{
					s.enabled = false;
				}
			}
		}
	}
}
