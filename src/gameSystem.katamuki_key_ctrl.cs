/*
 * Turns buffered touch events, tilt-sensor readings and back/menu key events into per-frame key
 * bit masks. sys_touch_ctrl swaps a two-slot touch buffer and replays its on/move/off events into
 * the button handlers. key_ctrl then builds the frame's key state from the soft-label flags, the
 * analog pad flags and sys_key_ctrl, and passes it through _key_set and _key_make to get press and
 * release triggers. The tilt path captures a base angle over several frames and then compares each
 * new reading against it. Back and menu events only queue trigger bits, which _key_make consumes
 * once.
 */
using UnityEngine;

public partial class gameSystem {
	// Fields first used in this file (their declarations were missing).
	KATAMUKI_KEY _katamuki_key_work = new KATAMUKI_KEY();
	/// <summary>
	/// An x of 9999 marks "no reading yet". init_wait counts the sensor_ctrl calls that still
	/// refresh the base angle.
	/// </summary>
	KATAMUKI _sys_katamuki = new KATAMUKI();
	/// <summary>
	/// Latest raw reading, which sys_katamui_sensor_ctrl compares against the base.
	/// </summary>
	KATAMUKI _sys_now_katamuki = new KATAMUKI();
	static int back_enable_flg;
	/// <summary>
	/// Sized 7, but the drag helpers here touch only indices 0..2.
	/// </summary>
	int[] drag_reset_flg = new int[7];
	int[] drag_time = new int[7];
	int key_ctrl_move_flg;
	int key_reset_buff_idx;
	int key_up_down_flg;
	long old_key;
	/// <summary>
	/// Key bits from releases handled outside play mode. Cleared at the start of every
	/// sys_touch_ctrl.
	/// </summary>
	long out_key_work;
	int sensor_data_in;
	/// <summary>
	/// Index (0 or 1) of the touch buffer being processed this frame. The other buffer receives new
	/// events.
	/// </summary>
	int sys_touch_now_idx;
	int[] sys_touch_off_cnt = new int[2];
	/// <summary>
	/// Handles a touch release at (x, y). It first looks for a button rectangle that contains the
	/// point. If none does, it uses the button remembered for this touch slot. If neither exists,
	/// it releases every nearby button. mode 0 only records the key bit; any other mode runs the
	/// button's handler and updates the off/up buffers.
	/// </summary>
	public void sys_key_button_off(int x, int y, int mode) {
		int i, j, k, hit_no, hit_pri_no;
		// Touch slot for this pointer. -1 means no slot matched, and the method does nothing.
		int idx = touch_posi_idx_chk(x, y, mode);

		if(idx == -1) return;//IDがない場合は戻る

		if(shared_data.sys_key_req_wait != 0) return;//画面遷移中は戻る

		j = x;
		k = y;

		if(mode != 0) {//プレイ中のみ
			sys_buton_old_posi[idx, 0] = j;
			sys_buton_old_posi[idx, 1] = k;
		}

		hit_no = -1;
		hit_pri_no = -1;
		// Rectangles are inclusive on both edges: a button at x=100 with width 50 covers x
		// 100..150. Rows whose x is -1 are unused. The loop stops at the first hit, so lower
		// indices win on overlap.
		for(i = 0; (i < KEY_ALL_WORK_IDX)&&(hit_no == -1); i ++) {
			if(sys_button_key[i, 0] != -1) {
				if( (sys_button_key[i, 0] <= j)&&(j <= sys_button_key[i, 0] + sys_button_key[i, 2]) &&
				    (sys_button_key[i, 1] <= k)&&(k <= sys_button_key[i, 1] + sys_button_key[i, 3])) {
					hit_no = i;
					hit_pri_no = i;
				}
			}
		}
		

		// Column OLD_BUTN of the slot's old position holds the button this touch was last on.
		if(hit_no == -1) hit_no = sys_buton_old_posi[idx, OLD_BUTN];
		
		// No button at all: release every button whose edges are closer than 160 on both axes.
		// sub_x or sub_y stays 9999 when the point lies within that axis span. For example, with a
		// button spanning x 100..150 and y 200..260, a touch at (170,280) gives 20/20 and is
		// released, while (120,280) keeps sub_x 9999 and is skipped.
		if(hit_no == -1) {
			for(i = 0; i < KEY_ALL_WORK_IDX; i ++) {
				if(sys_button_key[i, 0] != -1) {
					int sub_x, sub_y;
					sub_x = 9999;
					sub_y = 9999;
					if(j < sys_button_key[i, 0]) {
						sub_x = (int)(sys_button_key[i, 0] - j);
					} else if(j > sys_button_key[i, 0] + sys_button_key[i, 2]) {
						sub_x = (int)(j - (sys_button_key[i, 0] + sys_button_key[i, 2]));
					}
					if(k < sys_button_key[i, 1]) {
						sub_y = (int)(sys_button_key[i, 1] - k);
					} else if(k > sys_button_key[i, 1] + sys_button_key[i, 3]) {
						sub_y = (int)(k - (sys_button_key[i, 1] + sys_button_key[i, 3]));
					}
					
					if((sub_x < 160) && (sub_y < 160)) {//操作範囲外はタッチ判定しないようにする
						sys_button_set_move[i, 1, 0] = x;
						sys_button_set_move[i, 1, 1] = y;
						sys_button_set_move[i, 2, 0] = x;
						sys_button_set_move[i, 2, 1] = y;
						switch(sys_key_proc[i]) {
						default:
						case KEY_PROC_NON:
							break;
						case KEY_PROC_MENU:
							key_on_proc_menu(i, SYS_KEY_BUTTON_OFF);
							break;
						case KEY_PROC_NORMAL:
							key_on_proc(i, SYS_KEY_BUTTON_OFF);
							break;
						case KEY_PROC_ANA:
							key_on_proc_ana(i, SYS_KEY_BUTTON_OFF);
							break;
						}
						// Merges the button's own bit with any bits held for this touch slot into
						// the current off buffer. The slot bits are then zeroed so they are
						// reported only once.
						sys_off_key_buff[(int)sys_key_buff_idx] |= key_idx_flg_tbl[i] | last_sys_key_buff[idx];

						last_sys_key_buff[idx] = 0x00000000;

						sys_button_set_idx[i] = -1;

						sys_buton_old_posi[idx, OLD_BUTN] = -1;
					}
				}
			}
			// This path returns without calling touch_posi_idx_free, unlike the hit path below.
			return ;
		}
		
		if(hit_no != -1) {
			i = hit_no;
			if (idx != -1) {
				// The touch slot is released only when a button was resolved.
				touch_posi_idx_free(idx);
			}
			
			if(mode != 0) {//プレイ中のみ
				sys_button_set_move[i, 1, 0] = x;
				sys_button_set_move[i, 1, 1] = y;
				sys_button_set_move[i, 2, 0] = x;
				sys_button_set_move[i, 2, 1] = y;
				
				switch(sys_key_proc[i]) {
				default:
				case KEY_PROC_NON:
					break;
				case KEY_PROC_MENU:
					key_on_proc_menu(i, SYS_KEY_BUTTON_OFF);
					break;
				case KEY_PROC_NORMAL:
					key_on_proc(i, SYS_KEY_BUTTON_OFF);
					break;
				case KEY_PROC_ANA:
					key_on_proc_ana(i, SYS_KEY_BUTTON_OFF);
					break;
				}

				sys_off_key_buff[(int)sys_key_buff_idx] |= key_idx_flg_tbl[i] | last_sys_key_buff[idx];
				last_sys_key_buff[idx] = 0x00000000;
				
				sys_button_set_idx[i] = -1;

				sys_buton_old_posi[idx, OLD_BUTN] = -1;

				// Only a direct rectangle hit adds to up_sys_key_buff. A release resolved through
				// the remembered button does not.
				if( hit_pri_no >= 0 ) {
					up_sys_key_buff[idx] |= key_idx_flg_tbl[i];
				}
			}
			else {
				// Outside play mode no handler runs. The bit is only collected for the frame.
				out_key_work |= key_idx_flg_tbl[hit_no];
			}
		}
	}
	/// <summary>
	/// Resets the tilt state: all angles go to 0, the dead zones are stored, and positions get the
	/// 9999 sentinel. It ends with one sensor_ctrl pass, which clears _katamuki_key and returns
	/// early while sensor_data_in is 0.
	/// </summary>
	public void sys_katamuki_init(int asobix, int asobiy) {
		int i;
		
		i= 0;
		_sys_katamuki.x = 9999;
		_sys_katamuki.init_wait = 10;
		while((_sys_katamuki.x == 9999) && (i < 5000)) {
			i ++;
		}

		_katamuki_key_work.now_degx = 
		_katamuki_key_work.now_degy = 
		_katamuki_key_work.now_degz = 
		(short)0;
		_katamuki_key_work.base_degx = 
		_katamuki_key_work.base_degy = 
		_katamuki_key_work.base_degz = 
		(short)0;
		_katamuki_key_work.mv_degx = 
		_katamuki_key_work.mv_degy = 
		_katamuki_key_work.mv_degz = 
		(short)0;
		_katamuki_key_work._katamuki_key = 0;
		_katamuki_key_work._key_asobix = asobix;
		_katamuki_key_work._key_asobiy = asobiy;
		_katamuki_key_work._katamuki_key_pos.x = _katamuki_key_work._katamuki_key_pos.y = _katamuki_key_work._katamuki_key_pos.z = (float)9999;
		_katamuki_key_work._katamuki_key_pos_old.x = _katamuki_key_work._katamuki_key_pos_old.y = _katamuki_key_work._katamuki_key_pos_old.z = (float)9999;
		_katamuki_key_work._katamuki_key_move_spd.x = _katamuki_key_work._katamuki_key_move_spd.y = _katamuki_key_work._katamuki_key_move_spd.z = (float)0;
		_katamuki_key_work._katamuki_power_right_left = 0;
		_katamuki_key_work._katamuki_power_up_down = 0;
		sys_katamui_sensor_ctrl();
	}	
	
