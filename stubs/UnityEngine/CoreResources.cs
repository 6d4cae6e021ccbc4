// Stand-in for UnityEngine: Resources, AssetBundle, AsyncOperation (not Unity's code).
//
// Resources.Load reads from Resources.RootPath (settable; default: the first "src/Resources" or
// "Resources" folder found walking up from the current directory). A path is matched against file
// names without extension (".meta" files ignored; case-insensitive if there is no exact match).
// What comes back:
//   .png .jpg .jpeg .tga .bmp   Texture2D, size read from the PNG header, bytes given to LoadImage
//   .ttf .otf .fontsettings     Font placeholder
//   anything else (.prefab ...) GameObject placeholder (not in the scene; Instantiate copies it in)
// For absent art a blank placeholder is returned instead of null: for Load<T>/Load(path, type) one
// of the asked type (Texture2D 1x1, GameObject, Font; null for other types); for Load(path) a
// GameObject, or a Font when the path is under "font/". Placeholders are named after the last part
// of the path. The same path gives the same object until UnloadAsset/UnloadUnusedAssets.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public class AsyncOperation : YieldInstruction
	{
		public bool isDone
		{
			get { return true; }
		}

		public float progress
		{
			get { return 1f; }
		}
	}

	public static class Resources
	{
		static string s_root;
		static bool s_rootSearched;
		static readonly Dictionary<string, Object> s_cache = new Dictionary<string, Object>();

		/// <summary>The folder Load reads from; null when none was found. Settable.</summary>
		public static string RootPath
		{
			get
			{
				if (!s_rootSearched)
				{
					s_rootSearched = true;
					s_root = SearchRoot();
				}
				return s_root;
			}
			set
			{
				s_rootSearched = true;
				s_root = value;
				s_cache.Clear();
			}
		}

		public static Object Load(string path)
		{
			return Load(path, typeof(Object));
		}

		public static T Load<T>(string path) where T : Object
		{
			return Load(path, typeof(T)) as T;
		}

		public static Object Load(string path, Type systemTypeInstance)
		{
			if (path == null)
				return null;
			string key = systemTypeInstance.FullName + "|" + path;
			Object obj;
			if (s_cache.TryGetValue(key, out obj) && obj != null)
				return obj;
			string file = FindFile(path);
			obj = file == null ? null : FromFile(file);
			if (obj != null && !systemTypeInstance.IsInstanceOfType(obj))
				obj = null;
			if (obj == null)
				obj = Placeholder(path, systemTypeInstance);
			if (obj != null)
				s_cache[key] = obj;
			return obj;
		}

		public static void UnloadAsset(Object assetToUnload)
		{
			List<string> keys = new List<string>();
			foreach (KeyValuePair<string, Object> kv in s_cache)
				if (ReferenceEquals(kv.Value, assetToUnload))
					keys.Add(kv.Key);
			foreach (string k in keys)
				s_cache.Remove(k);
		}

		public static AsyncOperation UnloadUnusedAssets()
		{
			s_cache.Clear();
			return new AsyncOperation();
		}

		// ---- internals ----

		static string SearchRoot()
		{
			for (DirectoryInfo d = new DirectoryInfo(Directory.GetCurrentDirectory()); d != null; d = d.Parent)
			{
				string a = Path.Combine(d.FullName, "src", "Resources");
				if (Directory.Exists(a))
					return a;
				string b = Path.Combine(d.FullName, "Resources");
				if (Directory.Exists(b))
					return b;
			}
			return null;
		}

		static string FindFile(string path)
		{
			string dir = RootPath;
			if (dir == null || !Directory.Exists(dir))
				return null;
			string[] parts = path.Replace('\\', '/').Trim('/').Split('/');
			for (int i = 0; i < parts.Length - 1; i++)
			{
				dir = Pick(Directory.GetDirectories(dir), parts[i], false);
				if (dir == null)
					return null;
			}
			return Pick(Directory.GetFiles(dir), parts[parts.Length - 1], true);
		}

		// An entry whose name (without extension for files) is `name`; exact case first.
		static string Pick(string[] entries, string name, bool files)
		{
			string loose = null;
			Array.Sort(entries, StringComparer.Ordinal);
			foreach (string e in entries)
			{
				if (files && e.EndsWith(".meta", StringComparison.OrdinalIgnoreCase))
					continue;
				string n = files ? Path.GetFileNameWithoutExtension(e) : Path.GetFileName(e);
				if (n == name)
					return e;
				if (loose == null && string.Equals(n, name, StringComparison.OrdinalIgnoreCase))
					loose = e;
			}
			return loose;
		}

		static Object FromFile(string file)
		{
			string name = Path.GetFileNameWithoutExtension(file);
			switch (Path.GetExtension(file).ToLowerInvariant())
			{
				case ".png":
				case ".jpg":
				case ".jpeg":
				case ".tga":
				case ".bmp":
					byte[] bytes = File.ReadAllBytes(file);
					int w = 1, h = 1;
					// PNG: 8-byte signature, then the IHDR chunk: length, "IHDR", width, height (big endian).
					if (bytes.Length >= 24 && bytes[0] == 0x89 && bytes[1] == (byte)'P' && bytes[12] == (byte)'I' && bytes[13] == (byte)'H')
					{
						w = (bytes[16] << 24) | (bytes[17] << 16) | (bytes[18] << 8) | bytes[19];
						h = (bytes[20] << 24) | (bytes[21] << 16) | (bytes[22] << 8) | bytes[23];
					}
					Texture2D tex = new Texture2D(w, h, TextureFormat.ARGB32, false);
					tex.LoadImage(bytes);
					tex.name = name;
					return tex;
				case ".ttf":
				case ".otf":
				case ".fontsettings":
					return NewFont(name);
				default:
					return new GameObject(name, false);
			}
		}

		static Object Placeholder(string path, Type type)
		{
			string name = path.Replace('\\', '/').TrimEnd('/');
			name = name.Substring(name.LastIndexOf('/') + 1);
			if (type == typeof(Object))
				type = path.Replace('\\', '/').StartsWith("font/", StringComparison.OrdinalIgnoreCase) ? typeof(Font) : typeof(GameObject);
			if (type == typeof(GameObject))
				return new GameObject(name, false);
			if (type == typeof(Texture2D) || type == typeof(Texture))
			{
				Texture2D tex = new Texture2D(1, 1, TextureFormat.ARGB32, false);
				tex.name = name;
				return tex;
			}
			if (type == typeof(Font))
				return NewFont(name);
			return null;
		}

		static Object NewFont(string name)
		{
			Object font;
			try
			{
				font = (Object)Activator.CreateInstance(typeof(Font), true);
			}
			catch (MissingMethodException)
			{
				return null;
			}
			font.name = name;
			return font;
		}
	}

	public class AssetBundle : Object
	{
		AssetBundle()
		{
		}

		/// <summary>Null when the file is absent; for a present file, a bundle whose assets are not read.</summary>
		public static AssetBundle LoadFromFile(string path)
		{
			if (path == null || !File.Exists(path))
				return null;
			AssetBundle b = new AssetBundle();
			b.name = Path.GetFileNameWithoutExtension(path);
			return b;
		}

		/// <summary>Unity's bundle format is not read here: always null.</summary>
		public Object LoadAsset(string name)
		{
			return null;
		}

		public void Unload(bool unloadAllLoadedObjects)
		{
		}
	}
}
