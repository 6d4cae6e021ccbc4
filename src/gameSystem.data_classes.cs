/*
 * Nested data holders for the partial gameSystem class: drawing-pattern entries, item picture
 * tables, layout entries, key geometry, font requests, input state and one large bag of shared
 * system fields. Most of them only store values. ImgCtrl is the exception: it drives a GameObject
 * that carries a GUITexture. Req records a target and either applies it at once or starts iTween
 * tweens toward it, MoveCalc copies the object's current transform and color back into the fields,
 * and Exit destroys the object so the next Req builds a new one.
 */
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using UnityEngine.SceneManagement;


public partial class gameSystem
{
	/// <summary>
	/// Pairs a count with two pattern numbers. The constructor narrows each int to short, so values
	/// outside the short range wrap on the cast.
	/// </summary>
	private class PTN_DRAW
	{
		public short cnt;
		public short[] ptn = new short[2];

		public PTN_DRAW(int _cnt, int ptn1, int ptn2)
		{
			cnt = (short)_cnt;
			ptn[0] = (short)ptn1;
			ptn[1] = (short)ptn2;
		}
	}

	/// <summary>
	/// Nothing here allocates tbl or cut, so both stay null until a caller assigns arrays.
	/// </summary>
	private class GCHR_PTN_CTRL
	{
		public PTN_DRAW[] tbl;
		public short[] cut;
		public short num;
		public short img;
		public short ptn_idx;
		public short ptn_cnt;
	}

	/// <summary>
	/// The shorter constructors default itemEd to 0 and colIdx to -1. The parameterless one leaves
	/// every field at 0, so its colIdx is 0, not -1.
	/// </summary>
	private class ItemTbxPicChangeTbl
	{
		public int picCl;
		public int picOp;
		public int itemSt;
		public int itemEd;
		public int colIdx;

		public ItemTbxPicChangeTbl()
		{
		}

		public ItemTbxPicChangeTbl(int picCl, int picOp, int itemSt)
		{
			this.picCl = picCl;
			this.picOp = picOp;
			this.itemSt = itemSt;
			itemEd = 0;
			colIdx = -1;
		}

		public ItemTbxPicChangeTbl(int picCl, int picOp, int itemSt, int itemEd)
		{
			this.picCl = picCl;
			this.picOp = picOp;
			this.itemSt = itemSt;
			this.itemEd = itemEd;
			colIdx = -1;
		}

		public ItemTbxPicChangeTbl(int picCl, int picOp, int itemSt, int itemEd, int colIdx)
		{
			this.picCl = picCl;
			this.picOp = picOp;
			this.itemSt = itemSt;
			this.itemEd = itemEd;
			this.colIdx = colIdx;
		}
	}
	public class MessageGameWaitPara
	{
		public string cmd;

		public int idx;

		public int dat;

		public MessageGameWaitPara(string cmd, int idx, int dat)
		{
			this.cmd = cmd;
			this.idx = idx;
			this.dat = dat;
		}
	}

	/// <summary>
	/// Pos2Int is a class, so assigning it shares the reference rather than copying x and y.
	/// </summary>
	private class Pos2Int
	{
		public int x;

		public int y;

		public Pos2Int()
		{
			x = 0;
			y = 0;
		}

		public Pos2Int(int x, int y)
		{
			this.x = x;
			this.y = y;
		}
	}

	/// <summary>
	/// Inside gameSystem this nested RectInt hides UnityEngine.RectInt under normal C# name lookup.
	/// </summary>
	private class RectInt
	{
		public int x;

		public int y;

		public int width;

		public int height;

		public RectInt()
		{
			x = 0;
			y = 0;
			width = 0;
			height = 0;
		}

		public RectInt(int x, int y, int width, int height)
		{
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}
	}

	/// <summary>
	/// Alpha is on a 0–100 scale and rgb is a packed int with -1 as its start value. color starts
	/// as opaque white.
	/// </summary>
	private class ImgCtrl
	{
		public bool act;

		public string name;

		public Pos2Int pos;

		public Pos2Int sca;

		public int alp;

		public int rgb;

		public Color color;

