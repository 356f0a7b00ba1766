// Stand-in for the Unity engine's built-in components and assets, as plain data: an orthographic
// Camera that maps screen and world points, renderers with a material, textures, particle systems
// (play state and rates, no particles), an Animator that records the state played, and an AudioSource
// that logs what it plays.
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Built-in components are kept as plain data: the camera is orthographic only, and particles,
	/// pixels and animation states are not simulated.
	/// </summary>
	public sealed class Camera : Behaviour
	{
		public float orthographicSize = 1f;
		public Rect rect = new Rect(0, 0, 1, 1);

		public float aspect { get { return Screen.width * rect.width / (Screen.height * rect.height); } }

		public static Camera main
		{
			get
			{
				foreach (Camera c in Engine.FindAll<Camera>())
					if (c.tag == "MainCamera" && c.enabled) return c;
				return null;
			}
		}

		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			float h = Screen.height * rect.height, w = Screen.width * rect.width;
			// This ignores the camera's rotation, unlike Unity, which maps through the camera's
			// full transform.
			return new Vector3(c.x + ((p.x - Screen.width * rect.x) / w * 2 - 1) * orthographicSize * aspect,
				c.y + ((p.y - Screen.height * rect.y) / h * 2 - 1) * orthographicSize, c.z + p.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			float h = Screen.height * rect.height, w = Screen.width * rect.width;
			return new Vector3(Screen.width * rect.x + ((p.x - c.x) / (orthographicSize * aspect) + 1) / 2 * w,
				Screen.height * rect.y + ((p.y - c.y) / orthographicSize + 1) / 2 * h, p.z - c.z);
		}
	}

	public class Material : Object
	{
		public int renderQueue;
		public Texture mainTexture;
	}

	public class Renderer : Component
	{
		[SerializeField] Material m_Material;

		public Material material
		{
			get { return m_Material ?? (m_Material = new Material { name = name }); }
			set { m_Material = value; }
		}
	}

	public sealed class ParticleSystemRenderer : Renderer { }

	public sealed class SpriteRenderer : Renderer { }

	public class Texture : Object
	{
		public int width, height;
	}

	public sealed class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
		public void SetPixel(int x, int y, Color color) { }
		public void Apply() { }
	}

	[RequireComponent(typeof(ParticleSystemRenderer))]
	public sealed class ParticleSystem : Component
	{
		public struct Particle
		{
			public Vector3 velocity;
			public float startLifetime, lifetime;
		}

		bool m_Playing;
		public float emissionRate = 10f;
		public float startSpeed = 5f;

		public bool isPlaying { get { return m_Playing; } }
		public bool isStopped { get { return !m_Playing; } }
		/// <summary>
		/// This is always zero, and GetParticles returns zero too, because this stub emits nothing,
		/// unlike Unity.
		/// </summary>
		public int particleCount { get { return 0; } }

		public void Play(bool withChildren = true) { SetPlaying(true, withChildren); }
		public void Stop(bool withChildren = true) { SetPlaying(false, withChildren); }

		void SetPlaying(bool playing, bool withChildren)
		{
			m_Playing = playing;
			if (withChildren)
				foreach (ParticleSystem child in GetComponentsInChildren<ParticleSystem>())
					child.m_Playing = playing;
		}

		public int GetParticles(Particle[] particles) { return 0; }
		public void SetParticles(Particle[] particles, int size) { }
	}

	public sealed class Animator : Behaviour
	{
		public readonly List<string> played = new List<string>();

		public void Play(string stateName) { played.Add(stateName); }
		public void CrossFade(string stateName, float transitionDuration) { played.Add(stateName); }
		public void Rebind() { }
	}

	public sealed class AudioClip : Object
	{
		public float length = 1f;
	}

	public sealed class AudioSource : Behaviour
	{
		public AudioClip clip;
		/// <summary>
		/// Nothing here plays the clip on Awake, unlike Unity, where playOnAwake starts it.
		/// </summary>
		public bool loop, playOnAwake = true;
		public float volume = 1f, pitch = 1f, time;
		bool m_Playing;
		double m_PlayedAt;

		public bool isPlaying
		{
			get { return m_Playing && (loop || clip == null || Engine.Time - m_PlayedAt < clip.length); }
		}

		public void Play()
		{
			m_Playing = true;
			m_PlayedAt = Engine.Time;
			Engine.Log("sound: " + (clip == null ? "(no clip)" : clip.name) + (loop ? " (loop)" : "") + " on " + name);
		}

		public void Stop() { m_Playing = false; }
	}
}
