// FogControl: the game's battle fog (colour, start and end distance, density). The work is not
// written yet.

public static class FogControl
{
	public static float FogEndDistance;

	public static void FogInit(int col, int mode, float start, float end, float density)
	{
		throw new System.NotImplementedException();
	}

	public static void FogEnd()
	{
		throw new System.NotImplementedException();
	}
}
