public partial class gameSystem
{
	// Fields first used in this file (their declarations were missing).
	long battle_auto_cancel;
	/// <summary>
	/// This counter, battle_auto_cancel and the other battle_ counters below are countdowns:
	/// dim_key_move_ctrl lowers each by one per call while it is above zero.
	/// </summary>
	long battle_auto_trg;
	long battle_auto_wait;
	long battle_semi_auto_trg;
	long battle_waza_trg;
	/// <summary>
	/// Cursor cell in check_key_dim_tbl, given as column then row. dim_key_csr_move keeps it on a
	/// key cell, and check_dim_key_get can move it to the cell of a given key number.
	/// </summary>
	int check_dim_key_csr_x;
	int check_dim_key_csr_y;
	/// <summary>
	/// While the grid is built, this is the slot of the last key placed; chk_dim_near_idx searches
	/// for the next key after that key's position.
	/// </summary>
	int check_key_dim_min_idx;
	/// <summary>
	/// Next free column of the row being filled during the build.
	/// </summary>
	int check_key_dim_x;
	int check_key_dim_x_max;
	/// <summary>
	/// Number of grid rows after the build. dim_key_csr_move does nothing while it is 0, and it
	/// wraps the cursor row inside this count.
	/// </summary>
	int check_key_dim_y;
	int check_key_dim_y_max;
	/// <summary>
	/// Set by icade_joy_data_get when a held button's table entry is -2 (code_menu_on for -3); each
	/// call of that method first clears both flags.
	/// </summary>
	bool code_escape_on;
	bool code_menu_on;
	long global_joy;
	long global_trg;
	int icade_btn_num_trg;
	/// <summary>
	/// Per-button request stored as type + 1, so 0 means no request; cleared at the end of every
	/// dim_key_move_ctrl call.
	/// </summary>
	sbyte[] icade_joy_act = new sbyte[12];
	/// <summary>
	/// Nonzero for buttons whose joy bits appear only while a request is set in icade_joy_act.
	/// </summary>
	sbyte[] icade_joy_act_chk = new sbyte[12];
	/// <summary>
	/// Row of icade_joy_tbl used for each button, filled by icade_joy_data_work_set.
	/// </summary>
	sbyte[] icade_joy_data_idx = new sbyte[12];
	/// <summary>
	/// Every joy bit produced during one dim_key_move_ctrl call. A nonzero value sets
	/// icade_btn_on_cnt to 99999.
	/// </summary>
	long icade_joy_mem;
	// Joy bits of icade_joy_data_idx rows, column act - 1 (column 0 when no request is needed); -2 is back, -3 menu. Rows 0-3 are buttons 0-3 (up, right, down, left: icade_setState moves the cursor y-1, x+1, y+1, x-1) as the joy direction bits; rows 4-10 are the functions of sys_save[102..108]: 102 SELECT (icade_setState), 103 SOFT1 (back), 104 SOFT2, 106 SOFT2 (its only request, gameSystem.cockpit_icons.cs, sits by the tag-9 = SOFT2 button), 105/107/108 have no request in the sources.
	int[][] icade_joy_tbl = { new int[] { 1 }, new int[] { 64 }, new int[] { 8 }, new int[] { 128 }, new int[] { 1024 }, new int[] { 256 }, new int[] { 512 }, new int[] { 0 }, new int[] { 512 }, new int[] { 0 }, new int[] { 0 } };
	int icade_not_flip_flg;
	/// <summary>
	/// -1 unless this frame's cursor press landed on a key whose tag equals KEY_DIR_SC_UP while tag
	/// 12 was requested; it then holds the pressing button.
	/// </summary>
	int icade_opt_chg_btn;
	int icade_opt_chg_num;
	/// <summary>
	/// Set to 1 when a cursor step wrapped past a grid edge and produced a page key; the _x and _y
	/// fields keep the cell it landed on.
	/// </summary>
	int icade_page_over;
	int icade_page_over_x;
	int icade_page_over_y;
	int ios_btag_scut_flg;
	int ios_save_scut_flg;
	bool l_code_escape_on;
	long map_trb_button_ret;
	long new_gpad_key;
	int not_game_pad_time;
	long old_gpad_key;
	long real_ana_key;
	long real_ana_key_old;
	long real_ana_key_trg;
	long reset_gpad_key;
	long st_select_key;
	long[,] sys_button_key = new long[KEY_ALL_WORK_IDX, 15];	// per touch key: 0-3 grown rect, 4-7 rect, 8-9 clip offsets, 11 key_dir, 12 number, 13 tag, 14 lifetime (gameSystem.sys_key_req.cs sys_key_req)
	int sys_key_req_num;
	int sys_key_req_tag;
	/// <summary>
	/// Slot of the key pressed through the cursor, kept so that the release checks the same key.
	/// </summary>
	int sys_menu_csr_select_idx;
	/// <summary>
	/// Frames since the last cursor trigger; the repeat logic in dim_key_move_ctrl reads it.
	/// </summary>
	int sys_move_key_timer;
	/// <summary>
	/// Holds bit 1 &lt;&lt; tag for each tag requested through sys_key_req_num_tag this frame: tag
	/// 13 gives 8192, tag 12 gives 4096, tag 11 gives 2048.
	/// </summary>
	int tag_typ_flg;
	long trb_button_ret;
	int zoom_down_flg;
	/// <summary>
	/// Frames left in which direction bits stay removed after zoom input or a nonzero
	/// trb_button_ret.
	/// </summary>
	long zoom_up_down_flg_old;
	int zoom_up_flg;
	/// <summary>
	/// Runs once per frame, after check_dim_key_get in icade_key_ctrl. It folds the analog stick or
	/// the digital direction buttons, presses made with the grid cursor, and the mapped buttons
	/// into the gameLibWork joy words (held and trigger). It then moves the cursor with key repeat
	/// and ends by clearing the per-frame request state. Because of that last step, dim_key_flg and
	/// tag_typ_flg must be set again before every call.
	/// </summary>
	private void dim_key_move_ctrl()
	{
		int dimKeyFlg;
		int tblIdx;
		long joyBits;
		long trgKeys = 0L;
		long padKeys = 0L;
		int anaDisable = 0;
		long rawPad = 0L;
		int scUpOn = 0;
		if (this.menu_ok_wait > 0)
		{
			this.menu_ok_wait--;
		}
		if (this.sys_key_clr_time > 0)
		{
			this.sys_key_clr_time--;
		}
		this.l_code_escape_on = false;
		bool code_menu_on = false;
		this.code_escape_on = false;
		this.code_menu_on = false;
		int zoomMove = 0;
		gameSystem.GameLib gameLibWork = this.gameLibWork;
		this.real_ana_key_old = this.real_ana_key;
		this.real_ana_key = 0L;
		dimKeyFlg = this.dim_key_flg;
		this.trb_button_ret = 0L;
		this.map_trb_button_ret = 0L;
		this.icade_opt_chg_btn = -1;
		this.icade_page_over = 0;
		this.icade_joy_mem = 0L;
		int anaOn = 0;
		if (gameLibWork.kakin_save_flg != 0)
		{
			anaDisable = 1;
		}
		int initVal = 0;
		int absY = initVal;
		int rawY = initVal;
		int absX = initVal;
		int rawX = initVal;
		float anaX = 0f;
		float anaY = 0f;
		if (anaDisable == 0 && anaX == 0f && anaY == 0f)
		{
			// Stick values are scaled so that a full tilt reads as ±1000.
			anaX = this.get_ana_key_x() * 1000f;
			anaY = this.get_ana_key_y() * 1000f;
			if (this.not_game_pad_time > 0)
			{
				anaX = 0f;
				anaY = 0f;
			}
			rawX = (absX = (int)anaX);
			rawY = (absY = (int)anaY);
			if (absX < 0)
			{
				absX *= -1;
			}
			if (absY < 0)
			{
				absY *= -1;
			}
			// Dead zone. If both axes are under 100 (for example 0.05 tilt, which reads as 50),
			// the stick counts as centred and the digital buttons are read instead.
			if (absX < 100 && absY < 100)
			{
				anaX = (anaY = 0f);
			}
		}
		if (anaX != 0f || anaY != 0f)
		{
			if (absX >= 100 || absY >= 100)
			{
				anaOn = 1;
				// Shifts -1000..1000 into 0..200 so that (100, 100) is the stick centre, then
				// takes the angle in 4096 steps per turn.
				int deg = this.search_deg4096(100, 100, (rawX + 1000) / 10, (rawY + 1000) / 10);
				deg = 4096 - deg;
				deg += SYS_KEY_BUTTON_OFF;
				// 4 × 607 + 4 × 417 = 4096, so the eight sectors cover the whole turn and the
				// diagonal sectors are narrower. For example, deg 700 falls in 607..1023 and gives
				// 72, which is 64 | 8.
				int diagWidth = 417;
				int axisWidth = 607;
				while (deg < 0)
				{
					deg += 4096;
				}
				while (deg >= 4096)
				{
					deg -= 4096;
				}
				if (deg < axisWidth)
				{
					this.real_ana_key |= 64L;
				}
				else if (deg < axisWidth + diagWidth)
				{
					this.real_ana_key |= 72L;
				}
				else if (deg < axisWidth + diagWidth + axisWidth)
				{
					this.real_ana_key |= 8L;
				}
				else if (deg < axisWidth + diagWidth + axisWidth + diagWidth)
				{
					this.real_ana_key |= 136L;
				}
				else if (deg < axisWidth + diagWidth + axisWidth + diagWidth + axisWidth)
				{
					this.real_ana_key |= 128L;
				}
				else if (deg < axisWidth + diagWidth + axisWidth + diagWidth + axisWidth + diagWidth)
				{
					this.real_ana_key |= 129L;
				}
				else if (deg < axisWidth + diagWidth + axisWidth + diagWidth + axisWidth + diagWidth + axisWidth)
				{
					this.real_ana_key |= 1L;
				}
				else
				{
					// 3679..4095 wraps back next to sector 0 and is the last diagonal.
					this.real_ana_key |= 65L;
				}
			}
		}
		if (anaOn == 0)
		{
			if (this.Input_GetButton(KEY_DIR.KEY_DIR_2) || this.Input_GetButtonDown(KEY_DIR.KEY_DIR_2))
			{
				this.real_ana_key |= 1L;
			}
			if (this.Input_GetButton(KEY_DIR.KEY_DIR_8) || this.Input_GetButtonDown(KEY_DIR.KEY_DIR_8))
			{
				this.real_ana_key |= 8L;
			}
			if (this.Input_GetButton(KEY_DIR.KEY_DIR_4) || this.Input_GetButtonDown(KEY_DIR.KEY_DIR_4))
			{
				this.real_ana_key |= 64L;
			}
			if (this.Input_GetButton(KEY_DIR.KEY_DIR_6) || this.Input_GetButtonDown(KEY_DIR.KEY_DIR_6))
			{
				this.real_ana_key |= 128L;
			}
			if (this.Input_GetButton(KEY_DIR.KEY_DIR_SC_UP))
			{
				scUpOn = 1;
			}
		}
		// Rising edge. If the old value is 64 and the new one is 72, the trigger is 8.
		this.real_ana_key_trg = (this.real_ana_key & ~this.real_ana_key_old);
		this.chk_real_ana_key_trg = this.real_ana_key_trg;
		this.chk_real_ana_key = this.real_ana_key;
		this.chk_real_ana_key_old = this.real_ana_key_old;
		if (this.battle_auto_wait > 0L)
		{
			this.battle_auto_wait -= 1L;
		}
		if (this.battle_auto_trg > 0L)
		{
			this.battle_auto_trg -= 1L;
		}
		if (this.battle_semi_auto_trg > 0L)
		{
			this.battle_semi_auto_trg -= 1L;
		}
		if (this.battle_waza_trg > 0L)
		{
			this.battle_waza_trg -= 1L;
		}
		if (this.battle_auto_cancel > 0L)
		{
			this.battle_auto_cancel -= 1L;
		}
		// Tag 12 (4096) turns a cursor press on an option key into an option change instead of a
		// key press. Clearing sys_key_flg keeps the press from also moving the cursor or
		// triggering below.
		if ((this.tag_typ_flg & 4096) != 0 && this.sys_key_flg == 1 && this.icade_btn_num >= 4)
		{
			int csrIdx = this.check_key_dim_tbl[this.check_dim_key_csr_x][this.check_dim_key_csr_y];
			if (csrIdx != -1)
			{
				int btnTag = (int)this.sys_button_key[csrIdx, KEY_DIR_SC_DN];
				if (btnTag == KEY_DIR_SC_UP)
				{
					int icade_opt_chg_num = (int)this.sys_button_key[csrIdx, KEY_DIR_SC_UP];
					this.icade_opt_chg_num = icade_opt_chg_num;
					this.icade_opt_chg_btn = this.icade_btn_num;
					this.sys_key_flg = 0;
				}
			}
		}
		// A value of 1 means the press frame: it becomes 2 and holds keys off for two frames. A
		// negative value means release, which calls sys_key_chk with action 2 for the index stored
		// at press time. On a cell with no key (its button not drawn now) the press is the plain key.
		if (this.sys_menu_csr_select == 1)
		{
			this.sys_key_clr_time = 2;
			this.sys_key_flg = 0;
			this.sys_menu_csr_select = 2;
			if (dimKeyFlg != 0 && this.check_key_dim_tbl[this.check_dim_key_csr_x][this.check_dim_key_csr_y] != -1)
			{
				this.sys_menu_csr_select_idx = tblIdx = this.check_key_dim_tbl[this.check_dim_key_csr_x][this.check_dim_key_csr_y];
				// The key's own top-left corner serves as the touch point. After sys_key_chk grows
				// the rectangles, that corner still lies inside this key.
				this.sys_key_chk((int)this.sys_button_key[tblIdx, 0], (int)this.sys_button_key[tblIdx, 1], 1);
			}
			else
			{
				// The cell holds no key, so the button's own mapped bits are used. They become
				// triggers only while icade_btn_on_cnt is positive, but they are always recorded.
				joyBits = this.icade_joy_data_get(this.icade_btn_num);
				if (this.icade_btn_on_cnt > 0)
				{
					this.gameLibWork.joyTrg |= joyBits;
					this.gameLibWork.joyNowTrg |= joyBits;
				}
				this.icade_joy_mem |= joyBits;
			}
			this.sys_menu_csr_add_x = (this.sys_menu_csr_add_y = 0);
		}
		else if (this.sys_menu_csr_select < 0)
		{
			this.sys_key_flg = 0;
			this.sys_menu_csr_select = 0;
			if (dimKeyFlg != 0)
			{
				this.sys_key_chk((int)this.sys_button_key[this.sys_menu_csr_select_idx, 0], (int)this.sys_button_key[this.sys_menu_csr_select_idx, 1], 2);
			}
			this.sys_menu_csr_add_x = (this.sys_menu_csr_add_y = 0);
		}
		this.reset_gpad_key = 0L;
		this.old_gpad_key = this.new_gpad_key;
		this.ios_save_scut_flg = 0;
		this.ios_btag_scut_flg = 0;
		this.global_joy = (padKeys = rawPad);
		// -202 is ~201, which clears bits 1, 8, 64 and 128. global_joy keeps these direction bits,
		// but new_gpad_key does not.
		padKeys &= -202L;
		this.global_trg = (trgKeys = ((this.old_gpad_key & rawPad ^ -1L) & rawPad));
		// The mask keeps every bit except those that were held last frame and are no longer held.
		// joy and joyAdd are ANDed with it further down.
		this.reset_gpad_key = (this.old_gpad_key & (padKeys ^ -1L) ^ -1L);
		this.new_gpad_key = padKeys;
		// While the select bit is held on the raw pad, no triggers, back or menu events are
		// produced this frame.
		if ((rawPad & _KEY_DIR_SELECT) == 0L)
		{
			if (code_menu_on || this.l_code_escape_on || trgKeys != 0L || this.sys_key_flg == 1)
			{
				this.sys_move_key_timer = 0;
				if (this.sys_key_flg == 1)
				{
					// 1 becomes 2, so a pending cursor press is handled here only once.
					this.sys_key_flg = 2;
				}
				// icade_joy_data_get also sets code_escape_on and code_menu_on, which the checks
				// below read. Any later call clears them again.
				joyBits = this.icade_joy_data_get(this.icade_btn_num) | trgKeys;
				// Tags 13 to 16 remove one direction bit each (64, 128, 8, 1). dim_key_csr_move
				// then produces that same bit only when the cursor wraps past the matching edge.
				if ((this.tag_typ_flg & 8192) != 0)
				{
					joyBits &= -65L;
				}
				if ((this.tag_typ_flg & 16384) != 0)
				{
					joyBits &= -129L;
				}
				if ((this.tag_typ_flg & 32768) != 0)
				{
					joyBits &= -9L;
				}
				if ((this.tag_typ_flg & 65536) != 0)
				{
					joyBits &= -2L;
				}
				this.gameLibWork.joyTrg |= joyBits;
				this.gameLibWork.joyAddTrg |= joyBits;
				this.gameLibWork.joyNowTrg |= joyBits;
				this.icade_joy_mem |= joyBits;
				this.btntrg_tag_typ_set();
				// A back or menu event sets menu_ok_wait to 2. The next frame lowers it to 1 and
				// is blocked here; the frame after that lowers it to 0 and is allowed again.
				if (this.menu_ok_wait > 0)
				{
					this.l_code_escape_on = (this.code_escape_on = false);
					code_menu_on = (this.code_menu_on = false);
				}
				if (this.l_code_escape_on || this.code_escape_on)
				{
					this.menu_ok_wait = 2;
					this.onKeyEventBack(1);
				}
				if (code_menu_on || this.code_menu_on)
				{
					this.menu_ok_wait = 2;
					this.onKeyEventMenu();
				}
			}
		}
		// An index of KEY_DIR_SC_UP or more selects all 12 buttons, so this gathers the held (not
		// triggered) bits of every button. The tag lookup adds the bits of tagged keys for held
		// direction buttons.
		joyBits = this.icade_joy_data_get(KEY_DIR_SC_UP);
		joyBits |= this.dim_key_tag_dir_btn_get(1920);
		joyBits |= padKeys;
		joyBits &= this.reset_gpad_key;
		// Direction bits are dropped while zoom input or a trb_button_ret is active, and for the
		// countdown frames after it.
		if (this.trb_button_ret != 0L || zoomMove != 0 || this.zoom_up_down_flg_old != 0L)
		{
			joyBits &= -65L;
			joyBits &= -129L;
			joyBits &= -9L;
			joyBits &= -2L;
			this.reset_gpad_key |= DEF_KEY_MOVE;
		}
		if (this.zoom_up_down_flg_old > 0L)
		{
			this.zoom_up_down_flg_old -= 1L;
		}
		if (zoomMove != 0)
		{
			// Zoom input keeps the suppression for two more frames. A trb_button_ret starts a
			// one-frame countdown only when none is running.
			this.zoom_up_down_flg_old = 2L;
		}
		else if (this.trb_button_ret != 0L && this.zoom_up_down_flg_old == 0L)
		{
			this.zoom_up_down_flg_old = 1L;
		}
		if ((this.tag_typ_flg & 8192) != 0)
		{
			joyBits &= -65L;
		}
		if ((this.tag_typ_flg & 16384) != 0)
		{
			joyBits &= -129L;
		}
		if ((this.tag_typ_flg & 32768) != 0)
		{
			joyBits &= -9L;
		}
		if ((this.tag_typ_flg & 65536) != 0)
		{
			joyBits &= -2L;
		}
		// The release mask is applied before the new bits are ORed in, so a bit that is still held
		// survives.
		this.gameLibWork.joy &= this.reset_gpad_key;
		this.gameLibWork.joyAdd &= this.reset_gpad_key;
		this.gameLibWork.joy |= joyBits;
		this.gameLibWork.joyAdd |= joyBits;
		this.icade_joy_mem |= joyBits;
		if (this.sys_key_flg != 0)
		{
			if (this.sys_move_key_timer == 0 || this.sys_move_key_timer >= 8)
			{
				if (this.sys_move_key_timer >= 8)
				{
					this.sys_move_key_timer = 4;
					this.sys_menu_csr_add_x = this.sys_menu_csr_add_x_old;
					this.sys_menu_csr_add_y = this.sys_menu_csr_add_y_old;
					this.btntrg_tag_typ_set();
				}
				else
				{
					this.sys_menu_csr_add_x_old = this.sys_menu_csr_add_x;
					this.sys_menu_csr_add_y_old = this.sys_menu_csr_add_y;
				}
				this.dim_key_csr_move(this.sys_menu_csr_add_x, this.sys_menu_csr_add_y);
				this.sys_menu_csr_add_x = (this.sys_menu_csr_add_y = 0);
			}
		}
		if (this.sys_key_flg == 3)
		{
			this.sys_key_flg = 0;
		}
		if (this.sys_key_flg == 0 && this.sys_key_wait > 0)
		{
			this.sys_key_wait--;
		}
		this.sys_move_key_timer++;
		// Requests made through sys_key_req_num_tag last only for this call.
		this.dim_key_flg = (this.tag_typ_flg = 0);
		this.icade_cur_snd_ok = 1;
		this.icade_cur_loop_typ = 0;
		this.icase_joy_act_clr();
		// Any output this frame sets the counter to 99999. Other positive values count down by one
		// per idle frame, and 99999 itself is not lowered here.
		if (this.icade_joy_mem != 0L)
		{
			this.icade_btn_on_cnt = 99999;
		}
		else if (this.icade_btn_on_cnt > 0 && this.icade_btn_on_cnt != 99999)
		{
			this.icade_btn_on_cnt--;
		}
		if (this.zoom_down_flg != 0 || this.zoom_up_flg != 0)
		{
			// -202 clears bits 1, 8, 64 and 128 from every output word while zoom is active.
			this.global_trg &= -202L;
			this.global_joy &= -202L;
			this.global_trg &= -202L;
			this.gameLibWork.joy &= -202L;
			this.gameLibWork.joyAdd &= -202L;
			this.gameLibWork.joyTrg &= -202L;
			this.gameLibWork.joyAddTrg &= -202L;
			this.icade_joy_mem &= -202L;
		}
		gameLibWork.joyCntPad = 0L;
		gameLibWork.joyPad = 0L;
		if (gameLibWork.joyCntPadCnt > 0L)
		{
			gameLibWork.joyCntPadCnt -= 1L;
		}
		// Holding the KEY_DIR_SC_UP button keeps joyPad at the select bit and pulses joyCntPad.
		// The first pulse comes at once and sets the count to 10. When the count falls below 5 it
		// gains 5 and pulses again, so the next pulse comes 6 frames later and the rest follow
		// every 5 frames.
		if (scUpOn != 0)
		{
			if (gameLibWork.joyCntPadCnt == 0L)
			{
				gameLibWork.joyCntPad = _KEY_DIR_SELECT;
				gameLibWork.joyCntPadCnt = 10L;
			}
			else if (gameLibWork.joyCntPadCnt < 5L)
			{
				gameLibWork.joyCntPadCnt += 5L;
				gameLibWork.joyCntPad = _KEY_DIR_SELECT;
			}
			gameLibWork.joyPad = _KEY_DIR_SELECT;
		}
		this.st_select_key = 0L;
	}

