// Stand-in for Unity's renderers, materials, shaders, textures, meshes, particle systems, GL and Gizmos: they keep their state; nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TextureFormat { RGBA32, ARGB32 }
	public enum RenderTextureFormat { ARGB32 }

	public class Shader : Object
	{
		static readonly Dictionary<string, Shader> known = new Dictionary<string, Shader>();
		internal Shader() { }

		// Every name gives a shader: the same placeholder object for the same name.
		public static Shader Find(string name)
		{
			Shader s;
			if (!known.TryGetValue(name, out s))
				known[name] = s = new Shader { name = name };
			return s;
		}
	}

	public class Material : Object
	{
		readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
		readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();

		// A blank material asset: like any material in Unity, it has a shader.
		internal Material() : this(Shader.Find("Diffuse")) { }
		public Material(Shader shader)
		{
			this.shader = shader;
			colors["_Color"] = Color.white;
			textures["_MainTex"] = null;
		}
		public Material(Material source)
		{
			name = source.name;
			shader = source.shader;
			colors = new Dictionary<string, Color>(source.colors);
			textures = new Dictionary<string, Texture>(source.textures);
		}

		public Shader shader { get; set; }
		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { Texture t; textures.TryGetValue("_MainTex", out t); return t; } set { SetTexture("_MainTex", value); } }

		public bool HasProperty(string prop)
		{
			return colors.ContainsKey(prop) || textures.ContainsKey(prop);
		}
		public Color GetColor(string prop) { Color c; colors.TryGetValue(prop, out c); return c; }
		public void SetColor(string prop, Color c) { colors[prop] = c; }
		public void SetTexture(string prop, Texture t) { textures[prop] = t; }
		// Nothing is drawn, so an offset has nothing to move.
		public void SetTextureOffset(string prop, Vector2 v) { }
		public bool SetPass(int pass) { return true; }
	}

	public class Texture : Object { }

	// Pixels are kept; coordinates wrap around (the repeat mode).
	public class Texture2D : Texture
	{
		Color[] pixels;
		int m_width, m_height;

		internal Texture2D() : this(2, 2, TextureFormat.ARGB32, true) { }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			m_width = width;
			m_height = height;
			pixels = new Color[width * height];
		}

		int Index(int x, int y)
		{
			x = ((x % m_width) + m_width) % m_width;
			y = ((y % m_height) + m_height) % m_height;
			return y * m_width + x;
		}
		public Color GetPixel(int x, int y) { return pixels[Index(x, y)]; }
		public void SetPixel(int x, int y, Color c) { pixels[Index(x, y)] = c; }
		// The nearest pixel: nothing is drawn, so there is nothing to blend.
		public Color GetPixelBilinear(float u, float v) { return GetPixel((int)(u * m_width), (int)(v * m_height)); }
		public Color[] GetPixels(int x, int y, int w, int h)
		{
			Color[] r = new Color[w * h];
			for (int j = 0; j < h; j++)
				for (int i = 0; i < w; i++)
					r[j * w + i] = GetPixel(x + i, y + j);
			return r;
		}
		public void SetPixels(Color[] colors, int miplevel = 0) { Array.Copy(colors, pixels, pixels.Length); }
		public void Apply() { }

		// Nothing is ever drawn, so there is nothing on the screen to read back.
		public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps) { }
		// No image is encoded: the bytes are empty.
		public byte[] EncodeToPNG() { return new byte[0]; }
	}

	// Nothing is drawn into it, so it has no pixels to keep.
	public class RenderTexture : Texture
	{
		public static RenderTexture active { get; set; }

		public RenderTexture(int width, int height, int depth, RenderTextureFormat format) { }
		public bool Create() { return true; }
		public void Release() { }
		public void DiscardContents(bool discardColor, bool discardDepth) { }
	}

	// A mesh stands in for art that isn't here: it has no vertices, normals or triangles.
	public class Mesh : Object
	{
		public Vector3[] vertices { get { return new Vector3[0]; } }
		public Vector3[] normals { get { return new Vector3[0]; } }
		public int[] triangles { get { return new int[0]; } }
	}

	public class MeshFilter : Component
	{
		internal Mesh m_mesh;
		// The mesh this filter made or was given as its own (read-only, so a copy made by Instantiate makes its own).
		readonly Mesh[] own = new Mesh[1];
		// The first read makes this filter's own copy, as Unity does.
		public Mesh mesh
		{
			get
			{
				if (m_mesh == null || own[0] != m_mesh)
					m_mesh = own[0] = new Mesh { name = m_mesh == null ? "" : m_mesh.name + " Instance" };
				return m_mesh;
			}
		}
	}

	public class Renderer : Component
	{
		Material[] shared;
		// The copies this renderer made itself (read-only, so a copy made by Instantiate makes its own).
		readonly List<Material> own = new List<Material>();

		public bool enabled { get; set; } = true;
		public bool isVisible { get { return enabled && gameObject.activeInHierarchy; } }

		// Without materials set, a renderer has one default material, as a new object in Unity.
		public Material[] sharedMaterials
		{
			get
			{
				Ensure();
				return (Material[])shared.Clone();
			}
			set { shared = (Material[])value.Clone(); }
		}
		void Ensure()
		{
			if (shared == null)
				shared = new[] { new Material(Shader.Find("Diffuse")) { name = "Default-Material" } };
		}

		// The first read of material(s) gives this renderer its own copies, as Unity does.
		public Material[] materials
		{
			get
			{
				Ensure();
				for (int i = 0; i < shared.Length; i++)
					if (shared[i] != null && !own.Contains(shared[i]))
					{
						shared[i] = new Material(shared[i]) { name = shared[i].name + " (Instance)" };
						own.Add(shared[i]);
					}
				return (Material[])shared.Clone();
			}
			set { shared = (Material[])value.Clone(); own.AddRange(value); }
		}
		public Material material { get { Material[] m = materials; return m.Length > 0 ? m[0] : null; } }

		// A mesh has no vertices, so its box is empty, at its centre.
		internal virtual Bounds LocalBounds()
		{
			MeshFilter f = GetComponent<MeshFilter>();
			return f != null && f.m_mesh != null ? new Bounds(Vector3.zero, Vector3.zero) : new Bounds(Vector3.zero, Vector3.one);
		}
		// The world box around the local box (the mesh's, or a unit cube) carried by the transform.
		public Bounds bounds
		{
			get
			{
				Bounds local = LocalBounds();
				Vector3 c = local.center, e = local.extents;
				Bounds b = new Bounds(transform.TransformPoint(c - e), Vector3.zero);
				for (int i = 1; i < 8; i++)
					b.Encapsulate(transform.TransformPoint(c + new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z)));
				return b;
			}
		}
	}

	public class MeshRenderer : Renderer
	{
		// Shown by the host: its materials, where it stands and is turned in the world, and where the
		// main camera puts it on the screen.
		internal override string HostDescribe()
		{
			Vector3 p = transform.position;
			string s = "mesh " + string.Join(", ", Array.ConvertAll(sharedMaterials, m => m == null ? "none" : m.name.Replace(" (Instance)", "")))
				+ FormattableString.Invariant($" at ({p.x:0.##}, {p.y:0.##}, {p.z:0.##}) turned {transform.eulerAngles.y:0}");
			if (Camera.main == null)
				return s;
			Vector3 v = Camera.main.WorldToScreenPoint(p);
			return s + FormattableString.Invariant($", on screen ({v.x:0}, {v.y:0})");
		}
	}

	public class SkinnedMeshRenderer : Renderer
	{
		public Transform[] bones { get; set; } = new Transform[0];
		public Transform rootBone { get; set; }
	}

	public class LineRenderer : Renderer
	{
		Vector3[] positions = new Vector3[0];

		public void SetVertexCount(int count) { Array.Resize(ref positions, count); }
		public void SetPosition(int index, Vector3 position) { positions[index] = position; }
	}

	public class ParticleSystemRenderer : Renderer { }

	// No particles are made or shown, so playing and stopping change nothing here.
	[RequireComponent(typeof(ParticleSystemRenderer))]
	public class ParticleSystem : Component
	{
		public bool enableEmission { get; set; }

		public void Play() { }
		public void Stop() { }
		public void Clear() { }
	}

	// Immediate-mode drawing: nothing is drawn, so the calls have nothing to do.
	public static class GL
	{
		public const int TRIANGLE_STRIP = 5, QUADS = 7;

		public static void Begin(int m) { }
		public static void End() { }
		public static void Vertex3(float x, float y, float z) { }
		public static void Color(Color c) { }
		public static void TexCoord2(float x, float y) { }
		public static void PushMatrix() { }
		public static void PopMatrix() { }
		public static void LoadPixelMatrix() { }
	}

	// Editor drawing aids: nothing is drawn.
	public static class Gizmos
	{
		public static Color color { get; set; }
		public static void DrawLine(Vector3 from, Vector3 to) { }
		public static void DrawIcon(Vector3 center, string name) { }
	}

	internal static class Crc32
	{
		static readonly uint[] table = new uint[256];
		static Crc32()
		{
			for (uint n = 0; n < 256; n++)
			{
				uint c = n;
				for (int k = 0; k < 8; k++)
					c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
				table[n] = c;
			}
		}
		internal static uint Of(byte[] data, int start, int count)
		{
			uint c = 0xFFFFFFFFu;
			for (int i = start; i < start + count; i++)
				c = table[(c ^ data[i]) & 0xFF] ^ (c >> 8);
			return c ^ 0xFFFFFFFFu;
		}
	}
}
