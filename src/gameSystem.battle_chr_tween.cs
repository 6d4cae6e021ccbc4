/*
 * Runs battle character tweens and handles model placement, battle maps and animation cleanup.
 * Colour, alpha, move, rotation and scale each keep a request table on app. A *_req_set call fills
 * the first free slot (column 0 == -1) with target, duration, delay and progress 0. Each *_req_chk
 * call counts the delay down, then advances progress by ply_speed, reads the start value on the
 * first pass, blends toward the target, applies the result, and frees the slot once progress
 * reaches the duration. Nearby helpers read enemy places from tables, lower models by 60 at battle
 * end and raise them back, load the battle field model, and pick the field from the player's
 * scroll-stop area.
 */
using UnityEngine;

public partial class gameSystem
{
	/// <summary>
	/// Indexed by btl_chr_img_no; elements 0 and 1 multiply the enemy shadow scale in
	/// btl_chr_scale_req_chk.
	/// </summary>
	private float[][] btl_mon_kage_scale_tbl = { new float[] { 1, 1, 0, 0 }, new float[] { 1, 1, 0, 0 } };	// per monster image
	/// <summary>
	/// Elements 0-2 are added to the table x, y and z in emy_pos_get_sub, indexed by
	/// btl_chr_img_no.
	/// </summary>
	private float[][] monster_pos_hosei = { new float[] { 0, 0, 0 }, new float[] { 0, 0, 0 } };	// per monster image
	/// <summary>
	/// obj_ani_end_set reads these kinds: 0 resets a trigger, 1 sets a bool to false, 2 leaves the
	/// animator alone.
	/// </summary>
	public byte[] anime_type_tbl = { 2, 1, 1, 1, 0, 1, 1, 2, 2, 2, 1, 1, 2, 1 };	// per anime_name_tbl: 0 trigger, 1 bool, 2 none
	public byte[] emy_anime_type_tbl = { 1, 0, 0, 0, 0, 1, 1 };	// per emy_anime_name_tbl, the same kinds
	// Enemy places (x, y, z) of areas 6-14, one bank of nine for each size kind: base, 1, 4, 3, 2, 8
	// (plainest: the same 3 x 3 grid in every bank).
	public float[,] btl_mon_pos_dat = {
		{ 3f, 0, -2f }, { 3f, 0, 0f }, { 3f, 0, 2f }, { 4.5f, 0, -2f }, { 4.5f, 0, 0f }, { 4.5f, 0, 2f }, { 6f, 0, -2f }, { 6f, 0, 0f }, { 6f, 0, 2f },
		{ 3f, 0, -2f }, { 3f, 0, 0f }, { 3f, 0, 2f }, { 4.5f, 0, -2f }, { 4.5f, 0, 0f }, { 4.5f, 0, 2f }, { 6f, 0, -2f }, { 6f, 0, 0f }, { 6f, 0, 2f },
		{ 3f, 0, -2f }, { 3f, 0, 0f }, { 3f, 0, 2f }, { 4.5f, 0, -2f }, { 4.5f, 0, 0f }, { 4.5f, 0, 2f }, { 6f, 0, -2f }, { 6f, 0, 0f }, { 6f, 0, 2f },
		{ 3f, 0, -2f }, { 3f, 0, 0f }, { 3f, 0, 2f }, { 4.5f, 0, -2f }, { 4.5f, 0, 0f }, { 4.5f, 0, 2f }, { 6f, 0, -2f }, { 6f, 0, 0f }, { 6f, 0, 2f },
		{ 3f, 0, -2f }, { 3f, 0, 0f }, { 3f, 0, 2f }, { 4.5f, 0, -2f }, { 4.5f, 0, 0f }, { 4.5f, 0, 2f }, { 6f, 0, -2f }, { 6f, 0, 0f }, { 6f, 0, 2f },
		{ 3f, 0, -2f }, { 3f, 0, 0f }, { 3f, 0, 2f }, { 4.5f, 0, -2f }, { 4.5f, 0, 0f }, { 4.5f, 0, 2f }, { 6f, 0, -2f }, { 6f, 0, 0f }, { 6f, 0, 2f },
	};
	// The directional light of each battle field (row 0 also the menu's): [0] 1 for the "bk" map,
	// [1-3] Euler angles, [4] intensity, [9-11] colour 0-255. Plainest: one white light.
	private float[][] btl_d_light_tbl = { new float[] { 0, 50, -30, 0, 1, 0, 0, 0, 0, 255, 255, 255 } };
	/// <summary>
	/// Indexed by field_num in btl_3d_map_read, which may append "bk" to the name.
	/// </summary>
	private string[] map_fbx_name_tbl = { "btbg_00" };
	// Per map place: its battle field, and the fields of its scroll-stop areas (-1: none).
	private sbyte[] btl_btbg_tbl = { 0, 0, 0 };
	/// <summary>
	/// btl_map_num_set reads each row as groups: a field number, then stop-area indices, then -1 or
	/// -2. A row whose first entry is negative is skipped. Example: {2, 0, 3, -1} gives field 2
	/// when the player stands in stop area 0 or 3.
	/// </summary>
	private sbyte[][] btl_btbg_chg_tbl = { new sbyte[] { -1 }, new sbyte[] { -1 }, new sbyte[] { -1 } };
	/// <summary>
	/// Clears every one of the nine area slots that holds idx. An idx of -1 clears all of them.
	/// </summary>
	private void area_data_del(gameSystem.GameLib app, int idx)
	{
		for (int i = 0; i < 9; i++)
		{
			if (app.area_emy_idx_tbl[i] == idx || idx == -1)
			{
				app.area_emy_idx_tbl[i] = -1;
			}
		}
	}
	/// <summary>
	/// Slot columns: [0] character, [1-3] target RGB 0-255, [4] duration, [5] delay, [6] progress.
	/// If every slot is taken, nothing is queued.
	/// </summary>
	private void btl_chr_color_req_set(gameSystem.GameLib app, int idx, int r, int g, int b, int time, int wait)
	{
		for (int i = 0; i < KEY_DIR_16; i++)
		{
			if (app.btl_chr_color_req[i, 0] == -1)
			{
				app.btl_chr_color_req[i, 0] = (short)idx;
				app.btl_chr_color_req[i, 1] = (short)r;
				app.btl_chr_color_req[i, 2] = (short)g;
				app.btl_chr_color_req[i, 3] = (short)b;
				app.btl_chr_color_req[i, 4] = (short)time;
				app.btl_chr_color_req[i, 5] = (short)wait;
				app.btl_chr_color_req[i, 6] = 0;
				break;
			}
		}
	}
	/// <summary>
	/// The blend always starts from btl_chr_col, which stays unchanged until the request ends, so
	/// rate = progress / duration is a straight linear fade. Example: duration 10, progress 5 gives
	/// rate 0.5. Rate is computed before progress advances, so the first applied pass uses rate 0.
	/// </summary>
	private void btl_chr_color_req_chk(gameSystem.GameLib app)
	{
		for (int i = 0; i < KEY_DIR_16; i++)
		{
			if (app.btl_chr_color_req[i, 0] != -1)
			{
				if (app.btl_chr_color_req[i, 5] <= 0)
				{
					int chr = (int)app.btl_chr_color_req[i, 0];
					float step = 1f / (float)app.btl_chr_color_req[i, 4];
					float rate = step * (float)app.btl_chr_color_req[i, 6];
					Color color = new Color(app.btl_chr_col[chr, 0], app.btl_chr_col[chr, 1], app.btl_chr_col[chr, 2], (float)app.btl_chr_alpha[chr] / 100f);
					Color color2 = new Color((float)app.btl_chr_color_req[i, 1] / 255f, (float)app.btl_chr_color_req[i, 2] / 255f, (float)app.btl_chr_color_req[i, 3] / 255f, (float)app.btl_chr_alpha[chr] / 100f);
					color = Color.Lerp(color, color2, rate);
					// Finishing: only real characters (chr < btl_chr_max) keep the target colour
					// in btl_chr_col. For other indices the tint is only pushed to the renderer.
					if ((int)app.btl_chr_color_req[i, 6] >= (int)app.btl_chr_color_req[i, 4])
					{
						if (chr < app.btl_chr_max)
						{
							app.btl_chr_col[chr, 0] = color2.r;
							app.btl_chr_col[chr, 1] = color2.g;
							app.btl_chr_col[chr, 2] = color2.b;
						}
						app.btl_chr_color_req[i, 0] = -1;
						app.btl_chr_color_req[i, 1] = -1;
						app.btl_chr_color_req[i, 2] = -1;
						app.btl_chr_color_req[i, 3] = -1;
						app.btl_chr_color_req[i, 4] = -1;
						app.btl_chr_color_req[i, 5] = -1;
						app.btl_chr_color_req[i, 6] = 0;
					}
					else
					{
						// Progress moves by ply_speed truncated to short. It is clamped to the
						// duration so the next pass enters the finishing branch.
						app.btl_chr_color_req[i, 6] += (short)(1f * this.ply_speed);
						if ((int)app.btl_chr_color_req[i, 6] >= (int)app.btl_chr_color_req[i, 4])
						{
							app.btl_chr_color_req[i, 6] = app.btl_chr_color_req[i, 4];
						}
					}
					// Pushed on every active pass, keyed by the character's area, with alpha taken
					// from btl_chr_alpha percent.
					g3d_col_set_chr(app, (int)app.btl_chr_area[chr], color.r, color.g, color.b, (float)app.btl_chr_alpha[chr] / 100f, 0);
				}
				else
				{
					// The delay also counts down by ply_speed; the tween starts on the first pass
					// where it is 0 or less.
					app.btl_chr_color_req[i, 5] -= (short)(1f * this.ply_speed);
				}
			}
		}
	}
	/// <summary>
	/// Slot columns: [0] character, [1] target alpha in percent, [2] duration, [3] delay, [4]
	/// progress.
	/// </summary>
	private void btl_chr_alpha_req_set(gameSystem.GameLib app, int idx, int alpha, int time, int wait)
	{
		for (int i = 0; i < KEY_DIR_16; i++)
		{
			if (app.btl_chr_alpha_req[i, 0] == -1)
			{
				app.btl_chr_alpha_req[i, 0] = (short)idx;
				app.btl_chr_alpha_req[i, 1] = (short)alpha;
				app.btl_chr_alpha_req[i, 2] = (short)time;
				app.btl_chr_alpha_req[i, 3] = (short)wait;
				app.btl_chr_alpha_req[i, 4] = 0;
				break;
			}
		}
	}
	/// <summary>
	/// Alpha is worked in integer percent. ofs = (target - current) * progress / duration,
	/// truncated. Example: current 100, target 0, duration 20, progress 5 gives ofs -25 and alpha
	/// 0.75. Indices at or above btl_chr_max start from 100, and their final alpha is never stored.
	/// </summary>
	private void btl_chr_alpha_req_chk(gameSystem.GameLib app)
	{
		for (int i = 0; i < KEY_DIR_16; i++)
		{
			if (app.btl_chr_alpha_req[i, 0] != -1)
			{
				if (app.btl_chr_alpha_req[i, 3] <= 0)
				{
					int chr = (int)app.btl_chr_alpha_req[i, 0];
					float alpha;
					int ofs;
					if (chr < app.btl_chr_max)
					{
						ofs = (int)((int)(app.btl_chr_alpha_req[i, 1] - app.btl_chr_alpha[chr]) * app.btl_chr_alpha_req[i, 4] / app.btl_chr_alpha_req[i, 2]);
						alpha = (float)(app.btl_chr_alpha[chr] + ofs) / 100f;
					}
					else
					{
						ofs = (int)((int)(app.btl_chr_alpha_req[i, 1] - 100) * app.btl_chr_alpha_req[i, 4] / app.btl_chr_alpha_req[i, 2]);
						alpha = (float)(100 + ofs) / 100f;
					}
					// At the end the exact target is applied. btl_chr_alpha is written only for
					// real characters, which makes it the start value of later alpha requests.
					if ((int)app.btl_chr_alpha_req[i, 4] >= (int)app.btl_chr_alpha_req[i, 2])
					{
						alpha = (float)app.btl_chr_alpha_req[i, 1] / 100f;
						if (chr < app.btl_chr_max)
						{
							app.btl_chr_alpha[chr] = app.btl_chr_alpha_req[i, 1];
						}
						app.btl_chr_alpha_req[i, 0] = -1;
						app.btl_chr_alpha_req[i, 1] = -1;
						app.btl_chr_alpha_req[i, 2] = -1;
						app.btl_chr_alpha_req[i, 3] = -1;
						app.btl_chr_alpha_req[i, 4] = 0;
					}
					else
					{
						app.btl_chr_alpha_req[i, 4] += (short)(1f * this.ply_speed);
						if ((int)app.btl_chr_alpha_req[i, 4] >= (int)app.btl_chr_alpha_req[i, 2])
						{
							app.btl_chr_alpha_req[i, 4] = app.btl_chr_alpha_req[i, 2];
						}
					}
					// The colour comes from btl_chr_col, so a colour tween running on the same
					// character can overwrite it in the same frame, depending on call order.
					g3d_col_set_chr(app, (int)app.btl_chr_area[chr], app.btl_chr_col[chr, 0], app.btl_chr_col[chr, 1], app.btl_chr_col[chr, 2], alpha, 0);
				}
				else
				{
					app.btl_chr_alpha_req[i, 3] -= (short)(1f * this.ply_speed);
				}
			}
		}
	}
	/// <summary>
	/// Uses 60 slots. Columns: [0] character, [1] duration, [2] delay, [3] progress, [4] target
	/// field of view × 100. reqf[i,0] is the target position and reqf[i,1] the start, filled on the
	/// first active pass.
	/// </summary>
	private void btl_chr_trans_req_set(gameSystem.GameLib app, int idx, Vector3 vec, float fov, int time, int wait)
	{
		for (int i = 0; i < 60; i++)
		{
			if (app.btl_chr_trans_req[i, 0] == -1)
			{
				app.btl_chr_trans_req[i, 0] = (short)idx;
				app.btl_chr_trans_req[i, 1] = (short)time;
				app.btl_chr_trans_req[i, 2] = (short)wait;
				app.btl_chr_trans_req[i, 4] = (short)(fov * 100f);
				app.btl_chr_trans_req[i, 3] = 0;
				app.btl_chr_trans_reqf[i, 0] = vec;
				app.btl_chr_trans_reqf[i, 1].x = 0f;
				app.btl_chr_trans_reqf[i, 1].y = 0f;
				app.btl_chr_trans_reqf[i, 1].z = 0f;
				app.chr_move_flg = true;
				return;
			}
		}
	}
	/// <summary>
	/// An index equal to KEY_DIR_8 drives the camera: the start is kp_cam, the result goes to _cam,
	/// and field_of_view also steps toward [4]. Other indices map to scene objects through
	/// KEY_DIR_1 offsets, scr_hensu for players, or 8 + enemy offset.
	/// </summary>
	private void btl_chr_trans_req_chk(gameSystem.GameLib app)
	{
		int obj_idx = 0;
		float rate = 0f;
		Vector3 pos = Vector3.zero;
		for (int i = 0; i < 60; i++)
		{
			if (app.btl_chr_trans_req[i, 0] != -1)
			{
				app.chr_move_flg = true;
				if (app.btl_chr_trans_req[i, 2] <= 0)
				{
					int chr = (int)app.btl_chr_trans_req[i, 0];
					if (chr == KEY_DIR_8)
					{
						if (app.btl_chr_trans_req[i, 3] == 0)
						{
							app.btl_chr_trans_reqf[i, 1] = app.kp_cam;
							// Per-progress field-of-view change in hundredths, truncated to short.
							// Example: 60 → 50 over 10 gives -100, so -1.0 per pass. The finishing
							// branch then snaps to the exact target.
							app.btl_chr_trans_req[i, 5] = (short)(((float)app.btl_chr_trans_req[i, 4] - this.field_of_view * 100f) / (float)app.btl_chr_trans_req[i, 1]);
						}
					}
					else
					{
						if (chr >= KEY_DIR_10)
						{
							obj_idx = KEY_DIR_1 + (chr - KEY_DIR_10);
						}
						else if (chr < app.btl_ply_max)
						{
							obj_idx = (int)app.scr_hensu[1211 + chr];
						}
						else
						{
							obj_idx = 8 + chr - (int)app.btl_ply_max;
						}
						// The start is captured only at progress 0. If the object is missing, the
						// start stays at the zero vector set by btl_chr_trans_req_set.
						if (app.btl_chr_trans_req[i, 3] == 0 && GSYS.cobj_data_obj[obj_idx] != null)
						{
							app.btl_chr_trans_reqf[i, 1] = GSYS.cobj_data_obj[obj_idx].transform.position;
						}
					}
					float step = 1f / (float)app.btl_chr_trans_req[i, 1];
					rate = 0f;
					// Every iteration adds the same amount, so rate = (p/T)(1 + 0.5·p/T). Example:
					// T 10, p 5 gives 0.625. Vector3.Lerp clamps rate to 1, so once p/T passes
					// about 0.73 the object holds at the target.
					for (int j = 0; j < (int)app.btl_chr_trans_req[i, 3]; j++)
					{
						rate += step * 1f * 1f;
						rate += step * 0.5f * 1f - step * 0.5f * 1f * (float)(app.btl_chr_trans_req[i, 1] - app.btl_chr_trans_req[i, 3]) / (float)app.btl_chr_trans_req[i, 1];
					}
					pos = Vector3.Lerp(app.btl_chr_trans_reqf[i, 1], app.btl_chr_trans_reqf[i, 0], rate);
					if (chr == KEY_DIR_8 && (int)app.btl_chr_trans_req[i, 5] != 0)
					{
						step = (float)app.btl_chr_trans_req[i, 5] / 100f;
						this.field_of_view += step;
					}
					// On completion pos is forced to the exact target and all reqf vectors are
					// zeroed. Slot columns 4 and 5 are left as they were.
					if ((int)app.btl_chr_trans_req[i, 3] >= (int)app.btl_chr_trans_req[i, 1])
					{
						pos = app.btl_chr_trans_reqf[i, 0];
						if (chr == KEY_DIR_8)
						{
							this.field_of_view = (float)app.btl_chr_trans_req[i, 4] / 100f;
						}
						app.btl_chr_trans_req[i, 0] = -1;
						app.btl_chr_trans_req[i, 1] = -1;
						app.btl_chr_trans_req[i, 2] = -1;
						app.btl_chr_trans_req[i, 3] = -1;
						app.btl_chr_trans_reqf[i, 0].x = 0f;
						app.btl_chr_trans_reqf[i, 0].y = 0f;
						app.btl_chr_trans_reqf[i, 0].z = 0f;
						app.btl_chr_trans_reqf[i, 1].x = 0f;
						app.btl_chr_trans_reqf[i, 1].y = 0f;
						app.btl_chr_trans_reqf[i, 1].z = 0f;
					}
					else
					{
						app.btl_chr_trans_req[i, 3] += (short)(1f * this.ply_speed);
						if ((int)app.btl_chr_trans_req[i, 3] >= (int)app.btl_chr_trans_req[i, 1])
						{
							app.btl_chr_trans_req[i, 3] = app.btl_chr_trans_req[i, 1];
						}
					}
					if (chr == KEY_DIR_8)
					{
						this._cam = pos;
					}
					else
					{
						// Non-camera results are sent through M_postTranslate2 to the object
						// picked above.
						this.M_postTranslate2(obj_idx, pos.x, pos.y, pos.z);
					}
				}
				else
				{
					app.btl_chr_trans_req[i, 2] -= (short)(1f * this.ply_speed);
				}
			}
		}
	}
	/// <summary>
	/// Slot columns: [0] character, [1] duration, [2] delay, [3] progress. reqf[i,0] is the target
	/// rotation built from Euler angles, and reqf[i,1] is the start, captured later.
	/// btl_chr_rotate_req_set2 below fills the same table from a ready quaternion.
	/// </summary>
	private void btl_chr_rotate_req_set(gameSystem.GameLib app, int idx, Vector3 vec, int time, int wait)
	{
		for (int i = 0; i < KEY_DIR_16; i++)
		{
			if (app.btl_chr_rotate_req[i, 0] == -1)
			{
				app.btl_chr_rotate_req[i, 0] = (short)idx;
				app.btl_chr_rotate_req[i, 1] = (short)time;
				app.btl_chr_rotate_req[i, 2] = (short)wait;
				app.btl_chr_rotate_req[i, 3] = 0;
				app.btl_chr_rotate_reqf[i, 0] = Quaternion.Euler(vec.x, vec.y, vec.z);
				app.btl_chr_rotate_reqf[i, 1] = Quaternion.identity;
				app.chr_move_flg = true;
				break;
			}
		}
	}
	private void btl_chr_rotate_req_set2(gameSystem.GameLib app, int idx, Quaternion qua, int time, int wait)
	{
		for (int i = 0; i < KEY_DIR_16; i++)
		{
			if (app.btl_chr_rotate_req[i, 0] == -1)
			{
				app.btl_chr_rotate_req[i, 0] = (short)idx;
				app.btl_chr_rotate_req[i, 1] = (short)time;
				app.btl_chr_rotate_req[i, 2] = (short)wait;
				app.btl_chr_rotate_req[i, 3] = 0;
				app.btl_chr_rotate_reqf[i, 0] = qua;
				app.btl_chr_rotate_reqf[i, 1] = Quaternion.identity;
				app.chr_move_flg = true;
				break;
			}
		}
	}
	/// <summary>
	/// Same camera and object mapping as the move tween, except there is no KEY_DIR_10 branch. The
	/// camera starts from kp_qua and writes _rot.
	/// </summary>
	private void btl_chr_rotate_req_chk(gameSystem.GameLib app)
	{
		int obj_idx = 0;
		float rate = 0f;
		Quaternion rot = Quaternion.identity;
		for (int i = 0; i < KEY_DIR_16; i++)
		{
			if (app.btl_chr_rotate_req[i, 0] != -1)
			{
				app.chr_move_flg = true;
				if (app.btl_chr_rotate_req[i, 2] <= 0)
				{
					int chr = (int)app.btl_chr_rotate_req[i, 0];
					if (chr == KEY_DIR_8)
					{
						if (app.btl_chr_rotate_req[i, 3] == 0)
						{
							app.btl_chr_rotate_reqf[i, 1] = app.kp_qua;
						}
					}
					else
					{
						if (chr < app.btl_ply_max)
						{
							obj_idx = (int)app.scr_hensu[1211 + chr];
						}
						else
						{
							obj_idx = 8 + chr - (int)app.btl_ply_max;
						}
						if (app.btl_chr_rotate_req[i, 3] == 0 && GSYS.cobj_data_obj[obj_idx] != null)
						{
							app.btl_chr_rotate_reqf[i, 1] = GSYS.cobj_data_obj[obj_idx].transform.rotation;
						}
					}
					float step = 1f / (float)app.btl_chr_rotate_req[i, 1];
					rate = 0f;
					// rate = p/T - p(p-1)/(2T²), an ease-out. Example: T 10, p 5 gives 0.5 - 0.1 =
					// 0.4. At p = T the formula gives 0.55, but the finishing branch below
					// replaces rot with the target.
					for (int j = 0; j < (int)app.btl_chr_rotate_req[i, 3]; j++)
					{
						rate += step * 1f - step * (float)j / (float)app.btl_chr_rotate_req[i, 1];
					}
					rot = Quaternion.Lerp(app.btl_chr_rotate_reqf[i, 1], app.btl_chr_rotate_reqf[i, 0], rate);
					if ((int)app.btl_chr_rotate_req[i, 3] >= (int)app.btl_chr_rotate_req[i, 1])
					{
						rot = app.btl_chr_rotate_reqf[i, 0];
						app.btl_chr_rotate_req[i, 0] = -1;
						app.btl_chr_rotate_req[i, 1] = -1;
						app.btl_chr_rotate_req[i, 2] = -1;
						app.btl_chr_rotate_req[i, 3] = -1;
						app.btl_chr_rotate_reqf[i, 0] = Quaternion.identity;
						app.btl_chr_rotate_reqf[i, 1] = Quaternion.identity;
					}
					else
					{
						app.btl_chr_rotate_req[i, 3] += (short)(1f * this.ply_speed);
						if ((int)app.btl_chr_rotate_req[i, 3] >= (int)app.btl_chr_rotate_req[i, 1])
						{
							app.btl_chr_rotate_req[i, 3] = app.btl_chr_rotate_req[i, 1];
						}
					}
					if (chr == KEY_DIR_8)
					{
						this._rot = rot;
					}
					else if (GSYS.cobj_data_obj[obj_idx] != null)
					{
						GSYS.cobj_data_obj[obj_idx].transform.rotation = rot;
					}
				}
				else
				{
					app.btl_chr_rotate_req[i, 2] -= (short)(1f * this.ply_speed);
				}
			}
		}
	}
	/// <summary>
	/// Slot columns: [3] progress, [4] target × 100, [5] current x scale × 100. The sign of [5]
	/// later decides whether y follows x or moves the opposite way.
	/// </summary>
	private void btl_chr_scale_req_set(gameSystem.GameLib app, int idx, int scale, int time, int wait)
	{
		for (int i = 0; i < KEY_DIR_16; i++)
		{
			if (app.btl_chr_scale_req[i, 0] == -1)
			{
				app.btl_chr_scale_req[i, 0] = (short)idx;
				app.btl_chr_scale_req[i, 1] = (short)time;
				app.btl_chr_scale_req[i, 2] = (short)wait;
				app.btl_chr_scale_req[i, 3] = 0;
				app.btl_chr_scale_req[i, 4] = (short)scale;
				app.btl_chr_scale_req[i, 5] = (short)(app.btl_chr_scale[idx, 0] * 100f);
				app.chr_move_flg = true;
				break;
			}
		}
	}
	/// <summary>
	/// btl_chr_scale is held fixed while the request runs. Each pass draws it plus ofs, where ofs =
	/// (target - start) / duration / 100 × progress. Example: start 100, target 150, duration 10,
	/// progress 4 gives ofs 0.2 and x 1.2.
	/// </summary>
	private void btl_chr_scale_req_chk(gameSystem.GameLib app)
	{
		int obj_idx = 0;
		for (int i = 0; i < KEY_DIR_16; i++)
		{
			if (app.btl_chr_scale_req[i, 0] != -1)
			{
				app.chr_move_flg = true;
				if (app.btl_chr_scale_req[i, 2] <= 0)
				{
					int chr = (int)app.btl_chr_scale_req[i, 0];
					if (chr < app.btl_ply_max)
					{
						obj_idx = (int)app.scr_hensu[1211 + chr];
					}
					else
					{
						obj_idx = 8 + chr - (int)app.btl_ply_max;
					}
					float step = (float)(app.btl_chr_scale_req[i, 4] - app.btl_chr_scale_req[i, 5]) / (float)app.btl_chr_scale_req[i, 1] / 100f;
					float ofs = step * (float)app.btl_chr_scale_req[i, 3];
					// Finishing: ofs is recalculated so x lands exactly on the target. y moves by
					// the same amount, negated when the start was negative. ofs is then zeroed so
					// the draw below shows the stored values.
					if ((int)app.btl_chr_scale_req[i, 3] >= (int)app.btl_chr_scale_req[i, 1])
					{
						ofs = (float)app.btl_chr_scale_req[i, 4] / 100f - app.btl_chr_scale[chr, 0];
						app.btl_chr_scale[chr, 0] += ofs;
						if ((int)app.btl_chr_scale_req[i, 5] < 0)
						{
							app.btl_chr_scale[chr, 1] += ofs * -1f;
						}
						else
						{
							app.btl_chr_scale[chr, 1] += ofs;
						}
						ofs = 0f;
						app.btl_chr_scale_req[i, 0] = -1;
						app.btl_chr_scale_req[i, 1] = -1;
						app.btl_chr_scale_req[i, 2] = -1;
						app.btl_chr_scale_req[i, 3] = -1;
						app.btl_chr_scale_req[i, 4] = 0;
						app.btl_chr_scale_req[i, 5] = 0;
					}
					else
					{
						app.btl_chr_scale_req[i, 3] += (short)(1f * this.ply_speed);
						if ((int)app.btl_chr_scale_req[i, 3] >= (int)app.btl_chr_scale_req[i, 1])
						{
							app.btl_chr_scale_req[i, 3] = app.btl_chr_scale_req[i, 1];
						}
					}
					if ((int)app.btl_chr_scale_req[i, 5] < 0)
					{
						this.M_postScale(obj_idx, app.btl_chr_scale[chr, 0] + ofs, app.btl_chr_scale[chr, 1] + ofs * -1f, app.btl_chr_scale[chr, 2]);
					}
					else
					{
						this.M_postScale(obj_idx, app.btl_chr_scale[chr, 0] + ofs, app.btl_chr_scale[chr, 1] + ofs, app.btl_chr_scale[chr, 2]);
					}
					// Enemies also scale their shadow object, 61 + enemy offset, by the per-image
					// shadow table times EmyScaleOfsGet. The shadow's z stays 1.
					if (chr >= app.btl_ply_max)
					{
						float kage_scale = this.EmyScaleOfsGet(app, chr, app.btl_chr_scale[chr, 0] + ofs, 0);
						this.M_postScale(61 + (chr - app.btl_ply_max), this.btl_mon_kage_scale_tbl[(int)app.btl_chr_img_no[chr]][0] * kage_scale, this.btl_mon_kage_scale_tbl[(int)app.btl_chr_img_no[chr]][1] * kage_scale, 1f);
					}
				}
				else
				{
					app.btl_chr_scale_req[i, 2] -= (short)(1f * this.ply_speed);
				}
			}
		}
	}
	/// <summary>
	/// The start vector is the stored scale, with x negated when btl_vector_flg_chk is non-zero.
	/// The blend can then pass through a mirrored x.
	/// </summary>
	private void btl_chr_scale_req_set2(gameSystem.GameLib app, int idx, float scale_x, float scale_y, float scale_z, int time, int wait)
	{
		for (int i = 0; i < KEY_DIR_16; i++)
		{
			if (app.btl_chr_scale_req2[i, 0] == -1)
			{
				app.btl_chr_scale_req2[i, 0] = (short)idx;
				app.btl_chr_scale_req2[i, 1] = (short)time;
				app.btl_chr_scale_req2[i, 2] = (short)wait;
				app.btl_chr_scale_req2[i, 3] = 0;
				app.btl_chr_scale_req2f[i, 0] = new Vector3(scale_x, scale_y, scale_z);
				if (this.btl_vector_flg_chk(app, idx) == 0)
				{
					app.btl_chr_scale_req2f[i, 1] = new Vector3(app.btl_chr_scale[idx, 0], app.btl_chr_scale[idx, 1], app.btl_chr_scale[idx, 2]);
				}
				else
				{
					app.btl_chr_scale_req2f[i, 1] = new Vector3(app.btl_chr_scale[idx, 0] * -1f, app.btl_chr_scale[idx, 1], app.btl_chr_scale[idx, 2]);
				}
				app.chr_move_flg = true;
				break;
			}
		}
	}
	private void btl_chr_scale_req_chk2(gameSystem.GameLib app)
	{
		int obj_idx = 0;
		for (int i = 0; i < KEY_DIR_16; i++)
		{
			if (app.btl_chr_scale_req2[i, 0] != -1)
			{
				app.chr_move_flg = true;
				if (app.btl_chr_scale_req2[i, 2] <= 0)
				{
					int chr = (int)app.btl_chr_scale_req2[i, 0];
					if (chr < app.btl_ply_max)
					{
						obj_idx = (int)app.scr_hensu[1211 + chr];
					}
					else
					{
						obj_idx = 8 + chr - (int)app.btl_ply_max;
					}
					// Same ease-out sum as the rotation tween. The z scale is never blended and
					// always comes from btl_chr_scale.
					float step = 1f / (float)app.btl_chr_scale_req2[i, 1];
					float rate = 0f;
					for (int j = 0; j < (int)app.btl_chr_scale_req2[i, 3]; j++)
					{
						rate += step * 1f - step * (float)j / (float)app.btl_chr_scale_req2[i, 1];
					}
					Vector3 scale = Vector3.Lerp(app.btl_chr_scale_req2f[i, 1], app.btl_chr_scale_req2f[i, 0], rate);
					// At the end btl_chr_scale keeps |x| and y from the target. The drawn scale on
					// this pass is still the eased value computed above.
					if ((int)app.btl_chr_scale_req2[i, 3] >= (int)app.btl_chr_scale_req2[i, 1])
					{
						app.btl_chr_scale[chr, 0] = this.absf(app.btl_chr_scale_req2f[i, 0].x);
						app.btl_chr_scale[chr, 1] = app.btl_chr_scale_req2f[i, 0].y;
						rate = 0f;
						app.btl_chr_scale_req2[i, 0] = -1;
						app.btl_chr_scale_req2[i, 1] = -1;
						app.btl_chr_scale_req2[i, 2] = -1;
						app.btl_chr_scale_req2[i, 3] = -1;
						app.btl_chr_scale_req2f[i, 0] = Vector3.zero;
						app.btl_chr_scale_req2f[i, 1] = Vector3.zero;
					}
					else
					{
						app.btl_chr_scale_req2[i, 3] += (short)(1f * this.ply_speed);
						if ((int)app.btl_chr_scale_req2[i, 3] >= (int)app.btl_chr_scale_req2[i, 1])
						{
							app.btl_chr_scale_req2[i, 3] = app.btl_chr_scale_req2[i, 1];
						}
					}
					this.M_postScale(obj_idx, scale.x, scale.y, app.btl_chr_scale[chr, 2]);
				}
				else
				{
					app.btl_chr_scale_req2[i, 2] -= (short)(1f * this.ply_speed);
				}
			}
		}
	}
	/// <summary>
	/// The enemy's size kind is column 1 of its monster_dat_tbl row, indexed by enemy offset from
	/// btl_ply_max.
	/// </summary>
	private float emy_pos_get(gameSystem.GameLib app, int emy_idx, int area, int pos)
	{
		return this.emy_pos_get_sub(app, emy_idx, area, pos, (int)app.monster_dat_tbl[emy_idx - (int)app.btl_ply_max][1]);
	}
	/// <summary>
	/// area is 0-8 (callers pass btl_chr_area - 6). Sizes 1, 4, 3, 2 and 8 pick their bank of
	/// btl_mon_pos_dat; other sizes, or area 9 and up, use the base row. Example: size 1, area 4,
	/// pos 0 reads row 13, 4.5, plus the image's x offset.
	/// </summary>
	private float emy_pos_get_sub(gameSystem.GameLib app, int emy_idx, int area, int pos, int size)
	{
		float pos_val = this.btl_mon_pos_dat[area, pos];
		if (size == 1 && area < 9)
		{
			pos_val = this.btl_mon_pos_dat[area + 9, pos];
		}
		else if (size == 4 && area < 9)
		{
			pos_val = this.btl_mon_pos_dat[area + KEY_DIR_4, pos];
		}
		else if (size == 3 && area < 9)
		{
			pos_val = this.btl_mon_pos_dat[area + KEY_DIR_13, pos];
		}
		else if (size == 2 && area < 9)
		{
			pos_val = this.btl_mon_pos_dat[area + KEY_DIR_22, pos];
		}
		else if (size == 8 && area < 9)
		{
			pos_val = this.btl_mon_pos_dat[area + KEY_DIR_31, pos];
		}
		if (pos < 3)
		{
			pos_val += this.monster_pos_hosei[(int)app.btl_chr_img_no[emy_idx]][pos];
		}
		return pos_val;
	}
	/// <summary>
	/// When mode is non-zero, or soubi_kouka_chk_sub(…, 125, 1) returns 0, it sets the flag and a
	/// KEY_DIR_2 counter to num. Otherwise it requests a KEY_DIR_14 damage display after wait.
	/// </summary>
	private void dcount_dat_set(gameSystem.GameLib app, int idx, int num, int wait, int mode = 0)
	{
		if (mode != 0 || this.soubi_kouka_chk_sub(app, idx, 125, 1) == 0)
		{
			this.btl_chr_flg_set(app, idx, 67108864);
			this.stat_counter_set(app, idx, KEY_DIR_2, num, num);
		}
		else
		{
			this.dam_draw_req(app, idx, 0L, 0, KEY_DIR_14, wait);
		}
	}
	private void btl_chr_material_load()
	{
	}

