/*
 * Batches 2D draw requests into one Unity mesh per layer, and loads the textures and dynamic-font
 * glyphs those requests use. drawImage, fillRect and fillTriangle each write one quad or triangle
 * into the preallocated request slots at req_cnt and then advance req_cnt. g2d_init creates seven
 * camera/mesh pairs, and g2d_req_init picks the pair for cam_layer and positions its camera.
 * req_flush then turns the pending requests into submeshes of that layer's mesh, takes each
 * submesh's material from a cache keyed by blend, depth and texture settings, and moves cam_layer
 * on to the next pair; req_init hides every pair and returns to layer 1. Textures live in tex_tbl
 * slots, with slot 199 holding the dynamic font atlas.
 */
using System;
using System.Text;
using UnityEngine;
using Better;

///<summary>
///描画、ファイル操作系をまとめてる
///</summary>
public partial class gameSystem
{
    // Fields first used in this file (their declarations were missing).
    bool clip_enable_flg;
    /// <summary>
    /// Logical screen size in the units the draw calls use; the camera code scales it to fit the
    /// real pixel area.
    /// </summary>
    int disp_height;
    int disp_width;
    float draw_ofx;
    float draw_ofy;
    /// <summary>
    /// Per-request geometry arrays, each indexed by request slot; slot req_cnt is the next one
    /// written.
    /// </summary>
    Dictionary<int, string> dynamic_font_tex_dict;
    int font_render_flg;
    int font_reset_flg;
    Dictionary<int, FontStrReqPos> font_str_req_dict;
    int g3d_req_cnt;
    GameObject gobj2d;
    /// <summary>
    /// Maps a packed material key (see makeMaterial) to an index in mtl_tbl.
    /// </summary>
    Dictionary<long, int> mtl_dict;
    int mtl_idx;
    int req_cnt;
    int save_clip_idx;
    int screen_rotate;
    int tex_font_ed;
    int tex_font_st;
    int text_font_start_flg;
    float view_scale;
    float view_x;
    float view_y;
    GameObject[] gcam_tbl;
    GameObject[] gobj2d_tbl;
    public int[] tex_width;
    public int[] tex_height;
    Material[] mtl_tbl;
    /// <summary>
    /// Per-submesh data filled in by req_flush: index count, request flags, texture number and sort
    /// bits.
    /// </summary>
    int[] mtl_tcnt;
    int[] mtl_flg;
    int[] mtl_tno;
    int[] mtl_s;
    int[] req_tno;
    /// <summary>
    /// Per-request geometry: up to four vertices, UVs and colours, with req_vcnt giving how many
    /// are used (3 or 4).
    /// </summary>
    Vector3[][] req_vert;
    Vector2[][] req_uv;
    Color[][] req_col;
    int[] req_vcnt;
    int[] req_flg;
    int[] req_mtl;
    public string[] keep_read_tex_name;	//テクスチャ作成時に同じテクスチャを作らない処理用
    private Font[] tex_font_res;
    private int[][] save_clip;
    /// <summary>
    /// Deletion requests; the delete*Rec methods only set these, they do not touch the objects.
    /// </summary>
    public bool[] cobj_data_del_flg;
    public bool[] cobj_tex_del_flg;
    
    ///<summary>
    ///描画関係の変数等の初期化。
    ///</summary>
    void g2d_init(int w, int h)
    {
        // The main camera renders no layers, so only the layer cameras set up below draw anything.
        camera.cullingMask = 0;
        
        // Slot 0 is unused; layers run from 1 to 7, matching the loop below and the layer numbers
        // used as culling masks.
        gcam_tbl[0] = null;
        
		int i;
        for (i = 1; i < 8; i++)
        {
            if (i == 1)
            {
                // Layer 1 reuses a camera that must already exist in the scene, and clears to
                // black, so it is the bottom layer.
                gcam_tbl[i] = GameObject.Find("camera 1");
                gcam_tbl[i].GetComponent<Camera>().clearFlags = CameraClearFlags.SolidColor;
                gcam_tbl[i].GetComponent<Camera>().backgroundColor = new Color(0.0f, 0.0f, 0.0f);
                FogControl.FogEnd();
            }
            else
            {
                gcam_tbl[i] = new GameObject();
                gcam_tbl[i].name = "camera " + i;
                gcam_tbl[i].AddComponent<Camera>();
                gcam_tbl[i].AddComponent<FogOffCamera>();
                // Cameras 2 to 7 clear only depth, so each draws on top of the layers below it.
                gcam_tbl[i].GetComponent<Camera>().clearFlags = CameraClearFlags.Depth;
            }
            gcam_tbl[i].GetComponent<Camera>().allowHDR = false;
            gcam_tbl[i].GetComponent<Camera>().allowMSAA = false;
            // Each layer gets its own mesh object, with shadows, probes and motion vectors off,
            // that req_flush rebuilds.
            gobj2d_tbl[i] = new GameObject();
            gobj2d_tbl[i].name = "mesh " + i;
            gobj2d_tbl[i].AddComponent<MeshFilter>();
            gobj2d_tbl[i].AddComponent<MeshRenderer>();
            MeshRenderer renderer = gobj2d_tbl[i].GetComponent<MeshRenderer>();
            renderer.receiveShadows = false;
            renderer.castShadows = false;
            renderer.lightProbeUsage = UnityEngine.Rendering.LightProbeUsage.Off;
            renderer.reflectionProbeUsage = UnityEngine.Rendering.ReflectionProbeUsage.Off;
            renderer.motionVectors = false;
            MeshFilter filter = gobj2d_tbl[i].GetComponent<MeshFilter>();
            filter.mesh = new Mesh();
            layer_zoom[i] = 1;
        }
        mtl_dict = new Dictionary<long, int>();
        mtl_idx = 0;
        // Fills 5000 request slots of four vertices each; draw calls index these by req_cnt
        // directly, so fewer than 5000 requests may be pending at once.
        for (i = 0; i < 5000; i++)
        {
            req_vert[i] = new Vector3[4];
            req_uv[i] = new Vector2[4];
            req_col[i] = new Color[4];
        }
        pofs = 0;
        draw_pofs = 0;
        tex_font_init();
        // Ten saved clip rectangles of four ints each.
        for (i = 0; i < 10; i++)
        {
            save_clip[i] = new int[4];
        }
        disp_width = w;
        disp_height = h;
        // The clip starts as the whole screen shifted by the screen offset; clipping is on by
        // default.
        setClip(-screen_ofx, -screen_ofy, screen_width, screen_height);
        save_clip_idx = 0;
        clip_enable_flg = true;
    }
	