	/// <summary>
	/// Turns the pending cursor step into a button index, 3/1 for x below or above 0 and 0/2 for y,
	/// with x taking priority. Under tag 11 the index is stored in icade_btn_num_trg. For tags 7 to
	/// 10 it adds the tagged key's joy bit as a trigger; dim_key_tag_dir_btn_get also needs the
	/// matching button to be held.
	/// </summary>
	private void btntrg_tag_typ_set()
	{
		long joyBits = 0L;
		int dir = -1;
		if (this.sys_menu_csr_add_x < 0)
		{
			dir = 3;
		}
		else if (this.sys_menu_csr_add_x > 0)
		{
			dir = 1;
		}
		else if (this.sys_menu_csr_add_y < 0)
		{
			dir = 0;
		}
		else if (this.sys_menu_csr_add_y > 0)
		{
			dir = 2;
		}
		if ((this.tag_typ_flg & 2048) != 0 && (dir == 3 || dir == 1 || dir == 0 || dir == 2))
		{
			this.icade_btn_num_trg = dir;
		}
		if ((this.tag_typ_flg & 128) != 0 && dir == 0)
		{
			joyBits = this.dim_key_tag_dir_btn_get(128);
			this.gameLibWork.joyTrg |= joyBits;
			this.gameLibWork.joyAddTrg |= joyBits;
			this.gameLibWork.joyNowTrg |= joyBits;
			this.icade_joy_mem |= joyBits;
		}
		else if ((this.tag_typ_flg & SYS_KEY_BUTTON_OFF) != 0 && dir == 2)
		{
			joyBits = this.dim_key_tag_dir_btn_get(SYS_KEY_BUTTON_OFF);
			this.gameLibWork.joyTrg |= joyBits;
			this.gameLibWork.joyAddTrg |= joyBits;
			this.gameLibWork.joyNowTrg |= joyBits;
			this.icade_joy_mem |= joyBits;
		}
		if ((this.tag_typ_flg & SYS_KEY_BUTTON_MOVE_END) != 0 && dir == 3)
		{
			joyBits = this.dim_key_tag_dir_btn_get(SYS_KEY_BUTTON_MOVE_END);
			this.gameLibWork.joyTrg |= joyBits;
			this.gameLibWork.joyAddTrg |= joyBits;
			this.gameLibWork.joyNowTrg |= joyBits;
			this.icade_joy_mem |= joyBits;
		}
		else if ((this.tag_typ_flg & SYS_KEY_BUTTON_ON) != 0 && dir == 1)
		{
			joyBits = this.dim_key_tag_dir_btn_get(SYS_KEY_BUTTON_ON);
			this.gameLibWork.joyTrg |= joyBits;
			this.gameLibWork.joyAddTrg |= joyBits;
			this.gameLibWork.joyNowTrg |= joyBits;
			this.icade_joy_mem |= joyBits;
		}
	}