	/// <summary>
	/// Returns a Mathf.Atan2 result in radians (-π..π). The callers convert it to degrees.
	/// </summary>
	public float line_rad_get(int sx , int sy , int ex , int ey) {
		sx = ex - sx;
		sy = ey - sy;
		return(Mathf.Atan2((float)sx, (float)ey));
	}
	/// <summary>
	/// Scales each component by 1000 to integers and fills degxyz[0..2] with three Atan2 angles in
	/// whole degrees. degxyz needs at least three elements.
	/// </summary>
	public void sys_katamuki_deg_calc(KATAMUKI katamuki, short[] degxyz) {
		int x = (int)(katamuki.x * 1000);	//####とりあえず整数で計算させた実装にしとく
		int y = (int)(katamuki.y * 1000);
		int z = (int)(katamuki.z * 1000);
			
		int yp, zp, xp;
		if(x < 0) xp = -1; else xp = 1;
		if(y < 0) yp = -1; else yp = 1;
		if(z < 0) zp = -1; else zp = 1;
		
		//x
		degxyz[0] = (short)(line_rad_get(0 ,0 ,x ,yp * (int)Mathf.Sqrt(x * x + z * z) ) * 180 / PI);
		// Atan2 spans -180..180 degrees, so adding 180 shifts it to 0..360. For example, -90
		// becomes 90.
		degxyz[0] += 180;//値を0〜360完に変換する
		while(degxyz[0] < 0) degxyz[0] += 360;
		// The modulo folds 360, which comes from +180, back to 0, so results stay in 0..359.
		degxyz[0] %= 360;
		
		//y
		degxyz[1] = (short)(line_rad_get(0 ,0 ,x ,z ) * 180 / PI);
		degxyz[1] += 180;//値を0〜360完に変換する
		while(degxyz[1] < 0) degxyz[1] += 360;
		degxyz[1] %= 360;
		
		//z
 		degxyz[2] = (short)(line_rad_get(0 ,0 ,z ,y) * 180 / PI);
		degxyz[2] += 180;//値を0〜360完に変換する
		while(degxyz[2] < 0) degxyz[2] += 360;
		degxyz[2] %= 360;
	}
	/// <summary>
	/// Same scheme as sys_katamuki_deg_calc, but the x angle uses the raw y instead of the signed
	/// xz length. sensor_ctrl stores these values as the nor angles.
	/// </summary>
	public void sys_katamuki_deg_calc2(KATAMUKI katamuki, short[] degxyz) {
		int x = (int)(katamuki.x * 1000);	//####とりあえず整数で計算させた実装にしとく
		int y = (int)(katamuki.y * 1000);
		int z = (int)(katamuki.z * 1000);
			
		int yp, zp, xp;
		if(x < 0) xp = -1; else xp = 1;
		if(y < 0) yp = -1; else yp = 1;
		if(z < 0) zp = -1; else zp = 1;
		
		//x
		degxyz[0] = (short)(line_rad_get(0 ,0 ,x ,y) * 180 / PI);
		degxyz[0] += 180;//値を0〜360完に変換する
		while(degxyz[0] < 0) degxyz[0] += 360;
		degxyz[0] %= 360;
		
		//y
		degxyz[1] = (short)(line_rad_get(0 ,0 ,x ,z ) * 180 / PI);
		degxyz[1] += 180;//値を0〜360完に変換する
		while(degxyz[1] < 0) degxyz[1] = 360;
		degxyz[1] %= 360;
		
		//z
		degxyz[2] = (short)(line_rad_get(0 ,0 ,z ,y) * 180 / PI);
		degxyz[2] += 180;//値を0〜360完に変換する
		while(degxyz[2] < 0) degxyz[2] += 360;
		degxyz[2] %= 360;
	}
	/// <summary>
	/// The computation matches sys_katamuki_deg_calc2 axis by axis, including the 0..359 wrap on
	/// every axis.
	/// </summary>
	public void sys_katamuki_nor_deg_calc(KATAMUKI katamuki, short[] degxyz) {//スタック、キーボードUP、DOWNのため、誤差の少ないxyをベースにした傾き
		int x = (int)(katamuki.x * 1000);	//####とりあえず整数で計算させた実装にしとく
		int y = (int)(katamuki.y * 1000);
		int z = (int)(katamuki.z * 1000);
			
		int yp, zp, xp;
		if(x < 0) xp = -1; else xp = 1;
		if(y < 0) yp = -1; else yp = 1;
		if(z < 0) zp = -1; else zp = 1;
		
		//x
		degxyz[0] = (short)(line_rad_get(0 ,0 ,x ,y) * 180 / PI);
		degxyz[0] += 180;//値を0〜360完に変換する
		while(degxyz[0] < 0) degxyz[0] += 360;
		degxyz[0] %= 360;
		
		//y
		degxyz[1] = (short)(line_rad_get(0 ,0 ,x ,z ) * 180 / PI);
		degxyz[1] += 180;//値を0〜360完に変換する
		while(degxyz[1] < 0) degxyz[1] += 360;
		degxyz[1] %= 360;
		
		//z
		degxyz[2] = (short)(line_rad_get(0 ,0 ,z ,y) * 180 / PI);
		degxyz[2] += 180;//値を0〜360完に変換する
		while(degxyz[2] < 0) degxyz[2] += 360;
		degxyz[2] %= 360;
	}
	/// <summary>
	/// Returns the signed shortest rotation from sdeg to ddeg, within -180..180. Examples: (20,10)
	/// gives -10; (350,10) gives i=340, j=20, so +20; (10,350) gives -20; equal angles give 0. A
	/// 180 tie returns +180.
	/// </summary>
	public int deg_ofs_calc(int sdeg, int ddeg) {
		int i, j;
		//sdeg > ddegの場合
		if(sdeg > ddeg) {
			i = sdeg - ddeg;
			j = 360 - sdeg + ddeg;//360の塩梅
			if(i < j) {
				return -i;
			} else {
				return j;
			}
		}
		i = sdeg + (360 - ddeg);
		j = ddeg - sdeg;
		if(i < j) {
			return -i;
		} else {
			return j;
		}
	}
	/// <summary>
	/// Returns the magnitude of deg_ofs_calc for the same inputs, in the range 0..180. (350,10)
	/// gives 20.
	/// </summary>
	public int abs_deg_ofs_calc(int sdeg, int ddeg) {
		int i, j;
		//sdeg > ddegの場合
		if(sdeg > ddeg) {
			i = sdeg - ddeg;
			j = 360 - sdeg + ddeg;//360の塩梅
			if(i < j) {
				if(i < 0) return -i;
				return i;
			} else {
				if(j < 0) return -j;
				return j;
			}
		}
		i = sdeg + (360 - ddeg);
		j = ddeg - sdeg;
		if(i < j) {
			if(i < 0) return -i;
			return i;
		} else {
			if(j < 0) return -j;
			return j;
		}
	}
	/// <summary>
	/// Setting sensor_data_in to 0 makes sensor_ctrl produce no tilt keys until it is nonzero
	/// again. The sentinel and the 10-frame wait then force a new base capture.
	/// </summary>
	public void sys_katamuki_deg_init() {//センサー値を取り直す
		sensor_data_in = 0;
		_sys_katamuki.x = 9999;
		_sys_katamuki.init_wait = 10;
	}
	public int sys_katamui_sensor_init_chk() {
		// Returns 1 while base-capture frames remain.
		if(_sys_katamuki.init_wait > 0) return 1;
		return 0;
	}
	/// <summary>
	/// Returns 1 only when all three angles fall inside the window: x within 90 of 0, y at or below
	/// KEY_DIR_31 or at 295 and above, and z from KEY_DIR_16 to 70.
	/// </summary>
	public int chk_sensor_deg(int degx,int degy,int degz) {
		if( ((degx <= 90) || (degx >= 270)) &&
		   ((degy <= KEY_DIR_31) || (degy >= 295)) && 
		   ((degz >= KEY_DIR_16) && (degz <= 70)) ) {
			return 1;
		}
		return 0;
	}
	/// <summary>
	/// Runs once per key_ctrl. While a reading is missing or init_wait is positive, it copies the
	/// current reading into the base and all angle sets. After that, it turns the
	/// current-versus-base offsets into direction bits.
	/// </summary>
	public void sys_katamui_sensor_ctrl() {
		short[] degxyz = new short[3];
		int util_max;
		
		// Cleared on every call, so a frame without sensor data reports no tilt keys.
		_katamuki_key_work._katamuki_key = 0;
		if(sensor_data_in == 0) {
			return ;
		}
		
		// The base is retaken on each waiting frame. It therefore ends up being the reading from
		// the last wait frame.
		if(_sys_katamuki.x == 9999 || _sys_katamuki.init_wait > 0) {
			_sys_katamuki = _sys_now_katamuki;
			sys_katamuki_deg_calc(_sys_katamuki, degxyz);
			_katamuki_key_work.base_degx = degxyz[0];
			_katamuki_key_work.base_degy = degxyz[1];
			_katamuki_key_work.base_degz = degxyz[2];
			sys_katamuki_deg_calc(_sys_now_katamuki, degxyz);
			_katamuki_key_work.now_degx = degxyz[0];
			_katamuki_key_work.now_degy = degxyz[1];
			_katamuki_key_work.now_degz = degxyz[2];
			_katamuki_key_work.mv_degx = _katamuki_key_work.now_degx;
			_katamuki_key_work.mv_degy = _katamuki_key_work.now_degy;
			_katamuki_key_work.mv_degz = _katamuki_key_work.now_degz;
			sys_katamuki_deg_calc2(_sys_now_katamuki, degxyz);
			_katamuki_key_work.nor_degx = degxyz[0];
			_katamuki_key_work.nor_degy = degxyz[1];
			_katamuki_key_work.nor_degz = degxyz[2];
			chk_sensor_deg(_katamuki_key_work.nor_degx ,_katamuki_key_work.nor_degy ,_katamuki_key_work.nor_degz);
		}
		
		// With init_wait 10, ten calls pass before any comparison takes place.
		if(_sys_katamuki.init_wait > 0) {
			_sys_katamuki.init_wait --;
		} else if(_sys_katamuki.x != 9999) {
			sys_katamuki_deg_calc(_sys_now_katamuki, degxyz);
			_katamuki_key_work.now_degx = degxyz[0];
			_katamuki_key_work.now_degy = degxyz[1];
			_katamuki_key_work.now_degz = degxyz[2];
			
			int sub_x, sub_y, sub_z;
			int ofs_x ,ofs_y ,ofs_z;
			// ofs keeps the sign from deg_ofs_calc(now, base), and sub is its magnitude. With now
			// 200 and base 180, ofs is -20 and sub is 20.
			ofs_x = sub_x = deg_ofs_calc(_katamuki_key_work.now_degx, _katamuki_key_work.base_degx);
			ofs_y = sub_y = deg_ofs_calc(_katamuki_key_work.now_degy, _katamuki_key_work.base_degy);
			ofs_z = sub_z = deg_ofs_calc(_katamuki_key_work.now_degz, _katamuki_key_work.base_degz);
			if(sub_x < 0) sub_x *= -1;
			if(sub_y < 0) sub_y *= -1;
			if(sub_z < 0) sub_z *= -1;
			
			_katamuki_key_work._katamuki_key = 0;
			// Vertical tilt uses the z angle and the asobiy dead zone. A negative offset maps to
			// UP and any other to DOWN. The power values are only written when above threshold, so
			// otherwise they keep their last value.
			if(sub_z >= _katamuki_key_work._key_asobiy) {
				if(ofs_z < 0) _katamuki_key_work._katamuki_key |= _KEY_DIR_UP; else _katamuki_key_work._katamuki_key |= _KEY_DIR_DOWN;
				if(ofs_z < 0) _katamuki_key_work._katamuki_key |= _KEY_DIR_UP; else _katamuki_key_work._katamuki_key |= _KEY_DIR_DOWN;
				_katamuki_key_work._katamuki_power_up_down = (short)sub_z;
			}
			
			util_max = _katamuki_key_work._key_asobix;
			if((_katamuki_key_work._katamuki_key & (_KEY_DIR_UP | _KEY_DIR_DOWN)) != 0) {
				// When UP or DOWN is already set, the horizontal dead zone becomes asobix *
				// KEY_ALL_WORK_IDX / 100, using integer division.
				util_max = util_max * KEY_ALL_WORK_IDX / 100;
			}
			
			// The horizontal threshold is inclusive. A negative x offset maps to LEFT and any
			// other to RIGHT.
			if(sub_x >= util_max) {
				if(ofs_x < 0) {
					_katamuki_key_work._katamuki_key |= _KEY_DIR_LEFT;
				} else {
					_katamuki_key_work._katamuki_key |= _KEY_DIR_RIGHT;
				}
				_katamuki_key_work._katamuki_power_right_left = (short)sub_x;
			}

		} else {
			_katamuki_key_work._katamuki_key = 0;
		}
	}
	/// <summary>
	/// For modes 256 and 768 only, and only for key indices KEY_DIR_ANA_ALL..KEY_DIR_ANA_ALL4, it
	/// copies the button's slot-2 position into the analog gauge arrays at offset key_idx -
	/// KEY_DIR_ANA_ALL.
	/// </summary>
	public void key_on_proc(int key_idx, int key_mode ) {
		int inp_ok;
		int dir = 0;

		// Runs for every call, whatever the mode.
		gameWork.msg = string.Empty;

		inp_ok = 0;
		switch(key_mode) {
		case 256:
			if((key_idx >= KEY_DIR_ANA_ALL) && (key_idx <= KEY_DIR_ANA_ALL4)) {
				inp_ok = 1;
				dir = key_idx - KEY_DIR_ANA_ALL;
			}
			break;
		case 512:
		case 1024:
			break;
		case 768:
			if((key_idx >= KEY_DIR_ANA_ALL) && (key_idx <= KEY_DIR_ANA_ALL4)) {
				inp_ok = 1;
				dir = key_idx - KEY_DIR_ANA_ALL;
			}
			break;
		}
		if(inp_ok != 0) {//アナログ
			shared_data.analog_gage_x_w[dir] = sys_button_set_move[key_idx, 2, 0];
			shared_data.analog_gage_y_w[dir] = sys_button_set_move[key_idx, 2, 1];
		}
	}
	public void key_on_proc_menu(int key_idx, int key_mode ) {
		
	}
	
