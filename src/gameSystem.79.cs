using UnityEngine;

// Missing methods: menus, shops/kakin/gacha, network/analytics/SNS/web view, other.
// Bodies that throw NotImplementedException are placeholders: the signatures come from the call sites.
public partial class gameSystem {

	int get_have_item_num(GameLib app, int item, int mode)
	{
		throw new System.NotImplementedException();
	}

	int chr_para_get(GameLib app, int chr, int para)
	{
		throw new System.NotImplementedException();
	}

	int item_chk(GameLib app, int item, int mode)
	{
		throw new System.NotImplementedException();
	}

	int get_stat(GameLib app, int chr, int para, int mode)
	{
		throw new System.NotImplementedException();
	}

	int player_num_get(GameLib app)
	{
		return get_party_cnt(app);
	}

	// The menu stack: each open screen's ctrl, draw and ret, the top one last. delegate_idx is
	// the number of open screens.
	Delegate[] menu_ctrl_tbl = new Delegate[8];
	Delegate[] menu_draw_tbl = new Delegate[8];
	Delegate[] menu_ret_tbl = new Delegate[8];

	void add_menu(Delegate ctrl, Delegate draw, Delegate ret)
	{
		menu_ctrl_tbl[delegate_idx] = ctrl;
		menu_draw_tbl[delegate_idx] = draw;
		menu_ret_tbl[delegate_idx] = ret;
		delegate_idx++;
	}

	void kill_menu()
	{
		if (delegate_idx > 0)
		{
			delegate_idx--;
		}
	}

	void item_soubi(GameLib app, int slot, int remove_item, int chr, int item, int mode)
	{
		throw new System.NotImplementedException();
	}

	void stat_add_set(GameLib app, int chr, int para, int amount, int mode)
	{
		throw new System.NotImplementedException();
	}

	/// <summary>
	/// The members in the formation, scr_hensu[1211..1216] up to the first empty (-1) slot (a
	/// joining member takes the first empty slot).
	/// </summary>
	int leader_num_get(GameLib app)
	{
		int num = 0;
		while (num < 6 && app.scr_hensu[1211 + num] >= 0)
		{
			num++;
		}
		return num;
	}

	bool SubQuestClearCheck(GameLib app, int quest_idx = -1)
	{
		throw new System.NotImplementedException();
	}

	void use_skill_list_set(GameLib app, int chr, int chr2, int mode)
	{
		throw new System.NotImplementedException();
	}

	int get_wep_slot_num(GameLib app, int param)
	{
		throw new System.NotImplementedException();
	}

	int all_chr_soubi_chk(GameLib app, int item_id, int mode)
	{
		throw new System.NotImplementedException();
	}

	string get_chr_name(GameLib app, int chr)
	{
		throw new System.NotImplementedException();
	}

	void menu_bup_draw_sub(GameLib app, int x, int y, int bup, int ofs, int anim, int flip, int mode, int pri, int key = 0, int sel = 0, int p11 = 0, int p12 = 0)
	{
		throw new System.NotImplementedException();
	}

	int get_skill_icon(GameLib app, int skill)
	{
		throw new System.NotImplementedException();
	}

	/// <summary>
	/// Sets the held count of a system-kept item (368 tickets, 387 stamps). Counts live where
	/// have_item_list_reset reads them: scr_flg[720 + item] below 90, scr_flg[600 + item - 330]
	/// from 330; a newly held item joins the held list.
	/// </summary>
	void item_dat_set2(GameLib app, int item, int count)
	{
		int idx = (item < 90) ? 720 + item : 600 + (item - 330);
		if (app.scr_flg[idx] == 0 && count > 0)
		{
			have_item_list_add(app, item);
		}
		app.scr_flg[idx] = (sbyte)count;
	}

	void name_data_set(GameLib app, string name, int chr)
	{
		throw new System.NotImplementedException();
	}

	void name_str_set(GameLib app, int chr)
	{
		throw new System.NotImplementedException();
	}