		public Pos2Int posDst;

		public Pos2Int scaDst;

		public int alpDst;

		public int rgbDst;

		public float time;

		public string easeType;

		public GameObject gobj;

		public ImgCtrl()
		{
			act = false;
			name = string.Empty;
			pos = new Pos2Int(0, 0);
			sca = new Pos2Int(0, 0);
			alp = 100;
			rgb = -1;
			color = new Color(1f, 1f, 1f, 1f);
			posDst = new Pos2Int(0, 0);
			scaDst = new Pos2Int(0, 0);
			alpDst = 100;
			rgbDst = -1;
			time = 0f;
			easeType = "easeOutExpo";
			gobj = null;
		}

		/// <summary>
		/// Converts the packed rgb and the 0–100 alpha into a Color. For example, rgb 0x00FF80
		/// gives g = 255/255 = 1.0 and b = 128/255 ≈ 0.502, and alp 50 gives a = 0.5. The red byte
		/// is read after shifting by KEY_DIR_2.
		/// </summary>
		public void Req(string name, Pos2Int pos, Pos2Int sca, int alp, int rgb, float time, string easeType)
		{
			Color tocol = default(Color);
			tocol.r = (float)(rgb >> KEY_DIR_2 & 0xFF) / 255f;
			tocol.g = (float)(rgb >> 8 & 0xFF) / 255f;
			tocol.b = (float)(rgb & 0xFF) / 255f;
			tocol.a = (float)alp / 100f;
			// A null scale becomes 100×100.
			if (sca == null)
			{
				sca = new Pos2Int(100, 100);
			}
			act = true;
			this.name = name;
			// With an immediate request the current fields take the new values now. With time > 0
			// they keep their old values until MoveCalc reads back the tweened object. In the
			// immediate case pos and posDst end up as the same Pos2Int the caller passed, so a
			// later MoveCalc also rewrites posDst and the caller's object.
			if (time <= 0f)
			{
				this.pos = pos;
				this.sca = sca;
				this.alp = alp;
				this.rgb = rgb;
				color = tocol;
			}
			// The destination values are recorded whatever the time.
			posDst = pos;
			scaDst = sca;
			alpDst = alp;
			rgbDst = rgb;
			this.time = time;
			this.easeType = easeType;
			if (gobj != null)
			{
				// Starts three iTween tweens (position, scale, color) that share the same time and
				// easeType.
				if (time > 0f)
				{
					iTween.MoveTo(gobj, iTween.Hash("x", pos.x, "y", pos.y, "easetype", easeType, "time", time));
					iTween.ScaleTo(gobj, iTween.Hash("x", sca.x, "y", sca.y, "easetype", easeType, "time", time));
					iTween.ColorTo(gobj, iTween.Hash("color", tocol, "easetype", easeType, "time", time));
				}
				else
				{
					// The z scale is set to 0 here and in the creation branch.
					gobj.transform.position = new Vector3(pos.x, pos.y, 0f);
					gobj.transform.localScale = new Vector3(sca.x, sca.y, 0f);
					gobj.GetComponent<GUITexture>().color = tocol;
				}
			}
			else
			{
				// The first request creates the object and places it directly, so it never tweens,
				// even when time > 0.
				gobj = new GameObject();
				gobj.AddComponent<GUITexture>();
				gobj.transform.position = new Vector3(pos.x, pos.y, 0f);
				gobj.transform.localScale = new Vector3(sca.x, sca.y, 0f);
				gobj.GetComponent<GUITexture>().color = tocol;
			}
			// Renamed on every call so the object's name follows the latest name.
			gobj.name = "ImgCtrl_" + this.name;
		}

		public int GetRGBA()
		{
			// Packs blue in the low byte, green above it and red at KEY_DIR_2, with alpha at
			// KEY_DIR_10 on a 0–255 scale. Each channel is truncated, so g = 0.5 gives (int)127.5
			// = 127, stored as 0x7F << 8.
			return (int)(color.b * 255f) & 0xFF | ((int)(color.g * 255f) & 0xFF) << 8 | ((int)(color.r * 255f) & 0xFF) << KEY_DIR_2 | ((int)(color.a * 255f) & 0xFF) << KEY_DIR_10;
		}