    ///<summary>
    ///カメラの初期化。
    ///</summary>
    void g2d_camera_init(float zoom)
    {
        // Fits the logical display into the camera's pixel area without distortion. For example,
        // 1920x1080 pixels and a 960x640 display give scale_x 2 and scale_y 1.6875, so view_scale
        // is 1.6875, the viewport is 1620x1080, and it starts at x 150, y 0.
        float scale_x = (float)camera.pixelWidth / (float)disp_width;
        float scale_y = (float)camera.pixelHeight / (float)disp_height;
        float x, y, width, height;
        bool flg = true;
        gcam.GetComponent<Camera>().depth = cam_layer;
        // The camera sees only the layer with the same number as cam_layer, which g2d_req_init
        // also gives the mesh object.
        gcam.GetComponent<Camera>().cullingMask = 1 << cam_layer;
        if (scale_x < scale_y)
        {
            view_scale = scale_x;
        }
        else
        {
            view_scale = scale_y;
        }
        width = disp_width * view_scale;
        height = disp_height * view_scale;
        x = (camera.pixelWidth - width) / 2;
        y = (camera.pixelHeight - height) / 2;
        if (flg)
        {
            gcam.GetComponent<Camera>().rect = new Rect(x / camera.pixelWidth, y / camera.pixelHeight, width / camera.pixelWidth, height / camera.pixelHeight);
            // disp_height / 2 is integer division before dividing by zoom; a 640-high display at
            // zoom 1 shows 320 units above and below the centre.
            gcam.GetComponent<Camera>().orthographicSize = disp_height / 2 / zoom;
        }
        // view_x, view_y and view_scale are kept for the partial-screen g2d_req_init, which maps
        // logical rectangles into this viewport.
        view_x = x;
        view_y = y;
        gcam.GetComponent<Camera>().orthographic = true;
                gcam.GetComponent<Camera>().nearClipPlane = 0.3f;
        // The camera sits at z 5000 with far clip 5001, so it sees z from about -1 up to 4999.7;
        // request z values (0 to 4999, from set_vert) fit inside.
        gcam.GetComponent<Camera>().farClipPlane = 5001;
        gcam.GetComponent<Camera>().transform.position = new Vector3((disp_width / 2) + 0.5f, (disp_height / 2) + 0.5f, 5000);
        if (screen_rotate == 0)
        {
            // A half turn about X makes the camera look toward -z with y growing downward on
            // screen; the other branch turns about Y instead, so y grows upward and x is mirrored.
            gcam.GetComponent<Camera>().transform.rotation = new Quaternion(1, 0, 0, 0);
        }
        else
        {
            gcam.GetComponent<Camera>().transform.rotation = new Quaternion(0, 1, 0, 0);
        }

    }
	
    ///<summary>
    ///カメラの初期化
    ///</summary>
    void g2d_camera_init(float zoom, float x, float y, float w, float h, float w2, float h2, float cx, float cy)
    {
        bool flg = true;
        gcam.GetComponent<Camera>().depth = cam_layer;
        gcam.GetComponent<Camera>().cullingMask = 1 << cam_layer;
        if (flg)
        {
            // Here the caller supplies the pixel viewport directly, and the visible height comes
            // from the logical height h2 rather than disp_height.
            gcam.GetComponent<Camera>().rect = new Rect(x / camera.pixelWidth, y / camera.pixelHeight, w / camera.pixelWidth, h / camera.pixelHeight);
            gcam.GetComponent<Camera>().orthographicSize = h2 / 2f / zoom;
        }
        gcam.GetComponent<Camera>().orthographic = true;
                gcam.GetComponent<Camera>().nearClipPlane = 0.3f;
        gcam.GetComponent<Camera>().farClipPlane = 5001;
        gcam.GetComponent<Camera>().transform.position = new Vector3(cx + 0.5f, cy + 0.5f, 5000);
        gcam.GetComponent<Camera>().transform.rotation = new Quaternion(1, 0, 0, 0);
    }
	
    ///<summary>
    ///リクエスト系の初期化
    ///</summary>
    public void req_init()
    {
        for (int i = 1; i < 8; i++)
        {
            try
            {
                // Hides every layer's camera and mesh; any exception from an entry is ignored so
                // the rest still run.
                gcam_tbl[i].SetActiveRecursively(false);
                gobj2d_tbl[i].SetActiveRecursively(false);
            }
            catch (Exception)
            {
            }
        }
        req_cnt = 0;
        g3d_req_cnt = 0;
        // Drawing restarts at layer 1; req_flush advances cam_layer after each non-empty flush.
        cam_layer = 1;
        
        if(gameLibWork.game_end_flg == 4){
        	gameLibWork.game_end_flg = 0;
        }
    }
    