	void set_quest_list(GameLib app, int page)
	{
		throw new System.NotImplementedException();
	}

	void soubi_list_set(GameLib app, int chr, int slot)
	{
		throw new System.NotImplementedException();
	}

	void bskill_master_chk(GameLib app, int chr, int mode)
	{
		throw new System.NotImplementedException();
	}

	void item_csr_ctrl3(GameLib app, int kind, int max, int cols, ref int idx, ref int top)
	{
		throw new System.NotImplementedException();
	}

	/// <summary>
	/// Closes every open screen through its ret callback, the top one first.
	/// </summary>
	void kill_menu_ret_all(GameLib app)
	{
		while (delegate_idx > 0)
		{
			int idx = delegate_idx;
			menu_exec(app, 2);
			if (delegate_idx == idx)
			{
				kill_menu();
			}
		}
	}

	void lvup_dat_set(GameLib app, int chr, int mode)
	{
		throw new System.NotImplementedException();
	}

	void saikyou_soubi_set(GameLib app, int chr, int mode)
	{
		throw new System.NotImplementedException();
	}

	int get_top_quest_no(GameLib app)
	{
		throw new System.NotImplementedException();
	}

	void hen_gold_add(GameLib app, int gold)
	{
		throw new System.NotImplementedException();
	}

	/// <summary>
	/// Runs the top screen: mode 0 its ctrl and then the draw of whichever screen is on top,
	/// mode 2 its ret. menu_func_exec_idx is the running screen's place in the stack.
	/// </summary>
	void menu_exec(GameLib app, int mode)
	{
		if (delegate_idx == 0)
		{
			return;
		}
		menu_func_exec_idx = delegate_idx - 1;
		if (mode == 2)
		{
			menu_ret_tbl[menu_func_exec_idx](app);
			return;
		}
		menu_ctrl_tbl[menu_func_exec_idx](app);
		if (delegate_idx > 0)
		{
			menu_func_exec_idx = delegate_idx - 1;
			menu_draw_tbl[menu_func_exec_idx](app);
		}
	}

	void party_stat_draw(GameLib app, int from, int to, int x, int y, int ofx, int ofy, int mode)
	{
		throw new System.NotImplementedException();
	}

	void wep_work_err_chk(GameLib app)
	{
		throw new System.NotImplementedException();
	}

	void zukan_mon_img_del(GameLib app, int mode)
	{
		throw new System.NotImplementedException();
	}

	void chr_skill_draw(GameLib app, int mode)
	{
		throw new System.NotImplementedException();
	}

	int chr_soubi_chk(GameLib app, int chr, int item)
	{
		throw new System.NotImplementedException();
	}

	void day_quest_reset(GameLib app)
	{
		throw new System.NotImplementedException();
	}

	void item_csr_ctrl(GameLib app, int kind, int max, int cols)
	{
		throw new System.NotImplementedException();
	}

	int item_list_ctrl(GameLib app, int idx, int top, int mode, int kind, int opt)
	{
		throw new System.NotImplementedException();
	}

	void menu_bup_draw(GameLib app, int x, int y, int chr, int fade, int mode, int alpha)
	{
		throw new System.NotImplementedException();
	}

	void menu_custom_init(GameLib app)
	{
		throw new System.NotImplementedException();
	}

	void menu_item_draw(GameLib app)
	{
		throw new System.NotImplementedException();
	}

	/// <summary>
	/// Leaves the menus: every screen closed and the menu flag cleared.
	/// </summary>
	void menu_work_init()
	{
		kill_menu_all();
		gameLibWork.mnuFlg = 0;
	}

	void rireki_trophy_housyuu_init(GameLib app)
	{
		throw new System.NotImplementedException();
	}

	int skill_tab_num_get(GameLib app, int chr)
	{
		throw new System.NotImplementedException();
	}

	string skl_setumei_chk(GameLib app, int chr, string text, int skill)
	{
		throw new System.NotImplementedException();
	}