		public int GetRGB()
		{
			// Same packing as GetRGBA, but -16777216 sets the top eight bits instead of using
			// color.a.
			return (int)(color.b * 255f) & 0xFF | ((int)(color.g * 255f) & 0xFF) << 8 | ((int)(color.r * 255f) & 0xFF) << KEY_DIR_2 | -16777216;
		}

		public int GetAlpha()
		{
			// Truncates rather than rounds, so a = 0.999 returns 99.
			return (int)(color.a * 100f);
		}

		/// <summary>
		/// Needs to be called while a tween runs to keep pos, sca, alp and rgb in step. Coordinates
		/// are truncated to int. With no object it does nothing.
		/// </summary>
		public void MoveCalc()
		{
			if (gobj != null)
			{
				pos.x = (int)gobj.transform.position.x;
				pos.y = (int)gobj.transform.position.y;
				sca.x = (int)gobj.transform.localScale.x;
				sca.y = (int)gobj.transform.localScale.y;
				color = gobj.GetComponent<GUITexture>().color;
				alp = GetAlpha();
				rgb = GetRGB();
			}
		}

		public void Exit()
		{
			if (gobj != null)
			{
				// Nulling gobj makes the next Req create a fresh object.
				UnityEngine.Object.Destroy(gobj);
				gobj = null;
			}
		}
	}

	/// <summary>
	/// The type field marks which constructor built the item: 0 for the parameterless one, 1 for
	/// position/scale/alpha/rgb, 2 for a pattern, 3 for a string, 4 for a sized entry, and 5 for a
	/// named image. Two all-int overloads differ only by arity, seven versus eight arguments. The
	/// defaults use 100 for rgb, not -1.
	/// </summary>
	private class LayoutItem
	{
		public int type;
		public int ptn;
		public string str;
		public int x;
		public int y;
		public int scax;
		public int scay;
		public int alp;
		public int rgb;
		public int fsize;
		public int col;
		public int dtype;
		public int cols;
		public int key;

		public LayoutItem()
		{
			type = 0;
			ptn = 0;
			str = string.Empty;
			x = 0;
			y = 0;
			scax = 100;
			scay = 100;
			alp = 100;
			rgb = 100;
			fsize = 0;
			col = 0;
			dtype = 0;
			cols = 0;
			key = 0;
		}

		public LayoutItem(int x, int y, int scax, int scay, int alp, int rgb)
		{
			type = 1;
			ptn = 0;
			str = string.Empty;
			this.x = x;
			this.y = y;
			this.scax = scax;
			this.scay = scay;
			this.alp = alp;
			this.rgb = rgb;
			fsize = 0;
			col = 0;
			dtype = 0;
			cols = 0;
			key = 0;
		}

		public LayoutItem(int ptn, int x, int y, int scax, int scay, int alp, int rgb, int key)
		{
			type = 2;
			this.ptn = ptn;
			str = string.Empty;
			this.x = x;
			this.y = y;
			this.scax = scax;
			this.scay = scay;
			this.alp = alp;
			this.rgb = rgb;
			fsize = 0;
			col = 0;
			dtype = 0;
			cols = 0;
			this.key = key;
			// A negative pattern turns the item into type 4. ptn becomes KEY_DIR_2 and col and
			// cols become 2 and 3, while x, y, scax and scay keep the passed values.
			if (ptn < 0)
			{
				type = 4;
				this.ptn = KEY_DIR_2;
				col = 2;
				cols = 3;
			}
		}

		public LayoutItem(string str, int x, int y, int fsize, int col, int cols, int dtype)
		{
			type = 3;
			ptn = 0;
			this.str = str;
			this.x = x;
			this.y = y;
			scax = 100;
			scay = 100;
			alp = 100;
			rgb = 100;
			this.fsize = fsize;
			this.col = col;
			this.dtype = dtype;
			this.cols = cols;
			key = 0;
		}