	/// <summary>
	/// Moves the cursor by one step and then skips empty cells. Rows wrap within check_key_dim_y,
	/// and a negative column wraps by the fixed width of 10. For example, stepping left from column
	/// 0 lands on column 9; if that cell is empty, the column drops until a key is found (say
	/// column 2), and pageX becomes -1.
	/// </summary>
	private void dim_key_csr_move(int addx, int addy)
	{
		if (this.check_key_dim_y <= 0)
		{
			return;
		}
		if (addx == 0 && addy == 0)
		{
			return;
		}
		int oldX = this.check_dim_key_csr_x;
		int oldY = this.check_dim_key_csr_y;
		this.check_dim_key_csr_x += addx;
		this.check_dim_key_csr_y += addy;
		while (this.check_dim_key_csr_y < 0)
		{
			this.check_dim_key_csr_y += this.check_key_dim_y;
		}
		while (this.check_dim_key_csr_y >= this.check_key_dim_y)
		{
			this.check_dim_key_csr_y = 0;
		}
		while (this.check_dim_key_csr_x < 0)
		{
			this.check_dim_key_csr_x += 10;
		}
		int pageX = 0;
		int pageY = 0;
		// The loop stops at column -1, which the clamp below turns back into 0.
		while (this.check_dim_key_csr_x >= 0 && this.check_dim_key_csr_y >= 0 && this.check_key_dim_tbl[this.check_dim_key_csr_x][this.check_dim_key_csr_y] == -1)
		{
			if (addx > 0)
			{
				// A step right onto an empty cell wraps to column 0 and counts as a page step. For
				// example, with keys in columns 0 to 2, a step from 2 lands on 3, and the cursor
				// goes to 0 with pageX = 1.
				this.check_dim_key_csr_x = 0;
				pageX = 1;
			}
			else if (addx < 0 || this.icade_cur_loop_typ == 0)
			{
				this.check_dim_key_csr_x--;
				pageX = -1;
			}
			if (this.icade_cur_loop_typ == 1)
			{
				if (addy > 0)
				{
					this.check_dim_key_csr_y = 0;
					pageY = 1;
				}
				else if (addy < 0)
				{
					this.check_dim_key_csr_y--;
					pageY = -1;
				}
			}
		}
		if (this.check_dim_key_csr_x < 0)
		{
			this.check_dim_key_csr_x = 0;
		}
		if (this.check_dim_key_csr_y < 0)
		{
			this.check_dim_key_csr_y = 0;
		}
		int snd = this.icade_cur_snd_ok;
		if (pageX != 0 || pageY != 0)
		{
			long pageKeys = 0L;
			// A page step produces a key only when the matching tag from 13 to 16 is requested.
			// That step's move sound is then suppressed.
			if (pageX > 0 && (this.tag_typ_flg & 8192) != 0)
			{
				pageKeys |= 64L;
			}
			else if (pageX < 0 && (this.tag_typ_flg & 16384) != 0)
			{
				pageKeys |= 128L;
			}
			if (pageY > 0 && (this.tag_typ_flg & 32768) != 0)
			{
				pageKeys |= 8L;
			}
			else if (pageY < 0 && (this.tag_typ_flg & 65536) != 0)
			{
				pageKeys |= 1L;
			}
			if (pageKeys != 0L)
			{
				this.gameLibWork.joyTrg |= pageKeys;
				this.gameLibWork.joyAddTrg |= pageKeys;
				this.gameLibWork.joyNowTrg |= pageKeys;
				this.icade_joy_mem |= pageKeys;
				this.icade_page_over = 1;
				this.icade_page_over_x = this.check_dim_key_csr_x;
				this.icade_page_over_y = this.check_dim_key_csr_y;
				snd = 0;
			}
		}
		if (oldX != this.check_dim_key_csr_x || oldY != this.check_dim_key_csr_y)
		{
			// dim_key_flg still reflects this frame's requests here, because dim_key_move_ctrl
			// clears it only after calling this method.
			if (this.dim_key_flg != 0)
			{
				this.icade_csr_move_num_set(this.check_dim_key_csr_x, this.check_dim_key_csr_y, snd);
			}
		}
	}

