// Stand-in for Unity's Resources and TextAsset: text files under Host.ResourcesPath, prefabs from Host.Prefabs, blank art placeholders.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		internal byte[] m_bytes = new byte[0];

		public byte[] bytes { get { return m_bytes; } }
		public string text { get { return new StreamReader(new MemoryStream(m_bytes), Encoding.UTF8, true).ReadToEnd(); } }
		public override string ToString() { return text; }
	}

	public static class Resources
	{
		static readonly string[] textExtensions = { ".txt", ".bytes", ".json", ".xml", ".csv" };
		static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

		internal static void Reset() { cache.Clear(); }

		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
		public static Object Load(string path, Type type)
		{
			if (type == typeof(Object))
				return Prefab(path) ?? (Object)Text(path) ?? Art(path);
			if (type == typeof(TextAsset))
				return Text(path);
			if (type == typeof(GameObject))
				return Prefab(path);
			GameObject prefab = Prefab(path);
			if (prefab != null)
				return prefab.GetComponent(type);
			// Any other type gives a blank placeholder even when no file is at the path, while
			// Unity returns null for a path with no asset.
			return type == typeof(Transform) ? null : Placeholder(path, type);
		}

		// Every art file (an empty placeholder) in that Resources folder and its subfolders, as that
		// asset type, and every prefab under it that carries that component type.
		public static Object[] LoadAll(string path, Type type)
		{
			SortedDictionary<string, Object> found = new SortedDictionary<string, Object>(StringComparer.Ordinal);
			string folder = Path.Combine(Host.ResourcesPath, path);
			if (Directory.Exists(folder))
				foreach (string file in Directory.GetFiles(folder, "*", SearchOption.AllDirectories))
					if (Array.IndexOf(textExtensions, Path.GetExtension(file).ToLowerInvariant()) < 0 && new FileInfo(file).Length == 0)
					{
						string rel = Path.GetRelativePath(Host.ResourcesPath, file).Replace('\\', '/');
						rel = rel.Substring(0, rel.Length - Path.GetExtension(rel).Length);
						found[rel] = Placeholder(rel, type);
					}
			string prefix = path.TrimEnd('/') + "/";
			foreach (string key in Host.Prefabs.Keys)
				if (key.StartsWith(prefix))
				{
					GameObject go = Prefab(key);
					Component c = go == null ? null : go.GetComponent(type);
					if (c != null)
						found[key] = c;
				}
			return new List<Object>(found.Values).ToArray();
		}

		/// <summary>
		/// Nothing is unloaded and the operation comes back already done, while Unity frees the
		/// assets that nothing references.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true, progress = 1f }; }

		static TextAsset Text(string path)
		{
			foreach (string ext in textExtensions)
			{
				string file = Path.Combine(Host.ResourcesPath, path + ext);
				if (File.Exists(file))
					return new TextAsset { m_name = Path.GetFileName(path), m_bytes = File.ReadAllBytes(file) };
			}
			return null;
		}
		// A prefab asset of the host's table, built once.
		static GameObject Prefab(string path)
		{
			string key = path + "|prefab";
			if (cache.TryGetValue(key, out Object o) && o)
				return (GameObject)o;
			if (!Host.Prefabs.TryGetValue(path, out Func<GameObject> build))
				return null;
			GameObject go = Engine.BuildObjects(build, true);
			cache[key] = go;
			return go;
		}
		// An untyped load of an empty art file: a placeholder of the type its extension tells.
		static Object Art(string path)
		{
			string dir = Path.GetDirectoryName(Path.Combine(Host.ResourcesPath, path));
			if (Directory.Exists(dir))
				foreach (string file in Directory.GetFiles(dir, Path.GetFileName(path) + ".*"))
					if (new FileInfo(file).Length == 0)
						return Placeholder(path, ArtType(file));
			return null;
		}
		static Type ArtType(string file)
		{
			switch (Path.GetExtension(file).ToLowerInvariant())
			{
				case ".png": case ".jpg": case ".jpeg": case ".tga": case ".psd": case ".bmp": case ".gif": case ".tif": return typeof(Texture2D);
				case ".mat": return typeof(Material);
				case ".shader": return typeof(Shader);
				case ".wav": case ".mp3": case ".ogg": case ".aif": return typeof(AudioClip);
				case ".ttf": case ".otf": return typeof(Font);
				case ".controller": return typeof(RuntimeAnimatorController);
				case ".txt": case ".bytes": case ".json": case ".xml": case ".csv": return typeof(TextAsset);
				default: return typeof(GameObject);
			}
		}
		// A blank asset named after the path: a new object of that type, or an asset GameObject carrying that component.
		static Object Placeholder(string path, Type type)
		{
			string key = path + "|" + type.FullName;
			if (cache.TryGetValue(key, out Object o) && o)
				return o;
			string name = Path.GetFileName(path);
			if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
			{
				GameObject go = Engine.BuildObjects(() => new GameObject(name), true);
				o = type == typeof(GameObject) ? go : go.GetComponent(type) ?? go.AddComponent(type);
			}
			else if (type.IsAbstract)
				return null;
			else
			{
				try
				{
					o = (Object)Activator.CreateInstance(type, true);
				}
				catch (MissingMethodException)
				{
					o = (Object)System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
				}
				o.m_name = name;
			}
			cache[key] = o;
			return o;
		}
	}
}