	/// <summary>
	/// Maps a touch on an analog pad button to direction bits. _KEY_DIR_SOFT1 reads move slot 0,
	/// and 768 reads slot 2. Modes 512 and _KEY_DIR_SELECT clear the shared analog state. Other
	/// modes change nothing.
	/// </summary>
	public void key_on_proc_ana(int key_idx, int key_mode) {//キーボードアナログモードに登録されているところのみ
		int inp_ok;
		int target = 0;
		
		inp_ok = 0;
		if(key_mode == _KEY_DIR_SOFT1) {
			inp_ok = 1;
			target = 0;
		} else if(key_mode == 768) {
			inp_ok = 2;
			target = 2;
		} else if((key_mode == 512) || (key_mode == _KEY_DIR_SELECT)) {
			shared_data.analog_key_dir_flg = 0;
			shared_data.analog_key_dir_flg_old = 0;
			shared_data.analog_key_dir_idx_old = 0;
		}
		
		if(inp_ok != 0) {//アナログ

			int x1,y1, dis_m;
			int x2,y2;
			// Pad center from columns 4..9. For example, col4=100, col6=200, col8=0 gives x1 = 100
			// + 200/2 = 200.
			x1 = (int)(sys_button_key[key_idx, 4] - sys_button_key[key_idx, 8] + (sys_button_key[key_idx, 6] + sys_button_key[key_idx, 8]) / 2);
			y1 = (int)(sys_button_key[key_idx, 5] - sys_button_key[key_idx, 9] + (sys_button_key[key_idx, 7] + sys_button_key[key_idx, 9]) / 2);
			x2 = sys_button_set_move[key_idx, target, 0] - x1;
			if(x2 < 0) x2 *= -1;
			y2 = sys_button_set_move[key_idx, target, 1] - y1;
			if(y2 < 0) y2 *= -1;
			dis_m = (int)Mathf.Sqrt(x2 * x2 + y2 * y2);
			// Column 6 acts as the radius. Only touches within it produce a direction, and touches
			// outside release the pad.
			if((dis_m >= 0) && (dis_m <= sys_button_key[key_idx, 6])) {
				int i;
				int dir, sub;
				long key_data;
				int half;
				// half selects the mapping: 4 when sys_save[KEY_DIR_16] is 0, otherwise 8.
				if(gameLibWork.sys_save[KEY_DIR_16] == 0) {
					half = 4;
				} else {
					half = 8;
				}
				
				// In the central dead zone, the previous key is reported once and old_key is
				// cleared. A touch that stays there reports 0 on the next call.
				i = get_distance(x1, y1, sys_button_set_move[key_idx, target, 0], sys_button_set_move[key_idx, target, 1]);
				if(japan != false) {//モード毎に使い分け
					if(i < KEY_DIR_6) {
						shared_data.analog_key_dir_flg = old_key;
						shared_data.analog_key_dir_flg_old = old_key;
						old_key = 0;
						return ;
					}
				} else {
					if(i < KEY_DIR_8) {
						shared_data.analog_key_dir_flg = old_key;
						shared_data.analog_key_dir_flg_old = old_key;
						old_key = 0;
						return ;
					}
				}
				// Angle in 4096 units per turn, published as key_deg.
				dir = search_deg4096(x1, y1, sys_button_set_move[key_idx, target, 0], sys_button_set_move[key_idx, target, 1]);
				shared_data.key_deg = dir;
				gameWork.key_dis = 1000;
				key_data = 0;
				if(half == 4) {
					// Adding half a sector (512) centers the sectors on the axes. The wrapped
					// angle divided by 1024 gives 0..3, which is doubled to 0, 2, 4 or 6.
					// Examples: 100 becomes 612 and then case 0 (right); 1100 becomes 1612, then
					// 1, then case 2 (down).
					dir += (4096 / half) / 2;
					while(dir < 0) dir += 4096;
					while(dir >= 4096) dir -= 4096;
					sub = dir % (4096 / half);
					dir /= (4096 / half);
					if(half == 4) {//4方向ノーマル
						dir *= 2;
					}
					switch(dir) {
					case 0:	key_data |= (_KEY_DIR_RIGHT);								break;
					case 1: key_data |= (_KEY_DIR_RIGHT | _KEY_DIR_DOWN);							break;
					case 2: key_data |= (_KEY_DIR_DOWN);													break;
					case 3: key_data |= (_KEY_DIR_LEFT | _KEY_DIR_DOWN);				break;
					case 4: key_data |= (_KEY_DIR_LEFT);									break;
					case 5: key_data |= (_KEY_DIR_LEFT | _KEY_DIR_UP);				break;
					case 6: key_data |= (_KEY_DIR_UP);													break;
					case 7: key_data |= (_KEY_DIR_RIGHT | _KEY_DIR_UP);						break;
					}
				}else {//他
					// Straight directions use sectors of width E_DIR_4DIR and diagonals
					// E_DIR_8DIR. After the shift by h2/2, the thresholds accumulate in the order
					// right, down-right, down, down-left, left, up-left, up, and everything else
					// is up-right.
					int h1 = E_DIR_8DIR;
					int h2 = E_DIR_4DIR;
					dir += h2 / 2;				//収まりが良くなるよう計算上少しずらす
					while(dir < 0) dir += 4096;
					while(dir >= 4096) dir -= 4096;
					if(dir < h2) key_data |= (_KEY_DIR_RIGHT);				else
					if(dir < (h2 + h1)) key_data |= (_KEY_DIR_RIGHT | _KEY_DIR_DOWN);	else
					if(dir < (h2 + (h1 + h2))) key_data |= (_KEY_DIR_DOWN);		else
					if(dir < (h2 + (h1 + h2) + h1)) key_data |= (_KEY_DIR_LEFT | _KEY_DIR_DOWN);	else
					if(dir < (h2 + (h1 + h2) + h1 + h2)) key_data |= (_KEY_DIR_LEFT);else
					if(dir < (h2 + (h1 + h2) + h1 + h2 + h1)) key_data |= (_KEY_DIR_LEFT | _KEY_DIR_UP);	else
					if(dir < (h2 + (h1 + h2) + h1 + h2 + h1 + h2)) key_data |= (_KEY_DIR_UP);	else key_data |= (_KEY_DIR_RIGHT | _KEY_DIR_UP);
				}
				
				// In this branch, analog_key_dir_idx_old holds the sector index for 4-way, but the
				// shifted 0..4095 angle for 8-way.
				old_key = key_data;
				shared_data.analog_key_dir_flg = key_data;	//キーボード入力はダイレクトでこっちに入れちゃう！
				shared_data.analog_key_dir_flg_old = key_data;	//直近の値を記録しておく
				shared_data.analog_key_dir_idx_old = dir;
				
			} else {
				if(shared_data.analog_key_dir_idx_old != -1) {//直近の方向を継続する
					shared_data.analog_key_dir_flg = shared_data.analog_key_dir_flg_old;
				}
				// Leaving the radius clears the key, the hold value and the stored index, which
				// becomes -1.
				old_key = 0;
				shared_data.analog_key_dir_idx_old = -1;//方向消去
				shared_data.analog_key_dir_flg = 0;//アナログキー押下値クリア
				shared_data.analog_key_dir_flg_old = 0;//アナログキー追加ログ消去
			}
		}

	}
	