	/// <summary>
	/// Rebuilds check_key_dim_tbl from the active keys. chk_dim_near_idx returns them in order of a
	/// quantized position (x / 4 and y / 4). A key whose y / 4 is greater than the previous key's
	/// starts a new row, and the unused columns of each finished row are padded with -1 up to
	/// column 10. Afterwards, if a key number is pending in check_dim_key_csr_num and the wait has
	/// reached 0, the cursor goes to that key's cell, or to (0, 0) if the number is not found.
	/// </summary>
	private void check_dim_key_get()
	{
		int posX;
		int posY;
		int nearIdx;
		int done = 0;
		this.check_key_dim_min_idx = -1;
		this.check_key_dim_x = 0;
		this.check_key_dim_y = 0;
		this.check_key_dim_x_max = 0;
		this.check_key_dim_y_max = 0;
		while (done == 0)
		{
			nearIdx = this.chk_dim_near_idx(this.check_key_dim_min_idx);
			if (this.check_key_dim_min_idx == -1 && nearIdx != -1)
			{
				this.check_key_dim_sx = 0;
				this.check_key_dim_sy = 0;
				this.check_key_dim_min_idx = nearIdx;
			}
			else if (nearIdx != -1)
			{
				posX = (int)this.sys_button_key[nearIdx, 0] / 4;
				posY = (int)this.sys_button_key[nearIdx, 1] / 4;
				if (posY > this.check_key_dim_min_y)
				{
					for (int i = this.check_key_dim_x; i < 10; i++)
					{
						this.check_key_dim_tbl[i][this.check_key_dim_y] = -1;
					}
					this.check_key_dim_y++;
					this.check_key_dim_y_max = this.check_key_dim_y;
					if (this.check_key_dim_x_max < this.check_key_dim_x)
					{
						this.check_key_dim_x_max = this.check_key_dim_x;
					}
					this.check_key_dim_x = 0;
				}
				this.check_key_dim_min_idx = nearIdx;
			}
			else
			{
				done = 1;
			}
			if (done == 0 && this.check_key_dim_min_idx != -1)
			{
				this.check_key_dim_tbl[this.check_key_dim_x][this.check_key_dim_y] = this.check_key_dim_min_idx;
				this.check_key_dim_min_x = (int)this.sys_button_key[this.check_key_dim_min_idx, 0] / 4;
				this.check_key_dim_min_y = (int)this.sys_button_key[this.check_key_dim_min_idx, 1] / 4;
				this.check_key_dim_x++;
			}
		}
		if (this.check_key_dim_x > 0)
		{
			for (int j = this.check_key_dim_x; j < 10; j++)
			{
				this.check_key_dim_tbl[j][this.check_key_dim_y] = -1;
			}
			this.check_key_dim_y++;
			this.check_key_dim_y_max = this.check_key_dim_y;
			if (this.check_key_dim_x_max < this.check_key_dim_x)
			{
				this.check_key_dim_x_max = this.check_key_dim_x;
			}
		}
		if (this.check_dim_key_csr_num == -1)
		{
			return;
		}
		// A negative wait becomes 0 as soon as the grid has a key, so the cursor is restored in
		// that same call.
		if (this.check_dim_key_csr_num_chg_wait < 0)
		{
			if (this.check_key_dim_x_max > 0 && this.check_key_dim_y_max > 0)
			{
				this.check_dim_key_csr_num_chg_wait = 0;
			}
		}
		if (this.check_dim_key_csr_num_chg_wait == 0)
		{
			if (this.check_key_dim_x_max > 0 && this.check_key_dim_y_max > 0)
			{
				int foundX;
				int foundY;
				int found = foundX = (foundY = 0);
				posY = 0;
				while (posY < this.check_key_dim_y_max)
				{
					for (posX = 0; posX < this.check_key_dim_x_max; posX++)
					{
						this.check_key_dim_min_idx = this.check_key_dim_tbl[posX][posY];
						if (this.check_key_dim_min_idx != -1)
						{
							int btnNum = (int)this.sys_button_key[this.check_key_dim_min_idx, KEY_DIR_SC_UP];
							if (btnNum == this.check_dim_key_csr_num)
							{
								foundX = posX;
								foundY = posY;
								found = 1;
								break;
							}
						}
					}
					if (found != 0)
					{
						break;
					}
					posY++;
				}
				this.check_dim_key_csr_x = foundX;
				this.check_dim_key_csr_y = foundY;
			}
			else
			{
				this.check_dim_key_csr_x = (this.check_dim_key_csr_y = 0);
			}
			this.check_dim_key_csr_num = -1;
			return;
		}
		if (this.check_dim_key_csr_num_chg_wait > 0)
		{
			this.check_dim_key_csr_num_chg_wait--;
		}
	}