    ///<summary>
    ///画面全体に描画リクエストする必要がある場合
    ///</summary>
    public void g2d_req_init(float zoom)
    {
        // Must run before draw requests for this layer, because req_flush builds its mesh into
        // gobj2d.
        gcam = gcam_tbl[cam_layer];
        gobj2d = gobj2d_tbl[cam_layer];
        g2d_camera_init(zoom);
        // Puts the mesh on the layer its camera's culling mask selects.
        gobj2d.layer = cam_layer;
        gcam.SetActiveRecursively(true);
        gobj2d.SetActiveRecursively(true);
    }
	
    ///<summary>
    ///画面の特定部分に描画リクエストする場合
    ///</summary>
    public void g2d_req_init(float zoom, float x, float y, float w, float h, float cx, float cy)
    {
        gcam = gcam_tbl[cam_layer];
        gobj2d = gobj2d_tbl[cam_layer];
        // Camera rects count y from the bottom, while this y counts from the top of a 640-high
        // screen; y 100 with h 200 becomes 340.
        y = 640 - (y + h);	//処理特性の差を補正
        // Uses view_x, view_y and view_scale from the full-screen g2d_camera_init, so that must
        // have run before this.
        g2d_camera_init(zoom, view_x + x * view_scale, view_y + y * view_scale, w * view_scale, h * view_scale, w, h, cx, cy);
        gobj2d.layer = cam_layer;
        gcam.SetActiveRecursively(true);
        gobj2d.SetActiveRecursively(true);
    }
	
    ///<summary>
    ///特殊マテリアル判定用
    ///</summary>
    public int KasanMaterialChk(string mat_name)
    {
        int i, j;
        int rt = 0;
        // Returns 1 when the name matches either listed material instance name, otherwise 0.
        string[] matname_list = { "mon08_2 (Instance)", "mon08_g_2 (Instance)" };
        for (j = matname_list.Length, i = 0; i < j; i++)
        {
            if (mat_name == matname_list[i]){
            	rt = 1;
            }
        }
        return rt;
    }
    
    ///<summary>
    ///マテリアルのつなぎ合わせ
    ///</summary>
    public Material loadMaterial(int properties_idx, int zwrite_idx, int dblend_idx, int cull_idx, int bind_idx, int combine_idx, int light_idx)
    {
        // Builds a shader name from the settings: zwrite 0, dblend 1, bind 1, combine 0 give
        // "zw0db1bi1co0", and zwrite 1, dblend 0, bind 0 give "db0bi0".
        string name = string.Empty;
        Material mtl = null;
        if (zwrite_idx == 0)
        {
            name += "zw" + zwrite_idx;
        }
        name += "db" + dblend_idx;
        name += "bi" + bind_idx;
        if (bind_idx == 1)
        {
            name += "co" + combine_idx;
        }
        try
        {
            // A material is created only for cull 1 with light 0; other combinations, and any
            // exception while creating it, return null.
            if (cull_idx == 1 && light_idx == 0)
            {
                mtl = new Material(Shader.Find(name));
            }
        }
        catch (Exception)
        {
        }
        return mtl;
    }
	
    ///<summary>
    ///マテリアルのつなぎ合わせ
    ///</summary>
    public Material makeMaterial(int properties_idx, int zwrite_idx, int dblend_idx, int cull_idx, int bind_idx, int combine_idx, int light_idx, int tno, int reset_mode)
    {
        Material mtl;
        // Packs the settings as decimal digits, so each index must be 0 to 9 and tno below 1000.
        // For example, zwrite 1, dblend 2, cull 1, bind 1 and tno 5 give 11210 * 1000 + 5 =
        // 11210005.
        long key = properties_idx + zwrite_idx * 10 + dblend_idx * 100 + cull_idx * 1000 + bind_idx * 10000 + combine_idx * 100000 + light_idx * 1000000;
        key = key * 1000 + tno;
        var index = -1;
        // reset_mode forces a rebuild: the cached entry is dropped and its mtl_tbl slot is
        // remembered so the new material goes back into it.
        if (reset_mode != 0 && mtl_dict.ContainsKey(key))
        {
            index = mtl_dict[key];
            mtl_tbl[index] = null;
            mtl_dict.Remove(key);
        }
        if (mtl_dict.ContainsKey(key))
        {
            int idx = mtl_dict[key];
            mtl = mtl_tbl[idx];
        }
        else if (index == -1)
        {
            // A new key takes the next free mtl_tbl slot.
            mtl_dict.Add(key, mtl_idx);
            mtl = mtl_tbl[mtl_idx] = loadMaterial(properties_idx, zwrite_idx, dblend_idx, cull_idx, bind_idx, combine_idx, light_idx);
            mtl_idx++;
        }
        else
        {
            mtl_dict.Add(key, index);
            mtl = mtl_tbl[index] = loadMaterial(properties_idx, zwrite_idx, dblend_idx, cull_idx, bind_idx, combine_idx, light_idx);
        }
        if (bind_idx == 1)
        {
            // Textured materials are rebound to the current tex_tbl entry each time, so a reloaded
            // texture slot is picked up by a cached material.
            mtl.mainTexture = tex_tbl[tno];
        }
        return mtl;
    }
    
    ///<summary>
    ///GSYS.cobj_data_objのゲームオブジェクトの削除リクエスト
    ///</summary>
    public void deleteGameObjectRec(int no)
    {
    	// Only marks the object for deletion, and only if one exists in that slot.
    	if(GSYS.cobj_data_obj[no]!=null){
			cobj_data_del_flg[no] = true;
    	}
    }
    
