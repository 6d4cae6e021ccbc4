 ﻿using UnityEngine;
 using System;

public partial class gameSystem
{

    private int zen_tag_chk(GameLib app, int idx, int target)
    {
        int ret = 0;
        if(((app.btl_chr_hp[idx] > 0)
            && ((app.kibako_open_flg == false) || (app.kibako_idx != idx))
            && skill_data_tbl[app.skillIdxSta][8] != KEY_DIR_8)
            || (app.btl_chr_hp[idx] <= 0 && skill_data_tbl[app.skillIdxSta][8] == KEY_DIR_8)
            || (skill_data_tbl[app.skillIdxSta][8] == 92)
            || (app.btl_com_dat == 3 && (item_dat_tbl[ app.have_item_list[app.itemIdx] ][2] == KEY_DIR_25
            || item_dat_tbl[ app.have_item_list[app.itemIdx] ][2] == KEY_DIR_13)))
        {
            if((app.btl_com_dat != 3
                && (skill_data_tbl[app.skillIdxSta][11] != -6
                || act_chr_chk(app, idx) == 0))
                || (app.btl_com_dat == 3 && (item_dat_tbl[app.have_item_list[app.itemIdx] ][2] != KEY_DIR_13
                || act_chr_chk(app, idx) == 0)))
            {
                if((app.btl_chr_flg[idx] & (1 << 24)) == 0){
                    if((app.btl_chr_flg[idx] & (1 << 19)) == 0
                        || (skill_data_tbl[app.skillIdxSta][2] != 11
                        && skill_data_tbl[app.skillIdxSta][2] != 10
                        && skill_data_tbl[app.skillIdxSta][3] != 14
                        && skill_data_tbl[app.skillIdxSta][3] != KEY_DIR_1))
                    {
                        if(app.skillIdxSta < 68)
                        {
                            if(skill_data_tbl[app.skillIdxSta][3] == KEY_DIR_SC_DN
                                || skill_data_tbl[app.skillIdxSta][3] == 11
                                || skill_data_tbl[app.skillIdxSta][3] == 8
                                || skill_data_tbl[app.skillIdxSta][3] == 6
                                || (skill_data_tbl[app.skillIdxSta][2] == 2
                                    && skill_data_tbl[app.skillIdxSta][3] == KEY_DIR_SC_UP)
                                || (skill_data_tbl[app.skillIdxSta][2] == 1
                                    && skill_data_tbl[app.skillIdxSta][3] == KEY_DIR_SC_UP))
                            {
                                if(skill_data_tbl[app.skillIdxSta][2] == 11 || idx != app.btl_act_que_tbl[0])
                                {
                                    ret = 1;
                                }
                            }
                            else
                            {
                                ret = 1;
                            }
                        }
                        else
                        {
                            ret = 1;
                        }
                    }
                }
            }
        }
        return(ret);
    }


    private int stat_counter_reset(GameLib app, int idx, int cnt_flg, int stat_flg, int mode)
    {
        int rate, cnt;
        int ret = 0;

        rate=-1;
        if(app.btl_stat_chk_max_cnt[idx][cnt_flg] != 99){
            app.btl_chr_stat_counter[idx][cnt_flg]++;
        }
        if(app.btl_chr_stat_counter[idx][cnt_flg] >= app.btl_stat_chk_start_cnt[idx][cnt_flg]){
            cnt=(100-1*0)/(app.btl_stat_chk_max_cnt[idx][cnt_flg]-app.btl_stat_chk_start_cnt[idx][cnt_flg]+1);
            rate=(100-1*0)-
                (app.btl_chr_stat_counter[idx][cnt_flg]+1-app.btl_stat_chk_start_cnt[idx][cnt_flg])*cnt;
            if(rate >= 95){
                //95以上なら強制的に解除
                rate=100;
            }
        }
        if(rate != -1 && srnd(app) % 100 + 1 > rate){
            if(mode == 0){
                btl_statu_reset(app, idx, stat_flg);
            }else if(mode == 1){
		        app.btl_chr_flg[idx]  &= ~stat_flg;
            }else if(mode == 2){
                app.btl_chr_flg2[idx] &= ~stat_flg;
            }else if(mode == 3){
                app.btl_chr_flg3[idx] &= ~stat_flg;
            }
            stat_counter_set(app, idx, cnt_flg, 0, 0);
            if(idx >= app.btl_ply_max){
                if(stat_flg == SYS_KEY_BUTTON_MOVE_END){		//	0x00000400
                    app.btl_chr_flg3[idx] |= 1<<13;
                }else if(stat_flg == SYS_KEY_BUTTON_OFF){	//	0x00000200
                    app.btl_chr_flg3[idx] |= 1<<12;
                }
		        else if(stat_flg == (1<<11)){
			        app.btl_chr_flg3[idx]|=1<<19;
                }else if(stat_flg == (1<<12)){
                    app.btl_chr_flg3[idx]|=1<<25;
		        }else if(stat_flg == (1<<15)){
			        app.btl_chr_flg3[idx]|=1<<28;
		        }else if(stat_flg == (1<<13)){
			        app.btl_chr_flg3[idx]|=1<<30;
		        }else if(stat_flg == (1<<30|1<<25)){
			        app.btl_chr_flg3[idx]|=1<<29;
		        }
            }
            ret = 1;
        }
        return(ret);
    }