	/// <summary>
	/// Lowers every visible player (alpha not 0) by 60 in y from its stored place. The btl_chr_pos
	/// term is multiplied by 0 and adds nothing. Enemies are lowered only when btl_short_cut_num is
	/// under KEY_DIR_2.
	/// </summary>
	private void btl_end_fbx_mov(gameSystem.GameLib app)
	{
		for (int i = 0; i < (int)app.btl_ply_max; i++)
		{
			if (app.btl_chr_alpha[i] != 0)
			{
				this.M_postTranslate2((int)app.scr_hensu[1211 + i], app.btl_chr_pos_dat[i, 0] + app.btl_chr_pos[i] * 0f, app.btl_chr_pos_dat[i, 1] - 60f, app.btl_chr_pos_dat[i, 2]);
			}
		}
		if (app.btl_short_cut_num < KEY_DIR_2)
		{
			for (int i = (int)app.btl_ply_max; i < (int)app.btl_chr_max; i++)
			{
				this.M_postTranslate2(8 + i - (int)app.btl_ply_max, this.emy_pos_get(app, i, (int)(app.btl_chr_area[i] - 6), 0), this.emy_pos_get(app, i, (int)(app.btl_chr_area[i] - 6), 1) - 60f, this.emy_pos_get(app, i, (int)(app.btl_chr_area[i] - 6), 2) + app.btl_chr_pos_ofsz[i]);
			}
		}
	}
	/// <summary>
	/// Undo of btl_end_fbx_mov: puts the same objects back at their places without the -60. Enemies
	/// are always moved here.
	/// </summary>
	private void btl_end_fbx_mov_reset(gameSystem.GameLib app)
	{
		for (int i = 0; i < (int)app.btl_ply_max; i++)
		{
			if (app.btl_chr_alpha[i] != 0)
			{
				this.M_postTranslate2((int)app.scr_hensu[1211 + i], app.btl_chr_pos_dat[i, 0] + app.btl_chr_pos[i] * 0f, app.btl_chr_pos_dat[i, 1], app.btl_chr_pos_dat[i, 2]);
			}
		}
		for (int i = (int)app.btl_ply_max; i < (int)app.btl_chr_max; i++)
		{
			this.M_postTranslate2(8 + i - (int)app.btl_ply_max, this.emy_pos_get(app, i, (int)(app.btl_chr_area[i] - 6), 0), this.emy_pos_get(app, i, (int)(app.btl_chr_area[i] - 6), 1), this.emy_pos_get(app, i, (int)(app.btl_chr_area[i] - 6), 2) + app.btl_chr_pos_ofsz[i]);
		}
	}
	/// <summary>
	/// The field model goes into object slot 67. When sys_save[145] is 2 and the field's light row
	/// has 1 in element 0, it loads the "bk" model and also loads btbg_14 into slot 68. Renderers
	/// are cached from slot 67 before the shader is set.
	/// </summary>
	private void btl_3d_map_read(gameSystem.GameLib app, int field_num)
	{
		GSYS.obj_color[67] = Color.black;
		if (app.sys_save[145] == 2 && this.btl_d_light_tbl[field_num][0] == 1f)
		{
			GSYS.fbx_data_read(67, "bg_map/" + this.map_fbx_name_tbl[field_num] + "bk");
			GSYS.obj_color[68] = Color.black;
			GSYS.fbx_data_read(68, "bg_map/btbg_14");
		}
		else
		{
			GSYS.fbx_data_read(67, "bg_map/" + this.map_fbx_name_tbl[field_num]);
		}
		GSYS.obj_renderer[67] = GSYS.cobj_data_obj[67].GetComponentsInChildren<Renderer>();
		// Fields 4 and 10 add a particle effect. Field 4's variant depends on the same
		// sys_save[145] value.
		if (field_num == 4)
		{
			if (app.sys_save[145] == 2)
			{
				app.btl_map_efe = app.particleSclipt2.particle_obj_req("bg_map/efe/Fire2");
			}
			else
			{
				app.btl_map_efe = app.particleSclipt2.particle_obj_req("bg_map/efe/Fire");
			}
		}
		else if (field_num == 10)
		{
			app.btl_map_efe = app.particleSclipt2.particle_obj_req("bg_map/efe/debris");
		}
		this.ObjShaderSet(67, 1);
	}