		public LayoutItem(int w_ptn, int x, int y, int w, int h, int rgb, int key)
		{
			type = 4;
			ptn = w_ptn;
			str = string.Empty;
			this.x = x;
			this.y = y;
			// Width and height are stored in scax and scay.
			scax = w;
			scay = h;
			alp = 100;
			this.rgb = rgb;
			fsize = 0;
			col = 0;
			dtype = 0;
			cols = 0;
			this.key = key;
		}

		/// <summary>
		/// A named image (str) at x,y, type 5; scale, alpha and rgb are 100.
		/// </summary>
		public LayoutItem(int x, int y, string name) : this(x, y, 100, 100, 100, 100)
		{
			// The chained constructor runs first and sets type 1, which is then overwritten with
			// 5.
			type = 5;
			str = name;
		}
	}

	public class VersionData
	{
		public string label;

		public int value_cnt;

		/// <summary>
		/// The array is fixed at 16 entries. value_cnt holds how many of them are in use.
		/// </summary>
		public int[] value = new int[16];

		public VersionData()
		{
			clear();
		}

		/// <summary>
		/// Resets only the label and the count; the entries in value keep their old contents.
		/// </summary>
		public void clear()
		{
			label = string.Empty;
			value_cnt = 0;
		}
	}

	/// <summary>
	/// A flat set of shared system fields. Its arrays are created with fixed sizes, and the five
	/// efe_buff_data arrays share the same length of 200. key_disp_ofs holds 11 slots that stay
	/// null until KeyOfs objects are assigned.
	/// </summary>
	private class SHARED_DATA
	{
		public long menuKeyChk;
		public long analog_key_dir_flg;
		public long analog_key_dir_flg_old;
		public float sound_main_vol;
		public int sound_init_flg;
		public int se_not_req;
		public int sound_all_stop_flg;
		public int _soundFlg;
		public int bgm_no;
		public int bgm_wait;
		public int offwidth;
		public int offheight;
		public int err_code;
		public int enable_vol;
		public int dialog_put_flg;
		public int crack_flg;
		public int spc_record_flg;
		public int touch_sensor_flg;
		public int sys_key_req_wait;
		public int analog_gage_y;
		public int analog_key_dir_idx_old;
		public int spr_req_cnt;
		public int frate_high;
		public int system_nor_font;
		public int system_small_font;
		public int system_font;
		public int sys_window_flg;
		public int syswindow_key_on_wait;
		public int chr_key_icon_flg;
		public int key_spr_not_draw;
		public int not_chg_bgm;
		public int menu_select_flg;
		public int StringEdgeFlg;
		public int texture_spr_zoom;
		public int main_menu_flg;
		public int menu_str_num;
		public int menu_spr_start_no;
		public int sys_spc_col_flg;
		public int sys_2d_ofs_x;
		public int sys_2d_ofs_y;
		public int fill_tex_no;
		public int map_write_texture;
		public int old_color_r;
		public int old_color_g;
		public int old_color_b;
		public int old_color_a;
		public int now_col;
		public int now_alpha;
		public int draw_string_add_x;
		public int code_string_add_x_w;
		public int sys_flag_3gs;
		public int dl_file_per;
		public int dl_file_mode;
		public int chg_bgm;
		public int scr_bgm_stop;
		public int menu_one_select;
		public int _cur_sel_wait;
		public int _selNum;
		public int _cur_next;
		public int _cur;
		public int not_sel_cnt;
		public int key_off_stop_cnt;
		public int menu_timer;
		public int key_deg;
		public int efe_pri;
		public int eve_skip_adr;
		public int kyu_timer;
		public int btl_scr_ofs_x;
		public int btl_scr_ofs_x_sub;
		public int btl_scr_ofs_spd;

		public short cut_cen_idx;
		public short draw_counter;
		public short efe_req_idx_start;

		public sbyte alpha_mode;
		public sbyte back_shake;
		public sbyte pause_flg;
		public sbyte scr_bgm_set_flg;
		public sbyte system_key_wait;
		public bool gamIniFlg;
		public sbyte sprite_hanten_flg;
		public sbyte effect_data_num;
		public sbyte now_effect_draw_flg;
		public sbyte efe_chr_draw_flg;
		public sbyte wait_ofs;
		public sbyte draw_3d_flg;
		public sbyte effect_req_cnt;

