/*
 * Spawns battle effect prefabs from Resources and fits them to the current action, and provides
 * small follower components that keep an effect attached to a named part of the acting character.
 * make_particle2 places, scales and layers the spawned object, then pushes the actor position
 * (tag), the target position (tag2/mvec) and game_system.req_efe_delay into the Move, SeWait,
 * LightingWait, chr_mov, camera and ActCamRequest components it finds. The private helpers work on
 * component fields that make_particle2 assigns just before calling them, so they must run in that
 * order. make_particle2_lite does only placement, layering and sorting, and particle_obj_req only
 * instantiates. The parts_* classes look up a child of game_system.now_act_ply_obj by name and
 * copy its position, and sometimes its rotation, into their own transform and into Move.trigger.
 */
using UnityEngine;
using System.Text;

public class ParticleScript2 : MonoBehaviour {

	/// <summary>
	/// Move found on the child currently visited by make_particle2's loop; mov_set reads and
	/// changes this field, so it must be assigned before that call.
	/// </summary>
	Move jsScript;
	/// <summary>
	/// SeWait found on the spawned root; se_wait_set writes into it, and when it is present the
	/// AudioSource volumes are left alone.
	/// </summary>
	SeWait jsScript3;
	/// <summary>
	/// chr_mov found on the spawned root; obj_mov_set walks its mv_dat entries, so it is only
	/// called after this has been checked to be non-null.
	/// </summary>
	chr_mov jsScript2;
	LookAt js_LookAt;
    motion m_cmp;
    chr_rot r_cmp;
    chr_scale s_cmp;
    cam_set c_cmp;
    cam_set2 c_cmp2;
    /// <summary>
    /// ObjStalker found on the spawned root; when the effect is not a standing picture it is given
    /// the acting object to follow.
    /// </summary>
    ObjStalker obj_sta;

    // Use this for initialization
    void Start () {

	}

    //立ち絵だとデータがおかしいので、立ち絵時はモーションなどを無効化に
    void obj_mov_set(Vector3 tag, Vector3 tag2, int mode)
    {
        // Each mv_dat entry's mode picks which base offset is added to that keyframe: 0 adds tag2,
        // 1 and 2 add a row of btl_mon_pos_dat, 3 adds tag, and 5 adds the point returned by
        // btl_chr_ippo_temae_get.
        int max = jsScript2.mv_dat.Length;
        for (var i=0; i< max; i++)
        {
            // Offsets are added to the values already in the entry, so the prefab's keyframes act
            // as displacements from the chosen base.
            if (jsScript2.mv_dat[i].mode == 0)
            {
                jsScript2.mv_dat[i].x += tag2.x;
                jsScript2.mv_dat[i].y += tag2.y;
                jsScript2.mv_dat[i].z += tag2.z;
            }
            else if (jsScript2.mv_dat[i].mode == 2)
            {
                // mode is one-based here; 0 skips modes 1, 2 and 5 entirely, and otherwise mode-1
                // indexes btl_chr_area.
                if (mode > 0)
                {
                    // Area values below 6 leave the entry unchanged; only areas of 6 and above
                    // have a btl_mon_pos_dat row.
                    if (Glb.Wk.game_system.gameLibWork.btl_chr_area[mode-1] >= 6)
                    {
                        // Rounds the area offset down to a multiple of 3, e.g. area 10 gives
                        // (10-6)/3*3 = 1*3 = 3, so row 3 is used.
                        int cnum = ((Glb.Wk.game_system.gameLibWork.btl_chr_area[mode-1] - 6) / 3) * 3;
                        jsScript2.mv_dat[i].x += Glb.Wk.game_system.btl_mon_pos_dat[cnum, 0];
                        jsScript2.mv_dat[i].y += Glb.Wk.game_system.btl_mon_pos_dat[cnum, 1];
                        jsScript2.mv_dat[i].z += Glb.Wk.game_system.btl_mon_pos_dat[cnum, 2];
                    }
                }
            }
            else if (jsScript2.mv_dat[i].mode == 1)
            {
                if (mode > 0)
                {
                    if (Glb.Wk.game_system.gameLibWork.btl_chr_area[mode-1] >= 6)
                    {
                        // Keeps only the remainder within a group of three, e.g. area 10 gives
                        // (10-6)%3 = 1, so row 1 is used, while area 8 gives row 2.
                        int cnum = ((Glb.Wk.game_system.gameLibWork.btl_chr_area[mode-1] - 6) % 3);
                        jsScript2.mv_dat[i].x += Glb.Wk.game_system.btl_mon_pos_dat[cnum, 0];
                        jsScript2.mv_dat[i].y += Glb.Wk.game_system.btl_mon_pos_dat[cnum, 1];
                        jsScript2.mv_dat[i].z += Glb.Wk.game_system.btl_mon_pos_dat[cnum, 2];
                    }
                }
            }
            else if (jsScript2.mv_dat[i].mode == 3)
            {
                // Mode 3 offsets the keyframe from the actor position rather than the target.
                jsScript2.mv_dat[i].x += tag.x;
                jsScript2.mv_dat[i].y += tag.y;
                jsScript2.mv_dat[i].z += tag.z;
            }
            //味方から移動でも敵見てる対応
            else if (jsScript2.mv_dat[i].mode == 5)
            {
                if (mode > 0)
                {
                    // tag2 is reassigned here, so any later entry in this loop with mode 0 or 5
                    // adds the returned point instead of the original tag2.
                    tag2 = Glb.Wk.game_system.btl_chr_ippo_temae_get(
                        Glb.Wk.game_system.gameLibWork, tag2, mode-1);

                    jsScript2.mv_dat[i].x += tag2.x;
                    jsScript2.mv_dat[i].y += tag2.y;
                    jsScript2.mv_dat[i].z += tag2.z;
                }
            }
        }
    }