    private int fusegu_chk(GameLib app, int idx)
    {
        int ret = 1;
        ret = 0;
        return(ret);
    }

    private int dam_draw_now_chk(GameLib app, int idx, int mode)
    {
        int i;
        int ret=0;

        if(app.btl_chr_hp[idx] <= 0){
            return(0);
        }
        for(i=0;i<app.dam_req_idx_max;i++){
            if(app.req_dam_tbl[i][0] == idx
                && app.req_dam_tbl[i][3] != -1
                && app.req_dam_tbl[i][4] == 0)
            {
                if(app.req_dam_tbl_num[i] < 0){
                    ret=1;
                    break;
                }
            }
        }
        return(ret);
    }

    //statusの永続時間を決める
    private void stat_counter_set(GameLib app, int idx, int cnt_idx, int chk_start_time, int chk_end_time)
    {
        if(idx >= app.btl_ply_max && cnt_idx <= 6){
            if(app.btl_esc_flg == false){
                if(chk_start_time != 0){
                    chk_start_time = 2;
                }
                if(chk_end_time != 0){
                    chk_end_time = 2;
                }
            }else if((app.btl_chr_flg2[idx] & 1<<22) != 0){
                if(chk_start_time != 0){
                    chk_start_time = 2;
                }
                if(chk_end_time != 0){
                    chk_end_time = 2;
                }
            }else if(skill_data_tbl[app.skillIdxSta][8] == 101 && skill_data_tbl[app.skillIdxSta][KEY_DIR_SC_UP] == 200){
                if(chk_start_time != 0){
                    chk_start_time = 3;
                }
                if(chk_end_time != 0){
                    chk_end_time = 3;
                }
            }
        }
        app.btl_chr_stat_counter[idx][cnt_idx] = 0;
        app.btl_stat_chk_start_cnt[idx][cnt_idx] = (sbyte)chk_start_time;
        app.btl_stat_chk_max_cnt[idx][cnt_idx] = (sbyte)chk_end_time;
    }