    ///<summary>
    ///テクスチャの削除リクエスト
    ///</summary>
    public void deleteTexRec(int no)
    {
		// Only marks the texture slot for deletion; negative or empty slots are ignored.
		if (no >= 0 && tex_tbl[no] != null)
		{
			cobj_tex_del_flg[no] = true;
		}
    }

    ///<summary>
    ///マテリアルの削除
    ///</summary>
    void deleteMaterial()
    {
        // Drops the references in the first 500 material slots without destroying the Material
        // objects.
        for (int i = 0; i < 500; i++)
        {
            if (mtl_tbl[i] != null)
            {
                mtl_tbl[i] = null;
            }
        }
    }

    ///<summary>
    ///描画リクエストのフラッシュ。/// ゲームオブジェクト単位でリクエストをまとめている
    ///</summary>
    public void req_flush(int mode)
    {
        int i, j, k;
        int idx_nex = 0;
        MeshRenderer renderer = gobj2d.GetComponent<MeshRenderer>();
        MeshFilter filter = gobj2d.GetComponent<MeshFilter>();
        Mesh mesh = filter.mesh;
        Vector3[] v_vert;
        Vector2[] v_uv;
        Color[] v_col;
        int[][] v_index;
        Material[] v_mtl;
        int v_idx = 0;
        int i_idx = 0;
        int m_idx = 0;
        int save = -1;
        int st = 0;
        int flg;
        int flg2;
        int f2_bit;
        Material material;
        int[] index = new int[1];
        dynamic_font_pos_recalc();
        // Empties this layer's mesh before it is rebuilt from the pending requests.
        mesh.Clear();
        // In mode 0, each request gets a sort key. Bit 25 marks translucent or additive, bit 24
        // marks textured, bits 13 to 23 hold the texture number, and the low 13 bits hold the
        // request index. Sorting then puts opaque before translucent and untextured before
        // textured, groups requests by texture, and keeps request order within a group.
        if (mode == 0)
        {
            index = new int[req_cnt];
            for (i = 0; i < req_cnt; i++)
            {
                int idx2 = 0;
				// flg is 1 for textured requests, because drawImage sets bit 0; flg2 holds the
				// blend bits 4 to 7.
				flg = req_flg[i] & KEY_DIR_1;
                flg2 = req_flg[i] & 240;
				for (j = 0; j < req_vcnt[i]; j++) {
                    // Any vertex alpha other than exactly 1 marks the request translucent.
                    if (req_col[i][j].a != 1.0f) {
                        idx2 |= (1 << 25);
                        break;
                    }
                }
				// The blend value KEY_DIR_2 also counts as translucent; fillTriangle maps additive
				// blending to it.
				if (flg2 == KEY_DIR_2)
                {
                    idx2 |= (1 << 25);
                }
                if (flg == 1)
                {
                    idx2 |= (1 << 24);
                    // Example: opaque request 7 with texture 3 gives (1<<24) | (3<<13) | 7 =
                    // 16801799. Texture numbers must fit in 11 bits and request indexes in 13
                    // bits, so the 5000 slots fit.
                    idx2 |= (req_tno[i] << 13);
                }
                idx2 |= (i << 0);
                index[i] = idx2;
            }
            Array.Sort(index);
        }
        for (k = 0; k < req_cnt; k++)
        {
            if (mode == 0)
            {
                // The low 13 bits recover the request index from the sorted key.
                i = (index[k] & 0x1fff) >> 0;
                // For the last k, idx_nex keeps its old value, but the k == req_cnt - 1 test below
                // short-circuits before using it; in the other mode idx_nex is req_cnt there.
                if (k < req_cnt - 1)
                {
                    idx_nex = (index[k + 1] & 0x1fff) >> 0;
                }
            }
            else
            {
                i = k;
                idx_nex = k + 1;
            }
			flg = req_flg[i] & KEY_DIR_1;
            // First pass: each request records its submesh, and vertex and index counts build up.
            // A quad adds 6 indexes and a triangle 3.
            req_mtl[i] = m_idx;
            v_idx += req_vcnt[i];
            i_idx += (req_vcnt[i] - 2) * 3;
            // A submesh closes when the next request has different flags or, for textured
            // requests, a different texture; because sorted requests with equal settings are
            // adjacent, each group becomes one submesh.
            if (k == req_cnt - 1 || req_flg[i] != req_flg[idx_nex] || (flg == 1 && req_tno[i] != req_tno[idx_nex]))
            {
                mtl_tcnt[m_idx] = i_idx;
                mtl_flg[m_idx] = req_flg[i];
                mtl_tno[m_idx] = req_tno[i];
                if (mode == 0)
                {
                    // Keeps the translucent and textured bits of the sort key; the unsorted mode
                    // marks every submesh translucent.
                    mtl_s[m_idx] = (index[k] & 0x7f000000);
                }
                else
                {
                    mtl_s[m_idx] = (1 << 25);
                }
                m_idx++;
                i_idx = 0;
            }
        }
        mesh.subMeshCount = m_idx;
        v_vert = new Vector3[v_idx];
        v_uv = new Vector2[v_idx];
        v_col = new Color[v_idx];
        v_index = new int[m_idx][];
        for (i = 0; i < m_idx; i++)
        {
            v_index[i] = new int[mtl_tcnt[i]];
        }
        v_mtl = new Material[m_idx];
        v_idx = 0;
        for (k = 0; k < req_cnt; k++)
        {
            if (mode == 0)
            {
                i = (index[k] & 0x1fff) >> 0;
            }
            else
            {
                i = k;
            }
			flg = req_flg[i] & KEY_DIR_1;
            flg2 = req_flg[i] & 240;
            // Second pass, in the same order as the first: requests of one submesh are
            // consecutive, so st restarts at 0 only when the submesh changes.
            if (save != req_mtl[i])
            {
                st = 0;
                save = req_mtl[i];
            }
            for (j = 0; j < req_vcnt[i]; j++)
            {
                v_vert[v_idx + j] = req_vert[i][j];
            }
            // Untextured requests leave their UVs at zero.
            if (flg == 1)
            {
                for (j = 0; j < req_vcnt[i]; j++)
                {
                    v_uv[v_idx + j] = req_uv[i][j];
                }
            }
            for (j = 0; j < req_vcnt[i]; j++)
            {
                v_col[v_idx + j] = req_col[i][j];
            }
            // A quad becomes the triangles (0,1,2) and (2,3,0); a triangle uses only the first
            // three indexes.
            v_index[save][st + 0] = v_idx + 0;
            v_index[save][st + 1] = v_idx + 1;
            v_index[save][st + 2] = v_idx + 2;
            if (req_vcnt[i] == 4)
            {
                v_index[save][st + 3] = v_idx + 2;
                v_index[save][st + 4] = v_idx + 3;
                v_index[save][st + 5] = v_idx + 0;
            }
            v_idx += req_vcnt[i];
            st += (req_vcnt[i] - 2) * 3;
        }
        mesh.vertices = v_vert;
        mesh.uv = v_uv;
        mesh.colors = v_col;
        for (i = 0; i < m_idx; i++)
        {
			flg = mtl_flg[i] & KEY_DIR_1;
            flg2 = mtl_flg[i] & 240;
            f2_bit = (flg2 >> 4);
            material = null;
            mesh.SetTriangles(v_index[i], i);
            int zwrite_idx;
            // Opaque submeshes get zwrite_idx 0, which is the only case where loadMaterial adds
            // the "zw0" part to the shader name.
            if ((mtl_s[i] & (1 << 25)) == 0)
            {
                zwrite_idx = 0;
            }
            else
            {
                zwrite_idx = 1;
            }
            if (flg == 1)
            {
                int combine_idx;
                // Texture numbers 199 and above, which includes the font atlas in slot 199, use
                // combine 1.
                if (mtl_tno[i] < 199)
                {
                    combine_idx = 0;
                }
                else
                {
                    combine_idx = 1;
                }
                // The blend bits shifted down become the dblend index; for example, flg2 0x20
                // gives 2.
                material = makeMaterial(0, zwrite_idx, f2_bit, 1, 1, combine_idx, 0, mtl_tno[i], 0);
            }
            else
            {
                material = makeMaterial(0, zwrite_idx, f2_bit, 1, 0, 0, 0, 0, 0);
            }
            v_mtl[i] = material;
        }
        renderer.materials = v_mtl;
        // cam_layer moves on only when something was drawn, so the next g2d_req_init uses the next
        // camera and mesh pair.
        if (req_cnt > 0 || g3d_req_cnt > 0)
        {
            req_cnt = 0;
            g3d_req_cnt = 0;
            cam_layer++;
        }
    }
    
