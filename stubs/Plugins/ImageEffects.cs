// Stand-in for the standard image-effect components (UnityStandardAssets.ImageEffects) that the
// game fetches from a camera: each keeps the values the game sets; nothing is drawn.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
	public class Bloom : MonoBehaviour
	{
		public float bloomIntensity;
	}

	public class SepiaTone : MonoBehaviour
	{
	}

	public class Twirl : MonoBehaviour
	{
		public float angle;
	}

	public class VignetteAndChromaticAberration : MonoBehaviour
	{
		public float intensity;
	}

	public class Vortex : MonoBehaviour
	{
		public float angle;
	}
}