    private int para_chg_dat_set(GameLib app, int idx, int chg_num, int wait, int mode, int s_tim, int e_tim, int d_flg, int max, int miss_flg)
    {

//mode 0	AGLたす
//mode 1	STRたす
//mode 2	DEFたす
//mode 3	MNDたす
//mode 4	AGLへらす
//mode 5	STRへらす
//mode 6	DEFへらす
//mode 7	MNDへらす

	    int max_flg = 1, i;
        int ret = 0;
	    app.attack_hit_flg = false;
	    if(soubi_kouka_chk_sub(app,idx,KEY_DIR_ALL, 1) != 0){
		    max_flg=0;
	    }else if(chg_num < 0){
		    if(soubi_kouka_chk_sub(app, idx, 60,1) != 0 || (app.btl_chr_flg3[idx] & SYS_KEY_BUTTON_ON) != 0 || soubi_kouka_chk_sub(app,idx,207, 1) != 0){
			    max_flg=0;
		    }
        }

	    if(app.btl_chr_def[idx] != -1 && max_flg != 0){
		    switch(mode){
                case 0:
                    if(app.btl_chr_add_agl[idx] + chg_num > max){
                        chg_num-=((app.btl_chr_add_agl[idx]+chg_num)-max);
                    }
                    if(chg_num > 0){
				        app.btl_chr_add_agl[idx] += (short)chg_num;
				        app.attack_hit_flg = true;
				        if(app.btl_chr_add_agl[idx] > 0){
					        btl_stat_flg_set(app, idx, 1,0);
					        btl_stat_flg_set(app, idx, KEY_DIR_2,1);
				        }else if(app.btl_chr_add_agl[idx] < 0){
					        btl_stat_flg_set(app, idx, 1,1);
					        btl_stat_flg_set(app, idx, KEY_DIR_2,0);
				        }else{
					        btl_stat_flg_set(app, idx, 1,1);
					        btl_stat_flg_set(app, idx, KEY_DIR_2,1);
				        }
				        i=soubi_kouka_chk_sub(app,idx,326, 1);
				        if(i != 0){
					        s_tim+=i;
					        e_tim+=i;
				        }
				        stat_counter_set(app, idx, 10,s_tim,e_tim);
			        }
                    break;
                case 1:
                    if(app.btl_chr_add_str[idx] + chg_num > max){
                        chg_num-=((app.btl_chr_add_str[idx]+chg_num)-max);
                    }
                    if(chg_num > 0){
                        app.btl_chr_add_str[idx]+=(short)chg_num;
				        app.attack_hit_flg = true;
				        if(app.btl_chr_add_str[idx] > 0){
                            btl_stat_flg_set(app, idx, 2,0);
					        btl_stat_flg_set(app, idx,KEY_DIR_18,1);
				        }else if(app.btl_chr_add_str[idx] < 0){
					        btl_stat_flg_set(app, idx, 2,1);
					        btl_stat_flg_set(app, idx,KEY_DIR_18,0);
				        }else{
					        btl_stat_flg_set(app, idx, 2,1);
					        btl_stat_flg_set(app, idx,KEY_DIR_18,1);
				        }
				        i=soubi_kouka_chk_sub(app,idx,325, 1);
				        if(i != 0){
					        s_tim+=i;
					        e_tim+=i;
				        }
				        stat_counter_set(app, idx,8,s_tim,e_tim);
			        }
                    break;
                case 2:
                    if(app.btl_chr_add_def[idx] + chg_num > max){
                        chg_num-=((app.btl_chr_add_def[idx]+chg_num)-max);
                    }
                    if(chg_num > 0){
				        app.btl_chr_add_def[idx]+=(short)chg_num;
				        app.attack_hit_flg = true;
				        if(app.btl_chr_add_def[idx] > 0){
					        btl_stat_flg_set(app, idx, 4,0);
					        btl_stat_flg_set(app, idx,USER_KEY_BUTTON_MAX,1);
				        }else if(app.btl_chr_add_def[idx] < 0){
					        btl_stat_flg_set(app, idx, 4,1);
					        btl_stat_flg_set(app, idx,USER_KEY_BUTTON_MAX,0);
				        }else{
                            btl_stat_flg_set(app, idx, 4,1);
					        btl_stat_flg_set(app, idx,USER_KEY_BUTTON_MAX,1);
				        }
				        i=soubi_kouka_chk_sub(app,idx,325, 1);
				        if(i != 0){
					        s_tim+=i;
					        e_tim+=i;
				        }
				        stat_counter_set(app, idx, 9,s_tim,e_tim);
			        }
                    break;
                case 3:
                    if(app.btl_chr_add_mnd[idx] + chg_num > max){
                        chg_num-=((app.btl_chr_add_mnd[idx]+chg_num)-max);
                    }
                    if(chg_num > 0){
				        app.btl_chr_add_mnd[idx]+=(short)chg_num;
				        app.attack_hit_flg = true;
				        if(app.btl_chr_add_mnd[idx] > 0){
					        btl_stat_flg_set(app, idx, 8,0);
					        btl_stat_flg_set(app, idx,128,1);
				        }else if(app.btl_chr_add_mnd[idx] < 0){
					        btl_stat_flg_set(app, idx, 8,1);
					        btl_stat_flg_set(app, idx,128,0);
				        }else{
					        btl_stat_flg_set(app, idx, 8,1);
					        btl_stat_flg_set(app, idx, 128,1);
				        }
				        i=soubi_kouka_chk_sub(app,idx,326, 1);
				        if(i != 0){
					        s_tim+=i;
					        e_tim+=i;
				        }
                        stat_counter_set(app, idx, 11,s_tim,e_tim);
			        }
                    app.btl_chr_add_mdef[idx]=app.btl_chr_add_mnd[idx];
                    break;
                case 4:
                    if(app.btl_chr_add_agl[idx] + chg_num < max){
                        chg_num-=((app.btl_chr_add_agl[idx]+chg_num)-max);
                    }
                    if(chg_num < 0){
                        app.btl_chr_add_agl[idx]+=(short)chg_num;
				        app.attack_hit_flg = true;
                         if(app.btl_chr_add_agl[idx] > 0){
					        btl_stat_flg_set(app,idx, 1,0);
					        btl_stat_flg_set(app, idx,KEY_DIR_2,1);
				        }else if(app.btl_chr_add_agl[idx] < 0){
					        btl_stat_flg_set(app, idx, 1,1);
					        btl_stat_flg_set(app, idx,KEY_DIR_2,0);
				        }else{
					        btl_stat_flg_set(app, idx, 1,1);
					        btl_stat_flg_set(app, idx,KEY_DIR_2,1);
				        }
				        i=soubi_kouka_chk_sub(app,idx, 328, 1);
				        if(i != 0){
					        s_tim-=i;
					        e_tim-=i;
				        }
				        stat_counter_set(app,idx, 10,s_tim,e_tim);
				        if(app.btl_esc_flg == false){
					        app.btl_stat_chk_start_cnt[idx][10]=(sbyte)(app.btl_stat_chk_start_cnt[idx][10]/3+1);	//状態解除確率	除算は余りは切捨
					        app.btl_stat_chk_max_cnt[idx][10]=(sbyte)(app.btl_stat_chk_max_cnt[idx][10]/3+1);	//状態終了確率
				        }
			        }
                    break;
                case 5:
                    if(app.btl_chr_add_str[idx] + chg_num < max){
                        chg_num-=((app.btl_chr_add_str[idx]+chg_num)-max);
                    }
                    if(chg_num < 0){
                        app.btl_chr_add_str[idx]+=(short)chg_num;
				        app.attack_hit_flg = true;
				        if(app.btl_chr_add_str[idx] > 0){
					        btl_stat_flg_set(app,idx, 2,0);
					        btl_stat_flg_set(app, idx,KEY_DIR_18,1);
				        }else if(app.btl_chr_add_str[idx] < 0){
					        btl_stat_flg_set(app,idx, 2,1);
					        btl_stat_flg_set(app, idx,KEY_DIR_18,0);
				        }else{
					        btl_stat_flg_set(app,idx, 2,1);
					        btl_stat_flg_set(app, idx,KEY_DIR_18,1);
				        }
				        i=soubi_kouka_chk_sub(app,idx,327, 1);
				        if(i != 0){
					        s_tim-=i;
					        e_tim-=i;
				        }
                        stat_counter_set(app, idx, 8,s_tim,e_tim);
				        if(app.btl_esc_flg == false){
					        app.btl_stat_chk_start_cnt[idx][8] = (sbyte)(app.btl_stat_chk_start_cnt[idx][8] / 3 + 1);
					        app.btl_stat_chk_max_cnt[idx][8] = (sbyte)(app.btl_stat_chk_max_cnt[idx][8] / 3 + 1);
				        }
			        }
                    break;
                case 6:
                    if(app.btl_chr_add_def[idx] + chg_num < max){
                        chg_num-=((app.btl_chr_add_def[idx]+chg_num)-max);
                    }
                    if(chg_num < 0){
                        app.btl_chr_add_def[idx]+=(short)chg_num;
				        app.attack_hit_flg = true;
				        if(app.btl_chr_add_def[idx] > 0){
					        btl_stat_flg_set(app, idx, 4,0);
					        btl_stat_flg_set(app, idx,USER_KEY_BUTTON_MAX,1);
				        }else if(app.btl_chr_add_def[idx] < 0){
					        btl_stat_flg_set(app, idx, 4,1);
					        btl_stat_flg_set(app, idx,USER_KEY_BUTTON_MAX,0);
				        }else{
					        btl_stat_flg_set(app, idx, 4,1);
					        btl_stat_flg_set(app, idx,USER_KEY_BUTTON_MAX,1);
				        }
				        i=soubi_kouka_chk_sub(app,idx, 327, 1);
				        if(i != 0){
					        s_tim-=i;
					        e_tim-=i;
				        }
				        stat_counter_set(app, idx, 9,s_tim,e_tim);
				        if(app.btl_esc_flg == false){
					        app.btl_stat_chk_start_cnt[idx][9]=(sbyte)(app.btl_stat_chk_start_cnt[idx][9]/3+1);
					        app.btl_stat_chk_max_cnt[idx][9]=(sbyte)(app.btl_stat_chk_max_cnt[idx][9]/3+1);
				        }
			        }
                    break;
                case 7:
                    if(app.btl_chr_add_mnd[idx] + chg_num < max){
                        chg_num-=((app.btl_chr_add_mnd[idx]+chg_num)-max);
                    }
                    if(chg_num < 0){
                        app.btl_chr_add_mnd[idx]+=(short)chg_num;
				        app.attack_hit_flg = true;
				         if(app.btl_chr_add_mnd[idx] > 0){
					        btl_stat_flg_set(app, idx, 8,0);
					        btl_stat_flg_set(app, idx,128,1);
				        }else if(app.btl_chr_add_mnd[idx] < 0){
					        btl_stat_flg_set(app, idx, 8,1);
					        btl_stat_flg_set(app, idx,128,0);
				        }else{
					        btl_stat_flg_set(app, idx, 8,1);
					        btl_stat_flg_set(app, idx,128,1);
				        }
				        i=soubi_kouka_chk_sub(app,idx, 328, 1);
				        if(i != 0){
					        s_tim-=i;
					        e_tim-=i;
				        }
				        stat_counter_set(app, idx, 11,s_tim,e_tim);
				        if(app.btl_esc_flg == false){
					        app.btl_stat_chk_start_cnt[idx][11]=(sbyte)(app.btl_stat_chk_start_cnt[idx][11]/3+1);
					        app.btl_stat_chk_max_cnt[idx][11]=(sbyte)(app.btl_stat_chk_max_cnt[idx][11]/3+1);
				        }
			        }
                    app.btl_chr_add_mdef[idx]=app.btl_chr_add_mnd[idx];
                    break;
            }
	        if(app.attack_hit_flg == false){
		        if(miss_flg != 0)
                {
			        if(mode<4){
				        return(ret);
			        }else{
				        dam_draw_req(app, idx,0,0,KEY_DIR_6,wait);					//ダメージ表示要求
				        ret=1;
			        }
		        }
	        }else{
		        dam_draw_req(app, idx,0,d_flg,KEY_DIR_6,wait);							//ダメージ表示要求
		        ret=1;
		        if(idx >= app.btl_ply_max){
			        app.stat_icon_draw_time[idx-app.btl_ply_max]=100;
		        }
	        }
        }else if(miss_flg != 0){
		    if(mode<4){
			    return(ret);
            }else{
			    dam_draw_req(app, idx, 0, 0, KEY_DIR_6, wait);						//ダメージ表示要求
			    ret=1;
		    }
        }
        return(ret);
    }