	/// <summary>
	/// Returns the slot of the active key with the smallest quantized position greater than that of
	/// idx, or greater than -1 when idx is -1. Only keys whose column 11 holds 10 or 14 to 44 take
	/// part. Both comparisons are strict, so when two keys share a position only the lower slot is
	/// ever returned, and the other key never enters the grid.
	/// </summary>
	private int chk_dim_near_idx(int idx)
	{
		int nearIdx;
		int minPos = 9999999;
		int posX = 0;
		int posY = 0;
		nearIdx = -1;
		if (idx != -1)
		{
			posX = (int)this.sys_button_key[idx, 0] / 4;
			posY = (int)this.sys_button_key[idx, 1] / 4;
			idx = posY * SYS_KEY_BUTTON_MOVE_END + posX;
		}
		for (int i = 0; i < KEY_ALL_WORK_IDX; i++)
		{
			if (this.sys_button_key[i, KEY_DIR_SC_UP] != -1L)
			{
				int btnNum = (int)this.sys_button_key[i, 11];
				switch (btnNum)
				{
				case 14:
				case 15:
				case 16:
				case 17:
				case 18:
				case 19:
				case 20:
				case 21:
				case 22:
				case 23:
				case 24:
				case 25:
				case 26:
				case 27:
				case 28:
				case 29:
				case 30:
				case 31:
				case 32:
				case 33:
				case 34:
				case 35:
				case 36:
				case 37:
				case 38:
				case 39:
				case 40:
				case 41:
				case 42:
				case 43:
				case 44:
					break;
				default:
					if (btnNum != 10)
					{
						continue;
					}
					break;
				}
				posX = (int)this.sys_button_key[i, 0] / 4;
				posY = (int)this.sys_button_key[i, 1] / 4;
				int pos = posY * SYS_KEY_BUTTON_MOVE_END + posX;
				if (pos < minPos && pos > idx)
				{
					minPos = pos;
					nearIdx = i;
				}
			}
		}
		return nearIdx;
	}

