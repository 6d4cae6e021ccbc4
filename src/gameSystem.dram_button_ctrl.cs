using UnityEngine;
using UnityEngine.SceneManagement;

public partial class gameSystem
{
	// Fields first used in this file (their declarations were missing).
	int check_dim_key_csr_num;
	int check_dim_key_csr_num_chg_wait;
	int check_key_dim_min_x;
	int check_key_dim_min_y;
	int check_key_dim_sx;
	int check_key_dim_sy;
	int dim_key_flg;
	bool double_touch_chk_flg;
	int icade_cur_loop_typ;
	int icade_cur_snd_ok;
	int menu_ok_wait;
	int sys_key_flg;
	int sys_key_wait;
	int sys_menu_csr_add_x;
	int sys_menu_csr_add_x_old;
	int sys_menu_csr_add_y;
	int sys_menu_csr_add_y_old;
	int sys_menu_csr_select;
	//CheckKeyDimMode
	private int[][]  check_key_dim_tbl = new int[10][];	// [x 0..9][y]: the 10-column cursor grid; dim_key_work_init gives each column its int[10]
	
//---------------------------------------------

	public volatile int[] old_mv_x = new int[3];
	public volatile int[] old_mv_y = new int[3];
	
	public volatile int[] old_mv_x2 = new int[3];
	public volatile int[] old_mv_y2 = new int[3];
	
	
	//flick_chk
	
	//touch_ctrl
	private int[] touch_pos_x = new int[3];		//[3];
	private int[] touch_pos_y = new int[3];		//[3];
	
	private int[] last_touch_pos_x = new int[3];		//[3];
	private int[] last_touch_pos_y = new int[3];		//[3];
	private float[] double_touch_chk_time = new float[3];	//[3];
	private byte[] double_touch_stat = new byte[3];		//[3];

	
	//
	private int[] drag_set_flg = new int[7];		//[DRAG_BTN_ALL_MAX];
	private int[] drag_start_x = new int[7];		//[DRAG_BTN_ALL_MAX];
	private int[] drag_mode = new int[7];		//[DRAG_BTN_ALL_MAX];
	private int[] drag_btn_mode = new int[7];	//[DRAG_BTN_ALL_MAX];
	private int[] drag_btn_stat = new int[7];	//[DRAG_BTN_ALL_MAX];
	
	private int[] drag_btn_width = new int[7];			//[DRAG_BTN_ALL_MAX];	//幅
	private int[] drag_btn_height = new int[7];			//[DRAG_BTN_ALL_MAX];	//高さ
	private int[] drag_btn_list_all_num = new int[7];	//[DRAG_BTN_ALL_MAX];	//合計要素
	private int[] drag_btn_retu = new int[7];			//[DRAG_BTN_ALL_MAX];	//表示可能枠 列
	private int[] drag_btn_gyo = new int[7];				//[DRAG_BTN_ALL_MAX];	//表示可能枠 行
	
	private int[] drag_btn_idx = new int[7];				//[DRAG_BTN_ALL_MAX];	//現在の座標idx
	private int[] drag_btn_add_idx = new int[7];			//[DRAG_BTN_ALL_MAX];
	
	//慣性計算
	private int[] drag_btn_spdx = new int[7];			//[DRAG_BTN_ALL_MAX];
	private int[] drag_btn_spdy = new int[7];			//[DRAG_BTN_ALL_MAX];
	private int[] drag_btn_addx = new int[7];			//[DRAG_BTN_ALL_MAX];
	private int[] drag_btn_addy = new int[7];			//[DRAG_BTN_ALL_MAX];
	
	//ドラッグ補正
	private int[] drag_btn_hoseix = new int[7];			//[DRAG_BTN_ALL_MAX];
	private int[] drag_btn_hoseiy = new int[7];			//[DRAG_BTN_ALL_MAX];
	private int[] drag_btn_hosei_addx = new int[7];		//[DRAG_BTN_ALL_MAX];
	private int[] drag_btn_hosei_addy = new int[7];		//[DRAG_BTN_ALL_MAX];

	//
	private int[] drag_btn_add_posx = new int[7];		//[DRAG_BTN_ALL_MAX];
	private int[] drag_btn_add_posy = new int[7];		//[DRAG_BTN_ALL_MAX];
	
	//リストの選択項目
	private int[] drag_btn_select_idx = new int[7];		//[DRAG_BTN_ALL_MAX];				//リストでドラッグ無しで選択されている項目
	private int[] drag_btn_select_roll_cnt = new int[7];	//[DRAG_BTN_ALL_MAX];		//リストでドラッグ無しで選択された場合のスクロール量 dihosei 系を使ってしまうと加減速の計算の致命的なエラーが発生する

	//リストのループなし
	private sbyte[] dram_roll_move_flg = new sbyte[7];		//[DRAG_BTN_ALL_MAX];	//慣性移動中もスクロールできないように

    //ボタン カーソル管理
    //二つまで
    //これを使ってドラッグの管理をする。


