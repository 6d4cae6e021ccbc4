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

	// The licence terms' version (chosen here: the sources name none) and the file in
	// persistentDataPath that keeps the version the player accepted.
	const string EULA_VER = "1.0";
	const string EULA_FILE = "/eula";

	// Where the download stand-in for the game's server reads files (ver.txt): a folder or an
	// http(s) address on this machine, from the GAME_SERVER environment setting; null: none.
	public static string server = System.Environment.GetEnvironmentVariable("GAME_SERVER");
	static readonly System.Net.Http.HttpClient http = new System.Net.Http.HttpClient();

	// Starts reading name from the server; null when no server is set.
	public static System.Threading.Tasks.Task<string> server_read(string name)
	{
		if (server == null)
		{
			return null;
		}
		return server.StartsWith("http") ? http.GetStringAsync(server.TrimEnd('/') + "/" + name) : System.IO.File.ReadAllTextAsync(System.IO.Path.Combine(server, name));
	}

	// The web view request (webViewReq) and the terms views asked for (eulaView). The stand-in
	// shows no page.
	public string web_view_url;
	public int[] web_view_margin;
	public int web_view_page;
	public int eula_view_cnt;

	gameSystem game_system;

	// The game component goes on the same camera object; its set-up runs once, then one game
	// frame each Update.
	void Start()
	{
		Glb.Wk.main_camear = GetComponent<Camera>();
		Glb.Wk.touch_particle = gameObject.AddComponent<Glb.TouchParticle>();
		game_system = gameObject.AddComponent<gameSystem>();
		game_system.system_start(this);
	}

	// After the frame: the loads the frame asked for (coroutine_make_flg) start, the objects and
	// textures flagged by deleteGameObjectRec/deleteTexRec are freed, and unused resources are
	// unloaded once res_unload_req_flg allows it.
	void Update()
	{
		game_system.system_frame();
		System.Collections.IEnumerator co = game_system.coroutine_req_get();
		if (co != null)
		{
			StartCoroutine(co);
		}
		for (int i = 0; i < game_system.cobj_data_del_flg.Length; i++)
		{
			if (game_system.cobj_data_del_flg[i])
			{
				Destroy(cobj_data_obj[i]);
				cobj_data_obj[i] = null;
				obj_animator[i] = null;
				obj_renderer[i] = null;
				keep_read_fbx_name[i] = "\0";
				game_system.cobj_data_del_flg[i] = false;
			}
		}
		for (int i = 0; i < game_system.cobj_tex_del_flg.Length; i++)
		{
			if (game_system.cobj_tex_del_flg[i])
			{
				game_system.deleteTexture2(i);
				game_system.cobj_tex_del_flg[i] = false;
			}
		}
		if (res_unload_req_flg != 0)
		{
			res_unload_req_flg = 0;
			Resources.UnloadUnusedAssets();
		}
	}

	// Loads model resource name into object slot obj_idx. A slot that already holds that model
	// keeps it (every release sets keep_read_fbx_name to "\0"); another model there is destroyed
	// first. The copy starts on layer 20, which no 3D camera draws, until g3d_req moves it.
	public void fbx_data_read(int obj_idx, string name)
	{
		if (cobj_data_obj[obj_idx] == null || keep_read_fbx_name[obj_idx] != name)
		{
			if (cobj_data_obj[obj_idx] != null)
			{
				Destroy(cobj_data_obj[obj_idx]);
			}
			GameObject obj = (GameObject)Instantiate(Resources.Load<GameObject>(name));
			foreach (Transform t in obj.GetComponentsInChildren<Transform>(true))
			{
				t.gameObject.layer = 20;
			}
			// The game takes an Animator from every model; a blank placeholder gets one.
			if (obj.GetComponentsInChildren<Animator>(true).Length == 0)
			{
				obj.AddComponent<Animator>();
			}
			cobj_data_obj[obj_idx] = obj;
			keep_read_fbx_name[obj_idx] = name;
			obj_color[obj_idx] = Color.black;
		}
		obj_renderer[obj_idx] = cobj_data_obj[obj_idx].GetComponentsInChildren<Renderer>(true);
		obj_animator[obj_idx] = cobj_data_obj[obj_idx].GetComponentsInChildren<Animator>(true)[0];
	}

	// Puts textures of gameSystem.tex_tbl on the materials of object slot obj_idx. mat_idx >= 0:
	// that texture on every material (monsters 140+, garden fairies 146+). mat_idx -2: a
	// character, whose textures sit at 100, 108, 116, 124 and 132 + tex_obj_idx (obj_idx when
	// -1), or only the tex_count numbers in tex_info; each goes on the materials whose texture has
	// the same name up to the last 'p' (cha01p0 -> cha01p3). Blend and flg set nothing here.
	public void set_material(int obj_idx, int mat_idx, int blend, int flg, int tex_obj_idx, int[] tex_info, int tex_count)
	{
		if (cobj_data_obj[obj_idx] == null)
		{
			return;
		}
		int b = tex_obj_idx >= 0 ? tex_obj_idx : obj_idx;
		int[] tno = mat_idx >= 0 ? new int[] { mat_idx } : tex_info != null ? tex_info : new int[] { 100 + b, 108 + b, 116 + b, 124 + b, 132 + b };
		int n = mat_idx < 0 && tex_info != null ? tex_count : tno.Length;
		foreach (Renderer r in cobj_data_obj[obj_idx].GetComponentsInChildren<Renderer>(true))
		{
			Material[] mats = r.materials;
			foreach (Material m in mats)
			{
				for (int i = 0; i < n; i++)
				{
					Texture2D tex = game_system.tex_tbl[tno[i]];
					if (m != null && tex != null && (mat_idx >= 0 || m.mainTexture != null && tex_base(m.mainTexture.name) == tex_base(tex.name)))
					{
						m.mainTexture = tex;
					}
				}
			}
			r.materials = mats;
		}
	}

	static string tex_base(string name)
	{
		return name.LastIndexOf('p') > 0 ? name.Substring(0, name.LastIndexOf('p')) : name;
	}

	// Releases the textures held by the materials of object slot obj_idx.
	public void material_del_tex(int obj_idx)
	{
		if (cobj_data_obj[obj_idx] != null)
		{
			foreach (Renderer r in cobj_data_obj[obj_idx].GetComponentsInChildren<Renderer>(true))
			{
				foreach (Material m in r.materials)
				{
					if (m != null)
					{
						m.mainTexture = null;
					}
				}
			}
		}
	}

	public void set_fps(int fps)
	{
		Application.targetFrameRate = fps;
	}

	// Tap-to-move route search over the map's 60-pixel cells. next_map_posi_get asks for a route
	// from the player to a cell, route_ctrl_exec searches it (breadth first, through the cells
	// mov_hit_chk lets the leader walk: no wall, no character), and next_map_posi_ctrl gives the
	// cell after the player's on it. route_cell holds the route's cells, first the player's; route_goal_x is -1 when no
	// search is asked for.
	System.Collections.Generic.List<(int x, int y)> route_cell = new System.Collections.Generic.List<(int x, int y)>();
	int route_start_x, route_start_y, route_goal_x = -1, route_goal_y;

	// Mode 0 and 1 drop the route and the search asked for; mode 3 only tells whether a route is
	// being followed (1) or not (0).
	public int route_ctrl_init(int mode)
	{
		int active = route_cell.Count > 0 || route_goal_x != -1 ? 1 : 0;
		if (mode != 3)
		{
			route_cell.Clear();
			route_goal_x = -1;
		}
		return active;
	}

	public void route_ctrl_exec()
	{
		if (route_goal_x == -1)
		{
			return;
		}
		gameSystem.GameLib app = game_system.gameLibWork;
		(int x, int y) goal = (route_goal_x, route_goal_y);
		System.Collections.Generic.Dictionary<(int x, int y), (int x, int y)> from = new System.Collections.Generic.Dictionary<(int x, int y), (int x, int y)>();
		System.Collections.Generic.Queue<(int x, int y)> queue = new System.Collections.Generic.Queue<(int x, int y)>();
		(int x, int y) start = (route_start_x, route_start_y);
		from[start] = start;
		queue.Enqueue(start);
		while (queue.Count > 0 && !from.ContainsKey(goal))
		{
			(int x, int y) c = queue.Dequeue();
			foreach ((int x, int y) n in new (int x, int y)[] { (c.x - 1, c.y), (c.x + 1, c.y), (c.x, c.y - 1), (c.x, c.y + 1) })
			{
				if (n.x >= 0 && n.y >= 0 && n.x < app.map_size_x && n.y < app.map_size_y && !from.ContainsKey(n) && (n == goal || game_system.mov_hit_chk(app, app.plyIdx, n.x * 60, n.y * 60, 0, 0) < app.atrWlk[1]))
				{
					from[n] = c;
					queue.Enqueue(n);
				}
			}
		}
		route_cell.Clear();
		route_goal_x = -1;
		for ((int x, int y) c = goal; from.ContainsKey(c); c = from[c])
		{
			route_cell.Insert(0, c);
			if (c == start)
			{
				break;
			}
		}
	}

	// The pixel position of the route's cell after the one at x, y; -1, -1 off the route or at
	// its end.
	public Pnt.Point2D next_map_posi_ctrl(short x, short y)
	{
		int i = route_cell.IndexOf((x / 60, y / 60));
		if (i < 0 || i + 1 >= route_cell.Count)
		{
			return new Pnt.Point2D(-1, -1);
		}
		return new Pnt.Point2D(route_cell[i + 1].x * 60, route_cell[i + 1].y * 60);
	}

	// Searches a route from x, y to the cell at cx, cy (pixels) and gives that cell, or -1, -1
	// when it is off the map, the tap fell on nothing to walk to (warp_no 9999) or no route
	// reaches it.
	public Pnt.Point2D next_map_posi_get(short x, short y, int cx, int cy, int warp_no)
	{
		gameSystem.GameLib app = game_system.gameLibWork;
		if (cx < 0 || cy < 0 || cx / 60 >= app.map_size_x || cy / 60 >= app.map_size_y || warp_no == 9999)
		{
			return new Pnt.Point2D(-1, -1);
		}
		next_map_old_set(x, y);
		route_goal_x = cx / 60;
		route_goal_y = cy / 60;
		route_ctrl_exec();
		return route_cell.Count == 0 ? new Pnt.Point2D(-1, -1) : new Pnt.Point2D(cx / 60 * 60, cy / 60 * 60);
	}

	// Where the next search starts: the player's cell at pixel x, y.
	public void next_map_old_set(short x, short y)
	{
		route_start_x = x / 60;
		route_start_y = y / 60;
	}

	// The player stands on half-cell cx, cy (30 pixels): cells of the route behind it are left.
	public void next_map_posi_set_old(int cx, int cy)
	{
		int i = route_cell.IndexOf((cx / 2, cy / 2));
		if (i > 0)
		{
			route_cell.RemoveRange(0, i);
		}
	}

	// Licence (EULA) screens. Consent is due (true) until the player accepts the current terms'
	// version; the game keeps the accept or refuse answer itself in sys_save[199].
	public bool eulaCheck()
	{
		string path = Application.persistentDataPath + EULA_FILE;
		return !System.IO.File.Exists(path) || System.IO.File.ReadAllText(path) != EULA_VER;
	}

	public void eulaCheckOK()
	{
		try
		{
			System.IO.File.WriteAllText(Application.persistentDataPath + EULA_FILE, EULA_VER);
		}
		catch (System.Exception)
		{
		}
	}

	public string eulaVer()
	{
		return EULA_VER;
	}

	// The sources name no page for the terms: the request is counted and nothing is opened.
	public void eulaView()
	{
		eula_view_cnt++;
	}

	// Web view: the page and its margins from the screen edges (pixels); the stand-in shows nothing.
	public void webViewReq(string url, int left, int top, int right, int bottom)
	{
		web_view_url = url;
		web_view_margin = new int[] { left, top, right, bottom };
		web_view_page = 0;
	}

	public void webViewExit()
	{
		web_view_url = null;
	}

	public void webViewPageUp()
	{
		web_view_page--;
	}

	public void webViewPageDown()
	{
		web_view_page++;
	}
}

