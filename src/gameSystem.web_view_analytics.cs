/*
 * Holds a set of gameSystem helpers: a Shift_JIS-to-Unicode table loaded from a data file and used
 * to decode byte buffers, the quit or return-to-title confirmation with its wandering sprite,
 * startup splash drawing, screen capture, a native web view and news window, analytics event
 * reporting, and a sliding notification banner. Most parts are per-frame state machines. A request
 * function sets a phase field (game_end_flg, web_view_ctrl_pha, notify_pha), and a ctrl function
 * called once per frame advances it. Every analytics report ends in analytics_send, and the
 * index-based calls range-check 0-94 before using analytics_send_str. Option and item reports take
 * two steps: a start or req call records state, and a later exec or send call compares or flushes
 * it.
 */
using UnityEngine;

using System;
using System.Text;


public partial class gameSystem {
	// Fields first used in this file (their declarations were missing).
	int analytics_item_cnt;
	/// <summary>
	/// Parallel arrays. Slot n holds an analytics event number in analytics_item_req_idx and its
	/// running total in analytics_item_req_val. The first analytics_item_cnt slots are in use.
	/// </summary>
	int[] analytics_item_req_idx = new int[95];
	int[] analytics_item_req_val = new int[95];
	// The purchase event of the paid item in each row of kakin_item_para, counted up (1): row i
	// sends event i + 1 (events 1-32, which nothing else sends), then the -1 end.
	int[][] analytics_item_send_idx_tbl = System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Select(System.Linq.Enumerable.Range(0, 33), i => i < 32 ? new int[] { i + 1, 1 } : new int[] { -1 }));
	/// <summary>
	/// Holds one two-entry snapshot per row of opt_chg_chk_tbl. The inner arrays exist only after
	/// analytics_option_change_chk_init, so that call must come before
	/// analytics_option_change_chk_start.
	/// </summary>
	sbyte[][] analytics_option_mem = new sbyte[5][];
	// Category, action and label of the 95 analytics events; the strings are not in the sources,
	// so each reads as its own name. The trophy events 34-39 (tropy_data_analytics_achivement_exec)
	// add the rank to the label.
	string[][] analytics_send_str = System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Select(System.Linq.Enumerable.Range(0, 95), i => new string[] { "analytics_send_str" + i + "_0", "analytics_send_str" + i + "_1", "analytics_send_str" + i + "_2" + ((i >= 34 && i <= 39) ? " {0}" : "") }));
	public Camera camera;
	float draw_pofs;
	int n_icon_w;
	int n_icon_x;
	bool network_act;
	int news_flg;
	int notify_draw_idx;
	string notify_draw_mes;
	string notify_draw_tit;
	int notify_dy;
	int notify_h;
	/// <summary>
	/// Ring of 10 queued notifications. notify_req writes at notify_req_idx, notify_ctrl reads at
	/// notify_draw_idx, and notify_req_cnt counts the entries not yet finished.
	/// </summary>
	bool[] notify_lok = new bool[10];
	string[] notify_mes = new string[10];
	int notify_mh;
	bool notify_pause;
	int notify_pha;
	int notify_req_cnt;
	int notify_req_idx;
	int notify_spd;
	int notify_th;
	string[] notify_tit = new string[10];
	int notify_w;
	int notify_wait;
	int notify_x;
	int notify_y;
	// Option changes reported when the options close: both volumes, the language, the cursor mode
	// turned on, turned off (analytics events 61-64, the ones no other call sends).
	int[][] opt_chg_chk_tbl = { new int[] { 2, 26, 0, 61 }, new int[] { 41, -1, 0, 62 }, new int[] { 31, -1, 1, 63 }, new int[] { 31, -1, 2, 64 }, new int[] { -1 } };
	/// <summary>
	/// Maps a Shift_JIS code to its Unicode char. A code is either one byte, or the lead byte
	/// shifted left 8 and ORed with the trail byte. sjis_tbl_set fills it and sjis_to_unicode reads
	/// it.
	/// </summary>
	System.Collections.Generic.Dictionary<int, char> uni = new System.Collections.Generic.Dictionary<int, char>();
	int web_view_ctrl_pha;
	/// <summary>
	/// web_view_ml, mt, mr and md are left and top pixel offsets and right and bottom distances
	/// from the window edge. web_view_req computes them and web_view_ctrl passes them to
	/// GSYS.webViewReq.
	/// </summary>
	int web_view_md;
	int web_view_ml;
	int web_view_mr;
	int web_view_mt;
	string web_view_url;
	/// <summary>
	/// The web view rectangle in game coordinates, used only for the backdrop and error panel in
	/// web_view_ctrl_draw.
	/// </summary>
	int web_view_window_h;
	int web_view_window_w;
	int web_view_window_x;
	int web_view_window_y;

	/// <summary>
	/// Reads the "sjis" file as text tokens separated by tab, newline or KEY_DIR_SC_DN, and parses
	/// each token with base KEY_DIR_2. Tokens are taken in alternating pairs: first a code, then
	/// the character stored for it in uni. A repeated code makes Dictionary.Add throw, so each code
	/// may appear once, and the method can run only once per uni.
	/// </summary>
	public void sjis_tbl_set(){
		int i;
		int is2byte = 0;
		int len;
		byte[] fBuf = sysFile.fread_buff("sjis", out len, true, 0);
		StringBuilder tmpStr = new StringBuilder();
		int sjis = 0;
		char uStr = (char)0;

		for(i=0;i<len;i++){
			// Runs of separators yield no empty tokens because of the Length check below.
			if(fBuf[i] == 0x09 || fBuf[i] == KEY_DIR_SC_DN || fBuf[i] == 0x0a){
				if(tmpStr.Length > 0){
					// is2byte only tracks which half of a pair comes next: 0 expects a code, 1
					// expects its character.
					if(is2byte == 0){
						sjis = Convert.ToInt32(tmpStr.ToString(),KEY_DIR_2);
						is2byte = 1;
					}else{
						uStr = (char)Convert.ToInt32(tmpStr.ToString(),KEY_DIR_2);
						uni.Add(sjis,uStr);
						is2byte = 0;
					}
					tmpStr.Length = 0;
				}
			}else{
				tmpStr.Append((char)fBuf[i]);
			}
		}
		// A last token with no trailing separator is stored as the character for the most recent
		// code, whatever is2byte holds.
		if(tmpStr.Length > 0) {
			uStr = (char)Convert.ToInt32(tmpStr.ToString(),KEY_DIR_2);
			uni.Add(sjis,uStr);
		}
	}

	/// <summary>
	/// Decodes up to length bytes of buff from start. length counts bytes, so a two-byte character
	/// uses two of them. Codes missing from uni are dropped with no placeholder, and decoding stops
	/// at the end of buff.
	/// </summary>
	string sjis_to_unicode (sbyte[] buff, int start, int length){
		int i;
		int sjis;
		byte sjis1, sjis2;
		StringBuilder tmpStr = new StringBuilder();
		
		for(i=0;i<length;i++){
			if(start+i >= buff.Length) break;
			// In Shift_JIS, bytes below 0x80 and bytes 0xA0-0xDF are single-byte characters; any
			// other byte leads a two-byte pair.
			sjis1 = (byte)buff[start+i]; 
			//　1バイト文字判定　
			if((sjis1 < 0x80) || (sjis1 >= 0xa0 && sjis1 < 0xe0) ){
				sjis = sjis1;
				if(uni.ContainsKey(sjis)) {
					tmpStr.Append(uni[sjis]);
				}
				continue;
			}else{
				// A lead byte in the last buffer position is discarded rather than read past the
				// end.
				if(start+i+1 >= buff.Length) break;
				//　2バイト目 文字判定　
				sjis2 = (byte)buff[start+i+1]; 
				// This skip plus the loop increment moves i past the trail byte.
				i++;
				//　文字コードを結合　
				sjis = (sjis1 << 8) | (sjis2); 
				// Example: lead 0x82 and trail 0xA0 combine to the key 0x82A0.
				if(uni.ContainsKey(sjis)) {
					tmpStr.Append((char)uni[sjis]);
				}
			}
		}
		
		return tmpStr.ToString();
	}

	/// <summary>
	/// Runs the end dialog each frame while game_end_flg is 2 or more. Flag 2 is a one-frame setup:
	/// it closes the news window, resets the key cursor and randomizes the sprite, then the else
	/// branch below sets 3. Flags above 2 draw the dialog. Flag 5 replaces input handling with the
	/// title-return effect. Backing out, or the effect finishing, sets 4.
	/// </summary>
	void draw_end_dialog (GameLib app)
	{
		int	i,y,x,k;
		int	pushButton = 0;

		if( gameLibWork.game_end_flg == 2 ){
			//■ お知らせウィンドウ閉じる
			news_window_release();
			gameLibWork.end_idx = 1;
			icade_key_csr_init();

			//■ 顔アニメパラメータ初期化
			app.end_y_anime = (short)(srnd(app) % (960+screen_ofx*2 - USER_KEY_BUTTON_MAX));
			app.end_y_anime_add = (short)(-1 + (srnd(app) % 2)*2);	//上昇か下降がランダム
			app.end_y_jump = false;
			app.end_jump_time = 0;
			app.end_y_spd = (byte)(srnd(app) % 4);
		}
		//■ ゲーム終了確認ボタン表示
		if( gameLibWork.game_end_flg >= 2 ){
			app.sysTim++;
			// curTim cycles 0, 1, 2 as sysTim counts up.
			app.curTim = app.sysTim % 3;

			if( gameLibWork.game_end_flg > 2 ){
				setFont(0, KEY_DIR_6);
				__setColor(app, 0);
				_fillRect(0,0, 960, 640);

				x =150;
				y =90;
				//窓枠
				window_draw(app, 8, 205, 944, 230, KEY_DIR_18, 2, 100, 100);

				// end_idx 0 is the confirm button and 1 is cancel, as the i == 0 test below shows.
				app.end_idx = (byte)icade_key_csr_get(app.end_idx);

				setFont(0, KEY_DIR_12);

				__setColor(app, COLOR_WHITE);
				// Game phases 5, 6 and 7 offer quitting the application; every other phase offers
				// a return to the title.
				if(app.gamPha == 7 || app.gamPha == 5 || app.gamPha == 6){
					if(japan){
						drawString_sub(app, "ゲームを終了しますか？", 480, SYS_KEY_BUTTON_ON, 9);
					}else{
						drawString_sub(app, "End game?", 480, SYS_KEY_BUTTON_ON, 9);
					}
				}else{
					if(japan){
						drawString_sub(app, "タイトルに戻りますか？", 480, SYS_KEY_BUTTON_ON, 9);
					}else{
						drawString_sub(app, "Return to title?", 480, SYS_KEY_BUTTON_ON, 9);
					}

					__setColor(app, COLOR_RED);
				}

				setFont(0, KEY_DIR_6);

				for(i=0 ; i<2 ; i++)
				{
					k = 1;
					x = SYS_KEY_BUTTON_OFF	;
					__setColor(app, COLOR_WHITE);
					setHutiColor(app, 0);
					// Only the selected button is highlighted, and only when sys_save[KEY_DIR_17]
					// is nonzero. Bit 4 of k and bit 0x100000 of x carry that state into the draw
					// calls.
					if( i == app.end_idx && app.sys_save[KEY_DIR_17] != 0 ){
						k |= 4;
						x |= 0x100000;
						__setColor(app, 0xFFFF00);
					}
					sys_key_req_num_tag(i,1);
					// Button 0 sits sel_btn_pos_tbl[1,2] to the right of button 1, and button i
					// shows ask_str[1-i].
					draw_win_cur_area(app, 8+sel_btn_pos_tbl[1,0]+(1-i)*sel_btn_pos_tbl[1,2],328,
							sel_btn_pos_tbl[1,1],KEY_DIR_ANA_ALL, x, 1, 100,14+i);

					drawString_sub_key(app, ask_str[1-i], 8+sel_btn_pos_tbl[1,0]+((sel_btn_pos_tbl[1,1])/2)+(1-i)*sel_btn_pos_tbl[1,2], 343, k,14+i);
				}

				y = 0;
				if( app.end_y_jump )
				{
					// The jump height follows a parabola in end_jump_time, peaking at 62 when
					// end_jump_time equals KEY_DIR_23. The jump ends once the time passes 74.
					y = (int)(-0.045*((app.end_jump_time-KEY_DIR_23)*(app.end_jump_time-KEY_DIR_23))+62);
					app.end_jump_time++;
					if(app.end_jump_time > 74)
					{
						app.end_jump_time = 0;
						app.end_y_jump = false;
					}
				}

				if(app.end_y_anime_add >= 0)
				{
					//上昇の時だけ反転
					shared_data.sprite_hanten_flg = 1;
				}
				// The mirror flag set just above is cleared right after this draw, so later
				// sprites are not flipped.
				draw_ptn(app,159,app.end_y_anime - screen_ofx,640+screen_ofy-KEY_DIR_SHARP-y);
				shared_data.sprite_hanten_flg = 0;

				// Example: add -1 with spd 3 moves 3 pixels left per frame. Spd 0 never moves,
				// which is why speed 0 forces a jump below.
				app.end_y_anime +=  (short)(app.end_y_anime_add*app.end_y_spd);
				// Past either edge, 60% of the time the sprite re-enters from that edge heading
				// back. Otherwise it keeps its direction and reappears at the opposite edge.
				if(app.end_y_anime < -64)
				{
					if(srnd(app) % 100 < 60)
					{
						app.end_y_anime = -64;
						app.end_y_anime_add = 1;
					}else{
						app.end_y_anime = (short)(960+screen_ofx*2);
					}
				}
				else if(app.end_y_anime > 960+screen_ofx*2 )
				{
					if(srnd(app) % 100 < 60)
					{
						app.end_y_anime = (short)(960+screen_ofx*2);
						app.end_y_anime_add = -1;
					}else{
						app.end_y_anime = -64;
					}
				}

				if( !app.end_y_jump )
				{
					// A jump starts at once when speed is 0; otherwise each frame has a 1 in
					// KEY_DIR_16 chance.
					if( app.end_y_spd == 0 || ((srnd(app) % KEY_DIR_16) == 0) )
						app.end_y_jump = true;
				}
				if(app.game_end_flg != 5){
					// Input reacts to releases of bits 0xC000 in joyOldOffTrg, which
					// get_sc_key_idx turns into a button index.
					if( (app.joyOldOffTrg & 0xC000L) != 0 )
					{
						i = get_sc_key_idx(app.joyOldOffTrg & 0xC000L);
						if( app.end_idx != i )
						{
							app.end_idx = (byte)i;
							icade_key_csr_set(app.end_idx);

							// With touch_mode 0, a release on the other button only moves the
							// cursor. In any other mode pushButton stays 0, so the same release
							// also confirms.
							if(touch_mode == 0)
							{
								snd_req_sub(app,  KEY_DIR_9,1);
								pushButton =1;
							}
						}
						if( app.end_idx == i && pushButton == 0)
						{
							snd_req_sub(app, KEY_DIR_10,1);
							// Confirm path. In battle it restores the frame rate, passes
							// btl_shouhi_agp_num to kakin_dat_add and kakin_point_update, then
							// zeroes it so the amount is not passed again.
							if( i == 0 )	//終了
							{
								//■ スライダースピード戻す
								if(app.battle_flg){
									GSYS.set_fps(Glb.Def.FPS);	//60fps
									if(app.btl_shouhi_agp_num != 0){
										kakin_dat_add(app, app.btl_shouhi_agp_num, 1);
										kakin_point_update(app);
										app.btl_shouhi_agp_num = 0;
									}
								}
								if(app.gamPha == 7 || app.gamPha == 5 || app.gamPha == 6) {
									Application.Quit();
								}else{
									//■ タイトルに戻るなら演出入れる
									efe_set(app,14,5,0,0,0);
									app.game_end_flg = 5;
								}
							}else{			//戻る
								// Cancel sets 4. In phase 7 the key work is also reset and the
								// cursor placed back on selNum.
								app.game_end_flg = 4;
								if(app.gamPha == 7) {
									sys_key_work_init();
									icade_key_csr_init();
									check_dem_key_csr_pos_set(app.selNum,-1);
								}
							}
						}
					}
				}else{
					// Flag 5 ignores input and advances the effect until bit 0x80 of efe_draw_flg
					// marks its end. It then blacks the screen, resets any open menu and sets
					// gamPha 5.
					disp_efe_ctrl(app);
					if((app.efe_draw_flg & 0x80) != 0){	//演出最後に来てる
						__setColor(app, COLOR_BLACK);
						_fillRect(0,0,960,640);
						if(app.mnuFlg != 0) 
							menu_work_init();
						app.gamPha = 5;	//決定せずに戻る
						app.game_end_flg = 4;
						app.efe_draw_flg = 0;
					}else{
						efe_draw(app);
					}
				}
			}else{
				// Ends the setup frame, so drawing starts on the next call.
				gameLibWork.game_end_flg = 3;
			}
		}
	}

	//========================================================
	//=
	//=初回起動時ロゴ表示処理
	//========================================================
	void set_draw_pofs(float _pofs)
	{
		draw_pofs = _pofs;
	}

	/// <summary>
	/// Draws the startup splash, with clipping off around the sprite so it can spill past the
	/// 960x640 area. A nonzero mode draws sys_tex_font[7] on black, and mode 0 draws
	/// sys_tex_font[8] on white.
	/// </summary>
	public void init_start_draw(int mode){
		if(mode != 0){
			__setColor(gameLibWork,COLOR_BLACK);
			_fillRect(0,0,960,640);

			clip_enable_flg = false;
			// On a wide screen the image is stretched to 1386x768 at (-213,-64), otherwise to
			// 1136x768 at (-88,-64). Each scale is the target size over the image size; for
			// example, a 1024-wide image gets 1136/1024, about 1.109.
			if(ScreenWidth1136OverChk()){
				//画面が横長なら
				SprReqSubF(shared_data.sys_tex_font[7], -213, -64, -1, -1, -1, -1, 0, 0, 1386.0f/Iget_image_width(shared_data.sys_tex_font[7]), 768.0f/Iget_image_height(shared_data.sys_tex_font[7]), 0, -1,0,100,100);
			}else{
				SprReqSubF(shared_data.sys_tex_font[7], -88, -64, -1, -1, -1, -1, 0, 0, 1136.0f/Iget_image_width(shared_data.sys_tex_font[7]), 768.0f/Iget_image_height(shared_data.sys_tex_font[7]), 0, -1,0,100,100);
			}
			clip_enable_flg = true;
		}else{
			//白抜きで塗りつぶし(本来の背景白だと思われる)
			__setColor(gameLibWork,COLOR_WHITE);
			_fillRect(0,0,960,640);

			clip_enable_flg = false;
			SprReqSubF(shared_data.sys_tex_font[8], -88, 0, -1, -1, -1, -1, 0, 0, 1136.0f/1024.0f, 1280.0f/1024.0f, 0, -1,0,100,100);
			clip_enable_flg = true;
		}
	}

	/// <summary>
	/// Frees both splash textures and marks their slots -1, then asks GSYS to unload resources;
	/// init_start_draw must not run after this.
	/// </summary>
	public void init_start_end(){
		deleteTexture2(shared_data.sys_tex_font[7]);
		shared_data.sys_tex_font[7] = -1;
		deleteTexture2(shared_data.sys_tex_font[8]);
		shared_data.sys_tex_font[8] = -1;

		GSYS.res_unload_req_flg = 1;
	}


	//==================
	//=動画再生
	//==================
	public void play_movie(string fname){
		// With mv_nexus_flg set, the movie is stretched (Fill) instead of scaled with its aspect
		// kept and the excess cropped (AspectFill); any input cancels it.
		Glb.Wk.mv_req_flg = 1;

		if (Glb.Wk.mv_nexus_flg != 0){	//ネクサス
			Handheld.PlayFullScreenMovie(fname, Color.black, FullScreenMovieControlMode.CancelOnInput , FullScreenMovieScalingMode.Fill );

		}else{
			Handheld.PlayFullScreenMovie(fname, Color.black, FullScreenMovieControlMode.CancelOnInput , FullScreenMovieScalingMode.AspectFill);
		}
	}

	/// <summary>
	/// Copies the camera-sized area of the currently bound render target into a new texture in
	/// tex_tbl slot 198. ReadPixels reads whatever is bound at call time, so the frame must already
	/// be drawn.
	/// </summary>
	public void screen_capture(){
		Texture2D tex = new Texture2D(camera.pixelWidth, camera.pixelHeight, TextureFormat.ARGB32 ,false);
		tex.ReadPixels(new Rect(0, 0, camera.pixelWidth, camera.pixelHeight), 0, 0);
		tex.Apply() ;

		tex_tbl[198] = tex;
		image_size_set(198);
	}

	/// <summary>
	/// Points gcam at the whole window with one world unit per pixel: orthographic size is half the
	/// pixel height and the camera is centred. It also clips to the full window.
	/// </summary>
	public void capture_draw_start(){
		gcam.GetComponent<Camera>().rect = new Rect(0,0,1,1);
		gcam.GetComponent<Camera>().orthographicSize = camera.pixelHeight / 2f;
		gcam.GetComponent<Camera>().transform.position = new Vector3(camera.pixelWidth / 2f, camera.pixelHeight / 2f, 5000f);
		setClip2(0,0,camera.pixelWidth,camera.pixelHeight);
	}

	/// <summary>
	/// Flushes queued drawing, then restores the letterboxed viewport of screen size times
	/// view_scale, centred. Example: a 1136x640 window with a 960x640 screen and scale 1 gives xx
	/// 88, yy 0 and a rect x of 88/1136.
	/// </summary>
	public void capture_draw_end(){
		float xx,yy,ww,hh;
		int cx;

		req_flush(1);
		g2d_req_init(layer_zoom[cam_layer]);

		cx = 0;
		ww = (screen_width) * view_scale;
		hh = (screen_height) * view_scale;
		xx = (camera.pixelWidth - ww) / 2;
		yy = (camera.pixelHeight - hh) / 2;
		gcam.GetComponent<Camera>().rect = new Rect(xx/camera.pixelWidth, yy/camera.pixelHeight, ww/camera.pixelWidth, hh/camera.pixelHeight);
		gcam.GetComponent<Camera>().orthographicSize = screen_height / 2;
		gcam.GetComponent<Camera>().transform.position = new Vector3(screen_width / 2, screen_height / 2, 5000f);
		setClip(cx,0,screen_width,screen_height);	//このclipはスクロールで使ってる！
	}

	public void screen_capture_delete(){
		tex_tbl[198] = null;
	}

	//==================
	//=所持チェック
	//==================
	bool story_buy_chk(){
		// Returns whether Binding reports that item id as bought.
		bool rc;
		rc = Binding.priritec_buy_item_chk("kemcoit01340000");
		return rc;
	}

	//--------
	int	crack_chk()
	{
		// Brackets Binding.crack_chk between plugin reset and end and returns its value unchanged.
		int recieve;
		Binding.priritec_plugin_reset();
		recieve = Binding.crack_chk();
		Binding.priritec_plugin_end();
		return recieve;
	}

	//--------
	int	xplay_chk()
	{
		int recieve;
		recieve = Binding.xplay_chk();
		return recieve;
	}

	//--------
	int	xplay_key_chk()
	{
		int recieve;
		recieve = Binding.xplay_key_chk();
		return recieve;
	}

	//==================
	//=ネット接続状態確認
	//==================
	bool network_act_chk(int mode){
		// Mode 0 queries Binding and caches the result; other modes return the cached value, which
		// is false before any query.
		if(mode==0){
			network_act = Binding.netWorkCheck();
		}
		return network_act;
	}

	//==================
	//=指定URL起動
	//==================
	int jump_web_page2(string url, string err_url){
		// Opens url through Application.OpenURL and returns 0 in every case.
		Application.OpenURL(url);
		return 0;
	}

	/// <summary>
	/// Uses the same reset and end bracket as crack_chk around the inquiry request.
	/// </summary>
	void otoiawase_req(){
		Binding.priritec_plugin_reset();
		Binding.otoiawase_req("AD01340000");
		Binding.priritec_plugin_end();
	}

	//==================
	//=お知らせウィンドウ
	//==================
	void news_window_init(){
		news_flg = 0;
	}

	/// <summary>
	/// Opens the news window once at x = view_x + 4 and y = camera pixel height - 100. news_flg
	/// blocks repeats until news_window_release, which makes the matching priritec_plugin_end call.
	/// </summary>
	void news_window_ctrl(){
		if(news_flg == 0){
			int x = (int)(view_x + 4);
			int y = camera.pixelHeight - 100;

			news_flg = 1;
			Binding.priritec_plugin_reset();
			Binding.news_req(x, y);
		}
	}

	public void news_window_release(){
		if(news_flg != 0){
			Binding.news_release();
			Binding.priritec_plugin_end();
			news_flg = 0;
		}
	}


	//==================
	//=WEB ビュー
	//==================
	/* 戻り値 0:WEBビュー起動中,1:WEBビュー終了 */
	int web_view_ctrl(GameLib app){
		// Returns 1 only on the frame the view closes. Phase 1 opens it or falls to the error
		// phase 3, phase 2 handles paging and closing, and phase 0 does nothing.
		int ctrl_rc = 0;

		switch(web_view_ctrl_pha){
		case 1:
			// The network check runs on the first call after web_view_req. Without a connection,
			// phase 3 shows the error panel instead.
			if(network_act_chk(0)){ /* ネットワーク接続 */
				GSYS.webViewReq(web_view_url, web_view_ml, web_view_mt, web_view_mr, web_view_md);
				/* web表示起動　全ての座標はスクリーン座標 */
				web_view_ctrl_pha = 2;
			}else{
				web_view_ctrl_pha = 3;
			}
			break;
		case 2:
			// A SOFT1 trigger closes the view in phases 2 and 3 and resets the phase to 0, so
			// later calls return 0.
			if((app.joyTrg & _KEY_DIR_SOFT1) != 0){
				GSYS.webViewExit();
				ctrl_rc = 1;
				web_view_ctrl_pha = 0;
			}else
			if(Input.GetKeyDown(KeyCode.PageUp) || Input.GetKeyDown(KeyCode.UpArrow)){
				GSYS.webViewPageUp();
			}else
			if(Input.GetKeyDown(KeyCode.PageDown) || Input.GetKeyDown(KeyCode.DownArrow)){
				GSYS.webViewPageDown();
			}
			break;
		case 3:			//エラー用
			if((app.joyTrg & _KEY_DIR_SOFT1) != 0){
				GSYS.webViewExit();
				ctrl_rc = 1;
				web_view_ctrl_pha = 0;
			}
			break;
		default:
			break;
		}

		return ctrl_rc;
	}

	//WEBビュー起動中表示処理
	void web_view_ctrl_draw(GameLib app){
		// Despite their names, ww and hh hold the backdrop x and y, and dx and dy its width and
		// height, padded by 10 on each side. Example: a window (100,50,760,500) gives a backdrop
		// (90,40,780,520).
		int ww,hh,dx,dy;
		int ofs = 10;

		dx = web_view_window_w + ofs*2;
		dy = web_view_window_h + ofs*2;
		ww = web_view_window_x - ofs;
		hh = web_view_window_y - ofs;

		fillRectRGB(ww,hh,dx,dy,unchecked((int)0x99000000),0,1);

		switch(web_view_ctrl_pha){
		case 1:
			break;
		case 2:
			break;
		case 3:			//エラー用
			// In the error phase, ofs is reused to lift the message KEY_DIR_SC_UP above the panel
			// middle.
			ofs = KEY_DIR_SC_UP;
			dx = web_view_window_w;
			dy = web_view_window_h;
			ww = web_view_window_x;
			hh = web_view_window_y;
			__setColor(app, COLOR_WHITE);
			fillRect(ww,hh,dx,dy);
			__setColor(app, COLOR_BLACK);

			drawStringCenter("通信できませんでした。通信状況をご確認ください。",480,hh+dy/2-ofs);
			break;
		default:
			break;
		}
	}

	/// <summary>
	/// Converts a game-space rectangle into the margins the native view takes, then sets phase 1 so
	/// the next web_view_ctrl call opens it. ft3 and ft4 are the letterbox offsets, clamped at 0.
	/// </summary>
	void web_view_req(string url, int mx, int my, int mw, int mh){
		int ii,jj,kk,ll;
		int pw,ph;
		int sw,sh;

		float ft1,ft2,ft3,ft4;
		float zs = view_scale;
		pw = Glb.Wk.main_camear.pixelWidth;
		ph = Glb.Wk.main_camear.pixelHeight;

		sw = (int)(screen_width);
		sh = (int)(screen_height);
		ft1 = (float)Math.Round(sw * zs);
		ft2 = (float)Math.Round(sh * zs);
		ft3 = (pw - ft1) / 2;
		if(ft3 < 0.0f){
			ft3 = 0.0f;
		}
		ft4 = (ph - ft2) / 2;
		if(ft4 < 0.0f){
			ft4 = 0.0f;
		}

		// Example: pw 1136, ph 640, a 960x640 screen, scale 1 and screen_ofy 0 give ft3 88 and ft4
		// 0. The rectangle (100,50,760,500) then yields ml 188, mt 50, mr 188 and md 90.
		ft1 = (float)Math.Round(mx * zs);
		ft2 = (float)Math.Round((my + screen_ofy) * zs);

		ii = (int)(ft1 + ft3);	/* unityのスクリーン座標を左上0,0に補正し、view座標の描画開始位置に合わせる 20160318 */
		jj = (int)(ft2 + ft4);

		ft1 = (float)Math.Round((mx + mw) * zs);
		ft2 = (float)Math.Round((my + mh + screen_ofy) * zs);

		kk = (int)(pw - (ft1 + ft3));	/* unityのスクリーン座標を左上0,0に補正し、view座標の描画開始位置に合わせる 20160318 */
		ll = (int)(ph - (ft2 + ft4));

		// The backdrop keeps game coordinates: x is shifted by -screen_ofx and y is not offset.
		web_view_window_x = mx + -screen_ofx;
		web_view_window_y = my;
		web_view_window_w = mw;
		web_view_window_h = mh;
		web_view_url = url;
		web_view_ml = ii;
		web_view_mt = jj;
		web_view_mr = kk;
		web_view_md = ll;

		web_view_ctrl_pha =1;
	}

	void web_view_exit(){
		GSYS.webViewExit();
	}

	void web_view_pageUp(){
		GSYS.webViewPageUp();
	}

	void web_view_pageDown(){
		GSYS.webViewPageDown();
	}


	//==================
	//=Analytics関連
	//==================
	//公式版アイテムおまとめ機能初期化
	void analytics_item_init(){
		// Empties the pending item totals; analytics_item_send calls this after each flush.
		for(int i=0;i<95;i++){
			analytics_item_req_idx[i] = -1;
			analytics_item_req_val[i] = 0;
		}
		analytics_item_cnt = 0;
	}

	//公式版アイテムおまとめ機能　検索
	int analytics_item_send_idx_tbl_idx_get(int num, int base_cnt){
		// Returns the first kakin_item_para row whose columns 2 and 3 equal num and base_cnt and
		// whose send flag is 1, or -1 if none. The scan stops at the -1 sentinel row or the end of
		// kakin_item_para, whichever comes first.
		int i;
		int rc = -1;

		for(i=0;analytics_item_send_idx_tbl[i][0] != -1 && i < kakin_item_para.GetLength(0);i++){
			if((kakin_item_para[i,2] == num) && (kakin_item_para[i,3] == base_cnt) && (analytics_item_send_idx_tbl[i][1] == 1)){
				rc = i;
				break;
			}
		}
		return rc;
	}

	//公式版アイテムおまとめ機能 登録
	void analytics_item_req(int num, int cnt, int base_cnt){
		// Adds cnt to the event tied to the matched row. An event gets a slot on first use, and
		// later calls accumulate into it. Once 95 distinct events are held, new events are
		// ignored.
		int i;
		int analytics_item_send_idx_tbl_get;
		analytics_item_send_idx_tbl_get = analytics_item_send_idx_tbl_idx_get(num, base_cnt);
		if(analytics_item_send_idx_tbl_get != -1){
			int use_num = analytics_item_send_idx_tbl[analytics_item_send_idx_tbl_get][0];
			// base_cnt2 comes from the matched row, so it equals base_cnt. Integer division turns
			// units into purchases: base 10 with cnt 30 adds 3, and cnt 25 adds 2.
			int base_cnt2 = kakin_item_para[analytics_item_send_idx_tbl_get,3];
			if(use_num != -1){
				analytics_item_send_idx_tbl_get = -1;
				for(i=0;i<analytics_item_cnt;i++){
					if(analytics_item_req_idx[i] == use_num){
						analytics_item_send_idx_tbl_get =i;
						break;
					}
				}
				if(analytics_item_send_idx_tbl_get == -1){
					analytics_item_send_idx_tbl_get = analytics_item_cnt;
					if(analytics_item_send_idx_tbl_get < 95){
						analytics_item_req_idx[analytics_item_send_idx_tbl_get] = use_num;
						analytics_item_req_val[analytics_item_send_idx_tbl_get] = 0;
						analytics_item_cnt++;
					}
				}
				if(analytics_item_send_idx_tbl_get < 95){
					if(base_cnt2 > 1){
						cnt = cnt / base_cnt2;
					}
					analytics_item_req_val[analytics_item_send_idx_tbl_get] += cnt;
				}
			}
		}
	}

	//公式版アイテムおまとめ機能 送信
	void analytics_item_send(GameLib app){
		// Sends each pending event once, with its total as the value, then clears the totals.
		int i;
		long analytics_value;
		for(i=0;i<analytics_item_cnt;i++){
			int idx = analytics_item_req_idx[i];
			int cnt = analytics_item_req_val[i];
			analytics_value = (long)cnt;
			analytics_send_idx(app, idx, analytics_value);
		}

		//構造体初期化
		analytics_item_init();
	}

	//今どの位置にいるか探す
	void analytics_check_point(GameLib app, int idx){
		// Only idx 0 reports anything: one event per setting group.
		if(idx == 0){
			// sys_save[KEY_DIR_14] values other than 0, 2 and 3 all report event 79.
			if(app.sys_save[KEY_DIR_14] == 2){  //0:OFF 1:30% 2: 70% 3:100%
				analytics_send_idx(app, 76, 1); //BGM:ON:70%
			}else
			if(app.sys_save[KEY_DIR_14] == 3){  //0:OFF 1:30% 2: 70% 3:100%
				analytics_send_idx(app, 77, 1); //BGM:ON:100%
			}else
			if(app.sys_save[KEY_DIR_14] == 0){  //0:OFF 1:30% 2: 70% 3:100%
				analytics_send_idx(app, 78, 1); //BGM:OFF
			}else{
				analytics_send_idx(app, 79, 1); //BGM:ON:30%
			}

			if(app.sys_save[88]==0){
				analytics_send_idx(app, 80, 1); //手動:OFF
			}else{
				analytics_send_idx(app, 81, 1); //手動:ON	/* 手動オートのタイプ不明なので転用しない 0：手動 1：オート 2：いじり */
			}

			// sys_save[144] reports 82 for 0, 83 for 1 and 84 for anything else.
			if(app.sys_save[144]==0){
				analytics_send_idx(app, 82, 1); //バトル中効果音:ON:ON:70%
			}else
			if(app.sys_save[144]==1){
				analytics_send_idx(app, 83, 1); //バトル中効果音:ON:OFF
			}else{
				analytics_send_idx(app, 84, 1); //バトル中効果音:OFF
			}

			if(app.sys_save[61]==0){
				analytics_send_idx(app, 85, 1); //バトルメッセージ:ON
			}else{
				analytics_send_idx(app, 86, 1); //バトルメッセージ:OFF
			}
		}
	}

	//ストーリーがどこまで進んでいるか
	int get_story_quest_num(GameLib app){
		// Returns the 1-based position of the top quest's have_item_list value in
		// quest_narabi_tbl, or 0 when there is no top quest or the value is not listed. Example: a
		// table {5,9,12} with value 9 gives 2.
		int i,j,tmp;
		int ret = 0;

		set_quest_list(app,0);
		i = get_top_quest_no(app);
		if(i >= 0){

			tmp = app.have_item_list[i];
			ret = 0;
			for(j=0;j<quest_narabi_tbl.Length;j++){
				if(quest_narabi_tbl[j] == tmp){
					ret = j+1;
					break;
				}
			}
		}
		return ret;
	}

	//ゲーム難易度の変更
	void analytics_gameLV_change(GameLib app, int lv, int num, int mode){
		// Mode 0 maps lv 0-3 to events 87-90 and mode 1 to 91-94; for example, mode 1 with lv 2
		// sends 93. Any other mode or lv sends nothing.
		int use_num;
		int[][] tbl = new int[2][]{
			new int[]{87,88,89,90},	//简単・普通・難しい・改变（おまけ）
			new int[]{91,92,93,94}	//简単・普通・難しい・改变（おまけ）
		};
		use_num = -1;
		if(mode >= 0 && mode < tbl.Length && lv >= 0 && lv < tbl[mode].Length){
			use_num = tbl[mode][lv];
		}
		if(use_num >= 0 && use_num < 95){
			analytics_send_idx(app, use_num, 1);
		}
	}

	//状態記憶配列を初期化
	void analytics_option_change_chk_init(){
		// Allocates a two-entry array for every row of opt_chg_chk_tbl, the sentinel row included.
		int i;
		for(i=0;i<opt_chg_chk_tbl.Length;i++){
			analytics_option_mem[i] = new sbyte[2];
		}
	}
	//状態記憶配列に今の状態を記憶
	void analytics_option_change_chk_start(GameLib app){
		// Snapshots the watched sys_save entries. A -1 column is skipped, and its slot keeps its
		// old value.
		int i,j,k;

		for(i=0;(opt_chg_chk_tbl[i][0] != -1);i++){
			for(j=0;j<2;j++){
				k = opt_chg_chk_tbl[i][j];
				if(k != -1){
					analytics_option_mem[i][j] = app.sys_save[k];
				}
			}
		}
	}
	//状態記憶配列に記憶されている状態と、現在の状態を比較し、解析タグ送信
	void analytics_option_change_chk_exec(GameLib app){
		// Column 2 picks the rule (0 any change, 1 became nonzero, 2 became zero) and column 3 the
		// event. A row sends at most once even when both of its indices changed. Example:
		// sys_save[31] going 0 to 2 sends 63, while 2 to 0 sends 64 through the next row.
		int i,j,k,a;
		bool chg_req;
		for(i=0;(opt_chg_chk_tbl[i][0] != -1);i++){
			chg_req = false;
			k = opt_chg_chk_tbl[i][2];
			for(j=0;j<2;j++){
				a = opt_chg_chk_tbl[i][j];
				if(a != -1){
					if(analytics_option_mem[i][j] != app.sys_save[a]){
						switch(k){
						case 1:		//現在の状態がtrueになったら
							if(app.sys_save[a] != 0){
								chg_req = true;
							}
							break;
						case 2:		//現在の状態がfalseになったら
							if(app.sys_save[a] == 0){
								chg_req = true;
							}
							break;
						default:	//変化があったら
							chg_req = true;
							break;
						}
					}
				}
			}
			if(chg_req){
				a = opt_chg_chk_tbl[i][3];
				analytics_send_idx(app, a, 1);
			}
		}
	}

	//破壊の儀式の前にアイテムゲットしてたら
	void checkAnalyticsItemGet(GameLib app, int item)
	{
		// Items 288 and 289 report events 74 and 75; other ids send nothing.
		int[][] itm_tbl = new int[2][]{
			new int[]{288,74},
			new int[]{289,75},
		};
		int i;

		for(i=0;i<itm_tbl.Length;i++){
			if(itm_tbl[i][0] == item){
				analytics_send_idx(app, itm_tbl[i][1], 1);
				break;
			}
		}
	}

	void analytics_init(){
		/* 状態変化解析初期化 */
		analytics_option_change_chk_init();
	}

	/* 解析機能ON */
	void analytics_on(){
		Binding.analytics_create();
	}

	/* 解析機能OFF */
	void analytics_off(){
		Binding.analytics_destroy();
	}

	/* 解析機能設定 */
	void analytics_setting(GameLib app){
		// A nonzero sys_save[KEY_DIR_SHARP] creates the analytics binding and zero destroys it.
		if(app.sys_save[KEY_DIR_SHARP] != 0){
			analytics_on();
		}else{
			analytics_off();
		}
	}

	//全項目アクセス
	void analytics_send_idx_all(GameLib app){
		// Sends events 1-94 with value 100; event 0 is skipped.
		int i;
		for(i=1;i<95;i++){
			analytics_send_idx(app, i, 100);
		}
	}

	/* 解析レポート送信 */
	void analytics_send_idx(GameLib app, int idx, long value){
		// An idx outside 0-94 is ignored, here and in the three overloads below.
		if(idx >= 0 && idx < 95){
			analytics_send(app, analytics_send_str[idx][0], analytics_send_str[idx][1], analytics_send_str[idx][2], value);
		}
	}
	/* 解析レポート送信 */
	void analytics_send_idx(GameLib app, int idx, string label, long value){
		if(idx >= 0 && idx < 95){
			analytics_send(app, analytics_send_str[idx][0], analytics_send_str[idx][1], label, value);
		}
	}
	/* 解析レポート送信 */
	void analytics_send_idx_label_num(GameLib app, int idx, long value, int num){
		// Only labels containing {0}, events 34-39, take num; other labels pass through
		// string.Format unchanged.
		if(idx >= 0 && idx < 95){
			string label = string.Format(analytics_send_str[idx][2], num);
			analytics_send(app, analytics_send_str[idx][0], analytics_send_str[idx][1], label, value);
		}
	}
	/* 解析レポート送信 */
	void analytics_send_idx_label_str(GameLib app, int idx, long value, string value_str){
		if(idx >= 0 && idx < 95){
			string label = string.Format(analytics_send_str[idx][2], value_str);
			analytics_send(app, analytics_send_str[idx][0], analytics_send_str[idx][1], label, value);
		}
	}
	/* 解析レポート送信 */
	void analytics_send(GameLib app, string category, string action, string label, long value){
		Binding.analytics_send(category, action, label, value);
	}

	/// <summary>
	/// Clears the queue and returns to idle.
	/// </summary>
	void notify_ctrl_init() {
		int i;

		for ( i=0 ; i < 10 ; i++ ) {
			notify_tit[i] = null;
			notify_mes[i] = null;
			notify_lok[i] = false;
		}
		notify_draw_idx = 0;
		notify_req_idx = 0;
		notify_req_cnt = 0;
		notify_pha = 0;
		notify_pause = false;
	}

	/// <summary>
	/// Queues a notification. With more than 10 entries unshown, the newest reuses the slot of the
	/// oldest unshown one. lok keeps the banner up until a touch.
	/// </summary>
	void notify_req(string tit, string mes, bool lok=false) {
		notify_tit[notify_req_idx] = tit;
		notify_mes[notify_req_idx] = mes;
		notify_lok[notify_req_idx] = lok;

		notify_req_cnt++;
		notify_req_idx++;
		if ( notify_req_idx >= 10 ) {
			notify_req_idx = 0;
		}
	}

	/// <summary>
	/// Call once per frame; it both advances and draws. The phases are 0 idle, 1 next entry, 2
	/// sliding in, 3 showing and 4 sliding out.
	/// </summary>
	void notify_ctrl() {
		GameLib app;
		int w;

		app = gameLibWork;

		// Phase 1, or idle with entries pending, loads the next entry, sizes the banner and
		// restarts it above the screen.
		if ( notify_pha == 1 || (notify_pha == 0 && notify_req_cnt != 0) ) {
			notify_draw_tit = notify_tit[notify_draw_idx];
			notify_draw_mes = notify_mes[notify_draw_idx];

			notify_pause = notify_lok[notify_draw_idx];

			notify_draw_idx++;
			if ( notify_draw_idx >= 10 ) {
				notify_draw_idx = 0;
			}

			// 表示内容とサイズ調整
			setFont(0, KEY_DIR_14);
			w = get_str_width(notify_draw_tit);
			setFont(0, KEY_DIR_10);
			if ( get_str_width(notify_draw_mes) > w ) {
				w = get_str_width(notify_draw_mes);
			}
			setFont(0, KEY_DIR_12);
			notify_w = w + KEY_DIR_18;
			notify_th = KEY_DIR_MENU;
			notify_mh = KEY_DIR_20;
			notify_h = notify_th + notify_mh;

			// コメントもアイコンを表示
			n_icon_w = 80;
			// The 80-wide icon box sits left of the text, and the pair is centred on 960. Example:
			// notify_w 400 gives n_icon_x 240 and notify_x 320.
			n_icon_x = (960 - (n_icon_w + notify_w)) / 2;
			notify_x = n_icon_x + n_icon_w;

			// Starts fully hidden and slides down by notify_spd to notify_dy. The switch below
			// runs in the same frame, so the first step is immediate.
			notify_y = -notify_h;
			notify_dy = KEY_DIR_6;	// タイトル分４角QUADが食い込むので
			notify_spd = KEY_DIR_6;

			notify_wait = KEY_DIR_ANA_ALL;
			notify_pha = 2;
		}

		switch ( notify_pha ) {
		case 2 :
			notify_y += notify_spd;
			if ( notify_y >= notify_dy ) {
				notify_y = notify_dy;
				notify_pha = 3;
			}
			break;
		case 3 :
			if ( notify_wait > 0 ) {
				notify_wait--;
			}
			else {
				// After KEY_DIR_ANA_ALL frames, a locked banner also waits for touch_pos_x[0] !=
				// -1. If more entries are pending, phase 1 brings the next one in from the top;
				// after the last, phase 4 slides the banner out.
				if ( !notify_pause || touch_pos_x[0] != -1 ) {
					notify_wait = 0;
					notify_req_cnt--;
					if ( notify_req_cnt > 0 ) {
						notify_pha = 1;
					}
					else {
						notify_pha = 4;
					}
				}
			}
			break;
		case 4 :
			notify_y -= notify_spd;
			if ( notify_y <= -notify_h ) {
				notify_y = -notify_h;
				notify_pha = 0;
			}
			break;
		default :
            break;
		}

		// Draws the title band, message band, icon box and outline, then leaves the font at
		// KEY_DIR_12.
		if ( notify_pha != 0 ) {
			__setColor(app,0xC0C0C0);
			_fillRect(notify_x,notify_y,notify_w,notify_th);

			__setColor(app,0xF0F0F0);
			_fillRect(notify_x,notify_y+notify_th,notify_w,notify_mh);

			__setColor(app,0xB1CC3A);
            _fillRect(n_icon_x, notify_y, n_icon_w, notify_h);
			__setColor(app,0x606060);
			_drawRect(n_icon_x, notify_y, n_icon_w+notify_w, notify_h);
            
            __setColor(app,COLOR_BLACK);
			setFont(0,KEY_DIR_14);
			drawStringCenter(notify_draw_tit, notify_x+notify_w/2, notify_y + (notify_th - KEY_DIR_12)/2);
			setFont(0,KEY_DIR_10);
			drawStringCenter(notify_draw_mes, notify_x+notify_w/2, notify_y + notify_th + (notify_mh - KEY_DIR_6)/2);

			setFont(0, KEY_DIR_12);
		}
	}

	// 小数点以下変換
	public static string float_str_make(float num, int keta) {
		// Truncates without rounding, or pads with zeros, to keta decimals. Examples: 3.14159f
		// with 2 gives "3.14", 2.5f with 3 gives "2.500", and 7f with 2 gives "7.00". Text without
		// '.' is treated as a whole number and gets a '.' appended.
		string str = string.Empty + num;
		int idx;

		// 小数点の位置を求める
		idx = str.IndexOf(".");
		if ( idx >= 0 ) {
			idx++;
			// 小数点以下の桁数に足りていれば、カット
			if ( (str.Length - idx) >= keta ) {
				str = str.Substring(0, idx + keta);
				return str;
			}
			// 足りていなければ、足りない分桁数に足す
			keta -= (str.Length - idx);
		}
		else {
			str += ".";
			idx = str.Length - 1;
		}

		// 指定桁数に足りていないぶんを'0'で埋める
		for ( ; keta > 0 ; keta-- ) {
			str += "0";
		}
		return str;
	}

	// 指定の長さにする(全角対応)
	public static string add_str_len(string instr, int max){
		// Pads with full-width spaces (U+3000) until Length reaches max; longer strings are
		// returned uncut. Example: "ab" with max 4 gains two full-width spaces.
		int i=0 ;
		i = instr.Length;
		for(; i < max; i++){
			instr += "　";
		}
		return instr;
	}

	/// <summary>
	/// Enables layer cameras 1-7, skipping null entries and leaving index 0 alone;
	/// g2d_camera_disable mirrors this.
	/// </summary>
	public void g2d_camera_enable(){
		for(int i=1; i<8; i++){
			if(gcam_tbl[i] != null)
				gcam_tbl[i].GetComponent<Camera>().enabled = true;
		}
	}

	public void g2d_camera_disable(){
		for(int i=1; i<8; i++){
			if(gcam_tbl[i] != null)
				gcam_tbl[i].GetComponent<Camera>().enabled = false;
		}
	}

	/* ---------------- */
	/* 渦を戻す */
	/* ---------------- */
	public void ResetVortex() {
		// Turns off the twirl, sepia, vortex and fog effects on gcam_tbl[1]. The vortex angle is
		// zeroed, so a later re-enable starts unrotated.
		UnityStandardAssets.ImageEffects.Twirl twirl = GetCamera<UnityStandardAssets.ImageEffects.Twirl>();
		twirl.enabled = false;

		UnityStandardAssets.ImageEffects.SepiaTone sepia = GetCamera<UnityStandardAssets.ImageEffects.SepiaTone>();
		sepia.enabled = false;

		UnityStandardAssets.ImageEffects.Vortex vortex = GetCamera<UnityStandardAssets.ImageEffects.Vortex>();
		vortex.angle = 0;
		vortex.enabled = false;

		WaveFog fog = GetCamera<WaveFog>();
		fog.enabled = false;
	}
	/// <summary>
	/// Looks up T only on gcam_tbl[1].
	/// </summary>
	public T GetCamera<T>() {
		return gcam_tbl[1].GetComponent<T>();
	}
}
