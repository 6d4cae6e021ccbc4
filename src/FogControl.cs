// FogControl: the game's battle fog over the scene's fog settings: linear fog from a start to an
// end distance in one colour (gameSystem.battle_phase.cs passes btl_fog_tbl rows: start, end, then red,
// green and blue in 0..255).
using UnityEngine;

public static class FogControl
{
	// The battle waves the end distance each frame (gameSystem.battle_phase.cs).
	public static float FogEndDistance
	{
		get { return RenderSettings.fogEndDistance; }
		set { RenderSettings.fogEndDistance = value; }
	}

	public static void FogInit(int start, int end, float r, float g, float b)
	{
		RenderSettings.fogMode = FogMode.Linear;
		RenderSettings.fogStartDistance = start;
		RenderSettings.fogEndDistance = end;
		RenderSettings.fogColor = new Color(r, g, b);
		RenderSettings.fog = true;
	}

	public static void FogEnd()
	{
		RenderSettings.fog = false;
	}
}