    private int target_set_chk(GameLib app, int idx)
    {
        int i;
        int ret=0;

        for(i=0;i<app.tag_set_idx_max;i++)
        {
            if(app.btl_tag_set_tbl[i] == idx)
            {
                ret = 1;
                break;
            }
        }
        return(ret);
    }

    private int pos_x_get(GameLib app, int idx, int x)
    {
        return(x);
    }

    private int pos_y_get(GameLib app, int idx, int y)
    {
        return(y);
    }

    //攻撃順にソート
    private void btl_que_chr_sort(GameLib app, int idx)
    {
        int i;
        int p;

        if(app.btl_chr_hp[idx] < 0){
            return;
        }
        p=que_tbl_pos_get(app, idx);
        btl_que_chr_del(app, idx);
        for(i=app.btl_chr_max-app.btl_chr_death-1;i>0;i--)
        {
            if(app.btl_act_que_time_cnt[idx] <= app.btl_act_que_time_cnt[app.btl_act_que_tbl[i-1]] || i == p)
            {
                app.btl_act_que_tbl[i]=(short)idx;
                break;
            }else{
                app.btl_act_que_tbl[i]=app.btl_act_que_tbl[i-1];
            }
        }
        if(i == 0){
            app.btl_act_que_tbl[0]=(short)idx;
        }
    }

