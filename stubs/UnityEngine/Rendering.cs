// Stand-in for UnityEngine's rendering types (the Unity engine can't be had here): nothing is drawn; cameras do
// the real projection math, the rest keep what the game sets.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Cameras project points from their transform, the field of view or orthographic size, and the
	/// screen size, while the other rendering types only store what the game sets.
	/// </summary>
	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		public bool orthographic;
		public float orthographicSize = 5f;
		public float nearClipPlane = 0.3f;
		public float farClipPlane = 1000f;
		public float depth;
		public int cullingMask = -1;
		public Color backgroundColor = Color.black;

		public static Camera main
		{
			get
			{
				foreach (GameObject go in Engine.SceneObjects())
				{
					if (go.tag != "MainCamera" || !go.activeInHierarchy) continue;
					Camera camera = go.GetComponent<Camera>();
					if (camera != null && camera.enabled) return camera;
				}
				return null;
			}
		}

		public static Camera[] allCameras
		{
			get { return Array.ConvertAll(FindObjectsOfType(typeof(Camera)), o => (Camera)o); }
		}

		public float aspect
		{
			get { return (float)Screen.width / Screen.height; }
		}

		private float HalfHeight(float distance)
		{
			return orthographic ? orthographicSize : distance * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float halfHeight = HalfHeight(local.z);
			if (halfHeight == 0f) return new Vector3(0f, 0f, local.z);
			return new Vector3((local.x / (halfHeight * aspect) + 1f) * 0.5f * Screen.width,
				(local.y / halfHeight + 1f) * 0.5f * Screen.height, local.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			float halfHeight = HalfHeight(position.z);
			Vector3 local = new Vector3((position.x * 2f / Screen.width - 1f) * halfHeight * aspect,
				(position.y * 2f / Screen.height - 1f) * halfHeight, position.z);
			return transform.position + transform.rotation * local;
		}

		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 screen = WorldToScreenPoint(position);
			return new Vector3(screen.x / Screen.width, screen.y / Screen.height, screen.z);
		}

		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			return ScreenToWorldPoint(new Vector3(position.x * Screen.width, position.y * Screen.height, position.z));
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			if (orthographic)
			{
				return new Ray(ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane)), transform.forward);
			}
			return new Ray(transform.position, ScreenToWorldPoint(new Vector3(position.x, position.y, 1f)) - transform.position);
		}
	}

	public enum FontStyle
	{
		Normal,
		Bold,
		Italic,
		BoldAndItalic
	}

	public class Shader : Object
	{
		public static Shader Find(string name)
		{
			// Unity returns null for a shader name it can't find, but this stub always makes a new
			// shader with the given name.
			Shader shader = new Shader();
			shader.name = name;
			return shader;
		}
	}

	public class Texture : Object
	{
		public int width;
		public int height;
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
		}
	}

	public class Material : Object
	{
		private readonly Dictionary<string, object> properties = new Dictionary<string, object>();

		public Shader shader;
		public int renderQueue = 2000;
		public Texture mainTexture;

		public Material(Shader shader)
		{
			this.shader = shader;
		}

		public Material(Material source)
		{
			shader = source.shader;
			renderQueue = source.renderQueue;
			mainTexture = source.mainTexture;
			foreach (KeyValuePair<string, object> pair in source.properties) properties[pair.Key] = pair.Value;
		}

		public Color color
		{
			get { return GetColor("_Color"); }
			set { SetColor("_Color", value); }
		}

		public Color GetColor(string name)
		{
			object value;
			return properties.TryGetValue(name, out value) ? (Color)value : Color.white;
		}

		public void SetColor(string name, Color value) { properties[name] = value; }
		public float GetFloat(string name) { object value; return properties.TryGetValue(name, out value) ? (float)value : 0f; }
		public void SetFloat(string name, float value) { properties[name] = value; }
		public void SetTextureOffset(string name, Vector2 offset) { properties[name + "_Offset"] = offset; }
		public Vector2 GetTextureOffset(string name) { object value; return properties.TryGetValue(name + "_Offset", out value) ? (Vector2)value : Vector2.zero; }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public int lightmapIndex = -1;
		public Material[] sharedMaterials = { new Material(Shader.Find("Standard")) };

		public Material sharedMaterial
		{
			get { return sharedMaterials.Length > 0 ? sharedMaterials[0] : null; }
			set { sharedMaterials = new[] { value }; }
		}

		public Material material
		{
			// Unity's material getter gives the renderer its own copy of the material, while this
			// stub returns the shared material itself, so setting a colour here changes every
			// renderer that shares that material.
			get { return sharedMaterial; }
			set { sharedMaterial = value; }
		}

		public Material[] materials
		{
			get { return sharedMaterials; }
			set { sharedMaterials = value; }
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class SkinnedMeshRenderer : Renderer
	{
	}

	public class GUITexture : Behaviour
	{
		public Texture texture;
		public Rect pixelInset;
		public Color color = Color.gray;
	}

	public class LightmapData
	{
		public Texture2D lightmapLight;
		public Texture2D lightmapDir;
	}

	public static class LightmapSettings
	{
		public static LightmapData[] lightmaps = new LightmapData[0];
	}

	public class ParticleSystem : Component
	{
		private bool playing;

		public float startDelay;

		public bool isPlaying { get { return playing; } }
		public void Play() { playing = true; }
		public void Play(bool withChildren) { playing = true; }
		public void Stop() { playing = false; }
		public void Stop(bool withChildren) { playing = false; }
		public void Clear() { }
		public void Clear(bool withChildren) { }

		// Nothing is simulated: a particle system has played out once started.
		public bool IsAlive() { return false; }
		public bool IsAlive(bool withChildren) { return false; }
	}
}