    ///<summary>
    ///on_memory_loadでテクスチャの作成
    ///</summary>
    int makeTexture(int no, string name, int type)
    {
        int rt = -1;
        try
        {
            // The old texture in the slot is destroyed first. The 4x4 size is only a starting
            // size, since LoadImage replaces it with the image's own size.
            deleteTexture(no);
            // Type 0 gives point filtering and any other type gives bilinear.
            if (type == 0)
            {
                tex_tbl[no] = new Texture2D(4, 4, TextureFormat.ARGB32, false);
                tex_tbl[no].filterMode = FilterMode.Point;
            }
            else
            {
                tex_tbl[no] = new Texture2D(4, 4, TextureFormat.ARGB32, false);
                tex_tbl[no].filterMode = FilterMode.Bilinear;
            }
            int size;
            tex_tbl[no].LoadImage(sysFile.fread_buff(name, out size, japan, 0));
            image_size_set(no);
            // Returns the slot on success, or -1 if anything threw.
            rt = no;
        }
        catch (Exception)
        {
        }
        return rt;
    }
    
    ///<summary>
    ///バイトデータからテクスチャの作成
    ///</summary>
    int makeTexture(int no, Byte[] buff, int type)
    {
        int rt = -1;
        try
        {
            deleteTexture(no);
            if (type == 0)
            {
                tex_tbl[no] = new Texture2D(4, 4, TextureFormat.ARGB32, false);
                tex_tbl[no].filterMode = FilterMode.Point;
            }
            else
            {
                tex_tbl[no] = new Texture2D(4, 4, TextureFormat.ARGB32, false);
                tex_tbl[no].filterMode = FilterMode.Bilinear;
            }
            tex_tbl[no].LoadImage(buff);
            image_size_set(no);
            // Loading into the slot cancels any pending deletion request for it.
            cobj_tex_del_flg[no] = false;
            rt = no;
        }
        catch (Exception)
        {
        }
        return rt;
    }
    
    ///<summary>
    ///ダイナミック作成のみで使用
    ///</summary>
    void makeTexture_png_sub(int obj_idx, int tex_idx, string tex_name, int dblend, int flg, int reset_mode)
    {
        int i, idx = -1;
        StringBuilder check_str = new StringBuilder();
        check_str.Length = 0; check_str.Append(tex_name);
        // Looks through the 200 remembered names; a match reuses that slot's texture instead of
        // loading again.
        for (i = 0; i < 200; i++)
        {
            StringBuilder list_str = new StringBuilder();
            list_str.Append(keep_read_tex_name[i]);
            if (check_str.Equals(list_str))
            {
                idx = i;						//テクスチャの情報が入っていれば、そのテクスチャはキャッシュしている。tex_idxはTextureデータを入れるタイミングが違うので、参照を渡した
                break;
            }
        }
        if (idx == -1)
        {									//テクスチャの情報が入ってなければ、そのテクスチャはキャッシュしていない。で、そのまま次に行くと空っぽのテクスチャのキャッシュを参照してしまって、nullリファレンスになってしまうので、新しくテクスチャを作成して持たせる。
            // No match: loads into tex_idx and records the name there, so later calls with the
            // same name find it.
            makeTexture_png(tex_idx, tex_name, 1);
            keep_read_tex_name[tex_idx] = tex_name;
            idx = tex_idx;
        }
        GSYS.set_material(obj_idx, idx, dblend, flg, reset_mode, null, 0);
    }
    