    private void rand_ijyou_set(GameLib app, int idx, int mode, int wait)
    {
        int r;
        int i;
        int ply_num;
        int plyposcnt;
        bool[] ss = new bool[10];

        for (i = 0; i < ss.Length; i++)
        {
            ss[i] = false;
        }

        i=4;
        ply_num=1;
        r=0;

        efe_pos_set(app, idx, 0);

        plyposcnt=0;

        while(true)
        {
            r = srnd(app) % (i * 2 - 1);
	        if(ss[r]){
                continue;
            }

            app.attack_hit_flg = false;
            if(r<2){
		        btl_status_set(app,idx,10,100);
		        if(app.attack_hit_flg){
                    stat_counter_set(app, idx, 2,3,3);
			        effect_request2(11,app.efe_pos[0],app.efe_pos[1],app.efe_pos[2],idx+1, wait, btl_efe_size_get(app,idx), new Vector3(0, 0, 0) , new Vector3(0, 0, 0), 1);
		        }
            }else if(r<4){
                btl_status_set(app,idx,KEY_DIR_1,100);
		        if(app.attack_hit_flg){
                    stat_counter_set(app, idx, 5,3,3);
			        effect_request2(14, app.efe_pos[0], app.efe_pos[1], app.efe_pos[2], idx + 1, wait, btl_efe_size_get(app, idx), new Vector3(0, 0, 0) , new Vector3(0, 0, 0), 1);
		        }
            }else if(r<6){
		        btl_status_set(app, idx,9,100);
		        if(app.attack_hit_flg){
                    stat_counter_set(app, idx, 1,3,3);
			        effect_request2(10, app.efe_pos[0], app.efe_pos[1], app.efe_pos[2], idx + 1, wait, btl_efe_size_get(app, idx), new Vector3(0, 0, 0) , new Vector3(0, 0, 0), 1);
                }
            }else{
		        int tmp=0;
		        if(btl_stat_chk(app, idx, 8192) != 0){
			        tmp=1;
                }
                btl_status_set(app, idx, KEY_DIR_SC_DN, 100);
		        if(app.attack_hit_flg){

			        if(tmp == 0){
				        app.btl_chr_flg[idx]|= 1<<27;
                    }
                    stat_counter_set(app, idx, KEY_DIR_18, 3,3);
                    effect_request2(KEY_DIR_SC_DN, app.efe_pos[0], app.efe_pos[1], app.efe_pos[2], idx + 1, wait, btl_efe_size_get(app, idx), new Vector3(0, 0, 0) , new Vector3(0, 0, 0), 1);
			        app.btl_chr_stat[idx] |= 1<<18;
		        }
            }

            ss[r]=true;
            plyposcnt++;
            if(plyposcnt >= ply_num)
            {
                break;
            }
        }
    }

