// Glb: the game's globals. Glb.Wk is the shared work area (the running gameSystem, the main
// camera, the movie and touch-effect state); Glb.Def holds fixed settings.
using UnityEngine;

public static class Glb
{
	public static WkT Wk = new WkT();

	public class WkT
	{
		public gameSystem game_system;
		public Camera main_camear;
		public TouchParticle touch_particle;
		public int mv_req_flg;
		public int mv_nexus_flg;
	}

	public static class Def
	{
		// Frame rates: the normal one and the one set for battles.
		public const int FPS = 60;
		public const int BFPS = 30;
		// Sprite blend modes. The values are chosen here; only their being distinct matters.
		public const int SPR_BLEND_NORMAL = 0;
		public const int SPR_BLEND_ADD = 1;
		public const int SPR_BLEND_YOKO = 2;
		// Stages of map_img_set, numbered in the order the code tests them (values chosen here).
		public const int IMG_MAP_SET_FONT = 0;
		public const int IMG_MAP_SET_JYOU = 1;
		public const int IMG_MAP_SET_HIJYOU = 2;
		public const int IMG_MAP_SET_HIJYOU2 = 3;
	}

	// The effect shown where the screen is touched.
	public class TouchParticle : MonoBehaviour
	{
		public void make_particle(int x, int y)
		{
			throw new System.NotImplementedException();
		}
	}
}
