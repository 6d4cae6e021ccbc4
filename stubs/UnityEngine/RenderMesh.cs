// Stand-in for UnityEngine: Renderer, MeshRenderer, MeshFilter, Mesh, Material, MaterialPropertyBlock,
// Shader, and UnityEngine.Rendering: SortingGroup, LightProbeUsage, ReflectionProbeUsage (not Unity's code).
using System;
using System.Collections.Generic;
using UnityEngine.Rendering;

namespace UnityEngine
{
	// Draws nothing; keeps what is set on it.
	public class Renderer : Component
	{
		Material[] m_Materials = new Material[0];
		MaterialPropertyBlock m_PropertyBlock;

		public bool castShadows { get; set; } = true;
		public bool receiveShadows { get; set; } = true;
		public bool motionVectors { get; set; } = true;
		public bool useLightProbes { get; set; } = true;
		public LightProbeUsage lightProbeUsage { get; set; } = LightProbeUsage.BlendProbes;
		public ReflectionProbeUsage reflectionProbeUsage { get; set; } = ReflectionProbeUsage.BlendProbes;
		public string sortingLayerName { get; set; } = "Default";

		// Both getters hand out a new array holding the same materials, as Unity does.
		public Material[] materials
		{
			get { return (Material[])m_Materials.Clone(); }
			set { m_Materials = value != null ? (Material[])value.Clone() : new Material[0]; }
		}

		public Material[] sharedMaterials
		{
			get { return (Material[])m_Materials.Clone(); }
			set { m_Materials = value != null ? (Material[])value.Clone() : new Material[0]; }
		}

		public void SetPropertyBlock(MaterialPropertyBlock properties)
		{
			m_PropertyBlock = properties;
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class MeshFilter : Component
	{
		Mesh m_Mesh;

		// Reading it with no mesh assigned creates and assigns an empty one.
		public Mesh mesh
		{
			get
			{
				if (m_Mesh == null) m_Mesh = new Mesh();
				return m_Mesh;
			}
			set { m_Mesh = value; }
		}
	}

	// Keeps copies of the arrays set on it, and one triangle list per sub-mesh.
	public class Mesh : Object
	{
		Vector3[] m_Vertices = new Vector3[0];
		Vector2[] m_Uv = new Vector2[0];
		Color[] m_Colors = new Color[0];
		int[][] m_Triangles = { new int[0] };

		public Mesh()
		{
		}

		public Vector3[] vertices
		{
			get { return (Vector3[])m_Vertices.Clone(); }
			set { m_Vertices = value != null ? (Vector3[])value.Clone() : new Vector3[0]; }
		}

		public Vector2[] uv
		{
			get { return (Vector2[])m_Uv.Clone(); }
			set { m_Uv = value != null ? (Vector2[])value.Clone() : new Vector2[0]; }
		}

		public Color[] colors
		{
			get { return (Color[])m_Colors.Clone(); }
			set { m_Colors = value != null ? (Color[])value.Clone() : new Color[0]; }
		}

		// Growing keeps the existing lists and adds empty ones; shrinking drops the last ones.
		public int subMeshCount
		{
			get { return m_Triangles.Length; }
			set
			{
				if (value < 0) value = 0;
				int[][] t = new int[value][];
				for (int i = 0; i < value; i++)
				{
					t[i] = i < m_Triangles.Length ? m_Triangles[i] : new int[0];
				}
				m_Triangles = t;
			}
		}

		public void Clear()
		{
			m_Vertices = new Vector3[0];
			m_Uv = new Vector2[0];
			m_Colors = new Color[0];
			for (int i = 0; i < m_Triangles.Length; i++)
			{
				m_Triangles[i] = new int[0];
			}
		}

		public int[] GetTriangles(int submesh)
		{
			return (int[])m_Triangles[submesh].Clone();
		}

		// A sub-mesh index outside subMeshCount is ignored (Unity logs an error).
		public void SetTriangles(int[] triangles, int submesh)
		{
			if (submesh < 0 || submesh >= m_Triangles.Length) return;
			m_Triangles[submesh] = triangles != null ? (int[])triangles.Clone() : new int[0];
		}
	}

	public class Material : Object
	{
		readonly Dictionary<string, float> m_Floats = new Dictionary<string, float>();

		public Material(Shader shader)
		{
			this.shader = shader;
		}

		public Shader shader { get; set; }
		public Texture mainTexture { get; set; }

		public void SetFloat(string name, float value)
		{
			m_Floats[name] = value;
		}
	}

	public class MaterialPropertyBlock
	{
		readonly Dictionary<string, Color> m_Colors = new Dictionary<string, Color>();

		public void SetColor(string name, Color value)
		{
			m_Colors[name] = value;
		}
	}

	public class Shader : Object
	{
		static readonly Dictionary<string, Shader> s_Shaders = new Dictionary<string, Shader>();

		Shader(string name)
		{
			this.name = name;
		}

		// Every name is found; the same name gives the same Shader.
		public static Shader Find(string name)
		{
			if (name == null) return null;
			lock (s_Shaders)
			{
				Shader s;
				if (!s_Shaders.TryGetValue(name, out s))
				{
					s = new Shader(name);
					s_Shaders[name] = s;
				}
				return s;
			}
		}
	}
}

namespace UnityEngine.Rendering
{
	public enum LightProbeUsage
	{
		Off = 0,
		BlendProbes = 1,
	}

	public enum ReflectionProbeUsage
	{
		Off = 0,
		BlendProbes = 1,
	}

	public class SortingGroup : Behaviour
	{
		public string sortingLayerName { get; set; } = "Default";
		public int sortingOrder { get; set; }
	}
}