	void soubi_param_draw(GameLib app, int x, int y, int item)
	{
		throw new System.NotImplementedException();
	}

	bool SubQuestGetItem(GameLib app, int quest_idx)
	{
		throw new System.NotImplementedException();
	}

	bool trust_skill_tab_chk(GameLib app, int chr, int tab)
	{
		throw new System.NotImplementedException();
	}

	void use_zoku_set(GameLib app, int chr, int mode)
	{
		throw new System.NotImplementedException();
	}

	void ace_soubi_hensu_chk(GameLib app)
	{
		throw new System.NotImplementedException();
	}

	bool AllCustomizeMaxChk(GameLib app)
	{
		throw new System.NotImplementedException();
	}

	void auto_kyouka_set(GameLib app)
	{
		throw new System.NotImplementedException();
	}

	void bskill_exp_add(GameLib app, int chr, int exp)
	{
		throw new System.NotImplementedException();
	}

	void chr_soubi_keep(GameLib app)
	{
		throw new System.NotImplementedException();
	}

	bool FreeWepChk(GameLib app)
	{
		throw new System.NotImplementedException();
	}

	int get_empty_wep_work(GameLib app)
	{
		throw new System.NotImplementedException();
	}

	short get_now_quest(GameLib app, sbyte[] flags, int mode)
	{
		throw new System.NotImplementedException();
	}

	int get_quest_no_end_num(GameLib app, int mode, int start, int dir)
	{
		throw new System.NotImplementedException();
	}

	void ijyou_soubi_chk(GameLib app)
	{
		throw new System.NotImplementedException();
	}

	void item_list_draw(GameLib app, int x, int y, int w, int h, int mode, int line_h, short[] list, string[] names, ref int top, int kind, int max, int cols, int sel, int j, int opt, int grey)
	{
		throw new System.NotImplementedException();
	}

	void item_reset(GameLib app, int kind, int cols, int mode)
	{
		throw new System.NotImplementedException();
	}

	void kill_menu_all()
	{
		delegate_idx = 0;
	}

	int main_menu_lock_chk(GameLib app, int menu)
	{
		throw new System.NotImplementedException();
	}

	int map_item_max_get(GameLib app, short map)
	{
		throw new System.NotImplementedException();
	}

	void menu_customize_draw_sub(GameLib app, int x, int y)
	{
		throw new System.NotImplementedException();
	}

	void menu_customize_ret(GameLib app)
	{
		throw new System.NotImplementedException();
	}

	void menu_init()
	{
		kill_menu_all();
	}

	void menu_item_ctrl(GameLib app)
	{
		throw new System.NotImplementedException();
	}

	void menu_item_ret(GameLib app)
	{
		throw new System.NotImplementedException();
	}

	void menu_rireki_init(GameLib app)
	{
		throw new System.NotImplementedException();
	}

	void menu_soubi_draw(GameLib app)
	{
		throw new System.NotImplementedException();
	}

	void menu_soubi_ret(GameLib app)
	{
		throw new System.NotImplementedException();
	}

	void menu_stat_init(GameLib app)
	{
		throw new System.NotImplementedException();
	}

	void menu_sys_init(GameLib app)
	{
		throw new System.NotImplementedException();
	}

	void menu_zukan_draw(GameLib app)
	{
		throw new System.NotImplementedException();
	}

	void menu_zukan_ret(GameLib app)
	{
		throw new System.NotImplementedException();
	}

	void mon_zukan_set(GameLib app, short monster, int mode)
	{
		throw new System.NotImplementedException();
	}

	/// <summary>
	/// Options list: up (joyCnt bit 0) and down (bit 3) move selOpt one row inside the page of
	/// count rows that starts at selOptSta, wrapping at its ends (kind: the rows of a full page).
	/// </summary>
	void opt_csr_ctrl(GameLib app, int kind, int count)
	{
		int row = app.selOpt - app.selOptSta + ((app.joyCnt & 1L) != 0L ? count - 1 : 1);
		app.selOpt = app.selOptSta + row % count;
		snd_req_sub(app, 23, 1);
	}