    //=====================================================
    // SEがちゃんと鳴るように遅れを持たせる
    //=====================================================
    void se_wait_set(float vol)
    {
        // SeWait receives the volume that make_particle2 decided on, which is 0 for standing
        // pictures.
        jsScript3.set_vol = vol;
        // The sound waits for the same req_efe_delay that mov_set and LightingWait add, so audio
        // stays in step with the delayed visuals.
        jsScript3.pro_wait = Glb.Wk.game_system.req_efe_delay;
    }

	//=====================================================
	// Move設定（攻撃開始を遅らせるように見た目の調整を行う）
	//=====================================================
	void mov_set(Vector3 tag, Vector3 tag2){
		//ここで移動方法を見る方が効率がいいかと
		if (jsScript.bothTagflg != 0)
        {
			// With bothTagflg set, trigger and target shift by the same vector, tag2 normally or
			// tag when drainFlg is non-zero, so the path keeps its shape relative to one end.
			if (jsScript.drainFlg == 0)
            {
				jsScript.trigger += tag2;
				jsScript.target += tag2;
			}
			else
            {
				jsScript.trigger += tag;
				jsScript.target += tag;

			}
		}else
        {
			// Otherwise the start follows the actor and the end follows the target; make_particle2
			// passes mvec as tag2, e.g. tag (1,0,0) and mvec (5,0,0) add 1 to trigger.x and 5 to
			// target.x.
			jsScript.trigger += tag;
			jsScript.target += tag2;
		}

		// The Move's start delay is lengthened by the global effect delay, so the movement begins
		// together with the delayed sound and flash.
		jsScript.wait	+= Glb.Wk.game_system.req_efe_delay;
	}

