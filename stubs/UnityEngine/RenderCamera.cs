// Stand-in for UnityEngine: Camera, CameraClearFlags, Light, Canvas, GUITexture (not Unity's code).
using System;

namespace UnityEngine
{
	public enum CameraClearFlags
	{
		Skybox = 1,
		SolidColor = 2,
		Depth = 3,
	}

	// Draws nothing. The viewport conversions use the camera's transform (position, rotation),
	// fieldOfView or orthographicSize, and the aspect of its pixel rectangle. Viewport (0,0) is
	// the bottom left, (1,1) the top right, z is the distance along the camera's forward (+Z).
	public class Camera : Behaviour
	{
		// Screen size used when Screen reports none.
		const int DefaultScreenWidth = 960;
		const int DefaultScreenHeight = 640;

		public bool allowHDR { get; set; } = true;
		public bool allowMSAA { get; set; } = true;
		public Color backgroundColor { get; set; } = new Color(0.19215687f, 0.3019608f, 0.4745098f, 0f);
		public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
		public int cullingMask { get; set; } = -1;
		public float depth { get; set; }
		public float farClipPlane { get; set; } = 1000f;
		public float nearClipPlane { get; set; } = 0.3f;
		public float fieldOfView { get; set; } = 60f;
		public bool orthographic { get; set; }
		public float orthographicSize { get; set; } = 5f;
		public bool useOcclusionCulling { get; set; } = true;
		// Kept as set; the viewport conversions keep using the transform.
		public Matrix4x4 worldToCameraMatrix { get; set; }

		Rect m_Rect = new Rect(0f, 0f, 1f, 1f);

		// Normalised viewport rectangle on the screen.
		public Rect rect
		{
			get { return m_Rect; }
			set { m_Rect = value; }
		}

		// The rect's share of the screen, in pixels.
		public int pixelWidth
		{
			get { return (int)Math.Round(Clamp01Span(m_Rect.x, m_Rect.width) * ScreenWidth()); }
		}

		public int pixelHeight
		{
			get { return (int)Math.Round(Clamp01Span(m_Rect.y, m_Rect.height) * ScreenHeight()); }
		}

		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			float halfH = HalfHeightAt(position.z);
			float halfW = halfH * Aspect();
			Vector3 local = new Vector3((position.x * 2f - 1f) * halfW, (position.y * 2f - 1f) * halfH, position.z);
			return CamPosition() + CamRotation() * local;
		}

		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 local = Quaternion.Inverse(CamRotation()) * (position - CamPosition());
			float halfH = HalfHeightAt(local.z);
			float halfW = halfH * Aspect();
			return new Vector3(local.x / halfW * 0.5f + 0.5f, local.y / halfH * 0.5f + 0.5f, local.z);
		}

		// The ray starts on the near plane; in perspective it points away from the camera's
		// position, in orthographic along the camera's forward.
		public Ray ViewportPointToRay(Vector3 pos)
		{
			Vector3 origin = ViewportToWorldPoint(new Vector3(pos.x, pos.y, nearClipPlane));
			Vector3 dir = orthographic ? CamRotation() * Vector3.forward : origin - CamPosition();
			return new Ray(origin, dir);
		}

		float HalfHeightAt(float distance)
		{
			if (orthographic) return orthographicSize;
			return distance * (float)Math.Tan(fieldOfView * 0.5 * Math.PI / 180.0);
		}

		float Aspect()
		{
			float w = Clamp01Span(m_Rect.x, m_Rect.width) * ScreenWidth();
			float h = Clamp01Span(m_Rect.y, m_Rect.height) * ScreenHeight();
			if (h <= 0f) return 1f;
			return w / h;
		}

		Vector3 CamPosition()
		{
			Transform t = transform;
			return t != null ? t.position : Vector3.zero;
		}

		Quaternion CamRotation()
		{
			Transform t = transform;
			return t != null ? t.rotation : Quaternion.identity;
		}

		// Length of [start, start + size] inside [0, 1].
		static float Clamp01Span(float start, float size)
		{
			float lo = Math.Max(0f, Math.Min(1f, start));
			float hi = Math.Max(0f, Math.Min(1f, start + size));
			return Math.Max(0f, hi - lo);
		}

		static int ScreenWidth()
		{
			int w = Screen.width;
			return w > 0 ? w : DefaultScreenWidth;
		}

		static int ScreenHeight()
		{
			int h = Screen.height;
			return h > 0 ? h : DefaultScreenHeight;
		}
	}

	public class Light : Behaviour
	{
		public Color color { get; set; } = new Color(1f, 1f, 1f, 1f);
		public float intensity { get; set; } = 1f;
		public int cullingMask { get; set; } = -1;
	}

	public class Canvas : Behaviour
	{
		public Camera worldCamera { get; set; }
	}

	// Legacy screen-space image (removed from Unity in 2019.3); keeps its colour.
	public class GUITexture : Behaviour
	{
		public Color color { get; set; } = new Color(0.5f, 0.5f, 0.5f, 0.5f);
	}
}

namespace UnityEngine
{
	// Scene fog settings: kept, not drawn.
	public static class RenderSettings
	{
		public static bool fog { get; set; }
		public static FogMode fogMode { get; set; } = FogMode.ExponentialSquared;
		public static Color fogColor { get; set; }
		public static float fogStartDistance { get; set; }
		public static float fogEndDistance { get; set; } = 300f;
	}

	public enum FogMode
	{
		Linear = 1,
		Exponential = 2,
		ExponentialSquared = 3,
	}
}
