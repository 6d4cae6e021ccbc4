// WaveFog: the map fog image effect on camera 1. Stand-in for its rendering: it keeps the fog's
// colour and parameters that the map's FOG_ON command sets and draws nothing.
using UnityEngine;

public class WaveFog : MonoBehaviour
{
	public Color color;
	public float[] param = new float[3];

	// color is a packed RGB colour; p1..p3 are the fog parameters of the FOG_ON command.
	public void SetParamater(uint color, float p1, float p2, float p3)
	{
		this.color = new Color((color >> 16 & 0xff) / 255f, (color >> 8 & 0xff) / 255f, (color & 0xff) / 255f);
		param[0] = p1;
		param[1] = p2;
		param[2] = p3;
	}
}