    //========================================================
    //2018/10/25 味方、敵で設定の変更
    //========================================================
    public void make_particle2(
		string fname, 
		float x,
		float y,
		float z ,
		float sx,
		float sy ,
		float sz ,
		float rot_y ,
		float x_vec ,
		Vector3 tag ,
		Vector3 tag2 ,
		Vector3 mvec ,
		float vol ,//playing off
		string par_name ,//nameはとりあえずにしないと動かいん
		int mode,//wpa2,area
		bool mo_flg
        )
    {
		Transform[] childTr;
		int k, max;
		Transform transform2;
		AudioSource se;
		GameObject req_obj;

        // Resources.Load takes fname as a path under a Resources folder; the clone is cast
        // straight to GameObject.
        req_obj = (GameObject)Instantiate(Resources.Load(fname));
        transform2 = req_obj.transform;

        // Clearing vol here, before any volume is applied, means every AudioSource and SeWait
        // touched later receives 0 when mo_flg is false.
        if (!mo_flg)
        {
            //立ち絵時は音声をならさない
            vol = 0;
        }

        if (req_obj != null)
        {
            // x_vec scales only the prefab's own x position; for example -1 mirrors the effect to
            // the other side before the offsets below are added.
            transform2.position = new Vector3(transform2.position.x * x_vec,
                                                transform2.position.y,
                                                transform2.position.z);
            // Rotation about world Y happens before the world-space Translate, so (x, y, z) is
            // added unrotated.
            transform2.Rotate(new Vector3(0, rot_y, 0), Space.World);
            transform2.Translate(new Vector3(x, y, z), Space.World);
            // sx, sy and sz multiply the prefab's existing scale rather than replace it.
            transform2.localScale = new Vector3(
                transform2.localScale.x * sx,
                transform2.localScale.y * sy,
                transform2.localScale.z * sz);

            //パーティクルの場合(1P敵)パーティクルのローカルにかえていた？2Dにすると無視される感じ？
            req_obj.layer = Glb.Wk.game_system.cam_layer;

            // Effects named "2D" keep their z position and prefab name; all others are pushed 0.2
            // further along z and renamed when par_name is non-empty.
            if (par_name != "2D")
            {
                float z_num = (transform2.position).z + 0.2f;
                transform2.position = new Vector3(transform2.position.x, transform2.position.y, z_num);

                if (par_name != string.Empty)
                {
                    req_obj.name = par_name;
                }
            }

            //配列から所定のパーツを抽出
            childTr = req_obj.GetComponentsInChildren<Transform>();
            max = childTr.Length;

            //SeWaitスクリプトあるのか
            jsScript3 = (SeWait)req_obj.GetComponent("SeWait");
            if (jsScript3 != null)
            {
                se_wait_set(vol);
            }

            //1つはplayしか発音しない様にする
            se = req_obj.GetComponent<AudioSource>();
            // Volume is written directly only when there is no SeWait, because SeWait takes over
            // the volume through se_wait_set.
            if (se != null)
            {
                if (jsScript3 == null)
                {
                    se.volume = vol;
                }
            }

            //まとめて修正
            for (k = 0; k < max; k++)
            {
                // Each child is put on the camera layer too, because the root's layer does not
                // carry over to its children.
                GameObject tempObj = childTr[k].gameObject as GameObject;
                tempObj.layer = Glb.Wk.game_system.cam_layer;

                //2D のままだと混じってみえない

                se = tempObj.GetComponent<AudioSource>();
                if (se != null)
                {
                    if (jsScript3 == null)
                    {
                        se.volume = vol;
                    }
                }


                //やっぱりグローバルに修正へ
                //nullなら回避される感じ・・・うごかすえすくりぷと・・
                jsScript = (Move)tempObj.GetComponent("Move");
                // worldFlg picks how the Move path is adjusted: 0 goes through mov_set, 2 shifts
                // one end by tag, and any other value adds the raw x, y, z arguments.
                if (jsScript != null)
                {

                    if (jsScript.worldFlg == 0)
                    {
                        mov_set(tag,mvec);
                    }

                    else if (jsScript.worldFlg == 2)
                    {
                        // drainFlg 0 moves the start to the actor; otherwise only the end is
                        // moved.
                        if (jsScript.drainFlg == 0)
                        {
                            jsScript.trigger += tag;
                        }
                        else
                        {
                            jsScript.target += tag;
                        }
                    }
                    else
                    {
                        // Only the axis the path does not already use is shifted: a path with x
                        // set, e.g. trigger (3,0,0), gets y added, a path with only y set gets x
                        // added, and z is always added.
                        if (jsScript.trigger.x != 0 || jsScript.target.x != 0)
                        {
                            jsScript.trigger.y += y;
                            jsScript.target.y += y;
                        }
                        else if (jsScript.trigger.y != 0 || jsScript.target.y != 0)
                        {
                            jsScript.trigger.x += x;
                            jsScript.target.x += x;
                        }
                        jsScript.trigger.z += z;
                        jsScript.target.z += z;
                    }

                }

                LightingWait jsScript4;
                jsScript4 = tempObj.GetComponent("LightingWait") as LightingWait;
                if (jsScript4 != null)
                {
                    // The flash is pushed back by the same effect delay as the sound and movement.
                    jsScript4.flashTimer += Glb.Wk.game_system.req_efe_delay;
                }
            }

            //ソートレイヤー修正
            //https://support.unity3d.com/hc/en-us/articles/360000223943-Unity-2017-3-Sorting-Layers-and-Orders-Regression
            //↑2017.3のstatic batcheing無くなったらしい・・・どなったん・・・必要ないのかこれ
			if (mode > 0)
            {
                // Sorting groups are only adjusted when mode names a battle slot; mode 0 leaves
                // the prefab's sorting as it is.
                UnityEngine.Rendering.SortingGroup[] child_sortGroup;
                child_sortGroup = req_obj.GetComponentsInChildren<UnityEngine.Rendering.SortingGroup>();
                max = child_sortGroup.Length;

                //無ければ追加
                if (max == 0)
                {
                    // A group added here has the default sortingOrder of 0, so it falls into the
                    // non-negative branch below.
                    req_obj.AddComponent<UnityEngine.Rendering.SortingGroup>();
                    child_sortGroup = new UnityEngine.Rendering.SortingGroup[1];
                    child_sortGroup[0] = req_obj.GetComponent<UnityEngine.Rendering.SortingGroup>();
                    max = 1;
                }

                for (k = 0; k < max; k++)
                {
                    int order;
                    order = child_sortGroup[k].sortingOrder;

                    //ベースで低い場所にある場合
                    if (order == -100)
                    {
                        child_sortGroup[k].sortingLayerName = "AllLowLayer";
                    }
                    //特殊なYが有る（レイヤー）場合
                    else if (order == 100)
                    {
                        child_sortGroup[k].sortingLayerName = "AllTopLayer";
                    }
                    //味方のパーティクル
                    else if (order < 0)
                    {
                        //上下入れ替わっている
                        if (((Glb.Wk.game_system.gameLibWork.btl_chr_area[mode - 1] >= 6)
                            && ((Glb.Wk.game_system.gameLibWork.btl_chr_area[mode - 1] - 6) % 3 == 1))
                            || ((Glb.Wk.game_system.gameLibWork.btl_chr_area[mode - 1] < 6)
                            && (Glb.Wk.game_system.gameLibWork.btl_chr_area[mode - 1] % 2 == 1)))
                        {
                            child_sortGroup[k].sortingLayerName = "AllLowLayer";
                        }
                        else
                        {
                            child_sortGroup[k].sortingLayerName = "MiddleLayer";
                        }
                    }
                    //敵のパーティクル
                    else
                    {
                        //上下入れ替わっている
                        if (((Glb.Wk.game_system.gameLibWork.btl_chr_area[mode - 1] >= 6)
                            && ((Glb.Wk.game_system.gameLibWork.btl_chr_area[mode - 1] - 6) % 3 == 1))
                            || ((Glb.Wk.game_system.gameLibWork.btl_chr_area[mode - 1] < 6)
                            && (Glb.Wk.game_system.gameLibWork.btl_chr_area[mode - 1] % 2 == 1)))
                        {
                            child_sortGroup[k].sortingLayerName = "MiddleLayer";
                        }
                        else
                        {
                            child_sortGroup[k].sortingLayerName = "AllTopLayer";
                        }
                    }

                }
            }


                // chr_mov and ObjStalker are read from the root only; children carrying them are
                // not affected.
                jsScript2 = (chr_mov)req_obj.GetComponent("chr_mov");
                obj_sta = (ObjStalker)req_obj.GetComponent("ObjStalker");

            //立ち絵用カメラ(省略等はここを使っていたけど立ち絵は停止した・・)
            if (mo_flg == false)
            {
                //falseのほうがハヤイのか？
                if (jsScript2 != null)
                {
                    // For standing pictures the motion script is turned off instead of being
                    // offset.
                    jsScript2.enabled = false;
                }
            }
            else
            {

                if (jsScript2 != null)
                {
                    // jsScript2 has just been assigned, which obj_mov_set relies on.
                    obj_mov_set(tag, tag2, mode);
                }

                if (obj_sta != null)
                {
                    //最後に実行中のものを渡す
                    obj_sta.tag_obj =Glb.Wk.game_system.now_act_ply_obj;
                }

            }

            // The effect's camera keyframes move the battle camera, offset by the actor (tag) and the
            // target (tag2); Start reads them.
            c_cmp = (cam_set)req_obj.GetComponent("cam_set");
            if (c_cmp != null)
            {
                // Both camera components are given the same camera from game_system.GetCamera, so
                // either one can drive it.
                c_cmp.now_cam_obj = Glb.Wk.game_system.GetCamera<Camera>().gameObject;
                c_cmp.act_ver = tag;
                c_cmp.tag_ver = tag2;
            }
            c_cmp2 = (cam_set2)req_obj.GetComponent("cam_set2");
            if (c_cmp2 != null)
            {
                c_cmp2.now_cam_obj = Glb.Wk.game_system.GetCamera<Camera>().gameObject;
                c_cmp2.act_ver = tag;
                c_cmp2.tag_ver = tag2;
            }

            //とりあえず低画質時は照明の投影機能を刷るのをOFF
            if(Glb.Wk.game_system.SysLowQualityChk() == true)
            {
                Light[] childTrlit;
                Lighting jsScriptlit;
                // Lights on the root and all returned children are disabled; in this mode the
                // prefab's lighting is dropped entirely.
                childTrlit = req_obj.GetComponentsInChildren<Light>();
                max = childTrlit.Length;
                for (k = 0; k < max; k++)
                {
                    GameObject tempObj = childTrlit[k].gameObject as GameObject;
                	// A Light child may also carry a Lighting component. Both are
                	// disabled to save cost at low quality.
                	jsScriptlit = (Lighting)tempObj.GetComponent("Lighting");
					
					if (jsScriptlit != null)
					{
						jsScriptlit.enabled = false;
					}
					childTrlit[k].enabled = false;
                }
            }

            ActCamRequest actcam;
            actcam = (ActCamRequest)req_obj.GetComponent("ActCamRequest");
            if (actcam != null)
            {
                // The actor position is added to the request's existing actKyori offset, so the
                // camera request is measured from the actor.
                actcam.actKyori += tag;
            }
        }
        else
        {
            // The effect request counter is decremented when no object was produced.
            Glb.Wk.game_system.req_efe_idx--;
        }
    }

