using System.IO;
using UnityEngine;

// sysFile: the game's resource file reader, over the game's data folder (Resources.RootPath).

public static class sysFile
{
	// Reads resource name whole (language and resource mode choose where from); size gets its
	// length. A name is matched with or without its extension, as Unity's Resources names files.
	// Outside Japanese the "e"-prefixed file is tried first, as java_image_ptn_set_file_png does
	// for art (sjis_tbl_set passes true to read the one table). Every caller passes res_mode 0.
	// Absent: null, size 0.
	public static byte[] fread_buff(string name, out int size, bool japan, int res_mode)
	{
		string path = (japan ? null : find(name, "e")) ?? find(name, "");
		byte[] data = path == null ? null : File.ReadAllBytes(path);
		size = data == null ? 0 : data.Length;
		return data;
	}

	// The data file called prefix + the last part of name, or null.
	static string find(string name, string prefix)
	{
		string root = Resources.RootPath;
		if (root == null || string.IsNullOrEmpty(name))
		{
			return null;
		}
		string path = Path.Combine(root, Path.GetDirectoryName(name) ?? "", prefix + Path.GetFileName(name));
		if (File.Exists(path))
		{
			return path;
		}
		string dir = Path.GetDirectoryName(path);
		if (!Directory.Exists(dir))
		{
			return null;
		}
		string[] files = Directory.GetFiles(dir, Path.GetFileName(path) + ".*");
		System.Array.Sort(files, System.StringComparer.Ordinal);
		foreach (string file in files)
		{
			if (Path.GetFileNameWithoutExtension(file) == Path.GetFileName(path))
			{
				return file;
			}
		}
		return null;
	}
}