	//返り値が-1以下だったら選択なしそれ以上の時は選択した座標
	private int dram_button_ctrl(
		int drag_id,						//リストをコントロールID配列は１つのみ
		ref int  list_start,					//現在の表示リストの先頭idx
		ref int  list_idx,						//現在表示してあるリストのidx 変更してある場合は表示時初期化して行く(要素外更新時初期化される)
		bool  flick_on,					//リストでアナログパッドの選択操作を有効にする場合はtrue
		long key						//そのリストの決定キー
	)
	{
		int idx;
		int x;
		int y;

		int t;
		int tmp;
		int tmp_y;
		int work;

		int ox;				//BtnCtrl でキーによって変化した var を画面表示に即反映できるように
		int oy;				//0固定で使用している所もある
	
		int add_x;		//座標未使用時
		int add_y;		//座標未使用時
		
		
		
		int win_width;
		int win_height;
		int all_idx;
		int retu;
		int gyo;

		int set_roll_key = 0;
		int key_roll = 0;

		int select_idx = -1;
		
		int move_start = 0;
		
		int for_add_x = 0;		//BtnMove 内で一時的に preserve 
		int for_add_y = 0;	

		// A zero flag means this id has no list control, so the call reports no selection and
		// leaves all per-id state untouched.
		if (drag_set_flg[drag_id] == 0)//リスト制御なし(top x y guide drop)
		{
			return -1;
		}

		// Per-id geometry: width and height are the pixel size of one item step, retu is items per
		// row, gyo is the visible count, and all_idx is the total item count.
		win_width = drag_btn_width[drag_id];
		win_height = drag_btn_height[drag_id];
		all_idx = drag_btn_list_all_num[drag_id];
		retu = drag_btn_retu[drag_id];
		gyo = drag_btn_gyo[drag_id];
	
		// The status is cleared before drag_ctrl runs, so a return below that skips the store at
		// the status assignment leaves it at 0 for this frame.
		drag_btn_stat[drag_id] = 0;
		
		// drag_ctrl supplies the input code in idx, the pixel offsets ox and oy, and in add_x the
		// item index the touch or key refers to.
		idx = drag_ctrl(drag_id, out ox, out oy, out add_x, out x, out y, flick_on, 7, 6);

		// When the whole list fits in the window, or the no-loop roll flag is set, only the
		// selection input (KEY_DIR_4) gets through. Example: all_idx 6, gyo 3, retu 2 gives 6 <=
		// 6, so a drag returns -1 here.
		if (all_idx <= gyo * retu && idx != KEY_DIR_4 ||
			dram_roll_move_flg[drag_id] != 0 && idx != KEY_DIR_4) //端まで来たあと動かないように (移動キー(4) は許可する）
		{
			return -1;
		}

		// A selection input that lands too far from the current selection is dropped. With the
		// roll flag set it must hit the selected item itself; otherwise it must be within one item
		// of it. Example: selection 5, add_x 8 turns idx into 0.
		if (idx == KEY_DIR_4 && drag_btn_select_idx[drag_id] != -1)
		{
			if (dram_roll_move_flg[drag_id] != 0 && drag_btn_select_idx[drag_id] != add_x ||
				dram_roll_move_flg[drag_id] == 0 && (drag_btn_select_idx[drag_id] - 1 > add_x || drag_btn_select_idx[drag_id] + 1 < add_x)) //端まで来たあと動かないように (移動キー(4) は許可する）
			{
				idx = 0;
			}
		}
		
		// KEY_DIR_5 is treated the same as no input.
		if (idx == KEY_DIR_5)
		{
			idx = 0;
		}

		drag_btn_stat[drag_id] = idx;
		
		// From here add_y holds the whole-item shift for this frame, not a coordinate.
		add_y = 0;

//---

		if (drag_btn_spdx[drag_id] != 0 || drag_btn_spdy[drag_id] != 0) //慣性移動
		{
			// A new touch (drag start not -1) interrupts the inertia. The accumulated offset is
			// saved in for_add_x/y and speed is zeroed. set_roll_key 1 makes the apply step below
			// turn that offset into an index change and re-seed the drag start.
			if (drag_start_x[drag_id] != -1 || drag_start_y[drag_id] != -1)
			{
				move_start = 1;
				set_roll_key = 1;
				
				for_add_x = drag_btn_addx[drag_id];		//最終補正を適用項目に近付けるため
				for_add_y = drag_btn_addy[drag_id];
				
				drag_btn_spdx[drag_id] = 0;
				drag_btn_spdy[drag_id] = 0;
				drag_btn_addx[drag_id] = 0;
				drag_btn_addy[drag_id] = 0;
				
				drag_btn_select_roll_cnt[drag_id] = 0;
			}
			else if (drag_btn_spdx[drag_id] != 0)	//横方向
			{
				// For horizontal inertia, the speed is added to the accumulated offset and then
				// moved 5 toward zero each frame, giving linear deceleration.
				drag_btn_addx[drag_id] += drag_btn_spdx[drag_id];
				if (drag_btn_spdx[drag_id] > 0) drag_btn_spdx[drag_id] -= 5;
				else if (drag_btn_spdx[drag_id] < 0) drag_btn_spdx[drag_id] += 5;
				ox = drag_btn_addx[drag_id];
				
				// Once the speed falls inside (-5, 5), the offset is split into whole items and a
				// remainder that the snap branch then slides to 0. Example with width 100: offset
				// -250 gives idx +2 and remainder -50, stepping +10. Offset -260 rounds up to idx
				// +3 with remainder 40, stepping -10.
				if (drag_btn_spdx[drag_id] < 5 && drag_btn_spdx[drag_id] > -5)
				{
					drag_btn_addx[drag_id] = 0;
					drag_btn_spdx[drag_id] = 0;
					
					tmp = ox;//
					ox = 0;
					// Leftward offsets advance the index only while it is below all_idx-gyo, so
					// the horizontal list clamps at its ends and does not wrap.
					if (tmp < 0 && drag_btn_idx[drag_id] < all_idx-gyo)
					{
						drag_btn_idx[drag_id] = drag_btn_idx[drag_id] + (tmp * -1 / win_width);
						
						if (drag_btn_idx[drag_id] > all_idx-gyo)
						{
							drag_btn_idx[drag_id] = all_idx-gyo;
						}
						else
						{
							if (tmp * -1 % win_width > win_width / 2)	//端数がある場合の調整
							{
								drag_btn_idx[drag_id] += 1;
								tmp = win_width + tmp % win_width;
								drag_btn_hosei_addx[drag_id] = -10;
							}
							else
							{
								drag_btn_hosei_addx[drag_id] = 10;
							}
								
							drag_btn_hoseix[drag_id] = tmp % win_width;	//サイズ外を 横に 0 へ
							ox = drag_btn_hoseix[drag_id];
							
							move_start = 1;
						}
					}
					//横方向 右修正
					else if (tmp > 0 && drag_btn_idx[drag_id] > 0)
					{
						drag_btn_idx[drag_id] = drag_btn_idx[drag_id] + (tmp * -1 / win_width - 1);
						
						tmp = tmp % win_width - win_width;
						
						if (drag_btn_idx[drag_id] < 0)
						{
							drag_btn_idx[drag_id] = 0;
	
						}
						else
						{
							if (tmp * -1 % win_width > win_width / 2)	//端数がある場合の調整
							{
								drag_btn_idx[drag_id] += 1;
								tmp = win_width + tmp % win_width;
								drag_btn_hosei_addx[drag_id] = -10;
							}
							else
							{
								drag_btn_hosei_addx[drag_id] = 10;
							}
								
							drag_btn_hoseix[drag_id] = tmp % win_width;	//サイズ外を 横に 0 へ
							ox = drag_btn_hoseix[drag_id];
							
							//修正 移動連動
							move_start = 1;
						}
					}
				}
				else
				{
					// While the speed is still 5 or more, the offset keeps being displayed this
					// frame.
					move_start = 1;
				}
			}
			else	//縦方向
			{
				// Vertical speed is fixed point scaled by 65535, and only its integer pixel part
				// moves the list. It decays to 85% each frame. Example: -40*65535 moves 40 px,
				// then the speed becomes -34*65535.
				drag_btn_addy[drag_id] += drag_btn_spdy[drag_id] / 65535;
				drag_btn_spdy[drag_id] = drag_btn_spdy[drag_id] * 85 / 100;
				oy = drag_btn_addy[drag_id];
				
				// The stop threshold is a 5 px per-frame step. for_mv_y takes the last step's
				// magnitude, at least 1, as the snap step, so the snap continues at roughly the
				// final speed.
				if (drag_btn_spdy[drag_id] / 65535 < 5 && drag_btn_spdy[drag_id] / 65535 > -5)
				{
					int for_mv_y = drag_btn_spdy[drag_id] / 65535;
					if (for_mv_y < 0) for_mv_y *= -1;
					if (for_mv_y == 0) for_mv_y = 1;
				
					drag_btn_addy[drag_id] = 0;
					drag_btn_spdy[drag_id] = 0;
					
					tmp = oy;//
					oy = 0;
					// Upward offsets advance whole rows, plus one row for any remainder, and wrap
					// past the end, so the vertical list loops. Example: height 50, retu 2, offset
					// -120 gives idx +6 and snap remainder 30.
					if (tmp < 0)
					{
						drag_btn_idx[drag_id] = drag_btn_idx[drag_id] + (tmp * -1 / win_height) * retu;
						
						if (tmp * -1 % win_height != 0)
						{
							drag_btn_idx[drag_id] += retu;
						}
	//
						tmp = win_height + tmp % win_height;
						drag_btn_hosei_addy[drag_id] = -for_mv_y;
						
						
						//idx 丸める
						if (drag_btn_idx[drag_id] >= drag_btn_list_all_num[drag_id])
						{
							drag_btn_idx[drag_id] -= drag_btn_list_all_num[drag_id];
						}

						drag_btn_hoseiy[drag_id] = tmp % win_height;	//サイズ外を 縦に 0 へ
						oy = drag_btn_hoseiy[drag_id];
						
						move_start = 1;
					}
					//縦方向 上修正
					else if (tmp > 0)
					{
						// Downward correction runs only when the index is above 0 or the previous
						// frame carried a negative item shift.
						if (drag_btn_idx[drag_id] > 0 || drag_btn_add_idx[drag_id] < 0) //エラー対応
						{
							// An exact multiple of the height moves back exactly that many rows;
							// otherwise one more row. Example: offset 70, height 50, retu 2 gives
							// idx -4 and remainder -30, which steps back toward 0.
							if (tmp % win_height == 0)
							{
								drag_btn_idx[drag_id] = drag_btn_idx[drag_id] + (tmp * -1 / win_height) * retu;
							}
							else
							{
								drag_btn_idx[drag_id] = drag_btn_idx[drag_id] + (tmp * -1 / win_height) * retu - retu;
							}
							
							tmp = tmp % win_height - win_height;
							
							// A negative index wraps by adding all_idx, keeping the looped list in
							// range.
							if (drag_btn_idx[drag_id] < 0)
							{
								drag_btn_idx[drag_id] += drag_btn_list_all_num[drag_id];
	
							}

							drag_btn_hosei_addy[drag_id] = for_mv_y;
							drag_btn_hoseiy[drag_id] = tmp % win_height;	//サイズ外を 縦に 0 へ
							oy = drag_btn_hoseiy[drag_id];
							
							move_start = 1;
						}
					}
				}
				else
				{
					move_start = 1;
				}
			}
		}

		else if (drag_btn_hoseix[drag_id] != 0 || drag_btn_hoseiy[drag_id] != 0)	//ドラッグ補正
		{
			// A touch during the snap cancels it in the same way, with set_roll_key 2, so the
			// remaining offset is kept rather than lost.
			if (drag_start_x[drag_id] != -1 || drag_start_y[drag_id] != -1)
			{
				move_start = 1;
				set_roll_key = 2;
				
				for_add_x = drag_btn_hoseix[drag_id];		//最終補正を適用項目に近付けるため
				for_add_y = drag_btn_hoseiy[drag_id];

				drag_btn_hoseix[drag_id] = 0;
				drag_btn_hoseiy[drag_id] = 0;
				drag_btn_hosei_addx[drag_id] = 0;
				drag_btn_hosei_addy[drag_id] = 0;

				drag_btn_select_roll_cnt[drag_id] = 0;
			}
			else
			{
				if (drag_btn_hoseix[drag_id] != 0)
				{
					// The horizontal snap moves 10 px per frame. It ends when the offset is under
					// 10 px or reaches a full item width. Example: -50 steps through -40, -30,
					// -20, -10 and then 0.
					drag_btn_hoseix[drag_id] += drag_btn_hosei_addx[drag_id];
					t = drag_btn_hoseix[drag_id];
					if (t < 0) t *= -1;
					
					if (t < 10 || t >= win_width)
					{
						drag_btn_hoseix[drag_id] = 0;
						drag_btn_hosei_addx[drag_id] = 0;
					}
					ox = drag_btn_hoseix[drag_id];
					move_start = 1;
				}
				
				if (drag_btn_hoseiy[drag_id] != 0)
				{
					drag_btn_hoseiy[drag_id] += drag_btn_hosei_addy[drag_id];
					work = drag_btn_hoseiy[drag_id];
					if (work < 0) work *= -1;
					
					t = drag_btn_hosei_addy[drag_id];
					if (t < 0) t *= -1;
		
					// The vertical snap ends once the offset is smaller than one step or at least
					// a full item height, so a step of 1 can end only at exactly 0.
					if (work < t || work >= win_height)	
					{
						drag_btn_hoseiy[drag_id] = 0;
						drag_btn_hosei_addy[drag_id] = 0;
					}

					oy = drag_btn_hoseiy[drag_id];
					move_start = 1;
				}
			}
		}
		
		//ドラッグリストのキーによる移動
		else
		{
			// A count left by a selection-driven scroll on the previous call is consumed here. The
			// stored selection is re-issued as KEY_DIR_4 input with add_x equal to it.
			if (drag_btn_select_roll_cnt[drag_id] > 0) //選択系からのスクロールデータ
			{
				drag_btn_select_roll_cnt[drag_id] = 0;

				add_x = drag_btn_select_idx[drag_id];
				drag_btn_stat[drag_id] = KEY_DIR_4;	//ここで入れないと以降の処理に移行してくれない
				
				idx = KEY_DIR_4; // リスト移動のアップデートを呼ぶ
			}

			//成功時ここから
			if (idx == 0 || 
				idx == KEY_DIR_4 && drag_btn_select_idx[drag_id] != -1 && (drag_btn_select_idx[drag_id] - 1 >= add_x || drag_btn_select_idx[drag_id] + 1 <= add_x)) //エラー対応
			{
				// Key bits 1 and 8 scroll by 10 px, with bit 1 scrolling positive and the other
				// negative. This happens only when no offset is already pending, so held keys do
				// not stack moves mid-slide.
				if ((key & 9) != 0 && ox == 0 && oy == 0) //キー
				{
					if ((key & 1) != 0)	//上
					{
						oy = 10;
					}
					else
					{
						oy = -10;
					}
					key_roll = 1;
				}
				else if (idx == KEY_DIR_4 && drag_btn_select_idx[drag_id] != -1) //移動キーでのスクロールの場合
				{
					if (drag_btn_select_idx[drag_id] - 1 >= add_x)
					{
						oy = 10;
					}
					else if (drag_btn_select_idx[drag_id] + 1 <= add_x)
					{
						oy = -10;
					}
					key_roll = 1;
					
					idx = 0;
					drag_btn_stat[drag_id] = idx;
					drag_btn_select_roll_cnt[drag_id] = 1; //移動量を取るための System.cs の告知カウンター
				}
				// The key or selection offset is converted to an index step and snap remainder the
				// same way as at inertia stop. The horizontal mode clamps, and the vertical mode
				// wraps.
				if (ox != 0 || oy != 0)
				{
					tmp = ox;//
					tmp_y = oy;
					oy = 0;
					ox = 0;

					if (drag_btn_mode[drag_id] == 0)//左右
					{
						if (tmp < 0 && drag_btn_idx[drag_id] < all_idx-gyo)
						{
							drag_btn_idx[drag_id] = drag_btn_idx[drag_id] + (tmp * -1 / win_width);
							
							if (drag_btn_idx[drag_id] > all_idx-gyo)
							{
								drag_btn_idx[drag_id] = all_idx-gyo;
							}
							else
							{
								if (tmp * -1 % win_width > win_width / 2)	//端数がある場合の調整
								{
									drag_btn_idx[drag_id] += 1;
									tmp = win_width + tmp % win_width;
									drag_btn_hosei_addx[drag_id] = -10;
								}
								else
								{
									drag_btn_hosei_addx[drag_id] = 10;
								}
									
								drag_btn_hoseix[drag_id] = tmp % win_width;	//サイズ外を 横に 0 へ
								ox = drag_btn_hoseix[drag_id];
								move_start = 1;
							}
						}
						//横方向 右修正
						else if (tmp > 0 && drag_btn_idx[drag_id] > 0)
						{
							drag_btn_idx[drag_id] = drag_btn_idx[drag_id] + (tmp * -1 / win_width - 1);
							
							tmp = tmp % win_width - win_width;
							
							if (drag_btn_idx[drag_id] < 0)
							{
								drag_btn_idx[drag_id] = 0;
	
							}
							else
							{
								if (tmp * -1 % win_width > win_width / 2)	//端数がある場合の調整
								{
									drag_btn_idx[drag_id] += 1;
									tmp = win_width + tmp % win_width;
									drag_btn_hosei_addx[drag_id] = -10;
								}
								else
								{
									drag_btn_hosei_addx[drag_id] = 10;
								}
									
								drag_btn_hoseix[drag_id] = tmp % win_width;	//サイズ外を 0 へ
								ox = drag_btn_hoseix[drag_id];
								move_start = 1;
							}
						}
					}
					else		//上下
					{
						if (tmp_y < 0)
						{
							drag_btn_idx[drag_id] = drag_btn_idx[drag_id] + (tmp_y * -1 / win_height) * retu;
							
							// For key scrolls, any partial row rounds up. Example: oy -10, height
							// 50, retu 1 gives idx +1 and remainder 40, which slides back to 0, so
							// the next row eases into place.
							if (tmp_y * -1 % win_height > win_height / 2 || key_roll != 0)	//端数がある場合の調整 or キーから入力が来ている場合
							{
								if (tmp_y % win_height != 0)	/* エラー対応 */		//縦に並んで居る列内での行だったら切り上げを無効
								{
									drag_btn_idx[drag_id] += retu;
								}
								
								//idx 丸める
								if (drag_btn_idx[drag_id] >= drag_btn_list_all_num[drag_id])
								{
									drag_btn_idx[drag_id] -= drag_btn_list_all_num[drag_id];
								}

								tmp_y = win_height + tmp_y % win_height;
								drag_btn_hosei_addy[drag_id] = -10;
							}
							else
							{
								drag_btn_hosei_addy[drag_id] = 10;
							}
							
							drag_btn_hoseiy[drag_id] = tmp_y % win_height;	//サイズ外を 縦に 0 へ
							oy = drag_btn_hoseiy[drag_id];
							move_start = 1;
						}
						else if (tmp_y > 0)
						{
							if (tmp_y % win_height == 0)
							{
								drag_btn_idx[drag_id] = drag_btn_idx[drag_id] + (tmp_y * -1 / win_height) * retu;
							}
							else
							{
								drag_btn_idx[drag_id] = drag_btn_idx[drag_id] + (tmp_y * -1 / win_height) * retu - retu;
							}
							
							tmp_y = tmp_y % win_height - win_height;
							
							if (drag_btn_idx[drag_id] < 0)
							{
								drag_btn_idx[drag_id] += drag_btn_list_all_num[drag_id];
							}

							// The downward key scroll never rounds up. Example: oy 10, height 50
							// gives idx -1 and remainder -40, stepping +10.
							if (tmp_y * -1 % win_height > win_height / 2 && key_roll == 0)	//端数がある場合の調整
							{
								drag_btn_idx[drag_id] += retu;
								tmp_y = win_height + tmp_y % win_height;
								drag_btn_hosei_addy[drag_id] = -10;
							}
							else
							{
								drag_btn_hosei_addy[drag_id] = 10;
							}
							
							drag_btn_hoseiy[drag_id] = tmp_y % win_height;	//サイズ外を 縦に 0 へ
							oy = drag_btn_hoseiy[drag_id];
							move_start = 1;
						}
					}
				}
			}
			else if (idx >= 2 && idx <= KEY_DIR_3) //ドラッグ(タッチ)
			{
				// Inputs from 2 to KEY_DIR_3 are drag inputs and only request the offset
				// calculation below.
				move_start = 3;	//加速するための情報が無く、ほとんど意味をなしていないが...とりあえず
			}
			else if (idx == 1) //慣性(リターン)						//慣性では PAD での動作をこの if を使って抑止しているので注意
			{
				// Input 1 marks a drag start, which enables the drag start corrections in the
				// clamp code below.
				move_start = 2;//ドラッグしはじめ
			}
			else if (idx == KEY_DIR_4)
			{
				// This is the only place select_idx leaves -1, so the return value is the chosen
				// item index.
				select_idx = add_x; //選択
			}
		}

//--- 適用
		if (set_roll_key != 0)
		{
			tmp = for_add_x;//
			tmp_y = for_add_y;
			move_start = 1;//

			if (drag_btn_mode[drag_id] == 0)//左右
			{
				drag_btn_idx[drag_id] = drag_btn_idx[drag_id] + (tmp * -1 / win_width);
				ox = tmp % win_width;
				
				drag_ctrl_start_pos_set(drag_id, -ox, 0);
			}
			else		//上下
			{

				drag_btn_idx[drag_id] = drag_btn_idx[drag_id] + (tmp_y * -1 / win_height) * retu;
				oy = tmp_y % win_height;

				drag_ctrl_start_pos_set(drag_id, 0, -oy);
			}
			

			//idx 丸める
			if (drag_btn_idx[drag_id] >= drag_btn_list_all_num[drag_id])
			{
				drag_btn_idx[drag_id] -= drag_btn_list_all_num[drag_id];
			}
			else if (drag_btn_idx[drag_id] < 0)
			{
				drag_btn_idx[drag_id] += drag_btn_list_all_num[drag_id];
			}
			
			// The status is set to the drag mode, so drawing treats the list as mid-drag.
			drag_btn_stat[drag_id] = drag_mode[drag_id];	//ドラッグ中のマークを点ける
		}
		// The offset is split into add_y (an item shift used only for drawing) and ox/oy (a pixel
		// remainder). drag_btn_idx itself is not changed except when clamped at an end.
		if (move_start != 0)
		{
			tmp = ox;//
			t = oy;//

			if (drag_btn_mode[drag_id] == 0)//左右
			{
				if (ox < 0)
				{
					add_y = ox * -1 / win_width;
					ox = ox % win_width;

					// If the horizontal drag would pass the last full page, it clamps to
					// all_idx-gyo and drops the offset.
					if (drag_btn_idx[drag_id] + add_y >= all_idx - gyo)
					{
						ox = 0;
						drag_btn_idx[drag_id] = all_idx - gyo;
						add_y = 0;

						if (move_start == 2) /* ありえないはずだが、ドラッグから慣性に移行した際に本来0になる座標が */
						{                    /* 抜けている場合のエラー対処コード                                      */
							drag_start_x[drag_id] = tmp + drag_start_x[drag_id];
							drag_start_y[drag_id] = t + drag_start_y[drag_id];
						}
					}
				}
				else if (ox > 0)
				{
					add_y = ox * -1 / win_width - 1;
					ox = ox % win_width - win_width;

					if (drag_btn_idx[drag_id] + add_y < 0)
					{
						ox = 0;
						drag_btn_idx[drag_id] = 0;
						add_y = 0;
						if (move_start == 2) /* ありえないはずだが、ドラッグから慣性に移行した際に本来0になる座標が */
						{                    /* 抜けている場合のエラー対処コード                                      */
							drag_start_x[drag_id] = tmp + drag_start_x[drag_id];
							drag_start_y[drag_id] = t + drag_start_y[drag_id];
						}
					}
				}

				// Inputs 10 to KEY_DIR_SC_DN start leftward inertia at 30 px per frame, and input
				// 11 doubles it. Inputs 2 to 5 start rightward inertia, and input 3 doubles it.
				// Each seeds the accumulator with the current offset.
				if (idx >= 10 && idx <= KEY_DIR_SC_DN)   //測ってみたところ、ドラッグ中は FPS に変化は無くても実際の充填（スクリーン上）にラグが発生していた
				{                                                   //ようは Scroll_Y()　SetScreenPos() の Lock,Unlock に時間がかかっていると思われる 
					drag_btn_spdx[drag_id] = -3 * 10;	//移動量補正
					if (idx == 11) drag_btn_spdx[drag_id] *= 2;
					drag_btn_addx[drag_id] = tmp;
				}
				else if (idx >= 2 && idx <= 5)
				{
					drag_btn_spdx[drag_id] = 3 * 10;	//移動量補正
					if (idx == 3) drag_btn_spdx[drag_id] *= 2;
					drag_btn_addx[drag_id] = tmp;
				}
			}
			else		//上下
			{
				if (oy < 0)
				{
					add_y = oy * -1 / win_height * retu;
					oy = oy % win_height;

					// Example: all_idx 7, retu 2 gives work 8.
					work = (all_idx + (retu - 1)) / retu * retu;	//last idx を行で切り上げた物

					if (drag_btn_spdx[drag_id] != 0 || drag_btn_spdy[drag_id] != 0)
					{
						// Only during inertia: when the move would reach work-(gyo-gyo/2)*retu
						// from at least a row below, the list stops there. Example: work 8, gyo 5,
						// retu 2 gives stop index 2.
						if (drag_btn_idx[drag_id] + add_y >= work - (gyo - (gyo / 2)) * retu && drag_btn_idx[drag_id] < work - (gyo - (gyo / 2)) * retu-retu)//このゲームだけかもしれないが、リスト終端で引っ掛かってしまう対策
						{
							oy = 0;
							drag_btn_idx[drag_id] = work - (gyo - (gyo / 2)) * retu;
							add_y = 0;
							drag_btn_addy[drag_id] = 0;
							drag_btn_spdy[drag_id] = 0;
							if (move_start == 2) /* ありえないはずだが、ドラッグから慣性に移行した際に本来0になる座標が */
							{                    /* 抜けている場合のエラー対処コード                                       */
								drag_start_x[drag_id] = tmp + drag_start_x[drag_id];
								drag_start_y[drag_id] = t + drag_start_y[drag_id];
							}
						}
					}
				}
				else if (oy > 0)
				{
					add_y = oy * -1 / win_height * retu - retu;
					oy = oy % win_height - win_height;

					// During downward inertia, going below -(gyo/2*retu) jumps to all_idx minus
					// that amount. Example: gyo 5, retu 2, all_idx 8 gives index 4.
					if ((drag_btn_spdx[drag_id] != 0 || drag_btn_spdy[drag_id] != 0) &&
						drag_btn_idx[drag_id] + add_y < (gyo / 2 * retu) * -1)
					{
						oy = 0;
						drag_btn_idx[drag_id] = (gyo / 2 * retu) * -1 + all_idx;
						add_y = 0;
						drag_btn_addy[drag_id] = 0;
						drag_btn_spdy[drag_id] = 0;
						if (move_start == 2) /* ありえないはずだが、ドラッグから慣性に移行した際に本来0になる座標が */
						{                    /* 抜けている場合のエラー対処コード                                      */
							drag_start_x[drag_id] = tmp + drag_start_x[drag_id];
							drag_start_y[drag_id] = t + drag_start_y[drag_id];
						}
					}
				}

				// Inputs 6 to 9 start upward inertia at 20, 30, 40 or 50 px per frame, and inputs
				// 14 to KEY_DIR_3 start downward inertia. Example: idx 7 gives -30*65535.
				if (idx >= 6 && idx <= 9)
				{
					drag_btn_spdy[drag_id] = -(20 + (idx-6) * 10) * 65535;	//タッチの時のスピードはこの値を移動量増幅の指標として使う
					drag_btn_addy[drag_id] = t;
				}
				else if (idx >= 14 && idx <= KEY_DIR_3)
				{
					drag_btn_spdy[drag_id] = (20 + (idx-14) * 10) * 65535;	//同上
					drag_btn_addy[drag_id] = t;
				}
			}
		}

//---
		list_start = drag_btn_idx[drag_id];

		// The selected list index is updated only when no pixel offset is showing. It wraps once
		// past all_idx.
		if (ox == 0 && oy == 0)
		{
			list_idx = list_start + drag_btn_select_idx[drag_id];
			if (list_idx >= all_idx)
			{
				list_idx = list_idx - all_idx;
			}
		}

		// These three values pass this frame's item shift and pixel offset to
		// dram_button_draw_ctrl.
		drag_btn_add_idx[drag_id] = add_y;
		drag_btn_add_posx[drag_id] = ox;
		drag_btn_add_posy[drag_id] = oy;
		
		return select_idx;
	}

//描画用