    //========================================================
    //2018/10/25 パーティクル画質設定
    //========================================================
    public void make_particle2_lite(
        string fname,
        float x,
        float y,
        float z,
        float sx,
        float sy,
        float sz,
        float rot_y,
        float x_vec,
        Vector3 tag,
        Vector3 tag2,
        Vector3 mvec,
        string par_name,//nameはとりあえずにしないと動かいん
        int mode,//味方か敵か
        bool mo_flg
        )
    {
        Transform[] childTr;
        int k, max;
        Transform transform2;
        GameObject req_obj;

        // Spawns and places the prefab exactly as make_particle2 does, but leaves audio, Move,
        // lighting, cameras and chr_mov untouched; tag, tag2, mvec and mo_flg are accepted but not
        // read.
        req_obj = (GameObject)Instantiate(Resources.Load(fname));
        transform2 = req_obj.transform;

        if (req_obj != null)
        {
            transform2.position = new Vector3(transform2.position.x * x_vec,
                                                transform2.position.y,
                                                transform2.position.z);
            transform2.Rotate(new Vector3(0, rot_y, 0), Space.World);
            transform2.Translate(new Vector3(x, y, z), Space.World);
            transform2.localScale = new Vector3(
                transform2.localScale.x * sx,
                transform2.localScale.y * sy,
                transform2.localScale.z * sz);

            //ここは変えない・・
            //パーティクルの場合(1P敵)パーティクルのローカルにかえていた？2Dにすると無視される感じ？
            req_obj.layer = Glb.Wk.game_system.cam_layer;

            if (par_name != "2D")
            {
                float z_num = (transform2.position).z + 0.2f;
                transform2.position = new Vector3(transform2.position.x, transform2.position.y, z_num);

                if (par_name != string.Empty)
                {
                    req_obj.name = par_name;
                }
            }

            //配列から所定のパーツを抽出
            childTr = req_obj.GetComponentsInChildren<Transform>();
            max = childTr.Length;

            //まとめて修正
            for (k = 0; k < max; k++)
            {
                // Only the layer is copied down to every transform, including the root.
                GameObject tempObj = childTr[k].gameObject as GameObject;
                tempObj.layer = Glb.Wk.game_system.cam_layer;
            }

            //ソートレイヤー修正
            //https://support.unity3d.com/hc/en-us/articles/360000223943-Unity-2017-3-Sorting-Layers-and-Orders-Regression
            //↑2017.3のstatic batcheing無くなったらしい・・・どなったん・・・必要ないのかこれ
            if (mode > 0)
            {
                UnityEngine.Rendering.SortingGroup[] child_sortGroup;
                child_sortGroup = req_obj.GetComponentsInChildren<UnityEngine.Rendering.SortingGroup>();
                max = child_sortGroup.Length;

                //無ければ追加
                if (max == 0)
                {
                    req_obj.AddComponent<UnityEngine.Rendering.SortingGroup>();
                    child_sortGroup = new UnityEngine.Rendering.SortingGroup[1];
                    child_sortGroup[0] = req_obj.GetComponent<UnityEngine.Rendering.SortingGroup>();
                    max = 1;
                }

                for (k = 0; k < max; k++)
                {
                    int order;
                    order = child_sortGroup[k].sortingOrder;

                    //ベースで低い場所にある場合
                    if (order == -100)
                    {
                        child_sortGroup[k].sortingLayerName = "AllLowLayer";
                    }
                    //特殊なYが有る（レイヤー）場合
                    else if (order == 100)
                    {
                        child_sortGroup[k].sortingLayerName = "AllTopLayer";
                    }
                    //味方のパーティクル
                    else if (order < 0)
                    {
                        //上下入れ替わっている
                        if (((Glb.Wk.game_system.gameLibWork.btl_chr_area[mode - 1] >= 6)
                            && ((Glb.Wk.game_system.gameLibWork.btl_chr_area[mode - 1] - 6) % 3 == 1))
                            || ((Glb.Wk.game_system.gameLibWork.btl_chr_area[mode - 1] < 6)
                            && (Glb.Wk.game_system.gameLibWork.btl_chr_area[mode - 1] % 2 == 1)))
                        {
                            child_sortGroup[k].sortingLayerName = "AllLowLayer";
                        }
                        else
                        {
                            child_sortGroup[k].sortingLayerName = "MiddleLayer";
                        }
                    }
                    //敵のパーティクル
                    else
                    {
                        //上下入れ替わっている
                        if (((Glb.Wk.game_system.gameLibWork.btl_chr_area[mode - 1] >= 6)
                            && ((Glb.Wk.game_system.gameLibWork.btl_chr_area[mode - 1] - 6) % 3 == 1))
                            || ((Glb.Wk.game_system.gameLibWork.btl_chr_area[mode - 1] < 6)
                            && (Glb.Wk.game_system.gameLibWork.btl_chr_area[mode - 1] % 2 == 1)))
                        {
                            child_sortGroup[k].sortingLayerName = "MiddleLayer";
                        }
                        else
                        {
                            child_sortGroup[k].sortingLayerName = "AllTopLayer";
                        }
                    }
                }
            }

            //ここはリクエストしかないので初期状態の移動パラメータをもたせて終わり
        }
        else
        {
            Glb.Wk.game_system.req_efe_idx--;
        }
    }