	/// <summary>
	/// Returns 1 if any active slot (old_mv_x not -1) has its old_mv_x2/old_mv_y2 point inside
	/// [sx,ex) x [sy,ey). Otherwise it returns 0.
	/// </summary>
	private int last_move_chk(int sx, int sy, int ex, int ey) {
		int i;
		int chk =  0;
		for(i = 0; i < 3; i ++) {
			if(old_mv_x[i] != -1) {
				if( (sx <= old_mv_x2[i]) &&(ex > old_mv_x2[i]) &&
				    (sy <= old_mv_y2[i]) &&(ey > old_mv_y2[i]) ) {
					return 1;
				}
			}
		}
		return chk;
	}
	
	/// <summary>
	/// Finds a slot for (x, y). (0,0) gives -1. An active slot within ofs+ofs_add on both axes is
	/// returned at once. Otherwise the first free slot is kept, along with the nearest active slot
	/// by |dx|+|dy|.
	/// </summary>
	private int getPointerId(int x, int y, int ofs, int ofs_add) {
		int i,sx,sy,len;
		int add_ofs;
		int n_len = 9999;
		int n_id = -1;
		int id = -1;

		if(x == 0 && y == 0) {
			return -1;
		}

		add_ofs = ofs + ofs_add;

		for(i = 0; i < 3; i ++) {
			if(old_mv_x[i] == -1) {
				if(id == -1) {
					id = i;
				}
			} else {
				sx = old_mv_x[i] - x;
				if(sx < 0) sx *= -1;
				sy = old_mv_y[i] - y;
				if(sy < 0) sy *= -1;

				if( (sx <= add_ofs) && (sy <= add_ofs) ) {
					return i;
				}
				len = sx + sy;
				if(n_len > len) {
					n_id = i;
					n_len = len;
				}
			}
		}
		// The nearest active slot is returned when ofs is 0 or no slot is free, which can be -1 if
		// none are active. For example, slot 0 at (100,100), slot 1 free, a touch at (130,100) and
		// add_ofs 25 give slot 1.
		if( (ofs == 0) || (id == -1) ) {
			return n_id;
		}
		return id;
	}
	
	
	private void sys_touch_ctrl() {
		int i;


		// Starts one frame of touch processing.
		old_ev_time ++;


		
		key_up_down_flg = 0;
		// Stays 1 while the buffered events are replayed, and drops to 0 at the end.
		key_ctrl_move_flg = 1;
		
		
		sys_touch_now_idx = sys_touch_swap;
		// Toggles between 0 and 1. New events fill the other buffer while the current one is
		// replayed, and its counters are zeroed first.
		sys_touch_swap = (sys_touch_swap + 1) & 0x00000001;
		sys_touch_on_cnt[sys_touch_swap] = 0;
		sys_touch_off_cnt[sys_touch_swap] = 0;
		
		in_key_work = out_key_work = 0;
		key_reset_buff_idx = 0;
		//##接続時、反応をよくするため、この位置でキー判定をしている。####触覚目線ではここで判定取る方が早い！
		for(i = 0; i < sys_touch_on_cnt[sys_touch_now_idx]; i ++) {
			
			// Column 0 is the event kind (0 on, 1 move, 2 off), and columns 1 and 2 are the
			// coordinates. Every event is replayed in play mode.
			if(sys_touch_on_buff[sys_touch_now_idx, i, 0] == 0) {
				sys_key_button_on(sys_touch_on_buff[sys_touch_now_idx, i, 1], sys_touch_on_buff[sys_touch_now_idx, i, 2], _IF_MODE_PLAY);
			}
			else if(sys_touch_on_buff[sys_touch_now_idx, i, 0] == 1) {
				sys_key_button_move(sys_touch_on_buff[sys_touch_now_idx, i, 1], sys_touch_on_buff[sys_touch_now_idx, i, 2], _IF_MODE_PLAY);
			}
			else if(sys_touch_on_buff[sys_touch_now_idx, i, 0] == 2) {
				sys_key_button_off(sys_touch_on_buff[sys_touch_now_idx, i, 1], sys_touch_on_buff[sys_touch_now_idx, i, 2], _IF_MODE_PLAY);
			}
		}
		//### IDが途中で変わる現象の対策
		if(sys_button_key[KEY_DIR_MOVE, 4] != -1) {//アナログパッドになっていたらmove_kerの判定を行う
			int zx = (int)sys_button_key[KEY_DIR_MOVE, 4];
			int zy = (int)sys_button_key[KEY_DIR_MOVE, 5];
			int zex = zx + (int)sys_button_key[KEY_DIR_MOVE, 6];
			int zey = zy + (int)sys_button_key[KEY_DIR_MOVE, 7];
			int zz = last_move_chk(zx, zy, zex, zey);
			// When the analog pad exists, no slot's last point lies inside it, and a direction is
			// still set, the analog state and both on-key buffers are cleared.
			if(zz == -1 || (zz == 0 && shared_data.analog_key_dir_flg != 0)) {
				//前回の移動判定が消えている時は、現在の移動判定をクリアする
				shared_data.analog_key_dir_flg = 0;//アナログキー押下値クリア
				shared_data.analog_key_dir_flg_old = 0;//アナログキー追加ログ消去
				shared_data.analog_key_dir_idx_old = 0;//方向消去
				for(i = 0; i < 2; i ++) {
					sys_on_key_buff[i] = 0;
				}
			}
		}

		key_ctrl_move_flg = 0;
	}