	//DramButtonDrawCtrl で渡したリストパラメータにより計算された座標が返ってくる
	private int dram_button_draw_ctrl(int drag_id, ref int x, ref int y, ref int list_start)//描画用
	{
		int i;
		int flg = 0;
		
		int idx;
		
		int all_idx;
		int retu;
		int gyo;

		int move_x;
		int move_y;

		GameLib gp = gameLibWork;
		
		// With no list control, the position and list_start are left as passed in.
		if (drag_set_flg[drag_id] == 0)//リスト制御無しは終了。何もせずに戻る。
		{
			return 0;
		}

		all_idx = drag_btn_list_all_num[drag_id];
		retu = drag_btn_retu[drag_id];
		gyo = drag_btn_gyo[drag_id];

		idx = drag_btn_idx[drag_id];
		
		idx += drag_btn_add_idx[drag_id];
//---

		if (drag_btn_mode[drag_id] == 0)	//左右
		{
			i = gyo;
			if (drag_btn_add_posx[drag_id] != 0 || drag_btn_add_posy[drag_id] != 0 ||
				drag_btn_hoseix[drag_id] != 0 || drag_btn_hoseiy[drag_id] != 0 ||
				drag_btn_spdx[drag_id] != 0 || drag_btn_spdy[drag_id] != 0)
			{
				i++;
			}
		}
		else	//上下
		{
			i = gyo * retu;
			if (drag_btn_add_posx[drag_id] != 0 || drag_btn_add_posy[drag_id] != 0 ||
				drag_btn_hoseix[drag_id] != 0 || drag_btn_hoseiy[drag_id] != 0 ||
				drag_btn_spdx[drag_id] != 0 || drag_btn_spdy[drag_id] != 0)
			{
				i += retu;
			}
		}
		
		move_x = 0;
		move_y = 0;

		// The list counts as moving while the status is 1, inertia speed is nonzero, or a snap
		// remainder is pending. Only the axis of the list's mode is offset.
		if (drag_btn_stat[drag_id] == 1 || drag_btn_spdx[drag_id] != 0 ||
			drag_btn_spdy[drag_id] != 0 || drag_btn_hoseix[drag_id] != 0 || drag_btn_hoseiy[drag_id] != 0)
		{
			if (drag_btn_mode[drag_id] == 0)	//左右
			{
				move_x = drag_btn_add_posx[drag_id];
			}
			else		//上下
			{
				move_y = drag_btn_add_posy[drag_id];
			}
			flg = 1;
		}
		
		if (flg != 0 || drag_btn_stat[drag_id] == 1)	//タッチパネル dummy flg が1
		{
			// The caller's base position gets the pixel offset computed in dram_button_ctrl, and
			// list_start includes that frame's whole-item shift.
			x = x + move_x;
			y = y + move_y;
			
			list_start = drag_btn_idx[drag_id] + drag_btn_add_idx[drag_id];

			return 1;
		}
		
		// When at rest, the committed index is returned and the position is unchanged.
		list_start = drag_btn_idx[drag_id];
		
		return 0;
	}
#region 再計算した物の書き出し
	public int flick_chk(int key_idx, int x, int y, int wh, int ht, int st_x, int st_y, int st_wh, int st_ht)
	{
		// key_idx is an analog key code, and subtracting KEY_DIR_ANA_ALL gives the slot used in
		// the flick arrays.
		int i = key_idx - KEY_DIR_ANA_ALL; 
		int j, k;
		int flick = -1;

		// The end flag is cleared on every call, so it is 1 only for the call that sees the
		// release.
		flick_end_flg = 0;

		// Any movement pad input cancels a flick in progress.
		if ((gameLibWork.joy & DEF_KEY_MOVE) != 0)
		{
			flick_start_x[i] = -1;
			flick_start_y[i] = -1;
			flick_time[i] = 0;
			return -1;
		}
		
		if (touch_pos_x[0] != -1)
		{
			j = touch_pos_x[0];
			k = touch_pos_y[0];
			
			// The press is tested against the start region in screen coordinates less
			// screen_ofx/ofy. The start point is recorded only when the timer is 0, so sliding
			// within the region keeps the first point.
			if (j - screen_ofx > st_x && j - screen_ofx < st_x + st_wh && k - screen_ofy> st_y && k - screen_ofy < st_y + st_ht)
			{
				if (flick_time[i] == 0)
				{
					flick_start_x[i] = j;
					flick_start_y[i] = k;
				}
				flick_time[i] = 1;
			}
			else if (flick_time[i] < 10)
			{
				flick_time[i]++;
			}
		}
		else
		{
			// On release, the start point is compared with the last touch point. A move beyond
			// KEY_DIR_6 pixels on either axis gives a direction code.
			if (flick_start_x[i] >= 0 &&
				flick_time[i] < 10 &&
				last_touch_pos_x[0] != -1)
			{
				j = flick_start_x[i] - last_touch_pos_x[0];
				if (j < 0) j *= -1;
				k = flick_start_y[i] - last_touch_pos_y[0];
				if (k < 0) k *= -1;
				
				if (j > KEY_DIR_6 || k > KEY_DIR_6)
				{
					// The larger axis wins. x gives 2 when the end is at or left of the start and
					// 0 when it is right; y gives 1 when the end y is at or above the start y and
					// 3 when it is greater. Example: start (100,100), end (60,110) gives 2 if 40
					// exceeds KEY_DIR_6.
					if (j >= k)//かなり適当で使えないかも
					{
						flick = 2;
						if (flick_start_x[i] - last_touch_pos_x[0] < 0) flick = 0;
					}
					else
					{
						flick = 1;
						if (flick_start_y[i] - last_touch_pos_y[0] < 0) flick = 3;
					}
				}
				// The end flag is set on any release that started in the region in time, even
				// without a direction.
				flick_end_flg = 1;
			}
			
			flick_start_x[i] = -1;
			flick_start_y[i] = -1;
			flick_time[i] = 0;
		}

		return flick;
	}
#endregion

