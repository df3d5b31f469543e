// Stand-in for Unity's built-in components, assets, GUI and 2D colliders (plain C#, no engine; nothing is rendered).
using System.Collections.Generic;

namespace UnityEngine
{
	public class Animator : Behaviour
	{
		Dictionary<string, bool> bools = new Dictionary<string, bool>();
		internal string state;
		public float speed { get; set; } = 1f;
		public void SetBool(string name, bool value) { bools[name] = value; }
		public void Play(string stateName) { state = stateName; }
	}

	public class Animation : Behaviour
	{
		internal string clip;
		/// <summary>
		/// Returns true for any name here, where Unity returns false when no such clip is on the
		/// component.
		/// </summary>
		public bool Play(string animation) { clip = animation; return true; }
	}

	public class Renderer : Component
	{
		public Material[] sharedMaterials { get; set; } = new Material[0];
	}

	public class MeshRenderer : Renderer
	{
		public MeshRenderer() { sharedMaterials = new Material[] { new Material() }; }
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }
		public Color color { get; set; } = Color.white;
	}

	public class Sprite : Object { }

	public class Material : Object
	{
		internal Material() { }
		public Color color { get; set; } = Color.white;
		/// <summary>
		/// Only _Color is kept in this stub, so any other property name is dropped, unlike Unity.
		/// </summary>
		public void SetColor(string name, Color value) { if (name == "_Color") color = value; }
	}

	public class Camera : Behaviour
	{
		public float fieldOfView { get; set; } = 60f;

		/// <summary>The first enabled Camera on an active object, in creation order.</summary>
		public static Camera main
		{
			get
			{
				// Tags are ignored here, where Unity's Camera.main gives only an enabled camera
				// tagged MainCamera.
				foreach (Component c in EngineHost.components)
					if (c is Camera && !c.destroyed && ((Camera)c).isActiveAndEnabled) return (Camera)c;
				return null;
			}
		}
	}

	public class Light : Behaviour { }

	public class Rigidbody : Component
	{
		public bool useGravity { get; set; } = true;
		public bool isKinematic { get; set; }
	}

	public class ParticleSystem : Component
	{
		public bool isPlaying { get; private set; }
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}

	public class Canvas : Behaviour
	{
		public int sortingOrder { get; set; }
	}

	public class Font : Object { }
	public class Texture : Object { }

	public class Texture2D : Texture
	{
		static Texture2D white;
		public static Texture2D whiteTexture { get { return white ?? (white = new Texture2D { name = "whiteTexture" }); } }
	}

	public class TextAsset : Object
	{
		internal TextAsset(string text) { this.text = text; }
		public string text { get; private set; }
	}

	public sealed class AudioClip : Object
	{
		internal AudioClip(string name, float length) { this.name = name; this.length = length; }
		public float length { get; private set; }
	}

	/// <summary>Keeps the play state: a clip plays from Play() for its length, or until Stop() when it loops.</summary>
	public class AudioSource : Behaviour
	{
		bool playing;
		float startTime;
		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public bool loop { get; set; }
		public bool isPlaying { get { return playing && clip != null && isActiveAndEnabled && (loop || Time.time - startTime < clip.length); } }
		public void Play() { playing = true; startTime = Time.time; }
		public void Stop() { playing = false; }
	}

	/// <summary>A 2D collider; the host's trigger detection uses its world box (see EngineHost).</summary>
	public class Collider2D : Behaviour
	{
		public Vector2 offset { get; set; }
		public bool isTrigger { get; set; }
		internal virtual Vector2 Size { get { return Vector2.zero; } }
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size { get; set; } = Vector2.one;
		internal override Vector2 Size { get { return size; } }
	}

	public static class GUI
	{
		public static int depth { get; set; }
		public static Color color { get; set; } = Color.white;

		public static void Label(Rect position, string text, GUIStyle style)
		{
			Color c = style == null ? Color.white : style.normal.textColor;
			EngineHost.Draw(position, text, new Color(c.r * color.r, c.g * color.g, c.b * color.b, c.a * color.a));
		}

		/// <summary>
		/// The image is ignored: only a rectangle in GUI.color is drawn, where Unity draws the
		/// texture tinted by GUI.color.
		/// </summary>
		public static void DrawTexture(Rect position, Texture image) { EngineHost.Draw(position, null, color); }
	}

	public class GUIStyle
	{
		public int fontSize { get; set; }
		public Font font { get; set; }
		public GUIStyleState normal { get; set; } = new GUIStyleState();
	}

	public class GUIStyleState
	{
		public Color textColor { get; set; } = Color.black;
	}
}