	/// <summary>
	/// Builds the frame's keys in order: soft-label flags, buffer index switch, analog gating,
	/// tilt, sys_key_ctrl, then _key_set and _key_make. The triggers are read only after _key_make.
	/// </summary>
	private void key_ctrl() {
		long down_key;
		int byte_n;
		long stk;
		
		// Only gauge slot 0 feeds analog_gage_y.
		shared_data.analog_gage_y = shared_data.analog_gage_y_w[0];
		
		//復帰キー、終了キー反応
		gameLibWork.menu_return[0] = gameLibWork.menu_return[1] = 0;
		gameLibWork.menu_end[0] = gameLibWork.menu_end[1] = 0;
		if(gameLibWork.soft_label[0] != null) {
			if( (gameLibWork.soft_label[0] == "戻る") || (gameLibWork.soft_label[0] == "やめる")) {
									gameLibWork.menu_return[0] = 1;
			}
			if( (gameLibWork.soft_label[0] == "終了")) {
									gameLibWork.menu_end[0] = 1;
			}
			if((gameLibWork.soft_label[0] == "BACK")) {
									gameLibWork.menu_return[0] = 1;
			}
			if((gameLibWork.soft_label[0] == "EXIT")) {
									gameLibWork.menu_end[0] = 1;
			}
		}
		
		if(gameLibWork.soft_label[1] != null) {
			if( (gameLibWork.soft_label[1] == "戻る") ) {
								gameLibWork.menu_return[1] = 1;
			}
			if( (gameLibWork.soft_label[1] == "終了")) {
								gameLibWork.menu_end[1] = 1;
			}
			if((gameLibWork.soft_label[1] == "BACK")) {
									gameLibWork.menu_return[1] = 1;
			}
			if((gameLibWork.soft_label[1] == "EXIT")) {
									gameLibWork.menu_end[1] = 1;
			}
		}

		byte_n = sys_key_buff_idx_chg();
		//IOS専用キーボード入力時はもう一方を殺さないといけません！！
		if(chk_key_req_ana() == 0) {
			shared_data.analog_key_dir_flg = 0;
		}
		
		sys_katamui_sensor_ctrl();

		// The key starts from the analog flags and is then ORed with the sys_key_ctrl result.
		gameWork.key = shared_data.analog_key_dir_flg;
		gameLibWork.joyOldOffTrg = gameLibWork.joyTrg;

		// -1 from sys_key_ctrl clears every key and trigger for this frame.
		if( (stk = sys_key_ctrl(byte_n, out down_key)) == -1) {
			//画面外や切り替わり時	//全ボタン解除
			shared_data.analog_key_dir_flg = 0;
			gameWork.key = 0;
			gameWork.key_trg = 0;
			gameLibWork.joyTrg = 0;
			gameLibWork.joyNowTrg = 0;
			stk = 0;
			down_key = 0;
		}
		gameWork.key |= stk;
		gameWork.up_key = down_key;
		
		_key_set(gameLibWork, gameWork.key, gameWork.up_key);
		_key_make(gameLibWork);
		gameWork.key_trg = gameLibWork.joyTrg;

		if(shared_data.not_sel_cnt > 0) {
			// Counts down to 0 and stops there.
			shared_data.not_sel_cnt --;
		}
		//テンキー処理
		if( (gameLibWork.joy & DEF_KEY_MOVE) != 0) {
			//テンキー操作中はアナログが触られていても無視する
			old_key = 0;
		}

	}
	