    //========================================================
    //2018/10/25 パーティクル画質設定ライト
    //========================================================
    public GameObject particle_obj_req(
        string fname
        )
    {
        GameObject req_obj;
       	// Returns the raw clone with no placement, layering or sorting; any setup is up to the
       	// caller.
       	req_obj = (GameObject)Instantiate(Resources.Load(fname));

       	return req_obj;
    }

    // Update is called once per frame
    void Update () {
	}
}



//立ち絵の揺れのために設けられている（最低限から付いている）
[System.Serializable]
public class parts_pos_mov : MonoBehaviour {
    /// <summary>
    /// Name of the child under the acting object whose position this part copies once at Start.
    /// </summary>
    public string parts_name;
    /// <summary>
    /// Offset added to the copied position before it is written to the Move or Move2 trigger.
    /// </summary>
    public Vector3 movPos;

    Move ms;
    Move2 ms2;
    StringBuilder sb = new StringBuilder();

    // Use this for initialization
    void Start () {

        //ここは自分自身
        sb.Length = 0;
        // The name is held in a StringBuilder so it can be compared with each child name using
        // StringBuilder.Equals.
        sb.Append(parts_name);

        if (Glb.Wk.game_system.now_act_ply_obj != null)
        {
            // The search covers the acting object itself and its children and stops at the first
            // name match; with no match the part keeps its own position.
            Transform[] child_chr = Glb.Wk.game_system.now_act_ply_obj.GetComponentsInChildren<Transform>();

            int max = child_chr.Length;
            for (int k = 0; k < max; k++)
            {
                StringBuilder target_obj = new StringBuilder();
                target_obj.Append((child_chr[k].gameObject).name);

                //"firstbase_18" == target_obj？
                if (sb.Equals(target_obj))
                {
                    //代入
                    //オブジェクトと同じ位置にそろえる
                    this.transform.position = child_chr[k].gameObject.transform.position;

                    break;
                }
            }
        }

        // Move takes precedence; Move2 is only looked up when there is no Move.
        ms = (Move)this.gameObject.GetComponent("Move");

        if (ms != null)
        {
            //移動させる
            Vector3 tPos = this.transform.position + movPos;
            // Only x and y of the trigger are replaced; trigger.z keeps its prefab value, e.g. a
            // part at (2,1,5) with movPos (0,3,0) gets trigger x 2, y 4.
            ms.trigger.x = tPos.x;
            ms.trigger.y = tPos.y;
        }
        else
        {
            //移動させる
            ms2 = (Move2)this.gameObject.GetComponent("Move2");
            if (ms2 != null)
            {
                //移動させる
                Vector3 tPos = this.transform.position + movPos;
                ms2.trigger.x = tPos.x;
                ms2.trigger.y = tPos.y;
            }
        }

    }
}

