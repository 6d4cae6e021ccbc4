// WaveFog: the map fog image effect on camera 1. The work is not written yet.
using UnityEngine;

public class WaveFog : MonoBehaviour
{
	// color is a packed RGB colour; p1..p3 are the fog parameters of the FOG_ON command.
	public void SetParamater(uint color, float p1, float p2, float p3)
	{
		throw new System.NotImplementedException();
	}
}