	void takara_ctrl(GameLib app)
	{
		throw new System.NotImplementedException();
	}

	int takara_op_chk(GameLib app, int slot)
	{
		throw new System.NotImplementedException();
	}

	int tbx_open_num_get(GameLib app, short map)
	{
		throw new System.NotImplementedException();
	}

	int trophy_jyouken_clear_chk(GameLib app)
	{
		throw new System.NotImplementedException();
	}

	void wep_work_init(GameLib app)
	{
		throw new System.NotImplementedException();
	}

	void yousei_list_init(GameLib app)
	{
		throw new System.NotImplementedException();
	}

	void zukan_mon_img_get(GameLib app, int monster, int mode, float x, float y, float scale)
	{
		throw new System.NotImplementedException();
	}

	bool isKakinShop(GameLib app)
	{
		throw new System.NotImplementedException();
	}

	void requestGoKakinPointThread(GameLib app, int page, int ret_phase)
	{
		throw new System.NotImplementedException();
	}

	int get_have_seed_max(GameLib app, int type, int count)
	{
		throw new System.NotImplementedException();
	}

	void changePhaseKakinShop(GameLib app, int page)
	{
		throw new System.NotImplementedException();
	}

	void menu_kakin_save_init(GameLib app)
	{
		throw new System.NotImplementedException();
	}

	void returnKakinTopMenu(GameLib app)
	{
		throw new System.NotImplementedException();
	}

	void returnLockJoy(GameLib app)
	{
		throw new System.NotImplementedException();
	}

	void returnPhasePointShop(GameLib app)
	{
		throw new System.NotImplementedException();
	}

	void changePhaseItemShop(GameLib app)
	{
		throw new System.NotImplementedException();
	}

	void changePhasePointShop(GameLib app)
	{
		throw new System.NotImplementedException();
	}

	void checkLockJoy(GameLib app, bool lock_flg)
	{
		throw new System.NotImplementedException();
	}

	void checkWaitGoKakinPointThread(GameLib app)
	{
		throw new System.NotImplementedException();
	}

	int dram_item_list_ctrl(GameLib app, int mode, long joy)
	{
		throw new System.NotImplementedException();
	}

	void exitKakinShop(GameLib app)
	{
		throw new System.NotImplementedException();
	}

	int getBitSysKakinPointIn(int group)
	{
		throw new System.NotImplementedException();
	}

	bool isBuyKakinPoint(GameLib app)
	{
		throw new System.NotImplementedException();
	}

	bool isWaitGoKakinPointThread()
	{
		throw new System.NotImplementedException();
	}

	void kakin_menu_draw(GameLib app, int mode)
	{
		throw new System.NotImplementedException();
	}

	void requestSaveKakinShop(GameLib app, bool notify)
	{
		throw new System.NotImplementedException();
	}

	int shop_wep_slot_num(GameLib app, int idx)
	{
		throw new System.NotImplementedException();
	}

	bool ShopCheatCheck(GameLib app)
	{
		throw new System.NotImplementedException();
	}

	void tropy_data_analytics_achivement_req(GameLib app, int idx, int id)
	{
		throw new System.NotImplementedException();
	}

	void line_url_req(GameLib app, string[] parts)
	{
		throw new System.NotImplementedException();
	}

	void twitter_url_req(GameLib app, string[] parts)
	{
		throw new System.NotImplementedException();
	}

	int daily_chk(GameLib app, int kind)
	{
		throw new System.NotImplementedException();
	}

	/// <summary>
	/// The ver.txt entry with that label (ver_text_chk fills them), or null when there is none.
	/// </summary>
	VersionData get_VersionData(string label)
	{
		if (ver_data != null)
		{
			foreach (VersionData data in ver_data)
			{
				if (data.label == label)
				{
					return data;
				}
			}
		}
		return null;
	}

