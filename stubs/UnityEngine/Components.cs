// Stand-in for the Unity engine: physics 2D without simulation, sound without output, animation with blank
// clips, renderers, the camera and textures (no renderer: frames are blank) and the UI components.
using System;
using System.Collections.Generic;
using System.IO;
using StbImageWriteSharp;

namespace UnityEngine
{
	public class Rigidbody2D : Component
	{
		public bool isKinematic;
		public bool simulated = true;
		public Vector2 velocity;
	}

	/// <summary>Contacts come from the host, through SendMessage.</summary>
	public class Collider2D : Behaviour
	{
	}

	public class Collision2D
	{
		public Vector2 relativeVelocity;
	}

	/// <summary>A blank placeholder with a length.</summary>
	public class AudioClip : Object
	{
		public float length = 1f;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float pitch = 1f;
		float endsAt = -1f;

		/// <summary>From Play until the clip's length has passed, or Stop.</summary>
		public bool isPlaying => Time.unscaledTime < endsAt;

		public void Play()
		{
			if (enabled && clip != null)
				endsAt = Time.unscaledTime + clip.length;
		}

		public void Stop() => endsAt = -1f;
	}

	public static class AudioListener
	{
		public static float volume = 1f;
	}

	/// <summary>Plays blank clips: Play() the object's own, Play(name) a named one; each lasts length seconds of game time.</summary>
	public class Animation : Behaviour
	{
		public float length = 1f;
		public string lastClip;
		float endsAt = -1f;

		public bool isPlaying => Time.time < endsAt;

		public bool Play() => Play(name);

		public bool Play(string animation)
		{
			lastClip = animation;
			endsAt = Time.time + length;
			return true;
		}
	}

	public class Animator : Behaviour
	{
		public readonly SortedDictionary<string, bool> bools = new SortedDictionary<string, bool>();

		public void SetBool(string name, bool value) => bools[name] = value;
	}

	public class Sprite : Object
	{
	}

	public class SpriteRenderer : Component
	{
		public Color color = new Color(1f, 1f, 1f);
	}

	public class MeshRenderer : Component
	{
		public string sortingLayerName;
		public int sortingOrder;
	}

	public class TextMesh : Component
	{
		public string text = "";
		Color textColor = new Color(1f, 1f, 1f);

		/// <summary>Kept as 8-bit channels, as Unity keeps a text mesh's colour, so a fade stops at 0.</summary>
		public Color color
		{
			get => textColor;
			set => textColor = new Color(Math.Clamp(value.r, 0f, 1f), Math.Clamp(value.g, 0f, 1f), Math.Clamp(value.b, 0f, 1f), Math.Clamp(value.a, 0f, 1f));
		}
	}

	/// <summary>There is no renderer: Render leaves the target's blank pixels as they are.</summary>
	public class Camera : Behaviour
	{
		public RenderTexture targetTexture;

		public void Render()
		{
		}
	}

	public class Texture : Object
	{
		public int width, height;
		internal byte[] pixels;

		protected Texture(int width, int height)
		{
			this.width = width;
			this.height = height;
			pixels = new byte[width * height * 4];
		}
	}

	public class RenderTexture : Texture
	{
		public static RenderTexture active;

		public RenderTexture(int width, int height, int depth) : base(width, height)
		{
		}
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) : base(width, height)
		{
		}

		/// <summary>Copies the rectangle of RenderTexture.active to (destX, destY).</summary>
		public void ReadPixels(Rect source, int destX, int destY)
		{
			var from = RenderTexture.active;
			for (int row = 0; row < (int)source.height; row++)
				Array.Copy(from.pixels, (((int)source.y + row) * from.width + (int)source.x) * 4, pixels, ((destY + row) * width + destX) * 4, (int)source.width * 4);
		}

		public void Apply()
		{
		}

		public byte[] EncodeToPNG()
		{
			var png = new MemoryStream();
			new ImageWriter().WritePng(pixels, width, height, ColorComponents.RedGreenBlueAlpha, png);
			return png.ToArray();
		}
	}
}

namespace UnityEngine.UI
{
	public class Text : Behaviour
	{
		public string text = "";
	}

	public class Image : Behaviour
	{
		public Sprite sprite;
		public float fillAmount = 1f;
	}

	public class Button : Behaviour
	{
		public Image image;
	}
}