	void key_buf_clear()
	{
		shared_data.analog_key_dir_flg = 0;
		shared_data.analog_key_dir_flg_old = 0;
		shared_data.analog_key_dir_idx_old = 0;

		sys_key_old_cnt = 0;		//UpSysKeyBuff 起動中のオールリターンチェック
		sys_key_old_cnt_w = 0;		//UpSysKeyBuff 起動中のオールリターンチェック
		
		touch_ctrl_init();
		
		// Each on-buffer starts at 0 and each off-buffer at -1 for the two buffer slots.
		sys_on_key_buff[0] = 0;
		sys_off_key_buff[0] = -1;

		sys_on_key_buff[1] = 0;
		sys_off_key_buff[1] = -1;

		last_sys_key_buff[0] = 0;			//最終入力タイム
		last_sys_key_buff[1] = 0;

		up_sys_key_buff[0] = 0;
		up_sys_key_buff[1] = 0;

		sys_key_buff_idx = 0;

		{
			// Every key work slot gets its button mapping, analog values, move settings,
			// procedures and set index reset. -1 marks an unset button or move entry.
			for (int i = 0; i < KEY_ALL_WORK_IDX; i++)
			{
				for (int j = 0; j < 8; j++)
				{
					sys_button_key[i, j] = -1;
				}

				sys_key_ana[i, 0] = 0;
				sys_key_ana[i, 1] = 0;
				
				for (int j = 0; j < 3; j++)
				{
					for (int k = 0; k < 2; k++)
					{
						sys_button_set_move[i, j, k] = -1;
					}
				}
				
				sys_key_proc[i] = 0;
				sys_key_draw_proc[i] = 0;

				sys_button_set_idx[i] = -1;
				
				sys_button_key[i, KEY_DIR_SC_UP] = -1;	//スクリーンショットは通常設定が無い
			}
		}

		for (int i = 0; i < 3; i++)
		{
			// The old move positions return to -1 so the next comparison starts fresh.
			old_mv_x[i] = -1;
			old_mv_y[i] = -1;

			old_mv_x2[i] = -1;		//minidx 比較用のワーク
			old_mv_y2[i] = -1;
		}
	}