	/// <summary>
	/// Shifts the previous joy into joyKeyOld before storing the new state and release bits.
	/// </summary>
	public void _key_set(GameLib app, long now_key, long up_key) {
		app.joyKeyOld = app.joy;
		app.joy = now_key;
		app.joyOffTrg = up_key;
	}
	
	/// <summary>
	/// Derives the trigger masks from joy and the previous frame. For example, joyOld 0b01 and joy
	/// 0b11 give a press edge of 0b10. The press edge is kept in joyNowTrg. joyTrg then becomes the
	/// release bits still held, plus any queued back/menu bits, which are consumed here.
	/// </summary>
	public void _key_make(GameLib app) {
		
		long joyNow = app.joy;

		app.joyTrg = (joyNow ^ app.joyOld) & joyNow;
		app.joyAdd = joyNow | app.joyOld;
		app.joyAddTrg = (app.joyAdd ^ app.joyAddOld) & app.joyAdd;

		// backKeyOnFlg is set only when a back trigger is pending and onKeyEventBack has run since
		// the last call.
		backKeyOnFlg = 0;
		if(backKeyTrg != 0 && backKeyPadFlg!=0) { // プラグインのホームキーを押した場合はここで動かそう
			backKeyOnFlg = 1;
		}
		backKeyPadFlg = 0;
		
		app.joyNowTrg = app.joyTrg;
		app.joyTrg = app.joyOffTrg & app.joy;
	
		app.joyTrg = app.joyTrg | backKeyTrg;
		backKeyTrg = 0;
		
		app.joyTrg = app.joyTrg | menuKeyTrg;
		menuKeyTrg = 0;

		app.joyJustTrg = app.joyTrg;
		
		// While a no-flip counter is nonzero, all outputs are zeroed and joy_wait is set to 2. The
		// next call decrements it to 1, which is still positive, so one more frame is blanked.
		if((gameLibWork.not_flip_cnt != 0) ||(gameLibWork.not_flip_cnt_w != 0) ){
			app.joyTrg = 0;
			app.joy = 0;
			app.joy_wait = 2;
			app.joyAdd = 0;
			app.joyAddTrg = 0;
			app.joyNowTrg = 0;
		} else if(app.joy_wait > 0 ) {
			app.joy_wait --;
			if(app.joy_wait > 0 ) {
				app.joyTrg = 0;
				app.joy = 0;
				app.joyAdd = 0;
				app.joyAddTrg = 0;
				app.joyNowTrg = 0;
			}	
		}
		app.joyAddOld = app.joyAdd;		
		// joyOld stores the unblanked input, so edges after a blanked period are measured against
		// the real previous keys.
		app.joyOld = joyNow;
	}
	