    private void btl_msg_log_set(GameLib app, string msg, string msg2, int time)
    {
        app.btl_msg_log_tbl=String.Format(GTEXT.TEXT.no1300, msg, msg2);
        app.btl_msg_log_time=(short)time;
        if(time > 0){
            app.btl_msg_log_time+=10;
        }
        app.btl_skl_msg_flg=false;
        app.moji_time=time+10;       //時間設定(fps)
    }

    private void btl_msg_log_set2(GameLib app, string msg, int time)
    {
        if(app.btl_auto_flg){
            btl_msg_log_clear(app);
	        btl_msg_log_set(app, msg, string.Empty, time);
        }else{
	        app.btl_msg_log_tbl2=msg;
	        app.btl_msg_log_time2=(short)time;
	        if(time > 0){
		        app.btl_msg_log_time2+=10;
	        }
            app.moji_time=time=time+10;    //時間設定(fps)
        }
    }

    private void btl_msg_log_ctrl(GameLib app)
    {
        if(app.btl_msg_log_time > 0){
            app.btl_msg_log_time-=(short)((1) * ply_speed);
	        if(app.btl_msg_log_time <= 0){
		        app.btl_msg_log_time=0;
		        app.btl_msg_log_tbl=string.Empty;
		        app.btl_skl_msg_flg=false;
	        }
        }
        if(app.btl_msg_log_time2 > 0){
            app.btl_msg_log_time2 -= (short)((1) * ply_speed);
            if(app.btl_msg_log_time2 <= 0){
                app.btl_msg_log_time2 = 0;
                app.btl_msg_log_tbl2 = string.Empty;
            }
        }
    }