	/// <summary>
	/// Only forwards to btl_3d_map_read.
	/// </summary>
	private void btl_map_png_set(gameSystem.GameLib app, int field_num)
	{
		this.btl_3d_map_read(app, field_num);
	}

	/// <summary>
	/// Returns the map's default field unless the row has change groups and the player stands in a
	/// scroll-stop rectangle. The rectangle test is half-open: x0 ≤ x &lt; x2 and y1 ≤ y &lt; y3,
	/// and the first match wins. 9999 means no area matched.
	/// </summary>
	private int btl_map_num_set(gameSystem.GameLib app, int map_num)
	{
		int i;
		int bg = (int)this.btl_btbg_tbl[map_num];
		int found;
		int stop_idx = 9999;
		if (this.btl_btbg_chg_tbl[map_num][0] >= 0)
		{
			for (i = 0; i < (int)app.scr_stop_cnt; i++)
			{
				if ((int)app.gchr_x[(int)app.plyIdx] >= (int)app.scr_stop[i][0] && (int)app.gchr_x[(int)app.plyIdx] < (int)app.scr_stop[i][2] && (int)app.gchr_y[(int)app.plyIdx] >= (int)app.scr_stop[i][1] && (int)app.gchr_y[(int)app.plyIdx] < (int)app.scr_stop[i][3])
				{
					stop_idx = i;
					break;
				}
			}
			if (stop_idx < (int)app.scr_stop_cnt)
			{
				found = 0;
				for (i = 0; i < this.btl_btbg_chg_tbl[map_num].Length; i++)
				{
					// The post-increment moves i onto the group's first stop index. When the while
					// loop ends, i sits on the terminator, and the for loop's i++ skips past it to
					// the next group.
					int chg_bg = (int)this.btl_btbg_chg_tbl[map_num][i++];
					while ((int)this.btl_btbg_chg_tbl[map_num][i] != -1 && (int)this.btl_btbg_chg_tbl[map_num][i] != -2)
					{
						i++;
						if ((int)this.btl_btbg_chg_tbl[map_num][i - 1] == stop_idx)
						{
							found = -1;
							break;
						}
					}
					if (found == -1)
					{
						bg = chg_bg;
						break;
					}
				}
			}
		}
		return bg;
	}
	/// <summary>
	/// Returns mmode unchanged; app and idx are not read.
	/// </summary>
	private int motion_chg_chk(gameSystem.GameLib app, int idx, int mmode)
	{
		return mmode;
	}
	/// <summary>
	/// Does nothing if the object is missing. Player-side objects (index under 8 or at least
	/// KEY_DIR_1) use the player animation tables, and others use the enemy tables. The remembered
	/// motion name is cleared only when it matches ani_name.
	/// </summary>
	private void obj_ani_end_set(gameSystem.GameLib app, int obj_idx, string ani_name)
	{
		if (GSYS.cobj_data_obj[obj_idx] != null)
		{
			if (obj_idx < 8 || obj_idx >= KEY_DIR_1)
			{
				int ani_idx = this.btl_chr_ani_name_idx_get(ani_name);
				if ((int)this.anime_type_tbl[ani_idx] == 0)
				{
					GSYS.obj_animator[obj_idx].ResetTrigger(this.anime_name_tbl[ani_idx]);
				}
				else if ((int)this.anime_type_tbl[ani_idx] == 1)
				{
					GSYS.obj_animator[obj_idx].SetBool(this.anime_name_tbl[ani_idx], false);
				}
			}
			else
			{
				int ani_idx = this.btl_emy_ani_name_idx_get(ani_name);
				if ((int)this.emy_anime_type_tbl[ani_idx] == 0)
				{
					GSYS.obj_animator[obj_idx].ResetTrigger(this.emy_anime_name_tbl[ani_idx]);
				}
				else if ((int)this.emy_anime_type_tbl[ani_idx] == 1)
				{
					GSYS.obj_animator[obj_idx].SetBool(this.emy_anime_name_tbl[ani_idx], false);
				}
			}
			if (GSYS.cobj_ply_motion_name[obj_idx] == ani_name)
			{
				GSYS.cobj_ply_motion_name[obj_idx] = string.Empty;
			}
		}
	}
}
