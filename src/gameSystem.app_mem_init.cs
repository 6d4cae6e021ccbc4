/*
 * Helpers in the partial gameSystem class that work on a GameLib instance, either passed in or
 * held in gameLibWork: a shop scan, a menu input handler, one-time allocation of GameLib's jagged
 * arrays, volume conversion from saved settings to the sound driver, and drawing wrappers.
 * menu_proc reads the joystick bit fields on app each frame and returns either the confirmed
 * cursor index or -1, and it can switch between the load and save menus on the way. app_mem_init
 * fills rows of outer arrays that must already exist, so it has to run before any code indexes
 * those rows. The drawing wrappers zero the two draw flags around a single call and then put them
 * back.
 */
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Assertions;
using UnityEngine.Networking;
using System.IO.Compression;
using System.Net.NetworkInformation;
using System.Security.Cryptography;
using UnityEngine.Experimental.Rendering;
using UnityEngine.Profiling;
using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.Impl;


public partial class gameSystem{
	// Fields first used in this file (their declarations were missing).
	int draw_cut_bai_flg;
	/// <summary>
	/// Static, so unlike draw_cut_bai_flg it is shared by every gameSystem instance; draw_ptn2 and
	/// draw_ptn_center3 save and restore both flags.
	/// </summary>
	static int draw_pos_bai_flg;
	/// <summary>
	/// isDrawMenuIcon takes no app parameter and reads this instance instead.
	/// </summary>
	public gameSystem.GameLib gameLibWork;

	
	/// <summary>
	/// Starts at 1 and drops to 0 at the first entry with a non-negative price whose weapon has
	/// param 14 equal to 0 and a buy count of 0. With mnuMax 0 the loop does not run and the result
	/// is 1.
	/// </summary>
	private int all_wep_sell_chk(gameSystem.GameLib app){
		int i;
		int cnt = 1;
		for(i = 0;i < app.mnuMax;i++){
			if(app.shop_price_list[i] < 0){
				continue;
			}
		
			int w;
			// Items at 180 or above index from slot 1855, so item 182 reads scr_hensu[1857].
			if(app.have_item_list[i] >= 180){
				w = app.scr_hensu[(1855 + (app.have_item_list[i] - 180))];
			}else{
				// The shift binds tighter than the mask, so this takes bits 8 to 15 of
				// scr_hensu[1865 + item].
				w = ( app.scr_hensu[ (1865 + app.have_item_list[i]) ] >> 8 & 0xFF );
			}
			
			if( get_wep_param(app,w,14) == 0 && app.shop_buy_num_list[i] == 0 ){
				cnt=0;
				break;
			}
		}
		return cnt;
	}

	
	/// <summary>
	/// Returns -1 on frames with no confirm and app.menu_csr on a confirm. Input is read only when
	/// dialogFlg is 0, max is positive and menu_pos_spd_x is 0, meaning no scroll is under way.
	/// </summary>
	private int menu_proc(gameSystem.GameLib app,string[] tbl,int dsp_max,int max,int x,int y,int sizex,int sizey,int bcol,int scol,int ncol,int height,int flg){
		int i;
		int ret1flg = 0;
		int ret=-1;
		
		// A bcol of -1 skips the background fill.
		if(bcol != -1){
			__setColor(app,bcol);_fillRect(x, y, sizex, sizey);
		}
		
		if(app.dialogFlg == 0){
		
			if(max > 0 && app.menu_pos_spd_x == 0){
				
				
				// This branch runs only when none of the masked joyCnt bits are held.
				if((app.joyCnt & (1 | 8 | 64 | 128 | 1024)) == 0){
				
					if((app.joyOldOffTrg & (262144 | 524288 | 1048576 | 2097152)) != 0){
						// Maps the released key onto the visible rows, for example menu_idx_start
						// 2 with key index 5 gives 3. The first tap moves the cursor, and a tap on
						// the row already selected sets ret1flg, which confirms below.
						i = app.menu_idx_start + (get_sc_key_idx(app.joyOldOffTrg & (262144 | 524288 | 1048576 | 2097152)) - 4);
						if(app.menu_csr != i){
							app.menu_csr = i;
							snd_req_sub(app, KEY_DIR_9, 1);
							
						}else{
							ret1flg = 1;
						}
						


					}else if( (app.gamPha == KEY_DIR_7 || app.gamPha == KEY_DIR_SC_DN || app.gamPha == KEY_DIR_20) && app.sys_menu_pha == KEY_DIR_7 || ((app.gamPha == KEY_DIR_11 || app.gamPha == KEY_DIR_SC_DN) && app.sys_menu_pha == KEY_DIR_11 || app.gamPha == KEY_DIR_2) ){
						
						
						// In the save and load phases this released trigger swaps the load menu
						// for the save menu, or the other way round.
						if(app.genCnt == 0 && !isKakinShop(app) && (app.joyOldOffTrg & (4096*4096)) != 0) {
							
							snd_req_sub(app, KEY_DIR_10, 1);
							if(app.sys_menu_pha == KEY_DIR_7){
								menu_load_ret(app);
								menu_save_init(app);

							}else{
								menu_save_ret(app);
								menu_load_init(app);
							}
						}
					}

				
				}else if( (app.gamPha == KEY_DIR_7 || app.gamPha == KEY_DIR_SC_DN || app.gamPha == KEY_DIR_20) && app.sys_menu_pha == KEY_DIR_7 || ((app.gamPha == KEY_DIR_11 || app.gamPha == KEY_DIR_SC_DN) && app.sys_menu_pha == KEY_DIR_11 || app.gamPha == KEY_DIR_2) ){
					
					if(app.genCnt == 0 && !isKakinShop(app) && app.genCnt2 != 0 && (app.joyTrg & (64 | 128)) != 0){
						
						snd_req_sub(app, KEY_DIR_9, 1);
						// Stores the cursor before the swap and writes it back, together with
						// menu_idx_start, afterwards, so the other menu opens on the same slot.
						int pos = app.menu_csr;
						if(app.sys_menu_pha == KEY_DIR_7){
							menu_load_ret(app);
							menu_save_init(app);

						}else{
							menu_save_ret(app);
							menu_load_init(app);
						}
						app.genCnt2 = 1;
						app.menu_csr = pos;
						app.menu_idx_start = app.menu_csr;
						app.not_flip_cnt = 1;
					}
				}
				
				// && binds before ||, so ret1flg confirms even while genCnt2 is nonzero.
				if( (app.joyOldOffTrg & _KEY_DIR_SELECT) != 0 && app.genCnt2 == 0 || ret1flg == 1){
					
					snd_req_sub(app, KEY_DIR_10, 1);
					return app.menu_csr;
				}
				
				if(app.genCnt2 == 0 && ((app.joyCnt & 128) != 0 || (app.joyTrg & _KEY_DIR_SC_UP) != 0 || IsButtonDownSoftKey(104, true))){
					
					snd_req_sub(app, KEY_DIR_9, 1);
					// Cursor 0 flicks to 4 and other positions start a scroll to the right. Either
					// way the frame returns -1.
					if(app.menu_csr == 0)
						menu_flick_set(app, 4, app.menu_csr, 1, 1);
					else {
						app.menu_pos_add_x = 0;
						app.menu_pos_spd_x = 1;
					}

					return ret;
				}
				
				if(app.genCnt2 == 0 && ((app.joyCnt & 64) != 0 || (app.joyTrg & _KEY_DIR_SC_DN) != 0 || IsButtonDownSoftKey(105, true))){
					
					snd_req_sub(app, KEY_DIR_9, 1);
					// The mirror case: cursor 4 wraps to 0, so the menu spans indices 0 to 4.
					if(app.menu_csr == 4)
						menu_flick_set(app, 0, app.menu_csr, 1, 1);
					else {
						app.menu_pos_add_x = 0;
						app.menu_pos_spd_x = -1;
					}
					
					return ret;
				}
				
				if(app.title_jump == 0 && isKakinShop(app) == false && app.clr_save_flg == 0 && (app.joyTrg & (1 | 8)) != 0){
					snd_req_sub(app, KEY_DIR_9, 1);
					// Toggles genCnt2 between 0 and 1. While it is 1, confirm and up/down are
					// ignored.
					app.genCnt2 = ((app.genCnt2 + 1) & 1);
				}
				
			}
		}
		
		return ret;
	}

	

