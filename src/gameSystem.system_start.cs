using UnityEngine;

/// <summary>
/// Start-up and frame entry of gameSystem, called by GSYS: the set-up that nothing else in the
/// game calls, and one frame of the game.
/// </summary>
public partial class gameSystem
{
	/// <summary>
	/// Makes the one GameLib, the draw request and texture tables, and runs the one-time set-up
	/// in the order the tables need: screen size before the 2D layer, the 2D layer before fonts.
	/// </summary>
	public void system_start(GSYS gsys)
	{
		int i;
		GSYS = gsys;
		Glb.Wk.game_system = this;
		camera = Glb.Wk.main_camear;
		gameLibWork = new GameLib();
		// The scene's effect maker (on the camera with GSYS) and battle camera mover, whose
		// transform holds the battle camera's pose (camPosTrans); the title's rebuild ends its move
		// even before any battle.
		particleReqObj = gameLibWork.particleSclipt2 = gsys.GetComponent<ParticleScript2>();
		iCamera = GameObject.Find("battle camera").GetComponent<ItweenCamera>();
		camPosTrans = iCamera.transform;
		// The directional light of the 3D views (battle, the menu's models), off until one is shown.
		gameLibWork.d_light = new GameObject("Directional Light").AddComponent<Light>();
		gameLibWork.d_light.enabled = false;
		gameWork = new GameWork();
		// 8 camera layers, 5000 draw requests (g2d_init), 200 texture slots (texture_load_flg),
		// 10 saved clip rectangles.
		gcam_tbl = new GameObject[8];
		gobj2d_tbl = new GameObject[8];
		req_tno = new int[5000];
		req_vert = new Vector3[5000][];
		req_uv = new Vector2[5000][];
		req_col = new Color[5000][];
		req_vcnt = new int[5000];
		req_flg = new int[5000];
		req_mtl = new int[5000];
		mtl_tbl = new Material[5000];
		mtl_tcnt = new int[5000];
		mtl_flg = new int[5000];
		mtl_tno = new int[5000];
		mtl_s = new int[5000];
		tex_tbl = new Texture2D[200];
		tex_width = new int[200];
		tex_height = new int[200];
		keep_read_tex_name = new string[200];
		cobj_data_del_flg = new bool[KEY_DIR_21];
		cobj_tex_del_flg = new bool[200];
		save_clip = new int[10][];
		tex_font_res = new Font[1];
		app_mem_init(gameLibWork);
		set_screen_size();
		game_sys_init();
		analytics_init();
		g2d_init(screen_width, screen_height);
		g3d_init();
		font_init();
		req_init();
	}

	/// <summary>
	/// One frame: the frames a phase asked to skip are counted down first, then game_exec.
	/// </summary>
	public void system_frame()
	{
		not_flip_cnt_ctrl();
		game_exec();
	}
}
