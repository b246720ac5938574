// Stand-in for the Unity engine (which does not run here): textures hold real pixels and sprites cut
// them; nothing is drawn. Sound is a device: sources play nothing but record each sound started.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TextureFormat
	{
		RGBA32 = 4,
	}

	/// <summary>Pixels row by row from the bottom, as Unity keeps them.</summary>
	public class Texture2D : Object
	{
		public readonly int width, height;
		Color[] pixels;

		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, false) { }

		public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
		{
			this.width = width;
			this.height = height;
			pixels = new Color[width * height];
		}

		public Color GetPixel(int x, int y) { return pixels[y * width + x]; }
		public void SetPixel(int x, int y, Color color) { pixels[y * width + x] = color; }
		public Color[] GetPixels(int miplevel = 0) { return (Color[])pixels.Clone(); }

		public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
		{
			var block = new Color[blockWidth * blockHeight];
			for (int row = 0; row < blockHeight; row++) {
				Array.Copy(pixels, (y + row) * width + x, block, row * blockWidth, blockWidth);
			}
			return block;
		}

		public void SetPixels(Color[] colors)
		{
			if (colors.Length != pixels.Length) throw new ArgumentException("Array size must be at least width*height");
			pixels = (Color[])colors.Clone();
		}

		public void Apply() { }
	}

	public class Sprite : Object
	{
		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }
		public Rect textureRect { get { return rect; } }
		float pixelsPerUnit;
		public Bounds bounds { get { return new Bounds { size = new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0) }; } }

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
		{
			return new Sprite { texture = texture, rect = rect, pixelsPerUnit = pixelsPerUnit, name = texture.name };
		}
	}

	public class SpriteRenderer : Behaviour
	{
		public Sprite sprite;
		public Color color = Color.white;
	}

	public class Animator : Behaviour
	{
		public float speed = 1f;

		/// <summary>Nothing is animated here.</summary>
		public void SetInteger(string name, int value) { }
	}

	public class AudioClip : Object
	{
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			return new AudioClip { name = name };
		}
	}

	public class AudioSource : Behaviour
	{
		/// <summary>Each sound started and not muted, by clip name; the host reads and clears it.</summary>
		public static readonly List<string> started = new List<string>();

		public AudioClip clip;
		public bool loop, mute;
		public bool isPlaying { get; private set; }

		public void Play()
		{
			isPlaying = clip != null;
			Record(clip);
		}

		public void Stop() { isPlaying = false; }
		public void PlayOneShot(AudioClip oneShot) { Record(oneShot); }

		void Record(AudioClip played)
		{
			if (played != null && !mute) started.Add(played.name + (loop && played == clip ? " (loop)" : string.Empty));
		}
	}
}