[System.Serializable]
public class parts_stalker : MonoBehaviour {

    //2018/09 weapon_obj_move用　weapon_obj呼び出しはずす
    public string parts_name;
    /// <summary>
    /// Transforms of the acting object, cached once and then reused every frame.
    /// </summary>
    Transform[] trans;
    Move ms;
    StringBuilder sb = new StringBuilder();

    // Use this for initialization
    void Start () {
        //2018/07/05 アイテム名初期化
        sb.Length = 0;
        // Unlike parts_pos_mov, this only prepares the lookup; the following happens every frame
        // in Update.
        sb.Append(parts_name);

        //アタッチとれたかくじrjかくにん
        if (Glb.Wk.game_system.now_act_ply_obj != null)
        {
            //配列から"PLY0_weapon_obj"を探す
            trans = Glb.Wk.game_system.now_act_ply_obj.GetComponentsInChildren<Transform>();
        }

        ms = (Move)this.gameObject.GetComponent("Move");
    }

    //一緒に動かす
    // Update is called once per frame
    //2018/09/20 立ち絵は移動は加えたい・・・FixedUpdateはどうだろう
    void Update() {
        if (Glb.Wk.game_system.now_act_ply_obj != null)
        {
            // trans is null if no acting object existed at Start, so it is filled here once one
            // appears later.
            if (trans == null)
            {
                // After this fill the array is never refreshed, so it keeps referring to the
                // hierarchy that was captured first.
                trans = Glb.Wk.game_system.now_act_ply_obj.GetComponentsInChildren<Transform>();
            }
            int max = trans.Length;
            // Searched linearly each frame; the first child whose name matches parts_name gives
            // the position.
            for (int k = 0; k < max; k++)
            {
                StringBuilder target_obj = new StringBuilder();
                target_obj.Append((trans[k].gameObject).name);

                //"firstbase_18" == target_obj？
                if (sb.Equals(target_obj))
                {
                    //代入
                    this.transform.position = trans[k].gameObject.transform.position;
                    break;
                }
            }
        }

        //Move用
        if (ms != null)
        {
            // The whole trigger vector, z included, is overwritten every frame, so the Move starts
            // from the followed part's current position.
            ms.trigger = this.transform.position;
        }
    }
}


