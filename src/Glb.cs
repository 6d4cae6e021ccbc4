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

	// The sparkle shown where the screen is touched (when the option is on): an instance of the
	// touch effect at the 2D point, removed after a second. GSYS puts this on the main camera.
	public class TouchParticle : MonoBehaviour
	{
		const string effect_name = "efe/touch";
		readonly System.Collections.Generic.List<GameObject> sparks = new System.Collections.Generic.List<GameObject>();
		readonly System.Collections.Generic.List<float> ends = new System.Collections.Generic.List<float>();

		public void make_particle(int x, int y)
		{
			GameObject spark = (GameObject)Object.Instantiate(Resources.Load(effect_name));
			spark.transform.position = new Vector3(x, y, 0);
			sparks.Add(spark);
			ends.Add(Time.time + 1f);
		}

		void Update()
		{
			for (int i = sparks.Count - 1; i >= 0; i--)
			{
				if (Time.time >= ends[i])
				{
					Object.Destroy(sparks[i]);
					sparks.RemoveAt(i);
					ends.RemoveAt(i);
				}
			}
		}
	}
}