    ///<summary>
    ///ダイナミック作成のみで使用
    ///</summary>
    int makeTexture_png(int no, string name, int type = 1)
    {
        int rt = -1;
        try
        {
            // The slot's texture is dropped by reference, not destroyed, and an unload is
            // requested instead.
            deleteTexture2(no);
        	string bundle_name;
        	// If a bundle path exists for the name, the texture is loaded from that bundle, which
        	// is then unloaded with false so the loaded texture stays valid; otherwise it comes
        	// from Resources. A missing asset returns -1.
        	bundle_name = get_data_bundle_name(name); 
        	if (bundle_name != null){
				AssetBundle bundle = AssetBundle.LoadFromFile(bundle_name);
				tex_tbl[no] = bundle.LoadAsset(name) as Texture2D;
				bundle.Unload(false);
	            if (tex_tbl[no] == null)
	            {
	                return -1; //新しく読み込みDataが存在しない
	            }
        		}else{
	            tex_tbl[no] = Resources.Load(name) as Texture2D;
	            if (tex_tbl[no] == null)
	            {
	                return -1; //新しく読み込みDataが存在しない
	            }
	        }
            image_size_set(no);
            cobj_tex_del_flg[no] = false;
            rt = no;
        }
        catch (Exception)
        {
        }
        return rt;
    }
    
    ///<summary>
    ///テクスチャの削除
    ///</summary>
    public void deleteTexture(int no)
    {
        if (no >= 0 && tex_tbl[no] != null)
        {
            // Destroys the texture object itself, unlike deleteTexture2.
            UnityEngine.Object.Destroy(tex_tbl[no]);
            tex_tbl[no] = null;
        }
    }
    /// <summary>
    /// Clears the slot, its deletion flag and its remembered name, so makeTexture_png_sub will not
    /// reuse it, and sets a flag asking for resource unloading.
    /// </summary>
    public void deleteTexture2(int no)
    {
		if (no >= 0 && tex_tbl[no] != null)
		{
			tex_tbl[no] = null;
			cobj_tex_del_flg[no] = false;
			keep_read_tex_name[no] = string.Empty;
			GSYS.res_unload_req_flg = 1;	//endScene時にリクエストをかけると、一瞬落ちるので、スレッド内でwrite中に解放がかかる感じかも。
		}
    }
    
    ///<summary>
    ///テクスチャ系のパラメータ取得
    ///</summary>
    int tex_getWidth(int no)
    {
        // Gives 0 for a negative or empty slot, otherwise the stored size.
        if (no >= 0 && tex_tbl[no] != null)
        {
	            return tex_width[no];
        }
        return 0;
    }
    ///<summary>
    ///テクスチャ系のパラメータ取得
    ///</summary>
    int tex_getHeight(int no)
    {
        if (no >= 0 && tex_tbl[no] != null)
        {
    
		  	return tex_height[no];
        }
        return 0;
    }

    void set_pofs(float ofs)
    {
        // pofs shrinks each UV rectangle inward by this many texels on every side; see set_uv.
        pofs = ofs;
    }

    void set_draw_ofs(float ofx, float ofy)
    {
        // Offsets added to every vertex in set_vert and to the rotation centre in roll_vert.
        draw_ofx = ofx;
        draw_ofy = ofy;
    }	
	
	public void text_font_reload(int mode = 0)
	{
		// A non-zero mode reloads only after a mode 0 call has loaded the font once.
		if(mode != 0 && text_font_start_flg == 0){	//もし通常モードでテキストフォントの読み込みを行わなかったら、再設定しないようにする（ゲーム中に日本語環境になった時対策）
			return;
		}
		font_reset_flg = 1;
		text_font_start_flg = 1;
		for(int i = 0;i < 1;i++){
            tex_font_res[i] = null;
			tex_font_res[i] = Resources.Load("font/PixelMplusRegular_"+i) as Font;
			// The font's atlas texture goes into slot 199, where tex_font_req draws from it; the
			// loop runs once, for font 0 only.
			tex_tbl[199+i] = (Texture2D)tex_font_res[i].material.mainTexture;
			image_size_set(199+i);
		}
	}
    
    ///<summary>
    ///フォント系の初期化。
    ///</summary>
    void tex_font_init()
    {
        dynamic_font_tex_dict = new Dictionary<int, string>();
        font_str_req_dict = new Dictionary<int, FontStrReqPos>();
        tex_font_st = 0;
        tex_font_ed = 0;
        text_font_reload();
        font_render_flg = 0;
        for (int i = 0; i < 1; i++) // tex_font_resの要素数は変更してないので、1で問題ないはず
        {
            CharacterInfo tempchara;
            // If 'A' is already in the atlas, font_render_flg becomes 1 and the string functions
            // skip requesting each character.
            if (tex_font_res[i].GetCharacterInfo('A', out tempchara))	//日本語環境じゃない場合、日本語フォント読み込み時や複数言語の文字を読み込ませた時、.textureが読み込み直されないので、挙動が死ぬ。
            {
                font_render_flg = 1;
                break;
            }
        }
        font_reset_flg = 1;
    }
    
