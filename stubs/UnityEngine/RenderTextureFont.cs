// Stand-in for UnityEngine: Texture, Texture2D, TextureFormat, FilterMode, Font, CharacterInfo (not Unity's code).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TextureFormat
	{
		ARGB32 = 5,
	}

	public enum FilterMode
	{
		Point = 0,
		Bilinear = 1,
	}

	public class Texture : Object
	{
		internal int m_Width;
		internal int m_Height;

		protected Texture()
		{
		}

		public virtual int width { get { return m_Width; } }
		public virtual int height { get { return m_Height; } }
		public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
	}

	// Holds its size and a pixel store (Color[], row by row from the bottom); shows nothing.
	public class Texture2D : Texture
	{
		Color[] m_Pixels;

		public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
		{
			m_Width = Math.Max(0, width);
			m_Height = Math.Max(0, height);
		}

		// Nothing is uploaded anywhere.
		public void Apply()
		{
		}

		// Nothing is drawn, so the captured screen area reads as opaque black.
		public void ReadPixels(Rect source, int destX, int destY)
		{
			Color[] px = Pixels();
			int w = (int)source.width;
			int h = (int)source.height;
			for (int y = 0; y < h; y++)
			{
				int ty = destY + y;
				if (ty < 0 || ty >= m_Height) continue;
				for (int x = 0; x < w; x++)
				{
					int tx = destX + x;
					if (tx < 0 || tx >= m_Width) continue;
					px[ty * m_Width + tx] = new Color(0f, 0f, 0f, 1f);
				}
			}
		}

		// Takes the size from a PNG's IHDR chunk; the pixels are not decoded. Data that is not a
		// PNG leaves the texture as it was and gives false.
		public bool LoadImage(byte[] data)
		{
			if (data == null || data.Length < 24) return false;
			byte[] sig = { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A };
			for (int i = 0; i < 8; i++)
			{
				if (data[i] != sig[i]) return false;
			}
			if (data[12] != 'I' || data[13] != 'H' || data[14] != 'D' || data[15] != 'R') return false;
			int w = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
			int h = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
			if (w <= 0 || h <= 0) return false;
			m_Width = w;
			m_Height = h;
			m_Pixels = null;
			return true;
		}

		Color[] Pixels()
		{
			if (m_Pixels == null || m_Pixels.Length != m_Width * m_Height)
			{
				m_Pixels = new Color[m_Width * m_Height];
			}
			return m_Pixels;
		}
	}

	// Glyph metrics in the legacy field shape. vert: x = left bearing, y = top above the
	// baseline, width, height negative (downwards). uv: x, y = bottom left in the atlas.
	public struct CharacterInfo
	{
		public int index;
		public Rect uv;
		public Rect vert;
		public float width;
		public bool flipped;
	}

	// A dynamic font with fixed metrics: every glyph sits in a 30-pixel cell (ascent 27,
	// descent 3) and advances 30 pixels when full-width, 15 otherwise. As in Unity,
	// GetCharacterInfo finds only characters that RequestCharactersInTexture has put in the
	// atlas, a 512x512 Texture2D reached through material.mainTexture.
	public class Font : Object
	{
		const int Cell = 30;
		const int Ascent = 27;
		const int AtlasSize = 512;

		readonly Dictionary<char, int> m_Slots = new Dictionary<char, int>();

		public Font()
		{
			Texture2D atlas = new Texture2D(AtlasSize, AtlasSize, TextureFormat.ARGB32, false);
			material = new Material(Shader.Find("GUI/Text Shader"));
			material.mainTexture = atlas;
			s_Atlases[atlas] = this;
		}

		static readonly Dictionary<Texture, Font> s_Atlases = new Dictionary<Texture, Font>();

		// The font whose glyph atlas a texture is, or null: lets a console host read text back.
		public static Font OfAtlas(Texture texture)
		{
			Font font;
			return texture != null && s_Atlases.TryGetValue(texture, out font) ? font : null;
		}

		public Font(string name) : this()
		{
			this.name = name;
		}

		public Material material { get; }

		public void RequestCharactersInTexture(string characters)
		{
			if (characters == null) return;
			foreach (char c in characters)
			{
				if (!m_Slots.ContainsKey(c)) m_Slots[c] = m_Slots.Count;
			}
		}

		public bool GetCharacterInfo(char ch, out CharacterInfo info)
		{
			int slot;
			if (!m_Slots.TryGetValue(ch, out slot))
			{
				info = new CharacterInfo();
				return false;
			}
			int advance = IsFullWidth(ch) ? Cell : Cell / 2;
			int perRow = AtlasSize / Cell;
			int cells = perRow * perRow;
			int s = slot % cells;
			float u = (s % perRow) * Cell / (float)AtlasSize;
			float v = 1f - ((s / perRow) + 1) * Cell / (float)AtlasSize;
			info = new CharacterInfo();
			info.index = ch;
			info.width = advance;
			info.flipped = false;
			info.vert = new Rect(0f, Ascent, advance, -Cell);
			info.uv = new Rect(u, v, advance / (float)AtlasSize, Cell / (float)AtlasSize);
			return true;
		}

		// The character whose atlas cell holds the uv point, as a renderer would sample it: lets a
		// console host read back the text that a mesh shows.
		public bool CharAt(Vector2 uv, out char ch)
		{
			int perRow = AtlasSize / Cell;
			int s = (int)((1f - uv.y) * AtlasSize / Cell) * perRow + (int)(uv.x * AtlasSize / Cell);
			foreach (KeyValuePair<char, int> slot in m_Slots)
			{
				if (slot.Value % (perRow * perRow) == s)
				{
					ch = slot.Key;
					return true;
				}
			}
			ch = ' ';
			return false;
		}

		static bool IsFullWidth(char c)
		{
			if (c >= 0x1100 && c <= 0x115F) return true;
			if (c >= 0x2E80 && c <= 0xA4CF) return true;
			if (c >= 0xAC00 && c <= 0xD7A3) return true;
			if (c >= 0xF900 && c <= 0xFAFF) return true;
			if (c >= 0xFE30 && c <= 0xFE4F) return true;
			if (c >= 0xFF00 && c <= 0xFF60) return true;
			if (c >= 0xFFE0 && c <= 0xFFE6) return true;
			return false;
		}
	}
}
