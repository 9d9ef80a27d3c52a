// Stand-in for Unity's renderers, materials, shaders, textures, meshes, particle systems, GL and Gizmos: they keep their state; nothing is drawn.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;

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
			renderQueue = source.renderQueue;
			colors = new Dictionary<string, Color>(source.colors);
			textures = new Dictionary<string, Texture>(source.textures);
		}

		public Shader shader { get; set; }
		public int renderQueue { get; set; }
		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }

		public bool HasProperty(string prop)
		{
			return colors.ContainsKey(prop) || textures.ContainsKey(prop);
		}
		public Color GetColor(string prop) { Color c; colors.TryGetValue(prop, out c); return c; }
		public void SetColor(string prop, Color c) { colors[prop] = c; }
		public Texture GetTexture(string prop) { Texture t; textures.TryGetValue(prop, out t); return t; }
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

		internal Texture2D() : this(2, 2) { }
		public Texture2D(int width, int height) : this(width, height, TextureFormat.ARGB32, true) { }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) { Resize(width, height); }

		void Resize(int width, int height)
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
		public Color GetPixelBilinear(float u, float v)
		{
			float fx = u * m_width - 0.5f, fy = v * m_height - 0.5f;
			int x = (int)Math.Floor(fx), y = (int)Math.Floor(fy);
			float tx = fx - x, ty = fy - y;
			Color bottom = Color.Lerp(GetPixel(x, y), GetPixel(x + 1, y), tx);
			Color top = Color.Lerp(GetPixel(x, y + 1), GetPixel(x + 1, y + 1), tx);
			return Color.Lerp(bottom, top, ty);
		}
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

		// Nothing is ever drawn, so the screen or render target reads back as clear pixels.
		public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps)
		{
			for (int j = 0; j < (int)source.height; j++)
				for (int i = 0; i < (int)source.width; i++)
					if (destX + i < m_width && destY + j < m_height)
						pixels[(destY + j) * m_width + destX + i] = Color.clear;
		}

		// A real PNG (8-bit RGBA, rows top first) of the pixels.
		public byte[] EncodeToPNG()
		{
			MemoryStream raw = new MemoryStream();
			using (ZLibStream z = new ZLibStream(raw, CompressionLevel.Optimal, true))
				for (int y = m_height - 1; y >= 0; y--)
				{
					z.WriteByte(0);
					for (int x = 0; x < m_width; x++)
					{
						Color32 c = pixels[y * m_width + x];
						z.Write(new[] { c.r, c.g, c.b, c.a }, 0, 4);
					}
				}
			MemoryStream png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
			byte[] ihdr = new byte[13];
			BigEndian(ihdr, 0, m_width);
			BigEndian(ihdr, 4, m_height);
			ihdr[8] = 8;
			ihdr[9] = 6;
			Chunk(png, "IHDR", ihdr);
			Chunk(png, "IDAT", raw.ToArray());
			Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}
		static void BigEndian(byte[] b, int at, int v)
		{
			b[at] = (byte)(v >> 24);
			b[at + 1] = (byte)(v >> 16);
			b[at + 2] = (byte)(v >> 8);
			b[at + 3] = (byte)v;
		}
		static void Chunk(Stream s, string type, byte[] data)
		{
			byte[] b = new byte[data.Length + 12];
			BigEndian(b, 0, data.Length);
			Encoding.ASCII.GetBytes(type, 0, 4, b, 4);
			data.CopyTo(b, 8);
			BigEndian(b, b.Length - 4, (int)Crc32.Of(b, 4, data.Length + 4));
			s.Write(b, 0, b.Length);
		}

		// Takes the size of a PNG or JPEG; the pixels are not decoded and stay blank.
		public bool LoadImage(byte[] data)
		{
			int w, h;
			if (!ImageSize(data, out w, out h))
				return false;
			Resize(w, h);
			return true;
		}
		static bool ImageSize(byte[] d, out int w, out int h)
		{
			w = h = 0;
			if (d == null)
				return false;
			if (d.Length >= 24 && d[0] == 137 && d[1] == 'P' && d[2] == 'N' && d[3] == 'G')
			{
				w = d[16] << 24 | d[17] << 16 | d[18] << 8 | d[19];
				h = d[20] << 24 | d[21] << 16 | d[22] << 8 | d[23];
				return true;
			}
			if (d.Length < 4 || d[0] != 0xFF || d[1] != 0xD8)
				return false;
			// JPEG: walk the segments to the first start-of-frame marker.
			for (int i = 2; i + 8 < d.Length && d[i] == 0xFF; i += 2 + (d[i + 2] << 8 | d[i + 3]))
			{
				byte m = d[i + 1];
				if (m >= 0xC0 && m <= 0xCF && m != 0xC4 && m != 0xC8 && m != 0xCC)
				{
					h = d[i + 5] << 8 | d[i + 6];
					w = d[i + 7] << 8 | d[i + 8];
					return true;
				}
			}
			return false;
		}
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

	public class Mesh : Object
	{
		Vector3[] m_vertices = new Vector3[0], m_normals = new Vector3[0];
		Vector2[] m_uv = new Vector2[0];
		int[] m_triangles = new int[0];

		public Vector3[] vertices { get { return (Vector3[])m_vertices.Clone(); } set { m_vertices = (Vector3[])value.Clone(); RecalculateBounds(); } }
		public Vector3[] normals { get { return (Vector3[])m_normals.Clone(); } set { m_normals = (Vector3[])value.Clone(); } }
		public Vector2[] uv { get { return (Vector2[])m_uv.Clone(); } set { m_uv = (Vector2[])value.Clone(); } }
		public int[] triangles { get { return (int[])m_triangles.Clone(); } set { m_triangles = (int[])value.Clone(); } }
		public Bounds bounds { get; set; }

		public void RecalculateBounds()
		{
			Bounds b = new Bounds(m_vertices.Length > 0 ? m_vertices[0] : Vector3.zero, Vector3.zero);
			foreach (Vector3 v in m_vertices)
				b.Encapsulate(v);
			bounds = b;
		}
	}

	public class MeshFilter : Component
	{
		Mesh m_mesh;
		// The mesh this filter made or was given as its own (read-only, so a copy made by Instantiate makes its own).
		readonly Mesh[] own = new Mesh[1];
		public Mesh sharedMesh { get { return m_mesh; } }
		// The first read makes this filter's own copy, as Unity does.
		public Mesh mesh
		{
			get
			{
				if (m_mesh == null || own[0] != m_mesh)
				{
					Mesh m = new Mesh { name = m_mesh == null ? "" : m_mesh.name + " Instance" };
					if (m_mesh != null)
					{
						m.vertices = m_mesh.vertices;
						m.normals = m_mesh.normals;
						m.uv = m_mesh.uv;
						m.triangles = m_mesh.triangles;
						m.bounds = m_mesh.bounds;
					}
					m_mesh = own[0] = m;
				}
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

		internal virtual Bounds LocalBounds()
		{
			MeshFilter f = GetComponent<MeshFilter>();
			return f != null && f.sharedMesh != null ? f.sharedMesh.bounds : new Bounds(Vector3.zero, Vector3.one);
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