    ///<summary>
    ///UnityのDynamicフォントテクスチャからリクエストをかける
    ///</summary>
    void tex_font_req(string str, float x, float y, Color col)
    {
        int i, j;
        // Glyph metrics are scaled from a 30-unit size; font_size 24 gives scale 0.8, and y moves
        // down by 30 * 0.8 * 0.9 = 21.6.
        float scale = (float)font_size / 30;
        y += 30 * scale * 0.9f;
        for (i = 0; i < str.Length; i++) {
            if(font_render_flg==0){
                tex_font_res[0].RequestCharactersInTexture(str.Substring(i, 1));
            }
            for (j = 0; j < 1; j++) { // tex_font_resの要素数は変更してないので、1で問題ないはず
                CharacterInfo tempchara;
                if (tex_font_res[j].GetCharacterInfo(str[i], out tempchara)) {
					draw_dynamic_str_tex(199, x, y, scale, scale, col, 0, tempchara, j);
                    // A full-width space advances a fixed 30 * scale rather than its glyph width.
                    if (str[i] == '　') {
                        x += 30 * scale;
                    } else {
                        x += tempchara.width * scale;
                    }
                    break;
                }
            }
            // j reaches 1 only when the font lacks the character, which then still advances by 30
            // * scale.
            if (j >= 1) {
                x += 30 * scale;
            }
        }
    }
    
    ///<summary>
    ///UnityのDynamicフォントテクスチャの文字列長取得
    ///</summary>
    int str_getWidth(string str)
    {
        int i, j;
        float scale = (float)font_size / 30;
        float width = 0;
        for (i = 0; i < str.Length; i++) {
            if(font_render_flg==0){
                tex_font_res[0].RequestCharactersInTexture(str.Substring(i, 1));
            }
            for (j = 0; j < 1; j++) { // tex_font_resの要素数は変更してないので、1で問題ないはず
                CharacterInfo tempchara;
                if (tex_font_res[j].GetCharacterInfo(str[i], out tempchara)) {
                    // Sums unscaled glyph widths and then scales and rounds; unlike tex_font_req,
                    // missing characters add nothing here and a full-width space uses its glyph
                    // width.
                    width += tempchara.width;
                    break;
                }
            }
        }
        return (int)(width * scale + 0.5f);
    }
    
    ///<summary>
    ///UnityのDynamicフォントテクスチャの文字列高さ取得
    ///</summary>
    int str_getHeight()
    {
        float scale = (float)font_size / 30;
        // Rounds the scaled 30-unit line height; font_size 24 gives 24.5, truncated to 24.
        return (int)(30 * scale + 0.5f);
    }
	
    ///<summary>
    ///リクエストデータに座標情報セット
    ///</summary>
    void set_vert(Vector3[] vert, float x0, float y0, float x1, float y1, float x2, float y2, float x3, float y3)
    {
        // z is the request index, so later requests lie nearer to the camera at z 5000.
        vert[0] = new Vector3(x0 + draw_ofx, y0 + draw_ofy, req_cnt);
        vert[1] = new Vector3(x1 + draw_ofx, y1 + draw_ofy, req_cnt);
        vert[2] = new Vector3(x2 + draw_ofx, y2 + draw_ofy, req_cnt);
        vert[3] = new Vector3(x3 + draw_ofx, y3 + draw_ofy, req_cnt);
    }
    
    ///<summary>
    ///座標情報回転計算
    ///</summary>
    void roll_vert(Vector3[] vert, float roll, float rcx, float rcy)
    {
        rcx += draw_ofx;
        rcy += draw_ofy;
        for (int i = 0; i < 4; i++)
        {
            float dx = vert[i].x - rcx;
            float dy = vert[i].y - rcy;
            // Rotates each of the four vertices about (rcx, rcy); roll goes through toRadians
            // before Cos and Sin.
            float x = (float)(rcx + (dx * System.Math.Cos(toRadians(roll)) + dy * System.Math.Sin(toRadians(roll))));
            float y = (float)(rcy - (dx * System.Math.Sin(toRadians(roll)) - dy * System.Math.Cos(toRadians(roll))));
            vert[i] = new Vector3(x, y, vert[i].z);
        }
    }
      
    ///<summary>
    ///リクエストデータにUV情報セット
    ///</summary>
    void set_uv(Vector2[] uv, int tno, float x, float y, float w, float h, int hanten)
    {
        // v is flipped because texture v runs upward. For example, a 256-wide texture with x 32, w
        // 16 and pofs 0.5 gives u0 32.5/256 and u1 47.5/256.
        float u0 = (x + pofs) / tex_width[tno];
        float v0 = 1 - (y + pofs) / tex_height[tno];
        float u1 = (x + w - pofs) / tex_width[tno];
        float v1 = 1 - (y + h - pofs) / tex_height[tno];
        // A non-zero hanten swaps u0 and u1, mirroring the image horizontally.
        if (hanten == 0)
        {
            uv[0] = new Vector2(u0, v0);
            uv[1] = new Vector2(u1, v0);
            uv[2] = new Vector2(u1, v1);
            uv[3] = new Vector2(u0, v1);
        }
        else
        {
            uv[0] = new Vector2(u1, v0);
            uv[1] = new Vector2(u0, v0);
            uv[2] = new Vector2(u0, v1);
            uv[3] = new Vector2(u1, v1);
        }
    }
	