    private void btl_msg_log_draw(GameLib app)
    {
        int i;
        int key_dir_14 = KEY_DIR_14;
        int oft;

        int msg_col = 0;
        oft = 0;
        if(app.moji_time != 0 && (app.btl_moji_flg & SYS_KEY_BUTTON_OFF) != 0 && (app.btl_moji_flg & 1<<24) == 0){
            oft=KEY_DIR_14;
        }

        if((app.btl_msg_log_time != 0 || app.btl_msg_log_time2 != 0)){
            if(app.btl_msg_log_time != 0 && app.btl_msg_log_time2 != 0){
                key_dir_14+=KEY_DIR_14;
            }
            draw_ptn_sub2(app, 11, 20,USER_KEY_BUTTON_MAX-screen_ofy+oft,500,key_dir_14*(100)/KEY_DIR_14,0,100,100,0,0,0,0,0,0);
        }

        if(app.btl_msg_log_time != 0){
            msg_col=1;
            if(app.btl_skl_msg_flg){
                msg_col=6;
            }
            i=0;
            _code_drawString2(app, app.btl_msg_log_tbl, 480,USER_KEY_BUTTON_MAX-screen_ofy+4+i+oft, msg_col, 1,0);
        }
        if(app.btl_msg_log_time2 != 0){
            i=0;
            if(app.btl_msg_log_time != 0){
                i=KEY_DIR_14;
            }
            msg_col=1;
            _code_drawString2(app, app.btl_msg_log_tbl2, 480,USER_KEY_BUTTON_MAX-screen_ofy+4+i+oft, msg_col, 1,0);
        }
    }

    private void btl_msg_log_clear(GameLib app)
    {
        app.btl_msg_log_tbl=string.Empty;
        app.btl_msg_log_time=0;
        app.btl_msg_log_tbl2=string.Empty;
        app.btl_msg_log_time2=0;
        app.btl_skl_msg_flg=false;
        app.btl_code_msg_draw_flg=false;
        app.auto_moji_non_kasoku_flg = false;
    }

    private int fast_area_tag_get(GameLib app, int mode, int hp_chk_mode, int forward_chk_flg)
    {
        int j;
        int target;
        int ret = -1;

        if(mode == 0){
        }else{
            ret = app.btl_ply_max;
            for (j = 6; j < KEY_DIR_4; j++){
                target = area_emy_idx_get(app, j);
                if (target != -1 && (app.btl_chr_flg[target] & 1 << 17) == 0)
                {
                    if (hp_chk_mode == 0 && app.btl_chr_hp[target] > 0
                        || hp_chk_mode == 1 && app.btl_chr_hp[target] <= 0)
                    {
                        if (forward_chk_flg == 0 || app.btl_chr_pos[target] == 0)
                        {
                            ret = target;
                            break;
                        }
                    }
                }
            }
        }
        return (ret);
    }

    private void fast_tag_set(GameLib app, int mode)
    {
        int key_absorb = skill_data_tbl[app.skillIdxSta][3];

        if ((app.btl_chr_flg2[(int)app.btl_act_que_tbl[0]] & 1 << 26) != 0 && skill_data_tbl[app.skillIdxSta][2] == 10 && soubi_kouka_chk(app, app.btl_act_que_tbl[0], 310) != 0)
        {
            key_absorb = KEY_DIR_SC_UP;
        }
        fast_tag_set_sub(app, mode, 0, key_absorb);
    }
}
