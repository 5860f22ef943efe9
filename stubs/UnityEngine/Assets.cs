// Stands in for UnityEngine's assets and built-in components: rendering, 2D physics, audio, canvas, text.
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
	public class Sprite : Object
	{
	}

	public class Texture2D : Object
	{
	}

	public class Material : Object
	{
		public Material()
		{
		}

		public Material(Material source)
		{
			// Unity also copies the shader and properties; only the name is copied here.
			name = source.name;
		}
	}

	public class TextAsset : Object
	{
		public byte[] bytes { get; }
		public string text => Encoding.UTF8.GetString(bytes).TrimStart('\uFEFF');

		internal TextAsset(byte[] bytes)
		{
			this.bytes = bytes;
		}
	}

	public class AudioClip : Object
	{
	}

	public class Renderer : Component
	{
		Material _material;

		/// <summary>
		/// Unity's material getter gives the renderer its own copy of the shared material; here
		/// both properties are one object.
		/// </summary>
		public Material material { get => _material ??= new Material(); set => _material = value; }
		public Material sharedMaterial { get => material; set => _material = value; }
		public string sortingLayerName { get; set; } = "Default";
		public int sortingOrder { get; set; }
	}

	public class SpriteRenderer : Renderer
	{
		public Color color { get; set; } = Color.white;
	}

	public class Collider2D : Behaviour
	{
	}

	public class CircleCollider2D : Collider2D
	{
		public float radius { get; set; } = 0.5f;
	}

	public static class Physics2D
	{
		// Active, enabled circle colliders: centre at transform.position, radius scaled by lossyScale.x.
		public static Collider2D OverlapPoint(Vector2 point)
		{
			foreach (var go in Engine.objects)
				if (go.activeInHierarchy)
					foreach (var c in go._components)
						if (c is CircleCollider2D circle && circle.enabled && Vector2.Distance(point, go.transform.position) <= circle.radius * go.transform.lossyScale.x)
							return circle;
			return null;
		}
	}

	// PlayOneShot records each clip in `played`; the player prints and clears it.
	public class AudioSource : Behaviour
	{
		public static readonly List<AudioClip> played = new List<AudioClip>();

		public void PlayOneShot(AudioClip clip) => played.Add(clip);
	}

	public class CanvasGroup : Behaviour
	{
		public float alpha { get; set; } = 1f;
	}

	public class Canvas : Behaviour
	{
	}

	public class TextMesh : Component
	{
		public string text { get; set; }
		public Color color { get; set; } = Color.white;
	}
}
