// GSYS: the engine-side system component that CHK_GSYS adds to the main camera. It holds the 3D
// object slots (model, renderers, animator, colour) that gameSystem fills and draws, and does the
// engine work gameSystem asks of it: loading models and materials, the tap-to-move route search,
// the licence (EULA) screens, the web view and the frame rate. It starts the game and runs its frames.
using UnityEngine;

public class GSYS : MonoBehaviour
{
	// Number of 3D object slots. The code indexes them with constants up to 68 and with computed
	// numbers; this size is chosen with room to spare.
	public const int OBJ_MAX = 128;

	public static GameObject[] cobj_data_obj = new GameObject[OBJ_MAX];
	public static GameObject[] gobj3d_tbl = new GameObject[OBJ_MAX];
	public static Renderer[][] obj_renderer = new Renderer[OBJ_MAX][];
	public static Animator[] obj_animator = new Animator[OBJ_MAX];
	public static Color[] obj_color = new Color[OBJ_MAX];
	public static string[] keep_read_fbx_name = new string[OBJ_MAX];
	public static string[] cobj_ply_motion_name = new string[OBJ_MAX];

	public static int res_unload_req_flg;
	public static int route_key_wait;
	public static bool game_btl_flg;
	public static bool btl_release_tex_flg;
	public static bool btl_release_tex_flg2;
	public static bool emy_tex_png_flg;

	gameSystem game_system;

	// The game component goes on the same camera object; its set-up runs once, then one game
	// frame each Update.
	void Start()
	{
		Glb.Wk.main_camear = GetComponent<Camera>();
		game_system = gameObject.AddComponent<gameSystem>();
		game_system.system_start(this);
	}

	void Update()
	{
		game_system.system_frame();
	}

	// Loads model resource name into object slot obj_idx.
	public void fbx_data_read(int obj_idx, string name)
	{
		throw new System.NotImplementedException();
	}

	// Builds the materials of object slot obj_idx.
	public void set_material(int obj_idx, int mat_idx, int blend, int flg, int tex_obj_idx, int[] tex_info, int tex_count)
	{
		throw new System.NotImplementedException();
	}

	// Releases the textures held by the materials of object slot obj_idx.
	public void material_del_tex(int obj_idx)
	{
		throw new System.NotImplementedException();
	}

	public void set_fps(int fps)
	{
		Application.targetFrameRate = fps;
	}

	// Tap-to-move route search.
	public int route_ctrl_init(int mode)
	{
		throw new System.NotImplementedException();
	}

	public void route_ctrl_exec()
	{
		throw new System.NotImplementedException();
	}

	public Pnt.Point2D next_map_posi_ctrl(short x, short y)
	{
		throw new System.NotImplementedException();
	}

	public Pnt.Point2D next_map_posi_get(short x, short y, int cx, int cy, int warp_no)
	{
		throw new System.NotImplementedException();
	}

	public void next_map_old_set(short x, short y)
	{
		throw new System.NotImplementedException();
	}

	public void next_map_posi_set_old(int cx, int cy)
	{
		throw new System.NotImplementedException();
	}

	// Licence (EULA) screens.
	public bool eulaCheck()
	{
		throw new System.NotImplementedException();
	}

	public void eulaCheckOK()
	{
		throw new System.NotImplementedException();
	}

	public string eulaVer()
	{
		throw new System.NotImplementedException();
	}

	public void eulaView()
	{
		throw new System.NotImplementedException();
	}

	// Web view.
	public void webViewReq(string url, int left, int top, int right, int bottom)
	{
		throw new System.NotImplementedException();
	}

	public void webViewExit()
	{
		throw new System.NotImplementedException();
	}

	public void webViewPageUp()
	{
		throw new System.NotImplementedException();
	}

	public void webViewPageDown()
	{
		throw new System.NotImplementedException();
	}
}

public partial class gameSystem
{
	// The GSYS component; GSYS.x in gameSystem reaches its static tables by type and its methods
	// through this field.
	public GSYS GSYS;
}