	void menu_koukoku_clear_init(GameLib app)
	{
		throw new System.NotImplementedException();
	}

	/// <summary>
	/// Empties the ver.txt entries before a new download is read into them.
	/// </summary>
	static void version_data_clear()
	{
		ver_data = new VersionData[32];
		for (int i = 0; i < ver_data.Length; i++)
		{
			ver_data[i] = new VersionData();
		}
	}

	/// <summary>
	/// The daily bonus: on the first title of a day one more daily stamp (daily_stamp_add keeps
	/// the count in sys_save[193]). The day, as yyyymmdd, is kept in save record 1, which no other
	/// record uses.
	/// </summary>
	void reward_daily_bonus_chk(GameLib app)
	{
		sbyte[] day = new sbyte[4];
		System.DateTime now = System.DateTime.Now;
		int today = now.Year * 10000 + now.Month * 100 + now.Day;
		data_idx_load(app, day, 1, 4);
		if (bdat_get(app, day, 0, 4) == today)
		{
			return;
		}
		bdat_set(app, day, 0, today, 4);
		data_idx_save(app, day, 1, 0, 4);
		daily_stamp_add(app);
		data_idx_save(app, app.sys_save, 0, 0, 356);
	}

	void tropy_data_analytics_achivement_exec(GameLib app)
	{
		throw new System.NotImplementedException();
	}

	void tropy_data_analytics_achivement_init(GameLib app)
	{
		throw new System.NotImplementedException();
	}

	void twitter_draw(GameLib app)
	{
		throw new System.NotImplementedException();
	}

	// Straight-line distance, truncated.
	int get_distance(int x1, int y1, int x2, int y2)
	{
		return (int)System.Math.Sqrt((double)(x2 - x1) * (x2 - x1) + (double)(y2 - y1) * (y2 - y1));
	}

	bool isCompletedTimer(ref float timer)
	{
		return timer <= 0f;
	}

	void setTimer(ref float timer, float seconds)
	{
		timer = seconds;
	}

	// Timers are in seconds (setTimer(ref t, 1.25f)).
	void countdownTimer(ref float timer)
	{
		timer -= Time.deltaTime;
	}

	// End of a field or battle frame: a back press (game_end_flg 1) opens the quit / return-to-title
	// dialog, which draw_end_dialog then runs over the frame (2 set-up, 3 open, 5 leaving; 4 closed).
	void game_end_chk(GameLib app)
	{
		if (app.game_end_flg == 1)
		{
			app.game_end_flg = 2;
		}
		if (app.game_end_flg >= 2 && app.game_end_flg != 4)
		{
			draw_end_dialog(app);
		}
	}

	// 16.16 fixed-point product (the unit is 65536, as in the field movement code).
	int mulFX(GameLib app, int a, int b)
	{
		return (int)((long)a * b / 65536);
	}

	// 0..4095 for a full turn, 0 = right, growing towards down (screen y), as the analog-key code expects.
	int search_deg4096(int x1, int y1, int x2, int y2)
	{
		int deg = (int)(System.Math.Atan2(y2 - y1, x2 - x1) * 4096.0 / (2.0 * System.Math.PI));
		return deg < 0 ? deg + 4096 : deg;
	}

	float absf(float v)
	{
		return System.Math.Abs(v);
	}

	/// <summary>
	/// One frame of drawing: the requests are reset and the 2D camera of layer 1 started, the
	/// phase runs (moving up a layer at each req_flush), and the last layer is flushed and noted.
	/// On the title screens (5, 6, 7) a quit request takes the frame instead: the dialog shares the
	/// title's key tags; the field and the battle run game_end_chk themselves.
	/// </summary>
	void paint(GameLib app)
	{
		req_init();
		g2d_req_init(layer_zoom[cam_layer]);
		if (app.game_end_flg != 0 && app.gamPha >= 5 && app.gamPha <= 7)
		{
			game_end_chk(app);
		}
		else
		{
			paint_sub(app);
		}
		req_flush(0);
		req_end();
	}
}