	//ダブルタッチ判定の初期化
	private void double_touch_init(bool mode)
	{
		// mode enables or disables detection. Clearing the per-finger timers and states means no
		// earlier tap can pair with the next one.
		double_touch_chk_flg = mode;
		for (int i = 0; i < 3; i++)
		{
			double_touch_chk_time[i] = 0f;
			double_touch_stat[i] = 0;
		}
	}

	//tid が範囲外の場合は全タッチを調べる
	private bool double_touch_chk(int tid)
	{
		bool ret = false;

		if (double_touch_chk_flg)
		{
			// Finger ids 0 to 2 check that finger only; any other value checks all three.
			if (tid >= 0 && tid < 3)
			{
				if (double_touch_stat[tid] == 2)
				{
					ret = true;
				}
			}
			else
			{
				for (int i = 0; i < 3; i++)
				{
					if (double_touch_stat[i] == 2)
					{
						ret = true;
						break;
					}
				}
			}
		}
		return ret;
	}

	private void double_touch_ctrl()
	{
		if (double_touch_chk_flg)
		{
			int i;
			for (i = 0; i < 3; i++)
			{
				// State 2 is reset at the start of each frame, so a double tap is reported for a
				// single frame.
				if (double_touch_stat[i] == 2)
				{
					double_touch_stat[i] = 0;
				}
			}

			int tid;
			int loop_num;
			int touch_num = loop_num = Input.touchCount;
			// With no touches, a mouse button via IsButtonDownSoftKey counts as finger 0 beginning
			// a touch.
			if (touch_num == 0 && IsButtonDownSoftKey(108, true))	//タッチが無い場合はマウス入力を 1 タッチとして扱う
			{
				loop_num = 1;
			}

			for (i = 0; i < loop_num; i++)
			{
				bool began;
				if (touch_num == 0)
				{
					tid = 0;
					began = true;
				}
				else
				{
					Touch touch = Input.GetTouch(i);
					tid = touch.fingerId;
					began = touch.phase == TouchPhase.Began;
				}

				// Only finger ids below 3 are tracked, matching the three-element arrays.
				if (tid < 3)
				{
					if (double_touch_stat[tid] == 1)
					{
						// A second Began within 0.3 s of the first (real time, unaffected by time
						// scale) makes a double tap. Within the window, other phases leave state 1
						// waiting.
						if (Time.realtimeSinceStartup - double_touch_chk_time[tid] < 0.3f)
						{
							if (began)
							{
								double_touch_stat[tid] = 2;
								double_touch_chk_time[tid] = 0f;
							}
						}
						else
						{
							// Once the window has expired, a new touch restarts it from now;
							// otherwise the state is cleared.
							double_touch_stat[tid] = (byte)(began ? 1 : 0);
							double_touch_chk_time[tid] = Time.realtimeSinceStartup;
						}
					}
					else if (began)
					{
						double_touch_stat[tid] = 1;
						double_touch_chk_time[tid] = Time.realtimeSinceStartup;
					}
				}
			}
		}
	}