	/// <summary>
	/// Allocates every inner array with a fixed size. Running it again replaces all of them and
	/// drops their contents.
	/// </summary>
	private void app_mem_init(gameSystem.GameLib app){
		int i;int j;
		
		
		// Creates a square grid, SYS_KEY_BUTTON_ON rows of SYS_KEY_BUTTON_ON entries, for each map
		// layer.
		for(i = 0;i < SYS_KEY_BUTTON_ON;i = 1 + i){
			app.map_emy_data[i] = new sbyte[SYS_KEY_BUTTON_ON];
			app.map_ex_data[i] = new short[SYS_KEY_BUTTON_ON];
			app.map_ex2_data[i] = new short[SYS_KEY_BUTTON_ON];
			app.map_ex_data_hit[i] = new short[SYS_KEY_BUTTON_ON];
			app.map_data[i] = new int[SYS_KEY_BUTTON_ON];
			app.map_data_put[i] = new int[SYS_KEY_BUTTON_ON];
			app.map_atr_cnt[i] = new sbyte[SYS_KEY_BUTTON_ON];
			app.map_dat_height[i] = new sbyte[SYS_KEY_BUTTON_ON];
		}
		
		for(i = 0;i < 50;i = 1 + i){
			app.scr_stop[i] = new short[4];
		}
		
		for(i = 0;i < 102;i = 1 + i){
			app.map_worp[i] = new sbyte[11];
		}
		
		for(i = 0;i < 5;i = 1 + i){
			app.sav_tmp_dat[i] = new short[136];
			app.sav_tmp_dat_name[i] = new string[8];
		}
		
		for(i = 0;i < 4;i = 1 + i){
			app.map_item_max_keep_tbl[i] = new sbyte[2];
			app.lvup_cnt[i] = new sbyte[6];
			app.lvup_ani[i] = new sbyte[6];
			app.nakama_lvup_cnt[i] = new sbyte[1];
			app.nakama_lvup_ani[i] = new sbyte[1];
		}
		for(i = 0;i < 4;i = 1 + i){
			app.monster_dat_tbl[i] = new int[21];
			app.btl_mon_ev_cnt[i] = new sbyte[20];
			app.steal_end_chk[i] = new bool[7];
			app.btl_mon_ev_chk[i] = new bool[20];
			app.btl_emy_skill[i] = new short[5];
		}
		
		for(i = 0;i < 300;i = 1 + i){
			app._tex_size[i] = new short[2];
		}
		
		for(i = 0;i < 6;i = 1 + i){
			app.btl_get_skill[i] = new short[30];
			app.btl_get_skill_idx[i] = new short[30];
		}
		
		for(i = 0;i < 100;i = 1 + i){
			app.draw_2d_req_efe_tbl[i] = new int[5];
		}
		
		// Creates 3000 damage entries, each with 9 shorts and 9 three-byte character groups.
		for(i = 0;i < 3000;i = 1 + i){
			app.req_dam_tbl[i] = new short[9];
			app.btl_dam_moji[i] = new sbyte[9][];
			for(j = 0;j < 9;j = 1 + j){
				app.btl_dam_moji[i][j] = new sbyte[3];
			}
		}
		
		for(i = 0;i < 12;i = 1 + i){
			app.btl_chr_stat_counter[i] = new sbyte[39];
			app.btl_stat_chk_start_cnt[i] = new sbyte[39];
			app.btl_stat_chk_max_cnt[i] = new sbyte[39];
		}
		
		// Creates 16 rows of 20 movement slots, with one array per movement attribute.
		for(i = 0;i < 16;i = 1 + i) {
			app.move_pos_x[i] = new short[20];
			app.move_pos_y[i] = new short[20];
			app.move_spd[i] = new short[20];
			app.move_wait[i] = new short[20];
			app.move_muki[i] = new sbyte[20];
			app.move_jmp[i] = new sbyte[20];
			app.move_pyon_cnt[i] = new sbyte[20];
			app.move_flg_set[i] = new int[20];
			app.move_flg_clr[i] = new int[20];
			app.move_pyon_rot[i] = new sbyte[20];
			app.move_pru_cnt[i] = new sbyte[20];
			app.move_ptn_num[i] = new short[20];
			app.move_ang[i] = new sbyte[20];
			app.move_ang_cnt[i] = new sbyte[20];
			app.move_alpha[i] = new sbyte[20];
			app.move_alpha_time[i] = new sbyte[20];
			app.move_kubifuri_cnt[i] = new short[20];
			app.move_kubifuri_wait[i] = new short[20];
			app.move_kubifuri_img[i] = new short[20];
			app.move_efe_para[i] = new sbyte[20][];
			app.move_snd_para[i] = new sbyte[20][];
			for(j = 0;j < 20;j = 1 + j){
				app.move_efe_para[i][j] = new sbyte[7];
				app.move_snd_para[i][j] = new sbyte[2];
			}
			// Three levels deep: 20 slots, each holding one pair of shorts.
			app.move_fset_para[i] = new short[20][][];
			app.move_hset_para[i] = new short[20][][];
			app.move_cmd_para[i] = new short[20][][];
			for(j = 0;j < 20;j = 1 + j){
				app.move_fset_para[i][j] = new short[1][];
				app.move_hset_para[i][j] = new short[1][];
				app.move_cmd_para[i][j] = new short[1][];
				for(int k = 0;k < 1;k++){
					app.move_fset_para[i][j][k] = new short[2];
					app.move_hset_para[i][j][k] = new short[2];
					app.move_cmd_para[i][j][k] = new short[2];
				}
			}
			app.move_pyon_rot_frame[i] = new sbyte[20];
			app.move_draw_ofx[i] = new sbyte[20];
			app.move_draw_ofy[i] = new sbyte[20];
			app.move_blend_add[i] = new sbyte[20];
			app.move_blend_add_cnt[i] = new sbyte[20];
			app.move_blend_add_time[i] = new sbyte[20];
			app.move_pos_z[i] = (new int[20]);
			app.move_zspd[i] = (new int[20]);
		}
		
		// The wk_ arrays have the same shape as a single 20-slot row of the move_ arrays.
		for(i = 0;i < 20;i = 1 + i){
			app.wk_move_efe_para[i] = new sbyte[7];
			app.wk_move_snd_para[i] = new sbyte[2];
			app.wk_move_fset_para[i] = new short[1][];
			app.wk_move_hset_para[i] = new short[1][];
			app.wk_move_cmd_para[i] = new short[1][];
			for(j = 0;j < 1;j = 1 + j){
				app.wk_move_fset_para[i][j] = new short[2];
				app.wk_move_hset_para[i][j] = new short[2];
				app.wk_move_cmd_para[i][j] = new short[2];
			}
		}
		
		for(i = 0;i < 120;i = 1 + i){
			app.worp_para[i] = new int[4];
		}
		
		for(i = 0;i < 4;i = 1 + i){
			app.uin_posi[i] = new short[4];
		}
		
		for(i = 0;i < 30;i = 1 + i){
			app.top_msg_tbl[i] = new short[9];
		}
		
		for(i = 0;i < 11;i = 1 + i){
			// These live on shared_data, not on app.
			shared_data.key_disp_ofs[i] = new gameSystem.KeyOfs();
		}
		
		effect_work_init();
	}
	