    ///<summary>
    ///画像描画リクエスト
    ///</summary>
    void drawImage(int tno, float x, float y, float u, float v, float w, float h, float sx, float sy, float roll, int rcx, int rcy, Color col0, Color col1, Color col2, Color col3, int flg, int hanten)
    {
        if (tex_tbl[tno] == null)
        {
            return;
        }
        // draw_pofs moves the rectangle up and left and grows it by the same amount.
        x -= draw_pofs;
        y -= draw_pofs;
        w += draw_pofs;
        h += draw_pofs;
		
        // Clipping is skipped for rotated images. Trims are in source texels, so screen overlap is
        // divided by the scale: with clip_x 0, x -10, sx 2 and w 50, w becomes 45, u 5 and x 0.
        if (clip_enable_flg && roll == 0)
        {
            if (x < clip_x)
            {
                w -= (clip_x - x) / sx;
                // When mirrored, a left trim removes texels from the far end of u, so u stays; a
                // right trim instead moves u forward.
                if (hanten == 0)
                {
                    u += (clip_x - x) / sx;
                }
                x = clip_x;
            }
            if (y < clip_y)
            {
                h -= (clip_y - y) / sy;
                v += (clip_y - y) / sy;
                y = clip_y;
            }
            if (x + w * sx > clip_x + clip_w)
            {
                if (hanten != 0)
                {
                    u += w - (clip_x + clip_w - x) / sx;
                }
                w = (clip_x + clip_w - x) / sx;
            }
            if (y + h * sy > clip_y + clip_h)
            {
                h = (clip_y + clip_h - y) / sy;
            }
            if (w <= 0 || h <= 0)
            {
                return;
            }
        }
        float x1 = x + w * sx;
        float y1 = y + h * sy;
        req_tno[req_cnt] = tno;
        set_vert(req_vert[req_cnt], x, y, x1, y, x1, y1, x, y1);
        if (roll != 0)
        {
            // The angle is reversed before rotating, and the centre is given in source pixels
            // scaled to screen units.
            roll = 360 - roll;
            roll_vert(req_vert[req_cnt], roll, x + rcx * sx, y + rcy * sy);
        }
        set_uv(req_uv[req_cnt], tno, u, v, w, h, hanten);
        req_col[req_cnt][0] = col0;
        req_col[req_cnt][1] = col1;
        req_col[req_cnt][2] = col2;
        req_col[req_cnt][3] = col3;
        req_vcnt[req_cnt] = 4;
		// Bit 0 marks the request as textured for req_flush.
		flg |= 1;
        req_flg[req_cnt] = flg;
        req_cnt++;
    }
	
    ///<summary>
    ///矩形描画リクエスト
    ///</summary>
    void fillRect(float x, float y, float w, float h, int flg, Color col0, Color col1, Color col2, Color col3)
    {
	
        // Same clipping as drawImage, but in screen units with no texture offsets; a rectangle
        // clipped to nothing adds no request.
        if (clip_enable_flg)
        {
            if (x < clip_x)
            {
                w -= clip_x - x;
                x = clip_x;
            }
            if (y < clip_y)
            {
                h -= clip_y - y;
                y = clip_y;
            }
            if (x + w > clip_x + clip_w)
            {
                w = clip_x + clip_w - x;
            }
            if (y + h > clip_y + clip_h)
            {
                h = clip_y + clip_h - y;
            }
            if (w <= 0 || h <= 0)
            {
                return;
            }
        }
    
		float x1 = x + w;
		float y1 = y + h;
		set_vert(req_vert[req_cnt], x, y, x1, y, x1, y1, x, y1);
		req_col[req_cnt][0] = col0;
        req_col[req_cnt][1] = col1;
        req_col[req_cnt][2] = col2;
        req_col[req_cnt][3] = col3;
		req_vcnt[req_cnt] = 4;
		// Bit 0 stays as passed, so a plain rectangle normally stays untextured; req_tno and UVs
		// are not set, and req_flush reads them only for textured requests.
		flg |= 0;
		req_flg[req_cnt] = flg;
        req_cnt++;

    }
	
    ///<summary>
    ///矩形描画リクエスト
    ///</summary>
    void drawRect(float x, float y, float w, float h, Color col)
    {
        // Builds the outline from four drawLine requests.
        drawLine(x, y, x + w, y, col);
        drawLine(x, y + h, x + w, y + h, col);
        drawLine(x, y, x, y + h, col);
        drawLine(x + w, y, x + w, y + h, col);
    }
    
    ///<summary>
    ///三角形描画リクエスト
    ///</summary>
    void fillTriangle(float x0, float y0, float x1, float y1, float x2, float y2, int flg, Color col0, Color col1, Color col2)
    {
        // Additive blending is mapped to KEY_DIR_2, which req_flush treats as translucent.
        if(flg==Glb.Def.SPR_BLEND_ADD)
        	flg = KEY_DIR_2;
		// The fourth vertex is filler; req_vcnt 3 means only three vertices are used.
		set_vert(req_vert[req_cnt], x0, y0, x1, y1, x2, y2, 0, 0);
        req_col[req_cnt][0] = col0;
        req_col[req_cnt][1] = col1;
        req_col[req_cnt][2] = col2;
		req_vcnt[req_cnt] = 3;
		flg |= 0;
        req_flg[req_cnt] = flg;
        req_cnt++;

    }
    
    ///<summary>
    ///三角形描画リクエスト
    ///</summary>
    void drawTriangle(float x0, float y0, float x1, float y1, float x2, float y2, int flg, Color col)
    {
        if(flg==Glb.Def.SPR_BLEND_ADD)
        	flg = KEY_DIR_2;
        // Builds the outline from three drawLine requests, passing on the blend flag.
        drawLine(x0, y0, x1, y1, col, 1, flg);
        drawLine(x1, y1, x2, y2, col, 1, flg);
        drawLine(x0, y0, x2, y2, col, 1, flg);
    }
}