	/// <summary>
	/// Restores each active key's rectangle from columns 4 to 7, then runs KEY_DIR_1 passes. In
	/// each pass, every side of every key grows by 1 unless that would overlap another active key,
	/// and tag-5 keys are not treated as obstacles. Edges that touch do not count as overlap, so
	/// two keys 10 units apart close the gap and meet. Lower slots grow first within each pass.
	/// </summary>
	private void sys_key_resize()
	{
		for (int i = 0; i < KEY_ALL_WORK_IDX; i++)
		{
			int btnNum = (int)this.sys_button_key[i, KEY_DIR_SC_UP];
			if (btnNum != -1)
			{
				this.sys_button_key[i, 0] = this.sys_button_key[i, 4];
				this.sys_button_key[i, 1] = this.sys_button_key[i, 5];
				this.sys_button_key[i, 2] = this.sys_button_key[i, 6];
				this.sys_button_key[i, 3] = this.sys_button_key[i, 7];
			}
		}
		for (int j = 0; j < KEY_DIR_1; j++)
		{
			for (int i = 0; i < KEY_ALL_WORK_IDX; i++)
			{
				int btnNum = (int)this.sys_button_key[i, KEY_DIR_SC_UP];
				if (btnNum != -1)
				{
					for (int k = 0; k < 4; k++)
					{
						int left = (int)this.sys_button_key[i, 0];
						int top = (int)this.sys_button_key[i, 1];
						int right = (int)this.sys_button_key[i, 0] + (int)this.sys_button_key[i, 2];
						int bottom = (int)this.sys_button_key[i, 1] + (int)this.sys_button_key[i, 3];
						bool hit = false;
						switch (k)
						{
						case 0:
							left--;
							break;
						case 1:
							top--;
							break;
						case 2:
							right++;
							break;
						case 3:
							bottom++;
							break;
						}
						for (int l = 0; l < KEY_ALL_WORK_IDX; l++)
						{
							int otherNum = (int)this.sys_button_key[l, KEY_DIR_SC_UP];
							int otherTag = (int)this.sys_button_key[l, KEY_DIR_SC_DN];
							if (otherNum != -1 && i != l && otherTag != 5)
							{
								int otherLeft = (int)this.sys_button_key[l, 0];
								int otherTop = (int)this.sys_button_key[l, 1];
								int otherRight = (int)this.sys_button_key[l, 0] + (int)this.sys_button_key[l, 2];
								int otherBottom = (int)this.sys_button_key[l, 1] + (int)this.sys_button_key[l, 3];
								if (left < otherRight && right > otherLeft && top < otherBottom && bottom > otherTop)
								{
									hit = true;
									break;
								}
							}
						}
						if (!hit)
						{
							this.sys_button_key[i, 0] = left;
							this.sys_button_key[i, 1] = top;
							this.sys_button_key[i, 2] = right - left;
							this.sys_button_key[i, 3] = bottom - top;
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Tests the point against the grown rectangles with half-open bounds. Actions 1 and 3 set the
	/// key's held bit, and action 1 also sets the trigger bits; these bits are set only while
	/// icade_btn_on_cnt is positive. Action 2 passes the action check but, after the resize, sets
	/// no bits. Once a hit has been counted, a tag-5 key ends the scan.
	/// </summary>
	private void sys_key_chk(int x, int y, int action)
	{
		int hitCount = 0;
		gameSystem.GameLib gameLibWork = this.gameLibWork;
		if (action != 1 && action != 3 && action != 2)
		{
			return;
		}
		this.sys_key_resize();
		for (int i = 0; i < KEY_ALL_WORK_IDX; i++)
		{
			int btnNum = (int)this.sys_button_key[i, KEY_DIR_SC_UP];
			if (btnNum != -1 && x >= this.sys_button_key[i, 0] && x < this.sys_button_key[i, 0] + this.sys_button_key[i, 2] && y >= this.sys_button_key[i, 1] && y < this.sys_button_key[i, 1] + this.sys_button_key[i, 3])
			{
				if (action == 1 || action == 3)
				{
					bool selected = false;
					if ((int)this.sys_button_key[i, KEY_DIR_SC_DN] == 1)
					{
						// Tag-1 keys also set the selected number in both stores.
						gameLibWork.selNum = (this.shared_data._selNum = btnNum);
					}
					selected = true;
					if (hitCount > 0 && this.sys_button_key[i, KEY_DIR_SC_DN] == 5L)
					{
						break;
					}
					if (selected && this.icade_not_flip_flg == 0)
					{
						long bit = 1L << (int)this.sys_button_key[i, 11];
						if (this.icade_btn_on_cnt > 0)
						{
							this.gameLibWork.joy |= bit;
							this.gameLibWork.joyAdd |= bit;
							if (action == 1)
							{
								this.gameLibWork.joyTrg |= bit;
								this.gameLibWork.joyAddTrg |= bit;
								this.gameLibWork.joyNowTrg |= bit;
								this.shared_data.menu_select_flg = 1;
							}
							hitCount++;
						}
						this.icade_joy_mem |= bit;
					}
				}
			}
		}
	}

	/// <summary>
	/// Column 14 is a lifetime in calls. The call that brings it to 0 or below frees the slot, so a
	/// key shown with lifetime 1 lasts one call unless it is requested again.
	/// </summary>
	private void sys_key_time_chk()
	{
		for (int i = 0; i < KEY_ALL_WORK_IDX; i++)
		{
			int btnNum = (int)this.sys_button_key[i, KEY_DIR_SC_UP];
			if (btnNum != -1)
			{
				ref long timer = ref this.sys_button_key[i, 14];
				timer -= 1L;
				if (this.sys_button_key[i, 14] <= 0L)
				{
					this.sys_button_key[i, KEY_DIR_SC_UP] = -1L;
				}
			}
		}
	}

	private void sys_key_req_num_tag(int num, int tag)
	{
		if (tag == 1)
		{
			this.dim_key_flg = 1;
		}
		if (tag != 0)
		{
			// For example, tag 13 sets bit 8192; tag 1 additionally enables cursor mode for this
			// frame.
			this.tag_typ_flg |= 1 << tag;
		}
		this.sys_key_req_num = num;
		this.sys_key_req_tag = tag;
	}

	/// <summary>
	/// Writes the seven default button numbers into save slots 102 to 108; the -1 entry only ends
	/// the loop.
	/// </summary>
	private void icade_btn_data_init()
	{
		short[] defaultBtns = new short[]
		{
			9,
			11,
			4,
			8,
			10,
			7,
			5,
			-1
		};
		for (int i = 0; defaultBtns[i] != -1; i++)
		{
			this.gameLibWork.sys_save[102 + i] = (sbyte)defaultBtns[i];
		}
	}

	/// <summary>
	/// Returns true if any of slots 102 to 108 holds 0.
	/// </summary>
	private bool icade_btn_data_init_chk()
	{
		bool needInit = false;
		if (this.gameLibWork.sys_save[102] == 0)
		{
			needInit = true;
		}
		else
		{
			for (int i = 102; i <= 108; i++)
			{
				if (this.gameLibWork.sys_save[i] == 0)
				{
					needInit = true;
					break;
				}
			}
		}
		return needInit;
	}

	private void icade_key_ctrl()
	{
		// The grid must be rebuilt before the cursor logic reads check_key_dim_tbl.
		this.check_dim_key_get();
		this.dim_key_move_ctrl();
	}

	private void icase_joy_act_clr()
	{
		for (int i = 0; i < KEY_DIR_SC_UP; i++)
		{
			this.icade_joy_act[i] = 0;
		}
	}

	private void xplay_btn_act_req(int keyCode, int type)
	{
		int tblIdx = this.icade_key_code_tbl_idx_get(keyCode);
		if (tblIdx != -1)
		{
			int idx = this.icade_key_code_idx_get(tblIdx);
			this.icase_joy_act_req_set(idx, type);
		}
	}

	private void icase_joy_act_req(int idx, int type)
	{
		// idx is a save slot, and the button number stored in that slot receives the request. Any
		// other idx is ignored.
		if (idx >= 102 && idx <= 108)
		{
			int btnIdx = (int)this.gameLibWork.sys_save[idx];
			this.icase_joy_act_req_set(btnIdx, type);
		}
	}

	private void icase_joy_act_req_set(int idx, int type)
	{
		// Only buttons 4 and above that are marked as needing a request accept one. For example,
		// type 0 is stored as 1 and selects table column 0.
		if (idx >= 4 && idx < KEY_DIR_SC_UP && this.icade_joy_act_chk[idx] != 0)
		{
			this.icade_joy_act[idx] = (sbyte)(type + 1);
		}
	}

	/// <summary>
	/// A button that needs a request gives 0 until one is set; every other button always gives its
	/// column-0 entry.
	/// </summary>
	private long icase_joy_act_chk(int idx)
	{
		long joy = 0L;
		int tblIdx = (int)this.icade_joy_data_idx[idx];
		if (this.icade_joy_act_chk[idx] != 0)
		{
			int act = (int)this.icade_joy_act[idx];
			if (act > 0)
			{
				joy = this.icade_joy_tbl[tblIdx][act - 1];
			}
		}
		else
		{
			joy = this.icade_joy_tbl[tblIdx][0];
		}
		return joy;
	}

	/// <summary>
	/// Buttons 0 to 3 keep rows 0 to 3 and need no request. Each button from 4 up takes row 4 +
	/// slot from the first of slots 102 to 108 that holds its number. Slots 102 to 104 never need a
	/// request, while 105 to 108 do. A button found in no slot keeps its previous row and flag.
	/// </summary>
	private void icade_joy_data_work_set()
	{
		sbyte[] actChk = new sbyte[]
		{
			0,
			0,
			0,
			1,
			1,
			1,
			1
		};
		this.icade_joy_data_idx[0] = 0;
		this.icade_joy_data_idx[1] = 1;
		this.icade_joy_data_idx[2] = 2;
		this.icade_joy_data_idx[3] = 3;
		this.icade_joy_act_chk[0] = 0;
		this.icade_joy_act_chk[1] = 0;
		this.icade_joy_act_chk[2] = 0;
		this.icade_joy_act_chk[3] = 0;
		for (int i = 4; i < KEY_DIR_SC_UP; i++)
		{
			int saveIdx = -1;
			for (int j = 102; j <= 108; j++)
			{
				if ((int)this.gameLibWork.sys_save[j] == i)
				{
					saveIdx = j;
					break;
				}
			}
			if (saveIdx != -1)
			{
				int slot = saveIdx - 102;
				this.icade_joy_data_idx[i] = (sbyte)(4 + slot);
				this.icade_joy_act_chk[i] = actChk[slot];
			}
		}
		this.icase_joy_act_clr();
	}

	/// <summary>
	/// ORs the table bits of the held buttons selected by btnNum: a single button, or all 12 (mask
	/// 4095) when btnNum is KEY_DIR_SC_UP or more. The -2 and -3 entries set the escape and menu
	/// flags instead of bits. The flags are cleared even when the method returns 0 early.
	/// </summary>
	private long icade_joy_data_get(int btnNum)
	{
		long joy = 0L;
		this.code_escape_on = (this.code_menu_on = false);
		if (btnNum < 0)
		{
			return 0L;
		}
		if (this.icade_not_flip_flg != 0)
		{
			return 0L;
		}
		int mask;
		if (btnNum >= KEY_DIR_SC_UP)
		{
			mask = 4095;
		}
		else
		{
			mask = 1 << btnNum;
		}
		for (int i = 0; i < KEY_DIR_SC_UP; i++)
		{
			if ((mask & 1 << i) != 0 && this.icade_button_selected[i])
			{
				long act = this.icase_joy_act_chk(i);
				if (act == -2L)
				{
					this.code_escape_on = true;
				}
				else if (act == -3L)
				{
					this.code_menu_on = true;
				}
				else if (act != 0L)
				{
					joy |= act;
				}
			}
		}
		return joy;
	}

	/// <summary>
	/// Returns the first active slot whose column typ equals dat, or -1.
	/// </summary>
	private int sys_button_key_idx_get(int typ, int dat)
	{
		int foundIdx;
		for (int i = 0; i < KEY_ALL_WORK_IDX; i++)
		{
			if (this.sys_button_key[i, KEY_DIR_SC_UP] != -1L)
			{
				if (this.sys_button_key[i, typ] == (long)dat)
				{
					foundIdx = i;
					return foundIdx;
				}
			}
		}
		foundIdx = -1;
		return foundIdx;
	}

	/// <summary>
	/// Tag 0, an unknown tag, or a key whose column 11 is 0 gives no bit.
	/// </summary>
	private long dim_key_tag_joy_get(int tag)
	{
		long joy = 0L;
		if (tag != 0)
		{
			int idx = this.sys_button_key_idx_get(KEY_DIR_SC_DN, tag);
			if (idx != -1)
			{
				int btnNum = (int)this.sys_button_key[idx, 11];
				if (btnNum != 0)
				{
					joy = 1L << btnNum;
				}
			}
		}
		return joy;
	}

	/// <summary>
	/// Each group picks at most one tag: buttons 0 or 2 give tag 7 or 9, and buttons 3 or 1 give
	/// tag 10 or 8. So one joy bit from each group can combine.
	/// </summary>
	private long dim_key_tag_dir_btn_get(int tagFlg)
	{
		long joy = 0L;
		int tag = 0;
		if ((tagFlg & 128) != 0 && this.icade_button_selected[0])
		{
			tag = 7;
		}
		else if ((tagFlg & SYS_KEY_BUTTON_OFF) != 0 && this.icade_button_selected[2])
		{
			tag = 9;
		}
		joy |= this.dim_key_tag_joy_get(tag);
		tag = 0;
		if ((tagFlg & SYS_KEY_BUTTON_MOVE_END) != 0 && this.icade_button_selected[3])
		{
			tag = 10;
		}
		else if ((tagFlg & SYS_KEY_BUTTON_ON) != 0 && this.icade_button_selected[1])
		{
			tag = 8;
		}
		joy |= this.dim_key_tag_joy_get(tag);
		return joy;
	}

	private int icade_pos_num_get(int x, int y)
	{
		int idx = this.check_key_dim_tbl[x][y];
		int btnNum = -1;
		if (idx != -1)
		{
			btnNum = (int)this.sys_button_key[idx, KEY_DIR_SC_UP];
		}
		return btnNum;
	}

	/// <summary>
	/// Runs only when a cursor step changed the cell. It selects the key's number, and plays the
	/// move sound only if snd is nonzero; an empty cell changes nothing.
	/// </summary>
	private void icade_csr_move_num_set(int x, int y, int snd)
	{
		gameSystem.GameLib gameLibWork = this.gameLibWork;
		int btnNum = this.icade_pos_num_get(x, y);
		if (btnNum >= 0)
		{
			gameLibWork.selNum = (this.shared_data._selNum = btnNum);
			if (snd != 0)
			{
				this.snd_req_sub(gameLibWork, KEY_DIR_9, 1);
			}
		}
	}
}
