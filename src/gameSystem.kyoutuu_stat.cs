using UnityEngine;
using UnityEngine.SceneManagement;

public partial class gameSystem : MonoBehaviour
{
	/// <summary>
	/// Returns the first entry of app.btl_act_que_tbl; an empty table makes this indexing throw
	/// IndexOutOfRangeException.
	/// </summary>
	int btl_skl_act_cha_get(GameLib	app)
	{
		int	tag = app.btl_act_que_tbl[0];

		return tag;
	}

	/// <summary>
	/// Dispatches on flg: 4, 5, 6 and 7 queue a parameter change through para_chg_dat_set, while
	/// the other handled values apply a status through btl_status_set and, on a hit, start its
	/// counter and request an effect on the target. Any other flg only clears the hit flag.
	/// </summary>
	void kyoutuu_stat_set(GameLib app,int tag,int flg,int num,int rnd,int wait,int miss_flg)
	{
		int	siz,i = 0;

		// Cleared first so the status branches react only to what this call's btl_status_set
		// leaves here, not to an earlier action's hit.
		app.attack_hit_flg = false;
		
		if(flg == 4){
			// siz ends up -25 whichever way the following checks go.
			siz = -25;
			if(app.btl_esc_flg == false && tag >= app.btl_ply_max){
				siz = -25;
			}
			if(app.btl_com_dat == 8){
				para_chg_dat_set(app,tag,num,wait,4,5,5,KEY_DIR_1,siz,miss_flg);
			}
			else{
				para_chg_dat_set(app,tag,num,wait,4,5,5,KEY_DIR_1,siz,miss_flg);
			}
			app.ply_stat_draw_flg = 1;
		}
		else if(flg == 7){
			siz = -25;
			if(app.btl_esc_flg == false && tag >= app.btl_ply_max){
				siz = -25;
			}
			if(app.btl_com_dat == 8){
				para_chg_dat_set(app,tag,num,wait,7,5,5,KEY_DIR_4,siz,miss_flg);
			}
			else{
				para_chg_dat_set(app,tag,num,wait,7,5,5,KEY_DIR_4,siz,miss_flg);
			}
			app.ply_stat_draw_flg = 1;
		}
		else if(flg == 6){
			siz = -25;
			if(app.btl_esc_flg == false && tag >= app.btl_ply_max){
				siz = -25;
			}
			if(app.btl_com_dat == 8){
				para_chg_dat_set(app,tag,num,wait,6,5,5,KEY_DIR_3,siz,miss_flg);
			}
			else{
				para_chg_dat_set(app,tag,num,wait,6,5,5,KEY_DIR_3,siz,miss_flg);
			}
			app.ply_stat_draw_flg = 1;
		}
		else if(flg == 5){
			siz = -25;
			if(app.btl_esc_flg == false && tag >= app.btl_ply_max){
				siz = -25;
			}
			if(app.btl_com_dat == 8){
				para_chg_dat_set(app,tag,num,wait,5,5,5,KEY_DIR_2,siz,miss_flg);
			}
			else{
				para_chg_dat_set(app,tag,num,wait,5,5,5,KEY_DIR_2,siz,miss_flg);
			}
			app.ply_stat_draw_flg = 1;
		}
		else if(flg == 11){
			btl_status_set(app,tag,flg,rnd);
			if(app.attack_hit_flg){
				stat_counter_set(app,tag,4,3,3);
				// i is still 0, so efe_pos_set always gets index 0; it fills app.efe_pos, which
				// effect_request2 reads next.
				efe_pos_set(app,tag,i);
				effect_request2(13,app.efe_pos[0],app.efe_pos[1],app.efe_pos[2],tag+1,wait,btl_efe_size_get(app,tag),new Vector3(0,0,0),new Vector3(0,0,0),1);
			}
			else if(miss_flg != 0){
			}
		}
		else if(flg == 15){
			btl_status_set(app,tag,flg,rnd);
			if(app.attack_hit_flg){
				stat_counter_set(app,tag,5,3,3);
				efe_pos_set(app,tag,i);
				effect_request2(14,app.efe_pos[0],app.efe_pos[1],app.efe_pos[2],tag+1,wait,btl_efe_size_get(app,tag),new Vector3(0,0,0),new Vector3(0,0,0),1);
			}
			else if(miss_flg != 0){
			}
		}
		else if(flg == KEY_DIR_SC_DN){
			var bf_poison = false;
			// Checked before btl_status_set so it reflects the target's state before this action;
			// bit 134217728 is then added only if bit 8192 was not already set.
			if (btl_stat_chk(app, tag, 8192) != 0) bf_poison=true;
			btl_status_set(app, tag, flg, rnd);
			if(app.attack_hit_flg){
				if (bf_poison == false)
					app.btl_chr_flg[tag] |= 134217728;
				stat_counter_set(app, tag, KEY_DIR_18, 3, 3);
				efe_pos_set(app,tag,i);
				effect_request2(KEY_DIR_SC_DN,app.efe_pos[0],app.efe_pos[1],app.efe_pos[2],tag+1,wait,btl_efe_size_get(app,tag),new Vector3(0,0,0),new Vector3(0,0,0),1);
				app.btl_chr_stat[tag] |= 262144;
			}
			else if(miss_flg != 0){
			}
		}
		else if(flg == 10){
			btl_status_set(app,tag,flg,rnd);
			if(app.attack_hit_flg){
				// The counter gets 2,3,3 unless btl_com_dat is not 8, rnd is 200 and num is 0,
				// which gives 2,2,2; for example rnd 200 with num 1 still gets 2,3,3.
				if(app.btl_com_dat == 8){
					stat_counter_set(app,tag,2,3,3);
				}
				else{
					if(rnd == 200){
						if(num == 0){
							stat_counter_set(app,tag,2,2,2);
						}
						else{
							stat_counter_set(app,tag,2,3,3);
						}
					}
					else{
						stat_counter_set(app,tag,2,3,3);
					}
				}
				efe_pos_set(app,tag,i);
				effect_request2(11,app.efe_pos[0],app.efe_pos[1],app.efe_pos[2],tag+1,wait,btl_efe_size_get(app,tag),new Vector3(0,0,0),new Vector3(0,0,0),1);
			}
			else if(miss_flg != 0){
			}
		}
		else if(flg == KEY_DIR_SC_UP){
			btl_status_set(app,tag,flg,rnd);
			if(app.attack_hit_flg){
				// Only rnd 200 with btl_esc_flg set gives counts of 99,99; every other hit gets
				// 3,3.
				if(rnd == 200){
					if(app.btl_esc_flg){
						stat_counter_set(app,tag,6,99,99);
					}
					else{
						stat_counter_set(app,tag,6,3,3);
					}
				}
				else{
					stat_counter_set(app,tag,6,3,3);
				}
				efe_pos_set(app,tag,i);
				effect_request2(15,app.efe_pos[0],app.efe_pos[1],app.efe_pos[2],tag+1,wait,btl_efe_size_get(app,tag),new Vector3(0,0,0),new Vector3(0,0,0),1);
			}
			else if(miss_flg != 0){
			}
		}
		else if(flg == 9){
			btl_status_set(app,tag,flg,rnd);
			if(app.attack_hit_flg){
				// Each status branch pairs its own counter index with its own effect id, here 1
				// and 10.
				stat_counter_set(app,tag,1,3,3);
				efe_pos_set(app,tag,i);
				effect_request2(10,app.efe_pos[0],app.efe_pos[1],app.efe_pos[2],tag+1,wait,btl_efe_size_get(app,tag),new Vector3(0,0,0),new Vector3(0,0,0),1);
			}
			else if(miss_flg != 0){
			}
		}
	}
}