		public int[] all_img = new int[256];
		public int[] analog_gage_x_w = new int[4];
		public int[] analog_gage_y_w = new int[4];
		public int[] sys_tex_font = new int[9];
		public short[] efe_buff_data_x = new short[200];
		public short[] efe_buff_data_y = new short[200];
		public short[] efe_buff_data_z = new short[200];
		public short[] efe_buff_data_flg = new short[200];
		public KeyOfs[] key_disp_ofs = new KeyOfs[11];
		public short[] one_draw_efe_idx = new short[35];
		public short[] efe_buff_data_efe_no = new short[200];
	}

	private class KeyOfs
	{
		public short ofsX;
		public short ofsY;
	}
	private class KeyPos
	{
		public short posX;
		public short posY;
		public short sizX;
		public short sizY;
		public short ofsX;
		public short ofsY;
		public short hitX;
		public short hitY;
		public short minX;
		public short minY;
		public short maxX;
		public short maxY;
		public short areaL;
		public short areaR;
		public short areaU;
		public short areaD;
		public short[] rendou;
		/// <summary>
		/// Every int argument is narrowed to short. rendou is stored as the passed reference, not
		/// copied.
		/// </summary>
		public KeyPos(int posX, int posY, int sizX, int sizY, int ofsX, int ofsY, int hitX, int hitY, int minX, int minY, int maxX, int maxY, int areaL, int areaR, int areaU, int areaD, short[] rendou)
		{
			this.posX = (short)posX;
			this.posY = (short)posY;
			this.sizX = (short)sizX;
			this.sizY = (short)sizY;
			this.ofsX = (short)ofsX;
			this.ofsY = (short)ofsY;
			this.hitX = (short)hitX;
			this.hitY = (short)hitY;
			this.minX = (short)minX;
			this.minY = (short)minY;
			this.maxX = (short)maxX;
			this.maxY = (short)maxY;
			this.areaL = (short)areaL;
			this.areaR = (short)areaR;
			this.areaU = (short)areaU;
			this.areaD = (short)areaD;
			this.rendou = rendou;
		}
	}
	/// <summary>
	/// There is no constructor, so col starts as default(Color), all zeros, and str starts as null.
	/// </summary>
	private class FontStrReqPos
	{
		public float x;
		public float y;
		public float r;
		public float b;
		public Color col;
		public int flg;
		public string str;
		public int cx;
		public int cy;
		public int cw;
		public int ch;
		public int font_idx;
	}

	public class KATAMUKI
    {
		public float x;
		public float y;
		public float z;
		public int init_wait;
	/// <summary>
	/// Sets the same zeros the fields would already have by default.
	/// </summary>
	public KATAMUKI()
		{
			x = y = z = 0;
			init_wait = 0;
		}
	}
	

public class GameWork
	{
		public long analog_key_dir_flg;
		public long analog_key_dir_flg_old;
		public int analog_key_dir_idx;
		public int analog_key_dir_idx_old;
		public int key_deg;
		public int key_dis;
		public int analog_gage_x;
		public int analog_gage_y;
		public int analog_gage_x_w;
		public int analog_gage_y_w;
		public string msg;
		public long key_buff;
		public long key;
		public long key_trg;
		public int gameMode;
		public long up_key;

		/// <summary>
		/// Zeroes only the analog fields, which are already 0 by default. msg stays null and the
		/// key fields stay 0.
		/// </summary>
		public GameWork()
		{
			analog_key_dir_flg = 0L;
			analog_key_dir_flg_old = 0L;
			analog_key_dir_idx = 0;
			analog_key_dir_idx_old = 0;
			analog_gage_x = analog_gage_y = analog_gage_x_w = analog_gage_y_w = 0;
		}
	}



	/// <summary>
	/// Plain request record with no constructor, so ani_name starts null.
	/// </summary>
	public class ObjAniReq
	{
		public int obj_idx;
		public int mode;
		public int wait;
		public float fade_time;
		public string ani_name;
	}

}