	/// <summary>
	/// Turns a back event into trigger bits, by priority: slot-0 return label, slot-1 return label,
	/// dialog/selection, pending backKeyChk. Only when mode is 0 does it fall through to the
	/// end-confirmation flow.
	/// </summary>
	public void onKeyEventBack(int mode) {
		int f = 0;
		
		if(gameLibWork.menu_return[0] == 1) {
			backKeyTrg |= _KEY_DIR_SOFT1;
			f = 1;
		} else if(gameLibWork.menu_return[1] == 1) {
			backKeyTrg |= 512;
			f = 1;
		} else if(gameLibWork.dialogFlg != 0 || gameLibWork.ret_sel_flg != 0) {
			backKeyTrg |= _KEY_DIR_SELECT;
			f = 1;
		} else if(backKeyChk != 0) {
			backKeyTrg |= backKeyChk;
			backKeyChk = 0;
			f = 1;
		} else if(mode == 0) {
			int chk = 0;
			if(twitter_req_stat != 0) {//ツイート中だったら
				backKeyTrg |= _KEY_DIR_SOFT1;
				chk = 1;
			}
			if(chk == 0) {
				// The first back press, when enabled, opens the end confirmation and blocks keys
				// and flips while the screen prepares.
				if( (gameLibWork.game_end_flg == 0)&&(back_enable_flg != 0)) {
					gameLibWork.game_end_flg = 1;	//終了確認オン！
					gameLibWork.joy_wait = 3;		//遷移準備が出来るまでキーをきります！
					gameLibWork.not_flip_cnt = 1;		//遷移準備が出来るまで！
				} else if(gameLibWork.game_end_flg > 2 &&	//終了確認中なら
				          gameLibWork.game_end_flg != 5) {	//終了処理中は戻る
					
					// States above 2, except 5, close the confirmation. During play phase 7, the
					// key cursor state is also reset.
					gameLibWork.game_end_flg = 4;		//確認終了！
					
					if(gameLibWork.gamPha == 7) {		//ゲーム中なら
						sys_key_work_init();
						icade_key_csr_init();
						check_dem_key_csr_pos_set(gameLibWork.selNum, -1);
					}
				}	
			}
		}
		
		// Set on every call so that _key_make can raise backKeyOnFlg.
		backKeyPadFlg = 1;
	}
	
