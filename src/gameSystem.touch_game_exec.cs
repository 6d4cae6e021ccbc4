/*
 * Runs the per-frame input and update cycle. onTouchEvent reads up to three Unity touches and
 * converts each from screen pixels to view coordinates. It gives each touch a pointer slot from 0
 * to 2 and sends down, move and up events to onTouchEventSub, which converts them to canvas
 * coordinates and appends them to the ring buffer sys_touch_on_buff; it also derives a pinch state
 * from the first two touches. game_exec drives each frame: input (skipped while not_flip_cnt_ctrl
 * has set not_render_flg), sound, keys, purchase requests, painting, then a gameMode state
 * machine. Per-slot old positions in old_mv_x/old_mv_y hold -1 when a slot is free; this shared
 * state links down, move and up events.
 */
using System;
using UnityEngine;

public partial class gameSystem
{
	// Fields first used in this file (their declarations were missing).
	string ama_key_str_back;
	long backKeyChk;
	int backKeyOnFlg;
	byte backKeyPadFlg;
	long backKeyTrg;
	int calac_key_x;
	int calac_key_y;
	float canvas_rotate;
	int canvas_scale;
	/// <summary>
	/// Per-slot position where the current press began; -1 after touch_pos_clr, otherwise clamped
	/// to the display by set_first_touch_pos.
	/// </summary>
	int[] first_touch_pos_x = new int[3];
	int[] first_touch_pos_y = new int[3];
	GameWork gameWork;
	int kakin_ans_flg;
	int kakin_cancel_flg;
	int kakin_req_flg;
	/// <summary>
	/// Per-frame scratch arrays indexed by the order of touches in Input.GetTouch: mapped
	/// coordinates, chosen pointer slot, and a flag used while picking which slots get down or up
	/// events.
	/// </summary>
	int[] key_flgp = new int[3];
	int[] key_newidx = new int[3];
	int[] key_newx = new int[3];
	int[] key_newy = new int[3];
	int last_mv_timer;
	int last_mv_x;
	int last_mv_y;
	int last_tap_x;
	int last_tap_y;
	long menuKeyTrg;
	string model_name;
	int not_render_flg;
	long old_ev_time;
	/// <summary>
	/// pinch_old_dist holds 9999 when there is no baseline distance. That happens whenever fewer
	/// than two touches were present on the last frame.
	/// </summary>
	float pinch_dist;
	float pinch_old_dist;
	int screen_height;
	int screen_width;
	int star_efe_destroy;
	int sys_height;
	/// <summary>
	/// Count of down events sent and not yet released. Set to -1 by key_old_posi_work_init and
	/// raised to 0 on the next press.
	/// </summary>
	long sys_key_old_cnt;
	/// <summary>
	/// Two banks, chosen by sys_touch_swap, of SYS_TOUCH_MAX entries each. Each entry is {kind, x,
	/// y}, where onTouchEventSub writes kind 0 for down, 1 for move and 2 for up.
	/// </summary>
	int[,,] sys_touch_on_buff = new int[2, SYS_TOUCH_MAX, 3];
	int[] sys_touch_on_cnt = new int[2];
	int sys_touch_swap;
	int sys_width;
	int taiken_item_buy_chk;
	int touch_offheight;
	int touch_offwidth;
	int touch_screen_height;
	int touch_screen_width;
	long touch_time;
	int xplay_chk_cnt;
	int xplay_flg;
	/// <summary>
	/// Sets the local scale of entry cobj_num in GSYS.cobj_data_obj; a null entry is left alone
	/// with no error.
	/// </summary>
	private void M_postScale(int cobj_num, float x, float y, float z)
	{
		UnityEngine.Vector3 scale = new UnityEngine.Vector3(x, y, z);
		if (GSYS.cobj_data_obj[cobj_num] != null)
		{
			GSYS.cobj_data_obj[cobj_num].transform.localScale = scale;
		}
	}
	/// <summary>
	/// Clears the first 200 cached texture names, so keep_read_tex_name must have at least 200
	/// entries.
	/// </summary>
	private void keep_read_tex_name_reset()
	{
		for (int i = 0; i < 200; i++)
		{
			keep_read_tex_name[i] = string.Empty;
		}
	}
	/// <summary>
	/// Returns 0 only when mode is 0 and the OS string contains "OS 2" or the GPU name contains one
	/// of the listed substrings; every other case, including any nonzero mode, returns 1.
	/// </summary>
	private int hard_shadow_chk(int mode)
	{
		string strHard;
		int ret = 1;
		if (mode == 0)
		{
			strHard = UnityEngine.SystemInfo.operatingSystem;
			if (strHard.Contains("OS 2"))
			{
				ret = 0;
			}
			strHard = UnityEngine.SystemInfo.graphicsDeviceName;
			if (strHard.Contains("Tegra"))
			{
				ret = 0;
			}
			if (strHard.Contains("Adreno (TM) 205") || strHard.Contains("Adreno (TM) 220"))
			{
				ret = 0;
			}
			if (strHard.Contains("PowerVR"))
			{
				ret = 0;
			}
		}
		return ret;
	}
	public void onTouchEvent()
	{
		int mp_x = 0;
		int mp_y = 0;
		int i2 = 0;
		int x2 = 0;
		int y2 = 0;
		int i = 0;
		int fingerNum = 0;
		int pid = 0;
		int cacelPid = -1;
        int num = 0;
		// Positions are cleared at the start of every frame, so touch_pos, last_touch_pos and
		// first_touch_pos only hold values set during this call.
		touch_pos_clr();
		flick_end_flg = 0;
		// The back key and the menu key are checked first; icade_key_event_chk runs only on frames
		// where neither was pressed.
		if (UnityEngine.Input.GetKeyDown((UnityEngine.KeyCode)KEY_DIR_13))
		{
			onKeyEventBack(0);
		}
		else if (UnityEngine.Input.GetKeyDown(KeyCode.Menu))
		{
			onKeyEventMenu();
		}
		else
		{
			icade_key_event_chk();
		}
		if (num == 0)
		{
			// Capped at 3 because every per-finger and per-slot array here holds three entries.
			fingerNum = UnityEngine.Input.touchCount;
			if (fingerNum > 3)
			{
				fingerNum = 3;
			}
			for (int fi = 0; fi < UnityEngine.Input.touchCount; fi++)
			{
				if (fi >= 3)
				{
					break;
				}
                UnityEngine.Touch targetTouch = UnityEngine.Input.GetTouch(fi);
				pid = fi;
				UnityEngine.Vector2 pos = targetTouch.position;
				mp_x = (int)pos.x;
				mp_y = (int)targetTouch.position.y;
				// Unity measures y upward from the bottom, so this makes y grow downward from the
				// top. With screen_rotate set, both axes are mirrored as well, for example y 600
				// on a 640-pixel camera becomes 40 and then back to 600.
				mp_y = camera.pixelHeight - mp_y;
				if (screen_rotate != 0)
				{
					mp_x = camera.pixelWidth - mp_x;
					mp_y = camera.pixelHeight - mp_y;
				}
				// Pixel to view space: with view_x 0 and view_scale 2, a touch at x 400 maps to
				// 200.
				key_newx[fi] = (int)((mp_x - view_x) / view_scale);
				key_newy[fi] = (int)((mp_y - view_y) / view_scale);
				// The pair passed to getPointerId is (0, 80) for a moving touch and KEY_DIR_12 on
				// both axes otherwise.
				x2 = 0;
				y2 = 80;
				if (targetTouch.phase != UnityEngine.TouchPhase.Moved)
				{
					x2 = KEY_DIR_12;
					y2 = KEY_DIR_12;
				}
				// When this save flag is 0, Unity's fingerId is used directly as the slot. Ids of
				// 3 or more fall back to getPointerId, tried with the pair multiplied by 1 and
				// then 2. If both return -1 the touch goes to slot 2, so fingerId 5 with no match
				// ends up in slot 2.
				if (gameLibWork.sys_save[KEY_DIR_4] == 0)
				{
					key_newidx[fi] = targetTouch.fingerId;
					if (key_newidx[fi] >= 3)
					{
						int count2 = 1;
						key_newidx[fi] = -1;
						while (key_newidx[fi] == -1 && count2 < 3)
						{
							key_newidx[fi] = getPointerId(key_newx[fi], key_newy[fi], x2 * count2, y2 * count2);
							count2++;
						}
					}
					if (key_newidx[fi] == -1)
					{
						key_newidx[fi] = 2;
					}
				}
				else
				{
					// In this mode the slot comes only from getPointerId and can be -1, which
					// later steps treat as "no slot".
					key_newidx[fi] = getPointerId(key_newx[fi], key_newy[fi], x2, y2);
				}
			}
			// Second pass: events are dispatched once per touch, using the slots that were all
			// chosen in the first pass.
			for (int fi = 0; fi < fingerNum; fi++)
			{
				pid = fi;
                UnityEngine.Touch targetTouch = UnityEngine.Input.GetTouch(fi);
				switch (targetTouch.phase)
				{
					case UnityEngine.TouchPhase.Began:
					// A down event (ev 0) is sent only for slots whose old_mv_x is -1, so a finger
					// that is already held and reports Stationary does not produce a second down.
					// key_flgp here is indexed by finger order, old_mv_x by slot.
					case UnityEngine.TouchPhase.Stationary:{
						int _fi;
						for (_fi = 0; _fi < 3; _fi++)
						{
							key_flgp[_fi] = 0;
						}
						for (_fi = 0; _fi < fingerNum; _fi++)
						{
							mp_x = key_newx[_fi];
							mp_y = key_newy[_fi];
							cacelPid = key_newidx[_fi];
							if (cacelPid != -1)
							{
								key_flgp[_fi] = 1;
							}
						}
						if (sys_key_old_cnt < 0L)
						{
							sys_key_old_cnt = 0L;
						}
						for (_fi = 0; _fi < 3; _fi++)
						{
							if (key_flgp[_fi] != 0 && old_mv_x[key_newidx[_fi]] == -1)
							{
								onTouchEventSub(key_newidx[_fi], key_newx[_fi], key_newy[_fi], 0);
								sys_key_old_cnt += 1L;
							}
						}
						// Only the first two fingers update touch positions and particles. The
						// particle and last_tap values use mp_x/mp_y as the loop above left them,
						// which are the coordinates of the last finger that loop visited.
						if (fi < 2)
						{
							if (gameLibWork.sys_save[KEY_DIR_MENU] != 0)
							{
								Glb.Wk.touch_particle.make_particle(mp_x, mp_y);
							}
							last_tap_x = mp_x;
							last_tap_y = mp_y;
							set_touch_pos(key_newidx[fi], key_newx[fi], key_newy[fi]);
							if (targetTouch.phase == UnityEngine.TouchPhase.Began)
							{
								set_first_touch_pos(key_newidx[fi], key_newx[fi], key_newy[fi]);
							}
						}
						break;
					}
					
					// When at least fingerNum down events are outstanding, up events go to flagged
					// entries whose slots are still tracked, and each release lowers fingerNum.
					// For example, with two fingers down and finger 0 lifting in slot 0, slot 0 is
					// released and the count drops from 2 to 1. Entries past fingerNum keep their
					// values from earlier frames. fingerNum is restored afterwards so the move
					// loop below still sees every finger.
					case UnityEngine.TouchPhase.Ended:
					case UnityEngine.TouchPhase.Canceled:{
						int _fingerNum = fingerNum;
						if (sys_key_old_cnt >= fingerNum)
						{
							for (i = 0; i < 3; i++)
							{
								key_flgp[i] = 1;
							}
							for (i = 0; i < fingerNum; i++)
							{
								mp_x = key_newx[i];
								mp_y = key_newy[i];
								cacelPid = key_newidx[i];
								if (cacelPid != -1)
								{
									key_flgp[i] = 0;
								}
							}
							if (key_newidx[pid] != -1)
							{
								key_flgp[key_newidx[pid]] = 1;
							}
							for (i = 0; i < 3; i++)
							{
								if (key_flgp[i] != 0 && key_newidx[i] != -1 && old_mv_x[key_newidx[i]] != -1)
								{
									onTouchEventSub(key_newidx[i], old_mv_x[i], old_mv_y[i], 1);
									fingerNum--;
								}
							}
						}
						else
						{
							// Otherwise only the lifting finger's slot is released, if it is
							// tracked. The position passed is the one stored at index pid of
							// old_mv_x/old_mv_y.
							cacelPid = key_newidx[pid];
							if (cacelPid != -1 && old_mv_x[cacelPid] != -1)
							{
								onTouchEventSub(cacelPid, old_mv_x[pid], old_mv_y[pid], 1);
							}
						}
						// The last position is recorded even when no up event was sent.
						set_last_touch_pos(key_newidx[fi], key_newx[fi], key_newy[fi]);
						sys_key_old_cnt = fingerNum;
						fingerNum = _fingerNum;
						break;
					}
				}
				// pid is set to -1 so that the move loop skips no finger. For other phases it
				// skips the finger that was just handled.
				if (targetTouch.phase == UnityEngine.TouchPhase.Moved)
				{
					pid = -1;
				}
				// This loop runs for every touch on each pass of the outer loop, so one slot can
				// be asked for a move several times per frame. After the first call old_mv_x holds
				// the new position, and onTouchEventSub's 3-pixel filter drops the repeats.
				for (i = 0; i < fingerNum; i++)
				{
					if (key_newidx[i] != -1)
					{
						mp_x = key_newx[i];
						mp_y = key_newy[i];
						cacelPid = key_newidx[i];
						if (i != pid && old_mv_x[cacelPid] != -1)
						{
							// A move is sent when the position differs from the stored one, or
							// whenever the touch being handled reports Moved.
							if (old_mv_x[cacelPid] != mp_x || old_mv_y[cacelPid] != mp_y || targetTouch.phase == UnityEngine.TouchPhase.Moved)
							{
								onTouchEventSub(cacelPid, mp_x, mp_y, 2);
								if (i < 2)
								{
									if (gameLibWork.sys_save[KEY_DIR_MENU] != 0)
									{
										Glb.Wk.touch_particle.make_particle(mp_x, mp_y);
									}
									last_tap_x = mp_x;
									last_tap_y = mp_y;
									set_touch_pos(key_newidx[i], key_newx[i], key_newy[i]);
								}
							}
						}
					}
				}
			}
			if (UnityEngine.Input.touchCount >= 2)
			{
                UnityEngine.Touch touchzero = UnityEngine.Input.GetTouch(0);
                UnityEngine.Touch touchone = UnityEngine.Input.GetTouch(1);
				pinch_dist = UnityEngine.Vector2.Distance(touchzero.position, touchone.position);
				// The first frame with two touches only records the baseline distance.
				if (pinch_old_dist != 9999f)
				{
					float dist = pinch_dist - pinch_old_dist;
					// To start a pinch the distance must change by more than 50 pixels from the
					// baseline. The baseline is not updated while pinch_flg is 0, so a slow change
					// adds up: 200 growing to 260 starts a pinch. Once active, each frame is
					// compared with the last one: more than +3 gives 3, less than -3 gives 2,
					// anything else gives 1.
					if (pinch_flg == 0)
					{
						if (dist < 0f)
						{
							dist *= -1f;
						}
						if (dist > 50f)
						{
							pinch_flg = 1;
							touch_pos_clr();
						}
					}
					else if (dist > 3f)
					{
						pinch_flg = 3;
					}
					else if (dist < -3f)
					{
						pinch_flg = 2;
					}
					else
					{
						pinch_flg = 1;
					}
				}
				if (pinch_flg != 0 || pinch_old_dist == 9999f)
				{
					pinch_old_dist = pinch_dist;
				}
			}
			else
			{
				// Ending a pinch clears positions so that the lifted fingers are not read as taps.
				if (pinch_flg != 0)
				{
					touch_pos_clr();
				}
				pinch_flg = 0;
				pinch_old_dist = 9999f;
			}
		}
		else if (UnityEngine.Input.GetMouseButtonDown(0) || UnityEngine.Input.GetMouseButtonUp(0) || UnityEngine.Input.GetMouseButton(0))
		{
			// Mouse path for a single pointer: a pressed or held left button acts like
			// Began/Stationary and a release acts like Ended, always for finger index 0.
			pid = (i2 = 0);
			fingerNum = 1;
			x2 = 0;
			y2 = 80;
			if (!UnityEngine.Input.GetMouseButton(0))
			{
				x2 = KEY_DIR_12;
				y2 = KEY_DIR_12;
			}
			UnityEngine.Vector3 mousePosition = UnityEngine.Input.mousePosition;
			mp_x = (int)mousePosition.x;
			mp_y = (int)UnityEngine.Input.mousePosition.y;
			mp_y = camera.pixelHeight - mp_y;
			if (screen_rotate != 0)
			{
				mp_x = camera.pixelWidth - mp_x;
				mp_y = camera.pixelHeight - mp_y;
			}
			key_newx[i2] = (int)((mp_x - view_x) / view_scale);
			key_newy[i2] = (int)((mp_y - view_y) / view_scale);
			if (gameLibWork.sys_save[KEY_DIR_4] == 0)
			{
				key_newidx[i2] = 0;
				if (key_newidx[i2] >= 3)
				{
					key_newidx[i2] = getPointerId(key_newx[i2], key_newy[i2], x2, y2);
				}
			}
			else
			{
				key_newidx[i2] = getPointerId(key_newx[i2], key_newy[i2], x2, y2);
			}
			if (UnityEngine.Input.GetMouseButtonDown(0) || UnityEngine.Input.GetMouseButton(0))
			{
				for (i2 = 0; i2 < 3; i2++)
				{
					key_flgp[i2] = 0;
				}
				for (i = 0; i < fingerNum; i++)
				{
					mp_x = key_newx[i];
					mp_y = key_newy[i];
					cacelPid = key_newidx[i];
					if (cacelPid != -1)
					{
						// Unlike the touch path, key_flgp is indexed here by slot rather than by
						// finger order.
						key_flgp[cacelPid] = 1;
					}
				}
				if (sys_key_old_cnt < 0L)
				{
					sys_key_old_cnt = 0L;
				}
				for (i2 = 0; i2 < 3; i2++)
				{
					if (key_flgp[i2] != 0 && old_mv_x[i2] == -1)
					{
						onTouchEventSub(i2, key_newx[i2], key_newy[i2], 0);
						sys_key_old_cnt += 1L;
					}
				}
				if (gameLibWork.sys_save[KEY_DIR_MENU] != 0)
				{
					Glb.Wk.touch_particle.make_particle(mp_x, mp_y);
				}
				last_tap_x = mp_x;
				last_tap_y = mp_y;
				set_touch_pos(key_newidx[0], key_newx[0], key_newy[0]);
				if (UnityEngine.Input.GetMouseButtonDown(0))
				{
					set_first_touch_pos(key_newidx[0], key_newx[0], key_newy[0]);
				}
			}
			else if (UnityEngine.Input.GetMouseButtonUp(0))
			{
				int _fingerNum = fingerNum;
				if (sys_key_old_cnt >= fingerNum)
				{
					for (i2 = 0; i2 < 3; i2++)
					{
						key_flgp[i2] = 1;
					}
					for (i = 0; i < fingerNum; i++)
					{
						mp_x = key_newx[i];
						mp_y = key_newy[i];
						cacelPid = key_newidx[i];
						if (cacelPid != -1)
						{
							key_flgp[cacelPid] = 0;
						}
					}
					if (key_newidx[pid] != -1)
					{
						key_flgp[key_newidx[pid]] = 1;
					}
					for (i2 = 0; i2 < 3; i2++)
					{
						if (key_flgp[i2] != 0 && old_mv_x[i2] != -1)
						{
							onTouchEventSub(i2, old_mv_x[i2], old_mv_y[i2], 1);
							fingerNum--;
						}
					}
				}
				else
				{
					cacelPid = key_newidx[pid];
					if (cacelPid != -1 && old_mv_x[cacelPid] != -1)
					{
						onTouchEventSub(cacelPid, old_mv_x[cacelPid], old_mv_y[cacelPid], 1);
					}
				}
				set_last_touch_pos(key_newidx[0], key_newx[0], key_newy[0]);
				sys_key_old_cnt = fingerNum;
				fingerNum = _fingerNum;
			}
			if (UnityEngine.Input.GetMouseButton(0))
			{
				pid = -1;
			}
			for (i = 0; i < fingerNum; i++)
			{
				if (key_newidx[i] != -1)
				{
					mp_x = key_newx[i];
					mp_y = key_newy[i];
					cacelPid = key_newidx[i];
					if (i != pid && old_mv_x[cacelPid] != -1)
					{
						// No Moved-phase override applies here; a move is sent only when the
						// mapped position changed.
						if (old_mv_x[cacelPid] != mp_x || old_mv_y[cacelPid] != mp_y)
						{
							onTouchEventSub(cacelPid, mp_x, mp_y, 2);
						}
					}
					if (i == 0)
					{
						if (gameLibWork.sys_save[KEY_DIR_MENU] != 0)
						{
							Glb.Wk.touch_particle.make_particle(mp_x, mp_y);
						}
						last_tap_x = mp_x;
						last_tap_y = mp_y;
						set_touch_pos(key_newidx[i], key_newx[i], key_newy[i]);
					}
				}
			}
		}
	}
    /// <summary>
    /// ev is 0 for down, 1 for up and 2 for move. A move of less than 3 pixels on both axes is
    /// dropped: from (100,100), a move to (102,101) is ignored but (104,100) is kept. The raw
    /// position is stored before conversion, so the filter compares view-space coordinates.
    /// </summary>
    public void onTouchEventSub(int idx, int x, int y, int ev)
    {
        int num;
        if (ev==2)
        {
            num = old_mv_x[idx] - x;
            int num2 = old_mv_y[idx] - y;
            if (num < 0)
            {
                num *= -1;
            }

            if (num2 < 0)
            {
                num2 *= -1;
            }

            if (num < 3 && num2 < 3)
            {
                return;
            }
        }

        old_mv_x[idx] = x;
        old_mv_y[idx] = y;
        // With the canvas rotated 180, the offsets are computed once (calac_key_x holds -9999
        // until then) and the point is mirrored inside the touch screen. Otherwise the offsets are
        // simply subtracted.
        if (canvas_rotate == 180f)
        {
            if (calac_key_x == -9999)
            {
                calac_key_x = sys_width - (touch_offwidth + touch_screen_width);
                calac_key_y = sys_height - (touch_offheight + touch_screen_height);
            }

            x -= calac_key_x;
            y -= calac_key_y;
            x = touch_screen_width - x;
            y = touch_screen_height - y;
        }
        else
        {
            x -= touch_offwidth;
            y -= touch_offheight;
        }

        // Example: touch_offwidth 80, canvas_scale 2, x 480 gives (480 - 80) / 2 = 200.
        x = (int)((float)x / canvas_scale);
        y = (int)((float)y / canvas_scale);
        old_mv_x2[idx] = x;
        old_mv_y2[idx] = y;
        // num is the write index. The counter wraps modulo SYS_TOUCH_MAX, so if a bank receives
        // more events than that before being read, the oldest entries are overwritten.
        num = sys_touch_on_cnt[sys_touch_swap];
        sys_touch_on_cnt[sys_touch_swap] = (sys_touch_on_cnt[sys_touch_swap] + 1) % SYS_TOUCH_MAX;
        switch (ev)
        {
            case 0:
                shared_data.touch_sensor_flg = 1;
                sys_touch_on_buff[sys_touch_swap, num, 0] = 0;
                sys_touch_on_buff[sys_touch_swap, num, 1] = x;
                sys_touch_on_buff[sys_touch_swap, num, 2] = y;
                break;

            case 1:
                sys_touch_on_buff[sys_touch_swap, num, 0] = 2;
                sys_touch_on_buff[sys_touch_swap, num, 1] = x;
                sys_touch_on_buff[sys_touch_swap, num, 2] = y;
                // An up event frees the slot by setting all four position arrays to -1, so the
                // next press in this slot produces a new down event.
                old_mv_x[idx] = (old_mv_y[idx] = (old_mv_x2[idx] = (old_mv_y2[idx] = -1)));
                break;

            case 2:
                sys_touch_on_buff[sys_touch_swap, num, 0] = 1;
                sys_touch_on_buff[sys_touch_swap, num, 1] = x;
                sys_touch_on_buff[sys_touch_swap, num, 2] = y;
                break;
        }
    }
    /// <summary>
    /// Clamps to [0, disp_width] × [0, disp_height]: x -5 becomes 0, and x disp_width+10 becomes
    /// disp_width. set_last_touch_pos and set_first_touch_pos below apply the same clamp to their
    /// own arrays.
    /// </summary>
    public void set_touch_pos(int idx, int x, int y)
    {
        touch_pos_x[idx] = x;
        touch_pos_y[idx] = y;
        if (touch_pos_x[idx] < 0)
        {
            touch_pos_x[idx] = 0;
        }
        else if (touch_pos_x[idx] > disp_width)
        {
            touch_pos_x[idx] = disp_width;
        }

        if (touch_pos_y[idx] < 0)
        {
            touch_pos_y[idx] = 0;
        }
        else if (touch_pos_y[idx] > disp_height)
        {
            touch_pos_y[idx] = disp_height;
        }
    }
    public void set_last_touch_pos(int idx, int x, int y)
    {
        last_touch_pos_x[idx] = x;
        last_touch_pos_y[idx] = y;
        if (last_touch_pos_x[idx] < 0)
        {
            last_touch_pos_x[idx] = 0;
        }
        else if (last_touch_pos_x[idx] > disp_width)
        {
            last_touch_pos_x[idx] = disp_width;
        }

        if (last_touch_pos_y[idx] < 0)
        {
            last_touch_pos_y[idx] = 0;
        }
        else if (last_touch_pos_y[idx] > disp_height)
        {
            last_touch_pos_y[idx] = disp_height;
        }
    }
    public void set_first_touch_pos(int idx, int x, int y)
    {
        first_touch_pos_x[idx] = x;
        first_touch_pos_y[idx] = y;
        if (first_touch_pos_x[idx] < 0)
        {
            first_touch_pos_x[idx] = 0;
        }
        else if (first_touch_pos_x[idx] > disp_width)
        {
            first_touch_pos_x[idx] = disp_width;
        }

        if (first_touch_pos_y[idx] < 0)
        {
            first_touch_pos_y[idx] = 0;
        }
        else if (first_touch_pos_y[idx] > disp_height)
        {
            first_touch_pos_y[idx] = disp_height;
        }
    }
    /// <summary>
    /// Marks all three slots as having no position. old_mv_x/old_mv_y are untouched, so pending up
    /// and move tracking still works.
    /// </summary>
    public void touch_pos_clr()
    {
        for (int i = 0; i < 3; i++)
        {
            touch_pos_x[i] = -1;
            touch_pos_y[i] = -1;
            last_touch_pos_x[i] = -1;
            last_touch_pos_y[i] = -1;
            first_touch_pos_x[i] = -1;
            first_touch_pos_y[i] = -1;
        }
    }
    /// <summary>
    /// The trial flag kakin_taiken_flg is true when story_buy_chk returns false.
    /// </summary>
    public void priritec_kakin_init()
    {
        Binding.priritec_point_max_set(14999);
        kakin_taiken_flg = !story_buy_chk();
    }
    public void game_exec()
    {
        int x;
        int y;
        int flg = 0;
        // While not_render_flg is set, touches are not read on that frame, and neither is
        // double_touch_ctrl run.
        if (not_render_flg == 0)
        {
            onTouchEvent();
            double_touch_ctrl();
        }

        Velroren.SndDrv.snd_drv_ctrl();
        sys_touch_ctrl();
        key_ctrl();
        if (Glb.Wk.game_system.gameLibWork.joy_wait == 0L)
        {
            icade_key_ctrl();
        }

        // The call with -2 at the start and the call with -3 at the end bracket this frame's
        // key-area requests. The -3 call is held back while key_off_stop_cnt counts down.
        sys_key_req(-2, -1, -1, -1, -1, 0, 0);
        drag_area_reset();
        // While the Binding dialog returns anything other than -1, the frame only fills the full
        // screen rectangle. Points, purchase handling, painting, the mode machine and key
        // end-of-frame handling are all skipped.
        if (Binding.priritec_point_dialog() != -1)
        {
            fillRectRGB(0, 0, screen_width, screen_height, -16777216, -1, 1);
        }
        else
        {
            if (Binding.user_priritec_point_add_get(1) > 0)
            {
                UnityEngine.Debug.LogError("###EXE  Binding.user_priritec_point_get=" + Binding.user_priritec_point_get());
                kakin_point_set(gameLibWork, Binding.user_priritec_point_get(), 1);
            }

            // taiken_item_buy_chk is set when a purchase request starts. sys_save[158] guards the
            // one-time grant: the first time story_buy_chk succeeds, 800 points are added and
            // sys_save is saved. Later successes only clear the trial flag.
            if (taiken_item_buy_chk != 0)
            {
                if (gameLibWork.sys_save[158] != 0)
                {
                    taiken_item_buy_chk = 0;
                }

                if (story_buy_chk())
                {
                    kakin_taiken_flg = false;
                    taiken_item_buy_chk = 0;
                    if (gameLibWork.sys_save[158] == 0)
                    {
                        gameLibWork.sys_save[158] = 1;
                        kakin_point_set(gameLibWork, 800, 0);
                        data_idx_save(gameLibWork, gameLibWork.sys_save, 0, 0, 356);
                    }

                    gameLibWork.chrMakChk = true;
                }
            }

            // A pending purchase request takes the place of paint for that frame. Value 6 starts a
            // buy (second argument 1 in trial mode) and 7 starts a check; both move to 8. On a
            // following frame, unless kakin_ans_flg or kakin_cancel_flg has become nonzero, 8
            // falls into the last branch, which ends the plugin and clears the request.
            if (kakin_req_flg != 0 && kakin_ans_flg == 0 && kakin_cancel_flg == 0)
            {
                if (kakin_req_flg == 6)
                {
                    kakin_req_flg = 8;
                    taiken_item_buy_chk = 1;
                    Binding.priritec_plugin_init();
                    if (kakin_taiken_flg)
                    {
                        Binding.priritec_point_buy(0, 1);
                    }
                    else
                    {
                        Binding.priritec_point_buy(0, 0);
                    }
                }
                else if (kakin_req_flg == 7)
                {
                    kakin_req_flg = 8;
                    taiken_item_buy_chk = 1;
                    Binding.priritec_plugin_init();
                    Binding.priritec_point_chk();
                }
                else if (kakin_req_flg != 0)
                {
                    Binding.priritec_plugin_end();
                    kakin_req_flg = 0;
                }
            }
            else
            {
                paint(gameLibWork);
            }

            vib_ctrl();
            jingle_play_chk();
            // The modes step 0 → 1 → 3 → 4 on successive frames (2 also goes to 3). Mode 4 and any
            // higher value run the default branch every frame.
            switch (gameWork.gameMode)
            {
                // One-time startup work, done on the first frame that reaches the mode machine.
                case 0:
                    shared_data.sys_window_flg = KEY_DIR_18;
                    shared_data.syswindow_key_on_wait = 0;
                    shared_data.crack_flg = crack_chk();
                    model_name = Binding.model_name_get();
                    xplay_ctrl_init();
                    notify_ctrl_init();
                    priritec_kakin_init();
                    gameWork.gameMode = 1;
                    break;

                case 1:
                    gameWork.gameMode = 3;
                    break;

                case 2:
                    gameWork.gameMode = 3;
                    break;

                // Through not_flip_cnt_ctrl, a value of 2 becomes not_flip_cnt_w 3, which
                // suppresses rendering and input for the next three calls.
                case 3:
                    gameLibWork.not_flip_cnt = 2;
                    gameWork.gameMode = 4;
                    break;

                default:
                    {
                        flg = 0;
                        xplay_ctrl();
                        int x2 = -1;
                        int y2 = -1;
                        if (shared_data.key_spr_not_draw == 0)
                        {
                            int move_x;
                            int move_y;
                            int base_size_tmp;
                            int i2 = 0;
                            // When any bit of 0x221 is set in the window flags, the remaining
                            // key-on wait is dropped at once.
                            if ((shared_data.sys_window_flg & 0x221) != 0)
                            {
                                shared_data.syswindow_key_on_wait = 0;
                            }

                            // On-screen keys are requested only when heal_auto_pha is 0 and either
                            // the key-on wait is still running or the window flags allow it.
                            if (gameLibWork.heal_auto_pha == 0 && (shared_data.syswindow_key_on_wait > 0 || ((shared_data.sys_window_flg & 0x101) == 0 && (((shared_data.sys_window_flg & KEY_DIR_18) == 0 && (shared_data.sys_window_flg & KEY_DIR_2) != 0) || (shared_data.sys_window_flg & KEY_DIR_ASTER) == 0))))
                            {
                                int clear_bonus = select_btn_typ_get(gameLibWork);
                                if (clear_bonus != 0)
                                {
                                    // base_size_tmp is a percentage: with 100, the requested size
                                    // is (image size + KEY_DIR_26) unchanged.
                                    base_size_tmp = 100;
                                    move_x = 0x2d6 + disp_size_ofs;
                                    move_y = 0x1c0 + screen_ofy;
                                    sys_key_req(10, move_x, move_y, (get_sys_image_size(0, 0) + KEY_DIR_26) * base_size_tmp / 100, (get_sys_image_size(0, 1) + KEY_DIR_26) * base_size_tmp / 100, 1, 2);
                                }

                                // sys_save[KEY_DIR_17] is set by xplay_ctrl when an external key
                                // source is detected, so the touch movement pad is requested only
                                // when none is.
                                if (gameLibWork.sys_save[KEY_DIR_14] > 1 && gameLibWork.sys_save[KEY_DIR_17] == 0)
                                {
                                    if ((shared_data.sys_window_flg & KEY_DIR_2) != 0 && shared_data.syswindow_key_on_wait < KEY_DIR_SC_DN)
                                    {
                                        shared_data.syswindow_key_on_wait = KEY_DIR_SC_DN;
                                    }

                                    base_size_tmp = 100;
                                    move_x = 172;
                                    move_y = 127;
                                    if ((gameLibWork.joy & DEF_KEY_MOVE) == 0L)
                                    {
                                        shared_data.key_deg = -1;
                                    }

                                    move_x = KEY_DIR_30 + shared_data.key_disp_ofs[0].ofsX - disp_size_ofs + iPhoneXCenter0Get() / 2;
                                    move_y = 0x154 + shared_data.key_disp_ofs[0].ofsY + screen_ofy;
                                    // The pad's touch area is widened by base_size on each axis:
                                    // the origin moves back by 90 and the size grows by 180, so a
                                    // 100-pixel image gets a 280-pixel area.
                                    int base_size = 180;
                                    x = get_sys_image_size(2, 0);
                                    y = get_sys_image_size(2, 1);
                                    x = x * base_size_tmp / 100;
                                    y = y * base_size_tmp / 100;
                                    // When sys_save[KEY_DIR_14] is 3, the pad size is also scaled
                                    // by KEY_ALL_WORK_IDX percent.
                                    if (gameLibWork.sys_save[KEY_DIR_14] == 3)
                                    {
                                        x = x * KEY_ALL_WORK_IDX / 100;
                                        y = y * KEY_ALL_WORK_IDX / 100;
                                    }

                                    flg = 1;
                                    sys_key_req_num_tag(0, 6);
                                    sys_key_req(KEY_DIR_MOVE, move_x - base_size / 2, move_y - base_size / 2, x + base_size, y + base_size, 1, 3);
                                    if (shared_data.key_deg != -1)
                                    {
                                        int key_deg = KEY_DIR_26;
                                        long[] flg_tbl = new long[] { 64L, 65L, 1L, 129L, 128L, 136L, 8L, 0x48L };
                                        for (x = 0; x < 8; x++)
                                        {
                                            if (shared_data.analog_key_dir_flg == flg_tbl[x])
                                            {
                                                break;
                                            }
                                        }
                                    }

                                    if (gameLibWork.menu_return[0] == 0)
                                    {
                                        x2 = 10;
                                        y2 = 8;
                                        shared_data.menuKeyChk = _KEY_DIR_SOFT1;
                                    }
                                }
                            }
                            else if ((shared_data.sys_window_flg & 1) != 0)
                            {
                                sys_key_req(10, -screen_ofx, -screen_ofy, screen_width, screen_height, 2, 2);
                            }

                            if (gameLibWork.menu_return[0] == 1)
                            {
                                x2 = 9;
                                y2 = 8;
                                shared_data.menuKeyChk = _KEY_DIR_SOFT1;
                            }
                        }
                        else
                        {
                            y2 = 8;
                            shared_data.menuKeyChk = _KEY_DIR_SOFT1;
                        }

                        // ANDing with -914 clears exactly the bits of 913 (0x391) on every frame,
                        // so those window flags must be set again each frame to stay on.
                        shared_data.sys_window_flg = shared_data.sys_window_flg & -914;
                        if (shared_data.syswindow_key_on_wait > 0)
                        {
                            shared_data.syswindow_key_on_wait--;
                        }

                        break;
                    }
            }

            notify_ctrl();
            // The key direction is reset on frames where the movement pad was not requested.
            if (flg == 0)
            {
                shared_data.key_deg = -1;
            }

            if (shared_data.key_off_stop_cnt > 0)
            {
                shared_data.key_off_stop_cnt--;
            }
            else
            {
                sys_key_req(-3, -1, -1, -1, -1, 0, 0);
            }

            sys_key_ctrl_end();
            drag_area_clr();
            star_efe_destroy_clr();
        }
    }
    /// <summary>
    /// Counts star_efe_destroy down by one per frame, stopping at 0.
    /// </summary>
    private void star_efe_destroy_clr()
    {
        if (star_efe_destroy > 0)
        {
            star_efe_destroy--;
        }
    }
    /// <summary>
    /// A nonzero not_flip_cnt is turned into not_flip_cnt_w = count + 1 and then consumed one per
    /// call. For example, 2 leads to three calls with not_render_flg set to 1, and 0 after that.
    /// </summary>
    public void not_flip_cnt_ctrl()
    {
        not_render_flg = 0;
        if (gameLibWork.not_flip_cnt > 0)
        {
            gameLibWork.not_flip_cnt_w = (short)(gameLibWork.not_flip_cnt + 1);
            gameLibWork.not_flip_cnt = 0;
        }

        if (gameLibWork.not_flip_cnt_w > 0)
        {
            gameLibWork.not_flip_cnt_w--;
            not_render_flg = 1;
        }
    }
    /// <summary>
    /// Frees all three pointer slots. Setting sys_key_old_cnt to -1 makes onTouchEvent restart the
    /// count at 0 on the next press.
    /// </summary>
    private void key_old_posi_work_init()
    {
        for (int i = 0; i < 3; i++)
        {
            old_mv_x[i] = (old_mv_y[i] = -1);
        }

        old_ev_time = 0L;
        sys_key_old_cnt = -1L;
        last_mv_y = (last_mv_x = -1);
        last_mv_timer = 0;
    }
    private void obj_del_flg_ini()
    {
        int i;
        for (i = 0; i < KEY_DIR_21; i++)
        {
            cobj_data_del_flg[i] = false;
        }

        for (i = 0; i < 200; i++)
        {
            cobj_tex_del_flg[i] = false;
        }

        GSYS.btl_release_tex_flg = false;
        GSYS.btl_release_tex_flg2 = false;
        GSYS.game_btl_flg = false;
    }
    public void game_sys_init()
    {
        // The chained assignment zeroes all the back-key state fields.
        int num2 = (backKeyOnFlg = (backKeyPadFlg = (byte)(backKeyChk = (backKeyTrg = 0L))));
        touch_time = 0L;
        req_efe_idx = 0;
        req_efe_idx2 = 0;
        req_star3_efe_delete = false;
        cam_shake_time = 0;
        cam_shake_time2 = 0;
        cam_shake_set_id = -1;
        cam_shake_flg = false;
        cam_flush_flg[0] = false;
        cam_flush_flg[1] = false;
        cam_flush_flg[2] = false;
        menuKeyTrg = 0L;
        shared_data.menuKeyChk = 0L;
        // Touch tracking is reset before sys_key_init and the other subsystems are set up.
        key_old_posi_work_init();
        sys_key_init(640, 960);
        sys_key_req_init();
        obj_del_flg_ini();
        gameLibWork.vib_cnt = 0;
        sjis_tbl_set();
        appCanvas(gameLibWork);
        menu_init();
        pinch_flg = 0;
    }
    /// <summary>
    /// Vibrates once per call while vib_cnt is positive, so vib_cnt 3 gives three vibrations over
    /// three frames.
    /// </summary>
    public void vib_ctrl()
    {
        if (gameLibWork.vib_cnt > 0)
        {
            UnityEngine.Handheld.Vibrate();
            gameLibWork.vib_cnt--;
        }
    }
    /// <summary>
    /// Keeps a 960×640 logical area and extends one axis to match the camera's aspect. A 1024×768
    /// camera (aspect 1.333) gives a height of 720 with screen_ofy 40. A 2436×1125 camera (aspect
    /// about 2.165) gives a width of about 1386 with screen_ofx 213, which is also copied to
    /// disp_size_ofs.
    /// </summary>
    private void set_screen_size()
    {
        screen_width = 960;
        screen_height = 640;
        screen_ofx = 0;
        screen_ofy = 0;
        screen_rotate = 0;
        disp_size_ofs = 0;
        set_draw_ofs(0f, 0f);
        float w = (float)Glb.Wk.main_camear.pixelWidth / (float)Glb.Wk.main_camear.pixelHeight;
        float t = 640f * w;
        if (t < 960f)
        {
            float wt = 960f / w;
            screen_width = 960;
            screen_height = (int)wt;
            screen_ofy = (screen_height - 640) / 2;
            set_draw_ofs(0f, screen_ofy);
        }
        else
        {
            screen_width = (int)t;
            screen_height = 640;
            screen_ofx = (screen_width - 960) / 2;
            disp_size_ofs = screen_ofx;
            set_draw_ofs(screen_ofx, 0f);
        }
    }
    /// <summary>
    /// Returns entry 66 of the loaded buffer when data_idx_load reports more than 0; otherwise it
    /// returns 0.
    /// </summary>
    public int auto_sign_in_chk()
    {
        int flg = 0;
        if (data_idx_load(gameLibWork, gameLibWork.any_buff, 0, 356) > 0)
        {
            flg = gameLibWork.any_buff[66];
        }

        return flg;
    }
	/// <summary>
	/// Reads DisplayMetrics.density through Unity's Android Java bridge, so it only works on the
	/// Android player. The using blocks release each Java reference in turn. A density of 2.625
	/// gives 131 pixels.
	/// </summary>
	public int get_banner_height()
	{
		int banner_height = 0;
		using (var unityClassz = new UnityEngine.AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			using (var activity = unityClassz.GetStatic<UnityEngine.AndroidJavaObject>("currentActivity"))
			{
				using (var resources = activity.Call<UnityEngine.AndroidJavaObject>("getResources"))
				{
					using (var metrics = resources.Call<UnityEngine.AndroidJavaObject>("getDisplayMetrics"))
					{						
						float density = metrics.Get<float>("density");
						//50dpをpixel単位に変換
						banner_height = (int)(50.0f * density + 0.5f);						
					}
				}
			}
		}		
		return banner_height;
	}
	private void xplay_ctrl_init()
	{
		xplay_flg = xplay_chk();
		xplay_chk_cnt = 0;
	}
	/// <summary>
	/// Polls xplay_key_chk once every KEY_DIR_16 + 1 calls and copies the result into
	/// sys_save[KEY_DIR_17] and icade_btn_on_cnt. When xplay_flg is 0, the save flag follows
	/// icade_btn_on_cnt instead.
	/// </summary>
	private void xplay_ctrl()
	{
		if (xplay_flg != 0)
		{
			if (xplay_chk_cnt == 0)
			{
				int ret = xplay_key_chk();
				if (ret != 0)
				{
					if (gameLibWork.sys_save[KEY_DIR_17] == 0)
					{
						gameLibWork.sys_save[KEY_DIR_17] = 1;
					}
					icade_btn_on_cnt = 99999;
				}
				else
				{
					if (gameLibWork.sys_save[KEY_DIR_17] != 0)
					{
						gameLibWork.sys_save[KEY_DIR_17] = 0;
					}
					icade_btn_on_cnt = 0;
				}
				xplay_chk_cnt = KEY_DIR_16;
			}
			else
			{
				xplay_chk_cnt--;
			}
		}
		else if (icade_btn_on_cnt > 0)
		{
			if (gameLibWork.sys_save[KEY_DIR_17] == 0)
			{
				gameLibWork.sys_save[KEY_DIR_17] = 1;
			}
		}
		else if (gameLibWork.sys_save[KEY_DIR_17] != 0)
		{
			gameLibWork.sys_save[KEY_DIR_17] = 0;
		}
	}
	private bool xplay_key_down_chk(UnityEngine.KeyCode keycode)
	{
		bool ret = false;
		ret = UnityEngine.Input.GetKeyDown(keycode);
		return ret;
	}
	/// <summary>
	/// Always returns -1.
	/// </summary>
	private int iphone_game_controller_ctrl()
	{
		int use_flg = -1;
		return use_flg;
	}
	/// <summary>
	/// Returns "Android" on Android and null on every other platform. Platforms outside the listed
	/// cases also store their name in ama_key_str_back once.
	/// </summary>
	private string GetPlatformPrefix()
	{
		switch (Application.platform)
		{
			case RuntimePlatform.Android:
				return "Android";
			case RuntimePlatform.WindowsPlayer:
			case RuntimePlatform.WindowsEditor:
			case RuntimePlatform.OSXEditor:
				return null;
		}
		if (ama_key_str_back == null)
		{
			ama_key_str_back = string.Empty + Application.platform;
		}
		return null;
	}
}
