// Stand-in for Unity's rendering and audio types (Camera, Renderer, Material, Sprite, Texture2D, TextMesh, audio, Gizmos); nothing is drawn or played.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		static readonly List<Camera> all = new List<Camera>();
		public Camera() { all.Add(this); }
		public static Camera main
		{
			get
			{
				all.RemoveAll(c => c == null);
				foreach (var c in all)
					if (c.isActiveAndEnabled && c.gameObject.inScene && c.gameObject.tag == "MainCamera") return c;
				return null;
			}
		}
	}

	public class Material : Object
	{
		public Material(string name) { this.name = name; }
	}

	public class Renderer : Component
	{
		[SerializeField] Material m_Material;
		public Material material { get { return m_Material; } set { m_Material = value; } }
	}

	public class MeshRenderer : Renderer { }

	public class Texture2D : Object
	{
		public int width { get; private set; }
		public int height { get; private set; }
		public Texture2D(int width, int height) { this.width = width; this.height = height; }

		public bool LoadImage(byte[] data)
		{
			// Only a PNG header is read here, taking width and height from its IHDR fields without
			// decoding any pixels, so JPG data, which Unity also loads, gives false and an 8 by 8
			// size.
			byte[] sig = { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A };
			bool png = data != null && data.Length >= 24;
			for (int i = 0; png && i < 8; i++) png = data[i] == sig[i];
			width = png ? BigEndian(data, 16) : 8;
			height = png ? BigEndian(data, 20) : 8;
			return png;
		}

		static int BigEndian(byte[] d, int i) { return d[i] << 24 | d[i + 1] << 16 | d[i + 2] << 8 | d[i + 3]; }
	}

	public class Sprite : Object
	{
		Sprite() { }
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite(); }
	}

	public class TextMesh : Component
	{
		[SerializeField] string m_Text = "";
		public string text { get { return m_Text; } set { m_Text = value ?? ""; } }
	}

	public class AudioClip : Object
	{
		public AudioClip(string name) { this.name = name; }
	}

	public class AudioSource : Behaviour
	{
		[SerializeField] bool m_Mute;
		public bool mute { get { return m_Mute; } set { m_Mute = value; } }

		public void PlayOneShot(AudioClip clip, float volumeScale)
		{
			if (clip != null && !m_Mute && isActiveAndEnabled) Player.Log.WriteLine("[Sound] " + clip.name);
		}
	}

	public static class Gizmos
	{
		public static void DrawWireSphere(Vector3 center, float radius) { }
	}
}
