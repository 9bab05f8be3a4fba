// Stand-in for Unity's graphics: resources, textures, renderers, text and the immediate-mode GUI,
// with only what the game's scripts call. There is no screen: GUI keeps what the last frame drew.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Resources
	{
		// Finds the asset under the game's Resources folder, copied beside the program; null where there is none.
		public static Texture Load(string path) {
			var folder = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path));
			if (!Directory.Exists(folder) || Directory.GetFiles(folder, Path.GetFileName(path) + ".*").Length == 0)
				return null;
			return new Texture(path);
		}
	}

	public class Texture
	{
		public string name;

		public Texture(string name) => this.name = name;
	}

	public class Material
	{
		public Texture mainTexture;
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material material = new Material();
	}

	public class TextMesh : Component
	{
		public string text;
		public Color color;
	}

	public static class GUI
	{
		public static Matrix4x4 matrix;
		public static Color color;
		public static readonly List<KeyValuePair<Rect, Texture>> drawn = new List<KeyValuePair<Rect, Texture>>();

		public static void DrawTexture(Rect position, Texture image) => drawn.Add(new KeyValuePair<Rect, Texture>(position, image));
	}

	public static class Screen
	{
		public static int width => 1280;
		public static int height => 720;
	}

	public struct Matrix4x4
	{
		public static readonly Matrix4x4 identity = new Matrix4x4();
	}

	public struct Color
	{
		public static readonly Color white = new Color(1f, 1f, 1f);
		public float r, g, b, a;

		public Color(float r, float g, float b) => (this.r, this.g, this.b, a) = (r, g, b, 1f);
		public static Color operator *(Color color, float d) => new Color(color.r * d, color.g * d, color.b * d) { a = color.a * d };
	}

	public struct Rect
	{
		public float x, y, width, height;

		public Rect(float x, float y, float width, float height) => (this.x, this.y, this.width, this.height) = (x, y, width, height);
	}

	public struct Vector2
	{
		public float x, y;

		public Vector2(float x, float y) => (this.x, this.y) = (x, y);
		public float magnitude => (float)Math.Sqrt(x * x + y * y);
	}

	public struct Vector3
	{
		public float x, y, z;
	}
}