//移動系をつけたので解除
[System.Serializable]
public class parts_stalker2 : MonoBehaviour {

    //2018/09 weapon_obj_move用　weapon_obj呼び出しはずす
    public string parts_name;

    /// <summary>
    /// Acting object captured at Awake; later changes to now_act_ply_obj are only picked up through
    /// data_init.
    /// </summary>
    GameObject stalker_obj;
    Move ms;
    StringBuilder sb = new StringBuilder();

    // Use this for initialization
    void Awake () {
        stalker_obj = Glb.Wk.game_system.now_act_ply_obj;

        //2018/07/05 アイテム名初期化
        sb.Length = 0;
        sb.Append(parts_name);
    }

    //一緒に動かす
    // Update is called once per frame
    //2018/09/20 立ち絵は移動は加えたい・・・FixedUpdateはどうだろう
    void Update()
    {
        if (stalker_obj != null)
        {
            Transform[] trans;
            // The child list is rebuilt every frame, so parts added to or removed from the
            // followed object are seen immediately.
            trans = stalker_obj.GetComponentsInChildren<Transform>();
            int max = trans.Length;
            for (int k = 0; k < max; k++)
            {
                StringBuilder target_obj = new StringBuilder();
                target_obj.Append((trans[k].gameObject).name);

                //"firstbase_18" == target_obj？
                if (sb.Equals(target_obj))
                {
                    //代入
                    this.transform.position = trans[k].gameObject.transform.position;
                    // Unlike parts_stalker, rotation is copied as well as position.
                    this.transform.rotation = trans[k].gameObject.transform.rotation;

                    break;
                }
            }
        }

        // Move is fetched again every frame rather than cached, so a Move added after Awake is
        // also fed.
        ms = (Move)this.gameObject.GetComponent("Move");
        //Move用
        if (ms != null)
        {
            ms.trigger = this.transform.position;
        }
    }

    //2018/10/15,再利用
    public void data_init()
    {
        // Repeats the Awake setup so a pooled instance can follow the current acting object and a
        // changed parts_name.
        stalker_obj = Glb.Wk.game_system.now_act_ply_obj;

        //2018/07/05 アイテム名初期化
        sb.Length = 0;
        sb.Append(parts_name);
    }
}

//とりあえずcall_objはこいつでやめる(Attackに丸められているだけ→Attackから外した)
[System.Serializable]
public class parts_stalkerMov : MonoBehaviour {

    //2018/09 weapon_obj_move用　weapon_obj呼び出しはずす
    public string parts_name;

    //target_objの位置を使えないtransform位置に参照する時のずれ調整(追尾型)
    public Vector3 mov_pos;

    /// <summary>
    /// Set once in Awake; trans below is filled only when this is non-null, which is the same
    /// condition Update checks.
    /// </summary>
    GameObject stalker_obj;
    Transform[] trans;
    Move ms;
    StringBuilder sb = new StringBuilder();

    // Use this for initialization
    void Awake () {
        stalker_obj = Glb.Wk.game_system.now_act_ply_obj;

        //アタッチとれたかくじrjかくにん
        if (stalker_obj != null)
        {
            //配列から"PLY0_weapon_obj"を探す
            trans = stalker_obj.GetComponentsInChildren<Transform>();
        }

        //2018/07/05 アイテム名初期化
        sb.Length = 0;
        sb.Append(parts_name);
    }

    //一緒に動かす
    // Update is called once per frame
    //2018/09/20 立ち絵は移動は加えたい・・・FixedUpdateはどうだろう
    void Update () {
        if (stalker_obj != null)
        {
            int max = trans.Length;
            for (int k = 0; k < max; k++)
            {
                StringBuilder target_obj = new StringBuilder();
                target_obj.Append((trans[k].gameObject).name);

                //"firstbase_18" == target_obj？
                if (sb.Equals(target_obj))
                {
                    //代入
                    this.transform.position = trans[k].gameObject.transform.position + mov_pos;
                    break;
                }
            }
        }

        //2018/08/19 v1.07　移動パーツ用　削除時消失(アイテム関係)
        ms = (Move)this.gameObject.GetComponent("Move");
        if (ms != null)
        {
            ms.trigger = this.transform.position;
        }
    }
}

//とりあえずcall_objで移動するバージョン(Attackから外した)
[System.Serializable]
public class parts_stalkerMov2 : MonoBehaviour {

    //2018/09 weapon_obj_move用　weapon_obj呼び出しはずす
    public string parts_name;

    //target_objの位置を使えないtransform位置に参照する時のずれ調整(追尾型)
    public Vector3 mov_pos;

    /// <summary>
    /// Acting object captured once in Awake, together with its transform list.
    /// </summary>
    GameObject stalker_obj;
    Move ms;
    Transform[] trans;
    StringBuilder sb = new StringBuilder();