public partial class gameSystem
{
	// The GSYS component; GSYS.x in gameSystem reaches its static tables by type and its methods
	// through this field.
	public GSYS GSYS;

	// The load the frame asked for through coroutine_make_flg, taken once for GSYS to run:
	// 1 the map, 5 the download of app.download_file_name; else null.
	public System.Collections.IEnumerator coroutine_req_get()
	{
		int flg = coroutine_make_flg;
		coroutine_make_flg = 0;
		return flg == 1 ? map_read_coroutine(gameLibWork) : flg == 5 ? file_down_coroutine(gameLibWork) : null;
	}

	// Phase 11 -> 12: the files of map scr_hensu[460], place scr_hensu[461] (attributes and tile
	// art, tiles, extra tiles, scroll stops, warps, heights). coroutine_pha is 1 meanwhile, which
	// holds the loading gauge and phase 12.
	System.Collections.IEnumerator map_read_coroutine(GameLib app)
	{
		coroutine_pha = 1;
		yield return null;
		try
		{
			gctrl_map_png_set(app, app.scr_hensu[460], app.scr_hensu[461]);
			gctrl_map_ptn_tbl_get(app, app.scr_hensu[460], app.scr_hensu[461]);
			gctrl_map_ex_get(app, app.scr_hensu[460], app.scr_hensu[461]);
			gctrl_map_stop_get(app, app.scr_hensu[460], app.scr_hensu[461]);
			gctrl_map_worp_get(app, app.scr_hensu[460], app.scr_hensu[461]);
			gctrl_map_height_get(app, app.scr_hensu[460], app.scr_hensu[461]);
			scr_data_read(app, (app.scr_hensu[460] << 2) + app.scr_hensu[461]);
		}
		finally
		{
			coroutine_pha = 0;
		}
	}

	// Downloads app.download_file_name from the server stand-in (GSYS.server): its text and
	// data_download_end_flg 1, or, with no server set or no such file, 2, and file_down_get_state
	// retries it and gives up after the fourth failure.
	System.Collections.IEnumerator file_down_coroutine(GameLib app)
	{
		yield return null;
		app.download_text = null;
		System.Threading.Tasks.Task<string> read = GSYS.server_read(app.download_file_name);
		while (read != null && !read.IsCompleted)
		{
			yield return null;
		}
		if (read != null && read.Status == System.Threading.Tasks.TaskStatus.RanToCompletion)
		{
			app.download_text = read.Result;
			data_download_end_flg = 1;
		}
		else
		{
			data_download_end_flg = 2;
		}
	}
}