	private int SndVolGet(gameSystem.GameLib app) {
			// The multiply comes before the integer division, so low settings are not truncated to
			// 0 early. SeVolGet uses the same formula on the SE bar's slot.
			return (KEY_DIR_26 * app.sys_save[2] / KEY_DIR_ANA_ALL);
		}
	
	private int SeVolGet(gameSystem.GameLib app) {
			return (KEY_DIR_26 * app.sys_save[26] / KEY_DIR_ANA_ALL);
	}

	private void snd_vol_chg(gameSystem.GameLib app) {
			// Divides by 100 to turn the saved value into a fraction. The third channel uses
			// sys_save[27] directly, so 50 becomes 0.5.
			shared_data.sound_main_vol = SndVolGet(app) / 100f;
			Velroren.SndDrv.vol_set(shared_data.sound_main_vol, SeVolGet(app) / 100.0f, app.sys_save[27] / 100.0f);
	}

	
	private void snd_vol_chg_idx(int idx,float vol){
		// The two channels not selected stay at -1. idx must be 0 to 2, or the index throws.
		float[] tbl = new float[]{-1f,-1f,-1f};
		tbl[idx] = vol / 100.0f;
		Velroren.SndDrv.vol_set(tbl[0], tbl[1], tbl[2]);
		// Setting channel 0 to exactly zero also calls se_stop(0).
		if(vol == 0.0f && idx == 0){
			Velroren.SndDrv.se_stop(0);
		}
	}
	