    // Use this for initialization
    void Awake () {
        stalker_obj = Glb.Wk.game_system.now_act_ply_obj;

        //アタッチとれたかくじrjかくにん
        if (stalker_obj != null)
        {
            //配列から"PLY0_weapon_obj"を探す
            trans = stalker_obj.GetComponentsInChildren<Transform>();
        }

        //2018/07/05 アイテム名初期化
        sb.Length = 0;
        sb.Append(parts_name);
    }

    //一緒に動かす
    // Update is called once per frame
    //2018/09/20 立ち絵は移動は加えたい・・・FixedUpdateはどうだろう
    void Update () {
        if (stalker_obj != null)
        {
            int max = trans.Length;
            for (int k = 0; k < max; k++)
            {
                StringBuilder target_obj = new StringBuilder();
                target_obj.Append((trans[k].gameObject).name);

                //"firstbase_18" == target_obj？
                if (sb.Equals(target_obj))
                {
                    //代入
                    this.transform.position = trans[k].gameObject.transform.position;
                    // Position and rotation are copied first so that the Translate below moves
                    // along the followed part's own axes.
                    this.transform.rotation = trans[k].gameObject.transform.rotation;

                    Vector3 v = mov_pos;
                    // Transform.Translate without a Space argument moves in local space, so
                    // mov_pos is relative to the copied rotation.
                    this.transform.Translate(v);

                    //左右も考慮する
                    if (trans[0].lossyScale.x < 0)
                    {
                        // When the first cached transform has negative world x scale (a mirrored
                        // character), the part is swung 180 degrees about the vertical axis
                        // through the acting object, which puts the offset on the other side.
                        this.transform.RotateAround(stalker_obj.transform.position, Vector3.up, 180);
                    }

                    break;
                }
            }
        }

        //2018/08/19 v1.07　移動パーツ用　削除時消失(アイテム関係)
        ms = (Move)this.gameObject.GetComponent("Move");
        if (ms != null)
        {
            ms.trigger = this.transform.position;
        }
    }
}

//とりあえずcall_objで移動するバージョン(Attackから外した)
[System.Serializable]
public class parts_stalkerPosLock : MonoBehaviour
{
    //2018/09 weapon_obj_move用　weapon_obj呼び出しはずす
    public string parts_name;

    //target_objの位置を使えないtransform位置に参照する時のずれ調整(追尾型)
    //99で位置普通に動く
    public Vector3 mov_pos = new Vector3(99, 99, 99);

    GameObject stalker_obj;
    Transform[] trans;
    Transform thisTrans;
    /// <summary>
    /// Index into trans of the matched child, found once in Awake; -1 means no match, and then only
    /// the axis locks apply.
    /// </summary>
    int transIdx;
    Move ms;

    StringBuilder sb = new StringBuilder();

    // Use this for initialization
    void Awake()
    {
        stalker_obj = Glb.Wk.game_system.now_act_ply_obj;

        //アタッチとれたかくじrjかくにん
        if (stalker_obj != null)
        {
            //配列から"PLY0_weapon_obj"を探す
            trans = stalker_obj.GetComponentsInChildren<Transform>();
        }

        //2018/07/05 アイテム名初期化
        sb.Length = 0;
        sb.Append(parts_name);

        // The name lookup is done once here, unlike the other stalkers, so Update only reads a
        // cached index.
        transIdx = -1;
        if (stalker_obj != null)
        {
            int max = trans.Length;
            for (int k = 0; k < max; k++)
            {
                StringBuilder target_obj = new StringBuilder();
                target_obj.Append((trans[k].gameObject).name);

                //"firstbase_18" == target_obj？
                if (sb.Equals(target_obj))
                {
                    //ターゲットのインデックス
                    transIdx = k;
                    break;
                }
            }
        }

        ms = (Move)this.gameObject.GetComponent("Move");
        thisTrans = this.transform;
    }

    //一緒に動かす
    // Update is called once per frame
    //2018/09/20 立ち絵は移動は加えたい・・・FixedUpdateはどうだろう
    void Update()
    {
        // Both checks are needed: trans is only filled when stalker_obj existed at Awake, and -1
        // means no child matched.
        if ((stalker_obj != null)&&(transIdx!=-1))
        {
            //移動
            thisTrans.position = trans[transIdx].gameObject.transform.position;
        }

        //位置ロック移動を考慮
        Vector3 pos = thisTrans.position;
        // Locked axes are applied after following, so they override the followed position every
        // frame.
        if (mov_pos.x != 99) {
            pos.x = mov_pos.x;
        }
        if (mov_pos.y != 99)
        {
            pos.y = mov_pos.y;
        }
        if (mov_pos.z != 99)
        {
            pos.z = mov_pos.z;
        }
        thisTrans.position = pos;
        
        //2018/08/19 v1.07　移動パーツ用　削除時消失(アイテム関係)
        if (ms != null)
        {
            // The Move trigger receives the final locked position, so the Move starts from the
            // same point that is displayed.
            ms.trigger = thisTrans.position;
        }
    }
}