	public void onKeyEventMenu() {
		//システムメニューなどの回りくどい制御を止める！
		if(shared_data.menuKeyChk != 0) {
			// The pending menu bits are moved into menuKeyTrg, which _key_make ORs into joyTrg
			// once and then clears.
			menuKeyTrg |= shared_data.menuKeyChk;
			shared_data.menuKeyChk = 0;
		} 
	}
	
	/// <summary>
	/// Resets drag slots 0..2 to empty, with -1 positions, the default mode and a wait of 5.
	/// </summary>
	public void drag_area_init() {
		int i;
		
		for(i = 0; i < 3; i ++) {
			drag_set_flg[i] = 0;
			drag_reset_flg[i] = 0;
			drag_start_x[i] = -1;
			drag_start_y[i] = -1;
			drag_end_x[i] = -1;
			drag_end_y[i] = -1;
			drag_idx[i] = -1;
			drag_mode[i] = DRAG_MODE_ORG;
			drag_time[i] = 0;
			drag_key_area_max[i] = 0;
			drag_wait[i] = 5;
			drag_sub_dist_x[i] = 0;
			drag_sub_dist_y[i] = 0;
		}
	}

	public void drag_area_reset() {
		int i;
		
		// Only marks the slots. drag_area_clr does the clearing.
		for(i = 0; i < 3; i ++) {
			drag_reset_flg[i] = 1;
		}
	}

	public void drag_area_clr() {
		int i;
		
		for(i = 0; i < 3; i ++) {
			// Only slots that are both set and marked are cleared. The reset mark itself stays 1.
			if((drag_set_flg[i] == 1) && (drag_reset_flg[i] == 1)) {
				drag_set_flg[i] = 0;
				drag_start_x[i] = -1;
				drag_start_y[i] = -1;
				drag_end_x[i] = -1;
				drag_end_y[i] = -1;
				drag_idx[i] = -1;
				drag_mode[i] = DRAG_MODE_ORG;
				drag_time[i] = 0;
				drag_key_area_max[i] = 0;
				drag_wait[i] = 5;
				drag_sub_dist_x[i] = 0;
				drag_sub_dist_y[i] = 0;
			}
		}
	}
	
	public void drag_ctrl_wait_set(int drag_id, int wait) {
		// drag_id must be a valid index into drag_wait. No range check is made here.
		drag_wait[drag_id] = wait;
	}
}