	private void draw_ptn2(gameSystem.GameLib app,int ptn,int x,int y){
		// Both flags are cleared only for this call and are restored afterwards, so the caller's
		// setting is kept.
		int tmp_c = draw_cut_bai_flg;
		int tmp_p = draw_pos_bai_flg;
		draw_cut_bai_flg = 0;
		draw_pos_bai_flg = 0;
		draw_ptn(app, ptn, x, y);
		draw_cut_bai_flg = tmp_c;
		draw_pos_bai_flg = tmp_p;
	}
	
	private void draw_ptn_center2(gameSystem.GameLib app,int ptn,int x,int y){
		// all_ptn holds four ints per pattern. Pattern 5 reads all_ptn[22], and a low half of 64
		// moves x left by 32.
		int all_ptn_idx = ptn * 4;
		x -= (app.all_ptn[all_ptn_idx + 2] & 0xFFFF) / 2;
		
		draw_ptn2(app, ptn, x, y);
	}
	
	private void draw_ptn_center3(gameSystem.GameLib app,int ptn,int x,int y,int col){
		int all_ptn_idx = ptn * 4;
		x -= (app.all_ptn[all_ptn_idx + 2] & 0xFFFF) / 2;
		// Also centres vertically, using the low half of the fourth int.
		y -= (app.all_ptn[all_ptn_idx + 3] & 0xFFFF) / 2;

		int tmp_cut_flg = draw_cut_bai_flg;
		int tmp_pos_flg = draw_pos_bai_flg;
		
		draw_cut_bai_flg = 0;
		draw_pos_bai_flg = 0;
		// Only col varies. All the other arguments are fixed.
		draw_ptn_sub2(app, ptn, x, y,  100, 100, 0, 100,col, 0,0,0,0,0,0);
		
		draw_cut_bai_flg = tmp_cut_flg;
		draw_pos_bai_flg = tmp_pos_flg;
	}
	
	private void window_draw3(gameSystem.GameLib app,int x,int y,int wh,int ht,int mode){
		// Forwards to window_draw with the last three arguments fixed at 2, 100 and 100.
		window_draw(app, x, y, wh, ht, mode,2, 100,100);
	}
	
	private bool isDrawMenuIcon(int type){
		gameSystem.GameLib app = gameLibWork;
		bool ret = true;
		
		// Returns false only when type is KEY_DIR_27 and scr_hensu[254] equals one of the six
		// listed constants.
		if(type == KEY_DIR_27 && (app.scr_hensu[254]==KEY_DIR_12 || app.scr_hensu[254]==KEY_DIR_13 || app.scr_hensu[254]==KEY_DIR_14 || app.scr_hensu[254]==KEY_DIR_15 || app.scr_hensu[254]==KEY_DIR_25 || app.scr_hensu[254]==KEY_DIR_26)){
			ret = false;
		}
		return ret;
	}
} 
