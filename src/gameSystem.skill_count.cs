/*
 * Tracks per-character skill use counts and turns them into a skill value and battle screen
 * positions. Counts live in the shared app.scr_hensu array, capped at 9999. use_skill_count_add
 * and use_skill_count_get compute the slot with the same three-way layout, so they must change
 * together. skill_handou_get reads the count to lower a skill's base value. btl_chr_2d_pos_set
 * converts a character's viewport position into the pixel foot and center coordinates stored on
 * app.
 */
using UnityEngine;

public partial class gameSystem : MonoBehaviour
{

    //----------------------------------------------
    // スキル使用回数の増加
    //----------------------------------------------

    private void use_skill_count_add(GameLib app, int use_idx, int skl_idx, int add = 1)
    {
        // Indices below 68 share one fixed slot per skill, regardless of user.
        if (skl_idx < 68)
        {
            app.scr_hensu[3506 + skl_idx] += (short)add;
            if (app.scr_hensu[3506 + skl_idx] > 9999)
            {
                // Counts saturate at 9999 rather than growing further.
                app.scr_hensu[3506 + skl_idx] = 9999;
            }
        }
        else if (skl_idx == 68)
        {
            // Skill 68 gets one slot per value read from scr_hensu[1211 + use_idx].
            app.scr_hensu[3797 + app.scr_hensu[1211 + use_idx]] += (short)add;
            if (app.scr_hensu[3797 + app.scr_hensu[1211 + use_idx]] > 9999)
            {
                app.scr_hensu[3797 + app.scr_hensu[1211 + use_idx]] = 9999;
            }
        }
        else
        {
            // Indices from 75 use a 30-slot block per value at scr_hensu[1211 + use_idx]. For
            // example, value 2 and skill 80 give 3574 + 60 + 5 = 3639.
            app.scr_hensu[3574 + app.scr_hensu[1211 + use_idx] * 30 + (skl_idx - 75)] += (short)add;
            if (app.scr_hensu[3574 + app.scr_hensu[1211 + use_idx] * 30 + (skl_idx - 75)] > 9999)
            {
                app.scr_hensu[3574 + app.scr_hensu[1211 + use_idx] * 30 + (skl_idx - 75)] = 9999;
            }
        }
    }

    //----------------------------------------------
    // スキル使用回数の参照
    //----------------------------------------------

    private int use_skill_count_get(GameLib app, int use_idx, int skl_idx)
    {
        if (skl_idx < 68)
        {
            return app.scr_hensu[3506 + skl_idx];
        }
        else if (skl_idx == 68)
        {
            return app.scr_hensu[3797 + app.scr_hensu[1211 + use_idx]];
        }
        else
        {
            return app.scr_hensu[3574 + app.scr_hensu[1211 + use_idx] * 30 + (skl_idx - 75)];
        }
    }

    //----------------------------------------------
    // スキル反応度計算
    //----------------------------------------------

    private int skill_handou_get(GameLib app, int use_idx, int skl_idx, int mode)
    {
        int handou;

        // Base is the table's column 5 times 10, lowered by 5 per full 10 uses. For example, 15
        // becomes 150, and 37 uses give 150 - 15 = 135.
        handou = skill_data_tbl[skl_idx][5] * 10;

        handou -= (use_skill_count_get(app, use_idx, skl_idx) / 10) * 5;

        // The floor of 100 applies only to skills whose base already reaches 100.
        if ((skill_data_tbl[skl_idx][5] * 10) >= 100
            && handou < 100)
        {
            handou = 100;
        }

        if (app.battle_flg == true
            && (app.btl_chr_flg2[use_idx] & (int)GameLib.UR_FLG2.SILFEED) != 0
            && handou > 100)
        {
            // In battle with the SILFEED flag, equipment effect 281 caps the value at 100.
            if (soubi_kouka_chk(app, use_idx, 281) != 0)
            {
                handou = 100;
            }
        }

        return handou;
    }

    //キャラごとの表示位置を直接指定
    private float[] cpos_tbl;

    //----------------------------------------------
    // バトルキャラ座標
    //----------------------------------------------

    private void btl_chr_2d_pos_set(GameLib app, int idx, int obj_idx, int mode = 0)
    {
        Vector3 ssc = new Vector3(0f, 0f, 0f);

        // A live object supplies its projected viewport point; otherwise cpos_tbl gives fixed x,y
        // pairs.
        if (GSYS.cobj_data_obj[obj_idx] != null)
        {
            ssc = gcam.GetComponent<Camera>().WorldToViewportPoint(GSYS.cobj_data_obj[obj_idx].transform.position);
        }
        else if (idx < app.btl_ply_max)
        {
            // 味方
            ssc.x = cpos_tbl[idx * 2];
            ssc.y = cpos_tbl[idx * 2 + 1];
        }
        else
        {
            // 敵
            ssc.x = cpos_tbl[((app.btl_chr_area[idx] - 6)) * 2];
            // Enemies index cpos_tbl by battle area minus 6, not by character index.
            ssc.y = cpos_tbl[((app.btl_chr_area[idx] - 6)) * 2 + 1];
        }

        app.btl_chr_down_x[idx] = (short)(ssc.x * screen_width);
        // Viewport y starts at the bottom, so it is flipped. For example, 0.25 on an 800-pixel
        // screen gives 600.
        app.btl_chr_down_y[idx] = (short)((1f - ssc.y) * screen_height);

        app.btl_chr_cen_x[idx] = app.btl_chr_down_x[idx];
        // The center sits half the character's height above the foot point.
        app.btl_chr_cen_y[idx] = (short)(app.btl_chr_down_y[idx] - (app.btl_chr_height[idx] >> 1));
        app.btl_chr_cen_xd[idx] = app.btl_chr_cen_x[idx];
    }

}
