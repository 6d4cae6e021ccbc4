/*
 * Draws one page of a grid of list cells for the menus selected by draw_type (item and equipment
 * lists, battle skill lists, the weapon lists, the shop and the custom-equipment screen), or two
 * neighbouring pages while the list slides sideways. For each cell it takes an entry from list and
 * decides whether the cell is disabled (f) and whether it shows the cursor highlight (f2, str_flg,
 * colour). It then draws the cell window and the icon, name, counts and prices for that type. The
 * local m decides whether a touch key is registered for the cell at the end of the loop. m is set
 * from menu state before the loop and overwritten inside some branches, so a value set in one cell
 * carries on to the cells after it. A nonzero menu_pos_add_x wraps all drawing in a g2d transform
 * that is set before the loop and reset after it.
 */
using System;

public partial class gameSystem	{
	/// <summary>
	/// sx,sy is the top-left of the grid and wh,ht the size of each cell window. xwh,yht is the
	/// column and row pitch, and x_line the number of columns. draw_idx_sta is the first list index
	/// on the page, draw_dip_max the number of cells per page, and list_max the number of valid
	/// entries in list. sys_key_st is the first touch-key id, and -1 means no keys.
	/// </summary>
	private void item_list_draw2(gameSystem.GameLib app, int sx, int sy ,int wh ,int ht ,int xwh ,int yht, short[] list
	,string[] draw_str_tbl , int draw_idx_sta , int draw_dip_max , int list_max , int x_line , int now_sel , int stop_sel , int draw_type , int option , int sys_key_st){
		int i;
		int j;

		int m = 0;
		int n;

		//! スキル使用キャラクタ
		int skl_chr_no= -1;
		int p;
		int q;
		int t;
		int f;
		int f2;
		int x;
		int y;
		int z;
		int s;
		int pd;
		int dc;
		int dd;
		int dx;
		int dy;
		int str_flg;
		int num;
		int num_sub;

		int ypp;

		// ad is how many pages are drawn (1, or 2 while sliding). asc is +1 or -1 and gives the
		// direction the second page lies in.
		int ad=1;
		int asc=1;
		int jki;

		int wep_num=0;
		int bg;

		// bp is subtracted from x when the slide transform is built; battle types shift it further
		// by KEY_DIR_SC_UP.
		int bp= KEY_DIR_3;

		// Each draw_type group tests its own menu-state value, and any nonzero result sets m=1.
		// That stops the per-cell touch keys at the end of the loop, unless a branch below resets
		// m.
		if( draw_type==0||draw_type==9) {
			//! 装備欄表示等
			if( ( app.mnuFlg & 403710080)!=0 ) {
				m=1;
			}
		}
		else if( draw_type==2||draw_type==1||draw_type==3) {
			//! 戦闘メニュー等
			if( ( app.mnuFlg & 8320)!=0 ) {
				m=1;
			}
			bp+= KEY_DIR_SC_UP;
			skl_chr_no=app.scr_hensu[1211+app.show_chr];
		}
		else if( draw_type==6) {
			//! ショップ
			if( app.shop_sel_flg!=0) {
				m=1;
			}
		}
		else if( draw_type== KEY_DIR_1|| draw_type== KEY_DIR_2){
			//! カスタム装備
			if( app.selSys!=0) {
				m=1;
			}
		}
		// An open dialog always suppresses the per-cell keys, whatever the draw_type.
		if( app.dialogFlg!= 0) {
			m=1;
		}

		x=sx;
		y=sy;

		//! 横画面リストスライド
		if( app.menu_pos_add_x!=0) {
			// Pending requests are flushed before the transform changes; the same pairing is
			// repeated at the end to restore the plain layer transform.
			req_flush(1);
			// The transform area is 820 wide and one page tall: yht times the row count, which
			// uses integer division. For example, draw_dip_max 6, x_line 2 and yht 100 give height
			// 300 and pivot y 150.
			g2d_req_init(layer_zoom[cam_layer],(float)(x-bp+screen_ofx),(float)(y-screen_ofy),820f,(float)(yht*(draw_dip_max/x_line))
			,410f,(float)(yht*(draw_dip_max/x_line)/2));
			// After these two lines x equals bp-screen_ofx and y equals -screen_ofy, so cells are
			// placed relative to the transform origin instead of at sx,sy.
			x-=(x-bp+screen_ofx);
			y-=(y+screen_ofy);
			// While sliding, two pages are drawn and m=1, so no per-cell keys are registered
			// during the motion.
			ad=2;
			m=1;
		}


		// ypp is the drawing origin for rows. Touch keys use sy directly, so they are not shifted
		// by the slide.
		ypp=y;
		int index=draw_idx_sta;

		for(i=0;i<ad;i++) {
			pd=x+app.menu_pos_add_x;
			// On the second pass, a positive slide offset puts the neighbouring page on the left
			// and counts indices backwards.
			if( i!=0&&app.menu_pos_add_x>0) {
				asc=-1;
			}
			// A pending flick jump fixes the second page's first index directly instead of
			// deriving it.
			if( app.menu_flick_jump_idx>=0&&i>0) {
				index=app.menu_flick_jump_idx;
			}
			else {
				// index is cumulative, but i=0 adds nothing. Example: draw_idx_sta 10 and
				// draw_dip_max 6 give 16 for the second page, or 4 when asc is -1.
				index+=draw_dip_max*i*asc;
			}
			// The second page is drawn a full 960 pixels away, on the side chosen by asc.
			pd+=960*(i*asc);



			jki=index;

			for(j=0;j<draw_dip_max;j++) {
				// Cells fill row by row. With x_line 2, j=3 lands in column 1 of row 1, at dx=xwh
				// and dy=yht.
				dx=(j%x_line)*xwh;
				dy=(j/x_line)*yht;

				// dc,dd are unshifted screen positions used for the touch key, while q,t include
				// the slide offset and are used for drawing.
				dc=sx+dx;
				dd=sy+dy;
				q=pd+dx;
				t=ypp+dy;

				// Slots past the end of the list get only an empty window and no touch key, but
				// jki still advances.
				if( jki>=list_max) {

					//! ウインドウ描画
					window_draw(app,q,t,wh,ht,2048,0,KEY_DIR_ANA_ALL,100);

				}
				else {
					// f stays 100 for a normal cell and becomes KEY_DIR_ANA_ALL when the cell is
					// disabled. f2 and z are the window flags, and str_flg the text flags; these
					// defaults are reset for every cell.
					f= 100;
					p=list[jki];
					f2=2048;
					z=1;
					str_flg=8;

					// Every cell starts in this colour, and later steps compare
					// shared_data.now_col against it and against the selection colour.
					__setColor(app,16777215);
					setShadowColor(app,0);


					// The cursor highlight needs the cursor on this entry, stop_sel 0 or 2, and no
					// slide in progress. Only stop_sel 0 also sets the 1048576 window bit;
					// stop_sel 2 changes only the colour.
					if( jki==now_sel) {
						if( stop_sel==0||stop_sel==2) {
							//! カーソル位置
							if(app.menu_pos_add_x==0) {
								if( stop_sel==0) {
									f2|=1048576;
								}

								//! 選択位置色
								__setColor(app,16776960);
							}
						}
					}


					if( draw_type==0) {
 						// Outside battle, with selGrp 0, entries without the KEY_DIR_2 bit in
 						// item_dat_tbl[p][0] are disabled.
 						if((item_dat_tbl[p][0] & KEY_DIR_2) == 0 &&
						     (app.selGrp == 0) && !app.battle_flg
 						) {
							f = KEY_DIR_ANA_ALL;
						}

						// In battle, the three checks below are tried in order, and the first that
						// matches disables the entry; entries of kind KEY_DIR_25 skip all of them.
						if( app.battle_flg&&item_dat_tbl[p][2]!= KEY_DIR_25) {
							// Kinds KEY_DIR_13 and KEY_DIR_14 are disabled when living_chr_get
							// plus jyogai_chk equals btl_ply_max.
							if( ( item_dat_tbl[p][2]== KEY_DIR_13|| item_dat_tbl[p][2]== KEY_DIR_14)
								&& living_chr_get(app,0)+jyogai_chk(app , 0)==app.btl_ply_max) {
								f= KEY_DIR_ANA_ALL;
							}
							else if( exp_up_item_use_chk(app , p)==0) {
								f= KEY_DIR_ANA_ALL;
							}
							else if( ( item_effect_no_tbl[p][2]&65536)!=0) {
								// Effect bit 65536 disables the entry only while scr_hensu[478]
								// holds 164, 167 or 999.
								if( app.scr_hensu[478]==164||app.scr_hensu[478]==167||app.scr_hensu[478]==999) {
									f= KEY_DIR_ANA_ALL;
								}
							}
						}

						if( item_dat_tbl[p][2]== KEY_DIR_28 && app.scr_hensu[4308]!=0) {
							f= KEY_DIR_ANA_ALL;
						}
					}
					else if( draw_type==2||draw_type==1) {
						n=0;
 						if( option==0) {

						}
						else if( option==1) {
							// The value passed to skill_use_chk comes from btl_chr_sp_write of the
							// first actor in the action queue. For p in [KEY_DIR_6, 68) it comes
							// from btl_chr_bp_write instead.
							int tg= app.btl_chr_sp_write[app.btl_act_que_tbl[0]];
							if( p>= KEY_DIR_6&&p<68) {
								tg= app.btl_chr_bp_write[app.btl_act_que_tbl[0]];
							}
							n=1;
							// n stays 1, and the skill is disabled, only when no combo is in
							// progress and skill_use_chk returns nonzero. option 0 never disables
							// here.
							if( app.bcombo_ply_flg||skill_use_chk(app , skl_chr_no , p , jki , app.have_item_list3[jki]
								, tg , 1)==0) {
								n=0;
							}
						}

						if( n!=0) {
							f= KEY_DIR_ANA_ALL;
						}

						// Skills whose data field 8 is KEY_DIR_8 are disabled in battle under the
						// same party-count test as items of kind KEY_DIR_13 and KEY_DIR_14.
						if( app.battle_flg&&skill_data_tbl[p][8]== KEY_DIR_8
							&& living_chr_get(app,0)+jyogai_chk(app , 0)==app.btl_ply_max) {
							f= KEY_DIR_ANA_ALL;
						}
					}
					else if( draw_type==6) {
						// && binds tighter than ||. In mode 0, the entry fails if it is
						// unaffordable, if it lacks bit 1 and owned plus basket is 99 or more, or
						// if it has bit 1 and weapon count plus basket weapons reaches
						// get_now_wep_have_max. Modes 4 and 8 test their own balance and stack
						// limit; mode 8 also fails past the rows of kakin_item_para when
						// scr_hensu[371] is 0. A negative price always fails.
						if( app.shop_price_list[jki]<0||(app.shop_mode==0&&(sint_cmp(app,app.scr_hensu,469,
								app.shop_all_price+app.shop_price_list[jki])<0||(item_dat_tbl[list[jki]][0]&1)==0
								&&get_have_item_num(app,list[jki],0)+app.shop_buy_num_list[jki]
								>=99
 								||(item_dat_tbl[list[jki]][0]&1)!=0
 								&&get_have_wep_num(app)+app.shop_buy_all_wepon
								>=get_now_wep_have_max(app)))

								||(app.shop_mode== 4&&(sint_get(app,app.scr_hensu,416)
								-(app.shop_all_price+app.shop_price_list[jki])<0||get_have_item_num(app,p,0)
								+app.shop_buy_num_list[jki]>=99))

								||(app.shop_mode== 8&&(kakin_dat_get(app)
								-(app.shop_all_price+app.shop_price_list[jki])<0
								//! 課金アイテムのスタック数
								||get_have_item_num(app,p,0)+app.shop_buy_num_list[jki]>=kakin_item_para[jki,4]))
								|| app.shop_mode==8&&app.scr_hensu[371]==0&&( jki>=kakin_item_para.GetLength(0))

							) {
								// An entry that already has a quantity in the basket stays enabled
								// even when it fails the tests, so the amount can still be
								// reduced.
								if( app.shop_buy_num_list[jki]==0) {
									f= KEY_DIR_ANA_ALL;
								}
							}
						if( app.shop_mode==1&&app.shop_sell_type==0) {
							//! 売却モードは選択位置色を変更する
							if( app.selOdr!=0&&app.sys_save[KEY_DIR_17]!=0) {
								// With selOdr and sys_save[KEY_DIR_17] both set, the sell list
								// drops the cursor highlight bits and colour.
								f2&=~(1048576);
								str_flg&=~(4);
								__setColor(app,16777215);
							}
						}
						if( app.shop_mode==1&&app.shop_sell_type==0) { //! とっておいたか?
							wep_num= (short)(app.scr_hensu[1865+app.have_item_list[jki]]>>8&255);
							// A nonzero get_wep_param field 14 disables the entry in the sell
							// list; the same test picks icon 141 instead of 208 further down.
							if( get_wep_param(app , wep_num , 14)!=0) {
								f= KEY_DIR_ANA_ALL;
							}
						}
						else if( app.shop_mode==0
								&&app.have_item_list[jki]>=150
								&&(app.scr_hensu[4320+(app.have_item_list[jki]-150)/3]
								&(1<<((app.have_item_list[jki]-150)%3)))!=0) {
								f= KEY_DIR_ANA_ALL;
						}

						//! 課金アイテムは選択位置色を変更する
						if( app.shop_mode==8) {
							if( app.selOdr!=0&&app.sys_save[KEY_DIR_17]!=0) {
								f2&=~(1048576);
								str_flg&=~(4);
								__setColor(app,16777215);
							}

						}
					}
					else if( draw_type==5) {
						// In equipment type 5, an entry is disabled when selEqu is 2 or more, the
						// item kind is 0, chr_soubi_chk is nonzero and the entry is not already in
						// that slot.
						if( p!=9999&&app.selEqu>=2&&item_dat_tbl[p][2]==0&&chr_soubi_chk(app,app.show_chr,p)!=0
							&&app.scr_hensu[soubi_idx_tbl[app.selEqu]+app.scr_hensu[1211+app.show_chr]]!=p) {
							f= KEY_DIR_ANA_ALL;
						}
					}
					else if( draw_type== KEY_DIR_1|| draw_type==KEY_DIR_2) {

						//! 選択位置色を変更する
						if( app.selOpt!=0&&app.sys_save[KEY_DIR_17]!=0) {
							f2&=~(1048576);
							z=0;
							__setColor(app,16777215);
						}

						bg= app.shop_item_list[jki];
						wep_num= (short)(app.scr_hensu[1865+bg]>>8&255);
						// An entry with nothing in the basket is disabled once
						// custom_base_lv+custom_add_lv reaches next_para_lv_max, or once the stat
						// plus the added amount reaches max_para_get. Field 14 of the weapon
						// disables it in any case.
						if( ( app.custom_base_lv+app.custom_add_lv==next_para_lv_max(app.selEquKeep)
							||get_stat(app,0,param_idx_get(app.selEquKeep),0)+param_add_dat_get(app.selEquKeep,app.custom_add_lv)
							>=max_para_get(app.selEquKeep))
							&&app.shop_buy_num_list[jki]==0
							||get_wep_param(app,wep_num,14)!=0
							){
							f= KEY_DIR_ANA_ALL;
						}

					}
					// The shadow is drawn before the window, so it stays behind the window even
					// when the window is offset for a press.
					draw_win_kage(app , q,t , wh , ht , 4 , 100);


					//! 選択音なし & タッチ位置待機中 で拡大
					if( sys_key_st!=-1&&( app.joyTrg&1L<<sys_key_st+j)==0&&( app.joy&1L<<sys_key_st+j)!=0) {
						q+=3;
						t+=3;
					}



					window_draw(app,q,t,wh,ht,f2,z,f,100);

					// Every disabled cell switches to another text colour and loses bit 4 of
					// str_flg, after the window has already been drawn with f.
					if( f!=100) {
						__setColor(app,8947848);
						str_flg&=~(4);
					}




					if( draw_type== KEY_DIR_7) {

					}
					else  if( draw_type==0||draw_type==5||draw_type==9) {
						int it;
						// Half of font_size is passed to every draw_kazu_str_sub call in this
						// group.
						it = font_size / 2;
						if( p!= 9999) {

							//! カスタマイズ
							if( draw_type==5) {
								if( ( soubi_type_tbl[app.selEqu]==0)||(soubi_type_tbl[app.selEqu]==5)) {
									// Equipment slots whose soubi_type_tbl is 0 or 5 show the id
									// stored in the low byte of scr_hensu[1865+entry], offset by
									// 90.
									p = ((short)(app.scr_hensu[1865+list[jki]]&255))+90;
								}
							}

							s = get_item_icon(p);
							// get_item_icon returning a negative value means no icon, and the
							// whole icon and box group is skipped.
							if( s>=0) {
								//! アイテム取得数背景
								window_draw(app,q+KEY_DIR_8,t+10,58,58,SYS_KEY_BUTTON_ON,0,100,100);
								// Type 9 and ids 90–169 use the wide name box plus a heading box;
								// other ids get a small count box at x+324 and boxes that depend
								// on their range.
								if( draw_type==9
									||( p>=90&&p<170)) {
									//! アイテム名背景
									window_draw(app,q+88,t+KEY_DIR_SC_UP,250,KEY_DIR_14,SYS_KEY_BUTTON_ON,0,100,100);
									//! 見出し背景
									window_draw(app,q+88,t+KEY_DIR_28,132,KEY_DIR_10,SYS_KEY_BUTTON_ON,0,100,100);

									draw_ptn_sub2(app , s , q + KEY_DIR_8 + 3 , t + 10 + 3 , 80 , 80 , 0 , 100 , f , 0
											   , 0 , 0 , 0 , 0 , 0);
								}
								else {
									window_draw(app,q+324,t+KEY_DIR_12,KEY_DIR_16,KEY_DIR_14,SYS_KEY_BUTTON_ON,0,100,100);

									if( p>=170&&p<240) {
										//! アイテム名背景
										window_draw(app,q+88,t+KEY_DIR_SC_UP,230,KEY_DIR_14,SYS_KEY_BUTTON_ON,0,100,100);
										//! 見出し背景
										window_draw(app,q+88,t+KEY_DIR_28,92,KEY_DIR_10,SYS_KEY_BUTTON_ON,0,100,100);
									}
									else if( p>=260&&p<290) {
										//! アイテム名背景
										window_draw(app,q+88,t+KEY_DIR_SC_UP,230,KEY_DIR_14,SYS_KEY_BUTTON_ON,0,100,100);
										//! 見出し背景
										window_draw(app,q+88,t+KEY_DIR_28,140,KEY_DIR_12,SYS_KEY_BUTTON_ON,0,100,100);
									}
									else {
										//! アイテム名背景
										window_draw(app,q+88,t+KEY_DIR_12,230,KEY_DIR_14,SYS_KEY_BUTTON_ON,0,100,100);
									}

									if( p>=170&&p<330) {
										draw_ptn_sub2(app , s , q + KEY_DIR_8 + 3 , t + 10 + 3 , 80 , 80 , 0 , 100 , f , 0
												   , 0 , 0 , 0 , 0 , 0);
									}
									else {
										draw_ptn_sub2(app , s , q + KEY_DIR_8 + 3 , t + 10 + 3 , 80 , 80 , 0 , 100 , f , 0
												   , 0 , 0 , 0 , 0 , 0);
									}
								}
							}
						}

						// Type 9 and ids 90–169 show a wep_name_draw name, a wep_str_tbl value,
						// and a get_have_wep_atk figure only when it is above zero.
						if( draw_type==9
 							|| p>=90&&p<170) {
							//! 武器
							if( draw_type== 9) {
								// In type 9 the lock field of the shop entry's weapon chooses icon
								// 141. Otherwise icon 208 is drawn, with 209 added when the entry
								// has a price.
								if( get_wep_param(app,((short)(app.scr_hensu[1865
										+app.shop_item_list[jki]]>>8&255)),14)!=0) {
									draw_ptn_sub(app , 141 , q + 334 + 10 , t + KEY_DIR_SC_UP + 14 , 70 , 70 , 0);
								}
 							    else {
			    				 	// Resetting m here lets this cell, and every later cell,
			    				 	// register its touch key until something sets m again.
			    				 	m=0;
			    					draw_ptn(app,208,q+334+10,t+KEY_DIR_SC_UP+KEY_DIR_3);
 			    					if( app.shop_price_list[jki]!=0) {
			    						draw_ptn(app,209,q+334+10,t+KEY_DIR_SC_UP+KEY_DIR_3);
 			    					}
 			    				}



								if((f2&1048576)!=0) {
									wep_name_draw(app,app.shop_item_list[jki] , q+88+5 , t+KEY_DIR_SC_UP+4 , 1 , str_flg);
								}
								else {
									wep_name_draw(app,app.shop_item_list[jki] , q+88+5 , t+KEY_DIR_SC_UP+4 , 0 , 0);
								}
								// If the highlight colour is still current after the name, it is
								// set back to the cell's starting colour so the numbers below are
								// drawn in it.
								if( (uint)shared_data.now_col == 16776960) {
									__setColor(app,16777215);
								}
								num= get_have_wep_atk(app,app.shop_item_list[jki],2);
							}
							else {
								if((str_flg&4)!=0) {
									wep_name_draw(app,list[jki] , q+88+5 , t+KEY_DIR_SC_UP+4 , 1 , str_flg);
								}
								else {
									wep_name_draw(app,list[jki] , q+88+5 , t+KEY_DIR_SC_UP+4 , 0 , 0);
								}
								num = get_have_wep_atk(app, list[jki], 2);
							}
							if( (uint)shared_data.now_col == 16776960) {
								__setColor(app,16777215);
							}
							drawString_sub(app,GTEXT.TEXT.no5485,q+88+5,t+KEY_DIR_28+2,0);
							draw_kazu_str_sub(app,wep_str_tbl[p- 90],1,q+88+116-KEY_DIR_26,t+KEY_DIR_28+2,0,0,it,0);
							if( num>0) {
								drawString_sub(app,GTEXT.TEXT.no5486,q+88+116-KEY_DIR_16,t+KEY_DIR_28+2,0);
								draw_kazu_str_sub(app,num,1,q+88+116,t+KEY_DIR_28+2,0,0,it,0);
							}
						}
						else if( draw_type==0 || p!=9999 ) {
							// Owned counts come from two ranges of scr_flg: ids below 330 map to
							// scr_flg[720+p], and others map to scr_flg[600+p-330]. For example, p
							// 335 reads scr_flg[605].
							int cnt;
							if( p<330) {
								cnt = (int) app.scr_flg[720 + p];
							}
							else {
								cnt = (int) app.scr_flg[600 + p- 330];
							}

							// Ids 170–239 also show an amr_def_tbl value; ids 260–289 show a star
							// row of item_dat_tbl[p][1]+1.
							if( p>=170&&p<240) {
								drawString_sub(app,draw_str_tbl[p],q+88+5,t+KEY_DIR_SC_UP+4,str_flg);
								if( (uint)shared_data.now_col == 16776960) {
									__setColor(app,16777215);
								}
								drawString_sub(app,GTEXT.TEXT.no5487,q+88+5,t+KEY_DIR_28+2,0);
								draw_kazu_str_sub(app,amr_def_tbl[p-170],1,q+88+116-KEY_DIR_26,t+KEY_DIR_28+2,0,0,it,0);
								draw_kazu_str_sub(app,cnt,1,q+324+KEY_DIR_1,t+KEY_DIR_12+4,0,1,it,0);
							}
							else if( p>=260&&p<290) {
								drawString_sub(app,draw_str_tbl[p],q+88+6,t+KEY_DIR_SC_UP+4,str_flg);
								draw_kazu_str_sub(app,cnt,1,q+324+KEY_DIR_1,t+KEY_DIR_12+4,0,1,it,0);

								draw_star_ptn(app , q + 88 + 70 , t + KEY_DIR_28 + 1 , item_dat_tbl[p][1] + 1
								, 0 , 1 , 100);
							}
							else {
								drawString_sub(app,draw_str_tbl[p],q+88+6,t+KEY_DIR_12+4,str_flg);
								draw_kazu_str_sub(app,cnt,1,q+324+KEY_DIR_1,t+KEY_DIR_12+4,0,1,it,0);
							}
						}
						else {
							// Reached only for type 5 with p 9999. With nowSoubiIdx at -1, it
							// shows one of two icon and text pairs depending on whether the slot's
							// soubi_idx_tbl entry is 627; otherwise it shows the nowSoubiIdx item
							// with a second text line.
							window_draw(app,q+KEY_DIR_8,t+((ht/2)-KEY_DIR_15),58,58,SYS_KEY_BUTTON_ON,0,100,100);
							if( app.nowSoubiIdx==-1) {
								window_draw(app,q+88,t+((ht/2)-14),230,KEY_DIR_14,SYS_KEY_BUTTON_ON,0,100,100);

								if( soubi_idx_tbl[app.selEqu]== 627) {
									draw_ptn_sub2(app , KEY_DIR_MENU , q + KEY_DIR_8 + 3 , t + ((ht / 2) - KEY_DIR_15) + 3 , 80 , 80 , 0 , 100 , f , 0
											   , 0 , 0 , 0 , 0 , 0);
									drawString_sub(app,GTEXT.TEXT.no5488,q+88+6,t+((ht/2)-14)+4,str_flg);
								}
								else {

									draw_ptn_sub2(app , 339 , q + KEY_DIR_8 + 3 , t + ((ht / 2) - KEY_DIR_15) + 3 , 80 , 80 , 0 , 100 , f , 0
											   , 0 , 0 , 0 , 0 , 0);
									drawString_sub(app,GTEXT.TEXT.no5489,q+88+6,t+((ht/2)-14)+4,str_flg);
								}

							}
							else {
								window_draw(app,q+88,t+((ht/2)-14)-KEY_DIR_SC_UP,230,KEY_DIR_ANA_ALL3,SYS_KEY_BUTTON_ON,0,100,100);
								s=get_item_icon(app.nowSoubiIdx);
								draw_ptn_sub2(app , s , q + KEY_DIR_8 + 3 , t + ((ht / 2) - KEY_DIR_15) + 3 , 80 , 80 , 0 , 100 , f , 0
										   , 0 , 0 , 0 , 0 , 0);
								drawString_sub(app,draw_str_tbl[app.nowSoubiIdx],q+88+6+115,t+((ht/2)-14)-KEY_DIR_SC_UP+4,str_flg|1);
								drawString_sub(app,GTEXT.TEXT.no5490,q+88+6+115,t+((ht/2)-14)-KEY_DIR_SC_UP+4+KEY_DIR_10,str_flg|1);
							}
						}


					}
					else if((draw_type==2||draw_type==1)||draw_type==3) {
						window_draw(app,q+KEY_DIR_8,t+KEY_DIR_9,58,58,SYS_KEY_BUTTON_ON,0,100,100);
						// Entries from 500 up take their icon from p-500 and a fixed label.
						// Entries below 69 or from 75 up use skill_data_draw with four boxes;
						// 69–74 show only skill_name_tbl and an icon.
						if( p>=500) {
							window_draw(app,q+88,t+((ht/2)-14),240,KEY_DIR_14,SYS_KEY_BUTTON_ON,0,100,100);
							drawString_sub(app,GTEXT.TEXT.no5491,q+88+10,t+((ht/2)-14)+4,str_flg);
							draw_ptn_sub2(app , get_skill_icon(app , p - 500) , q + KEY_DIR_8 + 3 , t + KEY_DIR_9 + 3 , 80 , 80 , 0 , 100 , f , 0
									   , 0 , 0 , 0 , 0 , 0);
						}
						else if( p<69 || p>=75) {
							window_draw(app,q+88,t+KEY_DIR_SC_DN,245,KEY_DIR_14,SYS_KEY_BUTTON_ON,0,100,100);
							window_draw(app,q+88,t+KEY_DIR_29,140,KEY_DIR_10,SYS_KEY_BUTTON_ON,0,100,100);
 							window_draw(app,q+88,t+69,190,KEY_DIR_10,SYS_KEY_BUTTON_ON,0,100,100);
							window_draw(app,q+88+145,t+KEY_DIR_29,100,KEY_DIR_10,SYS_KEY_BUTTON_ON,0,100,100);
 							skill_data_draw(app , q , t , app.show_chr , p , jki , f , option , str_flg , app.selGrp);
						}
						else {
							window_draw(app,q+88,t+((ht/2)-14),245,KEY_DIR_14,SYS_KEY_BUTTON_ON,0,100,100);
							drawString_sub(app , skill_name_tbl[p] , q + 88 + 10 , t + ((ht/2)-14) + 4 , str_flg);
							draw_ptn_sub2(app , get_skill_icon(app,p) , q + KEY_DIR_8 + 3 , t + KEY_DIR_9 + 3 , 80 , 80 , 0 , 100 , f , 0
									   , 0 , 0 , 0 , 0 , 0);
						}
					}
					else if( draw_type==13||draw_type==15||draw_type== KEY_DIR_2
						||draw_type==14) {
						int cd;
						int it;
						cd=p;
						it = font_size / 2;

						// Types KEY_DIR_SC_DN and 14 take the entry id from have_item_list; the
						// others take it from shop_item_list.
						if( draw_type== KEY_DIR_SC_DN||draw_type==14) {
							bg=app.have_item_list[jki];
						}
						else {
							bg=app.shop_item_list[jki];
						}
						// p becomes the icon id and wep_num the weapon index. 9999 maps to 369.
						// Values from 185 read scr_hensu 985 and 1860 blocks, and values from 180
						// read the 675 and 1855 blocks. All others split scr_hensu[1865+bg] into a
						// low byte (+90) and a high byte.
						if( p==9999) {
							p= 369;
						}
						else if( p>=185) {
							p = app.scr_hensu[985+(p-185)];
							wep_num = app.scr_hensu[1860+(bg-185)];
						}
						else if( p>=180) {
							p = app.scr_hensu[675+(p-180)];
							wep_num = app.scr_hensu[1855+(bg-180)];
						}
						else {
							p= (short)(app.scr_hensu[1865+bg]&255) + 90;
							wep_num= (short)(app.scr_hensu[1865+bg]>>8&255);
						}

						s = get_item_icon(p);

						//! アイテム取得数背景
						window_draw(app,q+KEY_DIR_8,t+10,58,58,SYS_KEY_BUTTON_ON,0,100,100);

						// An entry id of 9999 gets an extra small box and shows a name and a
						// scr_flg count, not weapon data.
						if( bg!=9999) {
							//! 武器名背景
							window_draw(app,q+88,t+KEY_DIR_SC_UP,250,KEY_DIR_14,SYS_KEY_BUTTON_ON,0,100,100);
						}
						else {
							//! アイテム名背景
							window_draw(app,q+88,t+KEY_DIR_SC_UP,250,KEY_DIR_14,SYS_KEY_BUTTON_ON,0,100,100);

							//! 小片
							window_draw(app,q+324,t+KEY_DIR_12,KEY_DIR_16,KEY_DIR_14,SYS_KEY_BUTTON_ON,0,100,100);
						}

						//! 見出し背景
						window_draw(app,q+88,t+KEY_DIR_28,132,KEY_DIR_10,SYS_KEY_BUTTON_ON,0,100,100);
						if( bg!=9999) {
							if( s>=0) {
								draw_ptn_sub2(app,s,q+KEY_DIR_8+3,t+10+3,80,80,0,100,f,0,0,0,0,0,0);
							}
							if((str_flg&4)!=0) {
								wep_name_draw(app,bg , q+88+5 , t+KEY_DIR_SC_UP+4 , 1 , str_flg);
							}
							else {
								wep_name_draw(app,bg , q+88+5 , t+KEY_DIR_SC_UP+4 , 0 , 0);
							}
							if( (uint)shared_data.now_col == 16776960) {
								__setColor(app,16777215);
							}
							drawString_sub(app,GTEXT.TEXT.no5492,q+88+5,t+KEY_DIR_28+2,0);
							draw_kazu_str_sub(app,wep_str_tbl[p- 90],1,q+88+116-KEY_DIR_26,t+KEY_DIR_28+2,0,0,it,0);
							num= get_have_wep_atk(app,bg,2);
							if( num>0) {
								drawString_sub(app,GTEXT.TEXT.no5493,q+88+116-KEY_DIR_16,t+KEY_DIR_28+2,0);
								draw_kazu_str_sub(app,num,1,q+88+116,t+KEY_DIR_28+2,0,0,it,0);
							}
							// Original values of 180 and above get an outlined text label at the
							// icon's lower right.
							if( cd>=180) {
								setHutiColor(app,0);
								drawString_sub(app,GTEXT.TEXT.no5494,q+KEY_DIR_8+58-KEY_DIR_8,t+10+58-KEY_DIR_8,4);
							}
							// The lock field of wep_num picks icon 141 or 142; type KEY_DIR_1
							// instead uses 208 with 209 added when the basket quantity is nonzero.
							if( draw_type== KEY_DIR_1) {
								if( get_wep_param(app,wep_num,14)!=0) {
									draw_ptn_sub(app , 141 , q + 334 + 14 , t + KEY_DIR_SC_UP + 10 , 70 , 70 , 0);
								}
								else {
									draw_ptn(app,208,q+334+14,t+KEY_DIR_SC_UP+KEY_DIR_3);
									if( app.shop_buy_num_list[jki]!=0) {
										draw_ptn(app,209,q+334+14,t+KEY_DIR_SC_UP+KEY_DIR_3);
									}
								}
							}
							else if( draw_type==16
								||draw_type==132
								||draw_type== KEY_DIR_SC_DN) {
								if( get_wep_param(app,wep_num,14)!=0) {
									draw_ptn_sub(app , 141 , q + 334 + 10 , t + KEY_DIR_SC_UP + 14 , 70 , 70 , 0);
								}
								else {
									draw_ptn_sub(app , 142 , q + 334 + 10 , t + KEY_DIR_SC_UP + 14 , 70 , 70 , 0);
								}
							}
							else if( draw_type==14) {
								if( get_wep_param(app,wep_num,14)==0) {
									draw_ptn_sub(app , 142 , q + 334 + 10 , t + KEY_DIR_SC_UP + 14 , 70 , 70 , 0);
								}
								else if( app.lock_ani_time!=0&&app.lock_ani_wep_idx==wep_num) {
									// lock_ani_time counts down once per draw of the matching
									// cell, and each value picks an offset. The times 4, 3, 2, 1
									// read shake[3], shake[2], shake[1], shake[0], so the icon
									// alternates by one pixel.
									int[] shake={-1,1,-1,1};

									draw_ptn_sub(app , 141 , q + 334 + 10 + shake[app.lock_ani_time-1] , t + KEY_DIR_SC_UP + 14 , 70 , 70 , 0);
									app.lock_ani_time--;
								}
								else {
									draw_ptn_sub(app , 141 , q + 334 + 10 , t + KEY_DIR_SC_UP + 14 , 70 , 70 , 0);
								}
							}

						}
						else {
							if( s>=0) {
								draw_ptn_sub2(app,s,q+KEY_DIR_8+3,t+10+3,80,80,0,100,f,0,0,0,0,0,0);
							}
							drawString_sub(app,draw_str_tbl[p],q+88+6,t+KEY_DIR_12+4,str_flg);
							draw_kazu_str_sub(app,(int) app.scr_flg[600 + p- 330]
								,1 , q+324+KEY_DIR_1 , t+KEY_DIR_12+4 , 0 , 1 , it , 0);
						}


					}
					else if(draw_type==6) {
						// The icon is looked up by the absolute value of p; every other lookup in
						// this branch uses p or jki as they are.
						int cm = Math.Abs(p);
						int cn;
						int co = 0;
						int it2;
						it2 = font_size / 2;
						s = get_item_icon(cm);

						//! アイテムエリア背景
						window_draw(app,q+KEY_DIR_8,t+10,58,58,SYS_KEY_BUTTON_ON,0,100,100);
						//! アイテム名背景
						window_draw(app,q+88,t+KEY_DIR_SC_UP,250,KEY_DIR_14,SYS_KEY_BUTTON_ON,0,100,100);
						//! 所持数背景
						window_draw(app,q+88,t+KEY_DIR_28,76,KEY_DIR_10,SYS_KEY_BUTTON_ON,0,100,100);
						window_draw(app,q+168,t+KEY_DIR_28,98,KEY_DIR_10,SYS_KEY_BUTTON_ON,0,100,100);

						if( s>=0)
							draw_ptn_sub2(app,s,q+KEY_DIR_8+3,t+10+3,80,80,0,100,f,0,0,0,0,0,0);
						// suffix is only used in the else branch. In mode 8, a kakin_item_para
						// column 3 above 1 appends that total, formatted by get_str_large_num.
						string suffix;
						// The mode 1 sell list with sell type 0, and mode 0 with scr_hensu[464] at
						// 1, show names by have_item_list entry. Mode 0 ids below 150 use
						// draw_str_tbl text instead of wep_name_draw.
						if( app.shop_mode==1&&app.shop_sell_type==0
							||app.shop_mode==0 && app.scr_hensu[464]==1) { //! とっておいたか?
							num=0;
							if( f!= 100) {
								num=1;
							}
 						    if( app.shop_mode== 0&&app.have_item_list[jki]<150) {
 						    	drawString_sub(app,draw_str_tbl[jki],q+88+5,t+KEY_DIR_SC_UP+4,0);
 							}
							else {
				    			wep_name_draw(app,app.have_item_list[jki] , q+88+5 , t+KEY_DIR_SC_UP+4 , num , 0);
    			 			}

						}
						else {
							suffix= GTEXT.TEXT.no5495;
							if( app.shop_mode==8 && kakin_item_para[jki,3]>1) { //! 総数
							    suffix = GTEXT.TEXT.no5496 + get_str_large_num(app,kakin_item_para[jki,3],1);
							}
							drawString_sub(app,draw_str_tbl[jki]+suffix,q+88+5,t+KEY_DIR_SC_UP+4,str_flg);
						}



						if( (uint)shared_data.now_col == 16776960) {
							__setColor(app,16777215);
						}

						// The owned count, price and quantity controls are drawn only for entries
						// with any of bits 0–2 set, outside modes 4 and 8, and in mode 1 only for
						// sell type 0.
						if( (item_dat_tbl[p][0]&7)!=0 && app.shop_mode!=4&&app.shop_mode!= 8
							&& ( app.shop_mode!=1 || app.shop_sell_type==0)) {
							if( app.shop_mode==1&&app.shop_sell_type==0
								||app.shop_mode==0 && app.scr_hensu[464]==1) {
								// cn 1 means the quantity arrows are hidden; it is cleared when a
								// purchase is possible or something is already in the basket. m=0
								// re-enables per-cell keys from this cell on.
								cn=1;
								m=0;
								if(( item_dat_tbl[p][0]&1)!=0) {
									num=get_have_wep_num(app,p,0);
									// One is taken off the owned weapon count when the
									// soubi_wep_chk_tbl row for this item matches p and scr_hensu
									// at that row's index is below the row's limit.
									if( soubi_wep_chk_tbl[item_dat_tbl[p][1]][2]==p
										&&app.scr_hensu[soubi_wep_chk_tbl[item_dat_tbl[p][1]][0]]<soubi_wep_chk_tbl[item_dat_tbl[p][1]][1]) {
										num--;
									}
								}
								else {
									num=get_have_item_num(app,p,0);
								}

								draw_ptn_sub2(app,s,q+88-1, t+KEY_DIR_28,KEY_DIR_26,KEY_DIR_26,0,100,f,0 ,0,0,0,0,0);
								drawString(GTEXT.TEXT.no5497,q+88+58-KEY_DIR_16,t+KEY_DIR_28+2);
								draw_kazu_str_sub(app,num,1,q+88+58,t+KEY_DIR_28+2,0,0,it2,0);
								// A flagged id from 150 up shows a label in a separate colour
								// instead of the price. cn=2 means later code will not clear it.
								if( app.shop_mode==0 && app.have_item_list[jki]>=150
									&&(app.scr_hensu[4320+(app.have_item_list[jki]-150)/3]
									&(1<<((app.have_item_list[jki]-150)%3)))!=0) {
									__setColor(app,16711680);
									drawString_sub(app,GTEXT.TEXT.no5498,q+168+9,t+KEY_DIR_28+1,8);
									cn=2;
								}
								else {
									draw_ptn_sub2(app,s,q+88-1, t+KEY_DIR_28,KEY_DIR_26,KEY_DIR_26,0,100,f,0 ,0,0,0,0,0);
									drawString(GTEXT.TEXT.no5499,q+88+58-KEY_DIR_16,t+KEY_DIR_28+2);
									draw_kazu_str_sub(app,num,1,q+88+58,t+KEY_DIR_28+2,0,0,it2,0);
      								if((uint)shared_data.now_col== 16777215) {
										__setColor(app,16777215);
									}
									if( app.shop_price_list[jki]>=0) {
										draw_kazu_str_sub(app,app.shop_price_list[jki],1,q+168+82,t+KEY_DIR_28+2,0,0,it2,0);
									}
									else {
										// Negative prices are drawn by minus_draw_str instead of
										// as a number.
										minus_draw_str(app,q+168+82,t+KEY_DIR_28+2,6,0 , 8, it2);
									}
									draw_ptn_sub(app,234,q+168+8,t+KEY_DIR_28,80,80,0);
								}
								if( app.shop_mode==1) { //! とっておいたか?
									wep_num= (short)(app.scr_hensu[1865+app.have_item_list[jki]]>>8&255);
									if( get_wep_param(app,wep_num,14)!=0) {
										draw_ptn_sub(app , 141 , q + 334 + 10 , t + KEY_DIR_SC_UP + 14 , 70 , 70 , 0);
									}
									else {
										draw_ptn(app,208,q+334+10,t+KEY_DIR_SC_UP+KEY_DIR_3);
										if( app.shop_buy_num_list[jki]!=0) {
											draw_ptn(app,209,q+334+10,t+KEY_DIR_SC_UP+KEY_DIR_3);
										}
									}
								}


								// The quantity box and arrows appear only when tap_key_select is
								// off.
								if( !app.tap_key_select&&app.shop_mode==0 && app.scr_hensu[464]==1) {
 									//! 足りる足りない比較
									co=sint_cmp(app,app.scr_hensu,469,app.shop_all_price+app.shop_price_list[jki]);
									if( cn==1) {
										if( co>=0) {
											if( ( item_dat_tbl[p][0]&1)==0 && get_have_item_num(app,p,0)
												+app.shop_buy_num_list[jki]<99 ||
												( item_dat_tbl[p][0]&1)!=0
 											    && get_have_wep_num(app)+app.shop_buy_all_wepon
												<get_now_wep_have_max(app)) {

												cn=0;
 											}
										}

										if( app.shop_buy_num_list[jki]>0) {

											cn=0;
										}
									}
									window_draw(app,q+296, t+KEY_DIR_28,KEY_DIR_22,KEY_DIR_10,SYS_KEY_BUTTON_ON ,0,100,100);
									if( (uint)shared_data.now_col== 16777215) {
										__setColor(app,16777215);
									}
									draw_kazu_str_sub(app,app.shop_buy_num_list[jki],1,q+296+KEY_DIR_4,t+KEY_DIR_28+2,0,1,it2,0);
		    						// The selected cell sets m=1 so its whole-cell key is not
		    						// registered, leaving the arrow keys KEY_DIR_8 and KEY_DIR_9.
		    						if( jki==now_sel) {
										m=1;
			 							if( app.shop_sel_flg==0&&cn==0&&app.menu_pos_spd_x==0) {

											// curTim2 moves the two arrows toward each other from
											// 62 pixels apart; they are shown only when
											// shop_sel_flg is 0, cn is 0 and the list is not
											// moving.
											draw_ptn_sub(app,258,q+272+app.curTim2,t+KEY_DIR_28,70,70,0);
											draw_ptn_sub(app,259,q+272+62-app.curTim2,t+KEY_DIR_28,70,70,0);
       										sys_key_req(KEY_DIR_8,q+272-14,t+KEY_DIR_28-5,57 ,KEY_DIR_22 , 1 , 2);
       										sys_key_req(KEY_DIR_9,q+272+57-14,t+KEY_DIR_28-5,57 , KEY_DIR_22 , 1 , 2);
	  									}
									}
								}
							}
							else {
								int stack_max;
			        			// Quantities cap at 99, except in mode 8, where column 4 of
			        			// kakin_item_para for the entry sets the limit.
			        			stack_max =99;
						 		if(( item_dat_tbl[p][0]&1)!=0) {
									num=get_have_wep_num(app,p,0);
									num_sub=get_have_wep_num(app,p,1);
									if( soubi_wep_chk_tbl[item_dat_tbl[p][1]][2]==p
										&&app.scr_hensu[soubi_wep_chk_tbl[item_dat_tbl[p][1]][0]]<soubi_wep_chk_tbl[item_dat_tbl[p][1]][1]) {
										num--;
									}
								}
								else {
									num=get_have_item_num(app,p,0);
									num_sub=get_have_item_num(app,p,1);
								}
   								if((uint)shared_data.now_col== 16777215) {
									__setColor(app,16777215);
								}
								draw_ptn_sub2(app,s,q+88-1, t+KEY_DIR_28,KEY_DIR_26,KEY_DIR_26,0,100,f,0 ,0,0,0,0,0);
	 							drawString(GTEXT.TEXT.no5500,q+88+58-KEY_DIR_16,t+KEY_DIR_28+2);
								draw_kazu_str_sub(app,num,1,q+88+58,t+KEY_DIR_28+2,0,0,it2,0);
						 		cn=1;
								m=0;

							 	if( !app.tap_key_select) {
				 					// Modes 4, 8 and the others compare the total plus this price
				 					// against different balances. Mode 1 allows the arrows
				 					// whenever the price is positive.
				 					if( app.shop_mode!=1) {
		    							//! 足りる足りない比較
				 						if( app.shop_mode== 4) {
											co=sint_cmp(app,app.scr_hensu,416,app.shop_all_price+app.shop_price_list[jki]);
				 						}
				 						else if( app.shop_mode== 8) {
				 							stack_max = kakin_item_para[jki, 4]; //! スタック
				 							co=kakin_dat_cmp(app,app.shop_all_price+app.shop_price_list[jki]);
				 						}

				 						else {
											co=sint_cmp(app,app.scr_hensu,469,app.shop_all_price+app.shop_price_list[jki]);

						 				}
										if( co>=0) {
											if( ( item_dat_tbl[p][0]&1)==0 && get_have_item_num(app,p,0)
												+app.shop_buy_num_list[jki]< stack_max ||
												( item_dat_tbl[p][0]&1)!=0 && get_have_wep_num(app)+app.shop_buy_all_wepon
												<get_now_wep_have_max(app)) {

												cn=0;
											}
										}
										if( app.shop_buy_num_list[jki]>0) {

											cn=0;
										}
				 					}
				 					else {

		  								if( app.shop_price_list[jki]>0) {
											cn=0;
										}
									}
   									window_draw(app,q+296, t+KEY_DIR_28,KEY_DIR_22,KEY_DIR_10,SYS_KEY_BUTTON_ON,0,100,100);
   									if((uint)shared_data.now_col== 16777215) {
										__setColor(app,16777215);
									}
									draw_kazu_str_sub(app,app.shop_buy_num_list[jki],1,q+296+KEY_DIR_4,t+KEY_DIR_28+2,0,1,it2,0);
									if( jki==now_sel) {
										m=1;
										if( app.shop_sel_flg==0&&cn==0&&app.menu_pos_spd_x==0) {
											draw_ptn_sub(app,258,q+272+app.curTim2,t+KEY_DIR_28,70,70,0);
											draw_ptn_sub(app,259,q+272+62-app.curTim2,t+KEY_DIR_28,70,70,0);
											sys_key_req(KEY_DIR_8,q+272-14,t+KEY_DIR_28-5,57 ,KEY_DIR_22 , 1 , 2);
											sys_key_req(KEY_DIR_9,q+272+57-14,t+KEY_DIR_28-5,57 , KEY_DIR_22 , 1 , 2);
										}
									}
			 					}
							}
						}
						else {
							// Entries without bits 0–2 show only the item count. The arrow rules
							// match the branch above, except that list movement is not checked.
							int stack_max;
		 					stack_max = 99;
 							if((uint)shared_data.now_col== 16777215) {
								__setColor(app,16777215);
							}

							draw_ptn_sub2(app,s,q+88-1, t+KEY_DIR_28,KEY_DIR_26,KEY_DIR_26,0,100,f,0 ,0,0,0,0,0);

	 						drawString(GTEXT.TEXT.no5501,q+88+58-KEY_DIR_16,t+KEY_DIR_28+2);
							draw_kazu_str_sub(app,get_have_item_num(app,p,0),1,q+88+58,t+KEY_DIR_28+2,0,0,it2,0);
						 	cn=1;
							m=0;
					 		if( !app.tap_key_select) {
					 			if( app.shop_mode!=1) {
		    						//! 足りる足りない比較
					 				if( app.shop_mode== 4) {

										co=sint_cmp(app,app.scr_hensu,416,app.shop_all_price+app.shop_price_list[jki]);
					 				}
					 				else  if( app.shop_mode== 8) {
					 					stack_max = kakin_item_para[jki, 4]; //! スタック
					 					co=kakin_dat_cmp(app,app.shop_all_price+app.shop_price_list[jki]);
					 				}
					 				else {
										co=sint_cmp(app,app.scr_hensu,469,app.shop_all_price+app.shop_price_list[jki]);
						 			}
									if( co>=0) {
										if( ( item_dat_tbl[p][0]&1)==0 && get_have_item_num(app,p,0)
											+app.shop_buy_num_list[jki]< stack_max ||
											( item_dat_tbl[p][0]&1)!=0 && get_have_wep_num(app)+app.shop_buy_all_wepon
											<get_now_wep_have_max(app)) {
											cn=0;
										}
									}
									if( app.shop_buy_num_list[jki]>0) {
										cn=0;
									}
					 			}
					 			else {
		  							if( app.shop_price_list[jki]>0) {
										cn=0;
									}

								}

								window_draw(app,q+296, t+KEY_DIR_28,KEY_DIR_22,KEY_DIR_10,SYS_KEY_BUTTON_ON,0,100,100);
   								if((uint)shared_data.now_col== 16777215) {
									__setColor(app,16777215);
								}
								draw_kazu_str_sub(app,app.shop_buy_num_list[jki],1,q+296+KEY_DIR_4,t+KEY_DIR_28+2,0,1,it2,0);
		    					if( jki==now_sel) {
									m=1;
 									if( app.shop_sel_flg==0&&cn==0) {

       									draw_ptn_sub(app,258,q+272+app.curTim2,t+KEY_DIR_28,70,70,0);
        								draw_ptn_sub(app,259,q+272+62-app.curTim2,t+KEY_DIR_28,70,70,0);
        								sys_key_req(KEY_DIR_8,q+272-14,t+KEY_DIR_28-5,57 ,KEY_DIR_22 , 1 , 2);
        								sys_key_req(KEY_DIR_9,q+272+57-14,t+KEY_DIR_28-5,57 , KEY_DIR_22 , 1 , 2);
	  								}
								}
							}
						}

						// The price and currency icon are skipped for the sell list and for mode 0
						// with scr_hensu[464] at 1, which draw their own.
						if( app.shop_mode!=1 || app.shop_sell_type!=0) {
							if( app.shop_mode!=0 || app.scr_hensu[464]!=1) {
								if((uint)shared_data.now_col== 16777215) {
									__setColor(app,16777215);
								}
								if( app.shop_price_list[jki]>=0) {
									draw_kazu_str_sub(app,app.shop_price_list[jki],1,q+168+82,t+KEY_DIR_28+2,0,0,it2,0);
								}
								else {
									minus_draw_str(app,q+168+82,t+KEY_DIR_28+2,6,0 , 8, it2);
								}

 								// The currency icon is 235 in mode 8, 236 in mode 4, and 234
 								// otherwise.
 								if( app.shop_mode== 8) {
									draw_ptn_sub2(app,235,q+168+8,t+KEY_DIR_28,80,80,0,100,f,0,0,0,0,0,0);
								}
								else if( app.shop_mode== 4) {
									draw_ptn_sub2(app,236,q+168+8,t+KEY_DIR_28,80,80,0,100,f,0,0,0,0,0,0);
								}
 								else {
									draw_ptn_sub2(app,234,q+168+8,t+KEY_DIR_28,80,80,0,100,f,0,0,0,0,0,0);
								}

							}
						}

					}

					// The key id is sys_key_st plus the cell position j, so ids repeat page to
					// page. It is registered at the unshifted screen rectangle only when m is 0 at
					// this point.
					if( sys_key_st>=0&&m==0) {
						sys_key_req(sys_key_st+j,dc,dd,wh,ht,1,2);
					}
				}
				// jki advances for every cell, filled or empty, so it always equals the page start
				// plus j.
				jki++;

			}
		}
		// Flushes the transformed requests and restores the plain transform for cam_layer, undoing
		// the setup made before the loop.
		if( app.menu_pos_add_x!=0) {
			req_flush(1);
			g2d_req_init(layer_zoom[cam_layer]);
		}
	}

}
