// Stand-in for Unity's engine: Color, Material, Renderer, textures, audio clips, particles, animators, cameras and layers.
using System.Collections.Generic;

namespace UnityEngine
{
	public struct Color
	{
		public float r, g, b, a;

		public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public Color(float r, float g, float b) : this(r, g, b, 1f) { }
	}

	public class Material : Object
	{
		public Color color = new Color(1f, 1f, 1f);
	}

	public class Renderer : Component
	{
		public Material material = new Material();
	}

	public class AudioClip : Object { }

	public class RuntimeAnimatorController : Object { }

	// Holds the parameters it is given; while enabled, behaviours on its object get OnAnimatorMove each frame.
	public class Animator : Behaviour
	{
		public RuntimeAnimatorController runtimeAnimatorController;
		readonly Dictionary<string, object> parameters = new Dictionary<string, object>();

		public void SetTrigger(string name) { parameters[name] = true; }
		public void SetInteger(string name, int value) { parameters[name] = value; }
		public void SetFloat(string name, float value) { parameters[name] = value; }
	}

	public enum TextureFormat { RGB24 = 3 }

	public class Texture2D : Object
	{
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) { }

		// Nothing is drawn here; accepts PNG data only.
		public bool LoadImage(byte[] data)
		{
			return data != null && data.Length > 8 && data[0] == 0x89 && data[1] == (byte)'P' && data[2] == (byte)'N' && data[3] == (byte)'G';
		}
	}

	public class ParticleSystem : Component
	{
		// Nothing is drawn here.
		public void Emit(int count) { }
	}

	// Built-in layers have their fixed numbers; the project's own layers get the user slots from 8 on.
	public static class LayerMask
	{
		static readonly List<string> layers = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "" };

		public static int NameToLayer(string layerName)
		{
			if (string.IsNullOrEmpty(layerName))
				return -1;
			int i = layers.IndexOf(layerName);
			if (i < 0 && layers.Count < 32) {
				layers.Add(layerName);
				i = layers.Count - 1;
			}
			return i;
		}
	}

	public class Camera : Behaviour
	{
		// The first enabled camera on an active object tagged "MainCamera".
		public static Camera main {
			get {
				foreach (GameObject root in EngineHost.roots.ToArray()) {
					Camera c = Find(root);
					if (c != null)
						return c;
				}
				return null;
			}
		}

		static Camera Find(GameObject go)
		{
			if (!go.activeInHierarchy)
				return null;
			Camera c = go.GetComponent<Camera>();
			if (c != null && c.enabled && go.tag == "MainCamera")
				return c;
			foreach (Transform child in go.transform.children) {
				c = Find(child.gameObject);
				if (c != null)
					return c;
			}
			return null;
		}
	}
}