	private void dim_key_work_init()
	{
		//ここが代入される前に呼ばれると落ちる
		for (int i = 0; i < 10; i++)
		{
			// Each of the 10 columns gets 10 rows, so cursor x and y must stay within 0 to 9.
			check_key_dim_tbl[i] = new int[10];
		}
	}

	private void dim_key_work_free()
	{
		for (int i = 0; i < 10; i++)
		{
			// After this, check_dim_csr_idx needs dim_key_work_init again before it can index the
			// table.
			check_key_dim_tbl[i] = null;
		}
	}

	private void dim_key_reset()
	{
		// Only the key flag, wait and cursor movement are cleared here; the table and cursor
		// position are kept.
		sys_key_flg = sys_key_wait = 0;
		
		sys_menu_csr_add_x = sys_menu_csr_add_y = 0;
		sys_menu_csr_add_x_old = sys_menu_csr_add_y_old = 0;
	}
	private void check_dim_key_init()
	{
		check_key_dim_sx = check_key_dim_sy = 0;

		// 9999 and -1 serve as "no candidate yet" markers, so the first real distance compared is
		// smaller.
		check_key_dim_min_x = 9999;
		check_key_dim_min_y = 9999;
		check_key_dim_min_idx = -1;

		sys_menu_csr_select = 0;

		sys_menu_csr_add_x = 0;
		sys_menu_csr_add_y = 0;
		sys_menu_csr_add_x_old = sys_menu_csr_add_y_old = 0;

		check_dim_key_csr_init();

		dim_key_flg = 0;
		
		// Both the button number and its trigger start at -1, meaning none.
		icade_btn_num = icade_btn_num_trg = -1;
		
		icade_cur_snd_ok = 1;
		icade_cur_loop_typ = 0;
		
		menu_ok_wait = 0;
	}

	private void check_dim_key_csr_init()
	{
		check_dim_key_csr_x = check_dim_key_csr_y = 0;
		// A cursor number of -1 means no pending cursor placement; check_dem_key_csr_pos_set sets
		// it together with a wait count.
		check_dim_key_csr_num = -1;
		check_dim_key_csr_num_chg_wait = 0;
	}
	private void check_dem_key_csr_pos_set(int num, int wait)
	{
		check_dim_key_csr_num = num;
		check_dim_key_csr_num_chg_wait = wait;
	}
	private int check_dim_csr_idx()
	{
		int i;
		
		//ここでキーの書き出し
		i = check_key_dim_tbl[check_dim_key_csr_x][check_dim_key_csr_y];
		// The table cell gives a key work slot, and that slot's KEY_DIR_SC_UP button entry is
		// returned. key_buf_clear sets that entry to -1.
		i = (int)sys_button_key[i, KEY_DIR_SC_UP];
		
		return i;
	}
}
