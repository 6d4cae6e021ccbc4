/*
 * Provides the partial gameSystem's low-level helpers for seeded random numbers, save files,
 * texture slots, font textures and 2D sprite drawing. Each seeded generator keeps four state words
 * per index in GameLib's srnd arrays, and generator 1 also copies its state into the sys_save
 * buffer after each draw. The record functions write or read a whole file under mem_path, make up
 * to five attempts, and return -1 when every attempt throws. Image loaders fill
 * shared_data.all_img slots and register cut rectangles in all_ptn and all_idx, which
 * draw_ptn_sub2 and its variants read before calling the SprReqSub family and finally drawImage.
 * Draw helpers double positions or cut rectangles when draw_pos_bai_flg or draw_cut_bai_flg is
 * set, then add shared_data.sys_2d_ofs_x/y.
 */
using System.IO;
using Velroren;
using UnityEngine;

public partial class gameSystem
{
    // Fields first used in this file (their declarations were missing).
    int[] num_keta_tbl;
    float pofs;
    /// <summary>
    /// Directory that the bundle-name getters use when storage_mode is 1; otherwise they use
    /// mem_path.
    /// </summary>
    string sdcard_path;
    int storage_mode;


    /// <summary>
    /// Prefix string in NumKeta's keta &gt;= 10 mode; the number is appended to it and a tail is
    /// cut from index 9 - keta onward.
    /// </summary>
    public string nums;

    /// <summary>
    /// Derives all four state words for generator idx from one int seed, each from the previous
    /// one, so one seed gives a full, repeatable state. For example, seed 0 gives x = 0, y = 1 and
    /// z = 1812433253 + 2 = 1812433255. An idx at or past the length of srnd_x is ignored.
    /// </summary>
    private void set_seed(GameLib app,int idx, int seed)
    {
        if (idx >= app.srnd_x.Length)
        {
            return;
        }
        // The & 0xffffffff keeps each product within 32 bits, so the long fields hold unsigned
        // 32-bit words even for a negative seed.
        app.srnd_x[idx] = (1812433253L * (seed ^ (seed >> 30))) & 0xffffffff;
        app.srnd_y[idx] = ((1812433253L * (app.srnd_x[idx] ^ (app.srnd_x[idx] >> 30))) & 0xffffffff) + 1;
        app.srnd_z[idx] = ((1812433253L * (app.srnd_y[idx] ^ (app.srnd_y[idx] >> 30))) & 0xffffffff) + 2;
        app.srnd_w[idx] = ((1812433253L * (app.srnd_z[idx] ^ (app.srnd_z[idx] >> 30))) & 0xffffffff) + 3;
    }

    /// <summary>
    /// Restores a generator's exact state, for example from the four words that srnd_i mirrors into
    /// sys_save, so the sequence continues where it stopped.
    /// </summary>
    private void set_seed(GameLib app, int idx, long seed_x, long seed_y, long seed_z, long seed_w)
    {
        if (idx >= app.srnd_x.Length)
        {
            return;
        }
        app.srnd_x[idx] = seed_x;
        app.srnd_y[idx] = seed_y;
        app.srnd_z[idx] = seed_z;
        app.srnd_w[idx] = seed_w;
    }

    /// <summary>
    /// Advances generator idx by one step and returns its new w word modulo max, a value in
    /// 0..max-1 for a positive max. A zero max raises DivideByZeroException from the long modulo.
    /// An out-of-range idx returns 0 and leaves every generator unchanged.
    /// </summary>
    private int srnd_i(GameLib app,int idx, long max)
    {
        if (idx >= app.srnd_x.Length)
        {
            return 0;
        }
        // The masks after each shift keep the intermediate values within 32 bits: 4294967295 after
        // the left shift, and 0x1fff and 0xffffff for the 13 and 24 bits left by the right shifts
        // of 19 and 8.
        long t = app.srnd_x[idx] ^ ((app.srnd_x[idx] << 11) & 4294967295L);
        app.srnd_x[idx] = app.srnd_y[idx];
        app.srnd_y[idx] = app.srnd_z[idx];
        app.srnd_z[idx] = app.srnd_w[idx];
        app.srnd_w[idx] = (app.srnd_w[idx] ^ ((app.srnd_w[idx] >> 19) & 0x1fffL)) ^ (t ^ ((t >> 8) & 0xffffffL));
        // Only generator 1 is persisted. Its four words go to four consecutive 4-byte fields of
        // sys_save on every call, so a saved game can restore it with the four-word set_seed.
        if (idx == 1)
        {
            bdat_set(app, app.sys_save, 0x6E, (int)(app.srnd_x[1] & 4294967295L), 4);
            bdat_set(app, app.sys_save, 0x72, (int)(app.srnd_y[1] & 4294967295L), 4);
            bdat_set(app, app.sys_save, 0x76, (int)(app.srnd_z[1] & 4294967295L), 4);
            bdat_set(app, app.sys_save, 0x7A, (int)(app.srnd_w[1] & 4294967295L), 4);
        }
        return (int)(app.srnd_w[idx] % max);
    }

    /// <summary>
    /// Resets bgm_no to -1 after stopping the channel, so the recorded track number no longer
    /// refers to a playing track.
    /// </summary>
    private void bgm_stop(GameLib app)
    {
        SndDrv.se_stop(AudioTable.CH_BGM);
        shared_data.bgm_no = -1;
    }


    private int get_str_width(string str)
    {
        return str_getWidth(str);
    }

    /// <summary>
    /// Forwards to the single-argument get_sqrt overload; app is not used.
    /// </summary>
    private int get_sqrt(GameLib app, long r)
    {
        return get_sqrt(r);
    }

    /// <summary>
    /// Copies size elements from sbuf starting at sofs into dbuf starting at dofs. Both ranges must
    /// fit their arrays.
    /// </summary>
    private void data_move_byte2byte(sbyte[] dbuf, sbyte[] sbuf, int dofs, int sofs, int size)
    {
        int dp = dofs;
        for (int i = sofs; i < sofs + size; i++)
        {
            dbuf[dp++] = sbuf[i];
        }
    }

    /// <summary>
    /// Writes each short as two bytes, low byte first, so bbuf advances 2 * size bytes from bofs;
    /// 0x1234 becomes 0x34 then 0x12.
    /// </summary>
    private void data_move_short2byte(sbyte[] bbuf, short[] sbuf, int bofs, int sofs, int size)
    {
        int bp = bofs;
        for (int i = sofs; i < sofs + size; i++)
        {
            bbuf[bp++] = (sbyte)((sbuf[i]) & 0xff);
            bbuf[bp++] = (sbyte)((sbuf[i] >> 8) & 0xff);
        }
    }

    /// <summary>
    /// Reverses data_move_short2byte. Each short is built from a byte pair read left to right, the
    /// first as the low part and the second multiplied by SYS_KEY_BUTTON_ON.
    /// </summary>
    private void data_move_byte2short(short[] sbuf, sbyte[] bbuf, int sofs, int bofs, int size)
    {
        int bp = bofs;
        for (int i = sofs; i < sofs + size; i++)
        {
            // The & 0xff turns negative sbytes into 0..255 before combining, so a byte of -1
            // contributes 255, not -1.
            sbuf[i] = (short)((bbuf[bp++] & 0xff) + (bbuf[bp++] & 0xff) * SYS_KEY_BUTTON_ON);
        }
    }

    /// <summary>
    /// Writes the first len bytes of data to the file mem_path + name, making up to five attempts,
    /// and returns len on success or -1 if all five throw.
    /// </summary>
    public int setRecordName(GameLib app, string name, sbyte[] data, int len)
    {
        byte[] udata = new byte[len];
        int cnt, err;
        System.IO.FileStream fp = null;
        string fname = name;
        // BlockCopy copies raw bytes, so the sbyte values move into the byte array bit for bit
        // without a sign conversion.
        System.Buffer.BlockCopy(data, 0, udata, 0, len);
        for (cnt = 0; cnt < 5; cnt++)
        {
            err = 0;
            try
            {
                fp = new System.IO.FileStream((mem_path + fname), System.IO.FileMode.OpenOrCreate, System.IO.FileAccess.Write);
                fp.Write(udata, 0, len);
            }
            catch (System.Exception)
            {
                err = 1;
            }
            finally
            {
                // An exception while closing also marks the attempt as failed, so a write that
                // fails only at flush or close is retried.
                try
                {
                    if (fp != null)
                    {
                        fp.Close();
                        fp.Dispose();
                    }
                }
                catch (System.Exception)
                {
                    err = 1;
                }
            }
            if (err == 0)
                break;
        }
        // cnt reaches 5 only when the loop ran out without a break, that is, when every attempt
        // failed.
        if (cnt >= 5)
            return -1;
        return len;
    }

    /// <summary>
    /// Reads the whole file mem_path + name and copies up to len bytes into data starting at index
    /// st. Returns the count copied, which is the file length when the file is shorter: a 100-byte
    /// file with len 256 yields 100. A missing file makes FileMode.Open throw on each of the five
    /// attempts, so the result is -1.
    /// </summary>
    public int getRecordName(GameLib app, string name, sbyte[] data, int len, int st = 0)
    {
        byte[] udata = null;
        int cnt, size, n, err, zipsize;
        string fname = name;
        System.IO.FileStream fp = null;
        for (cnt = 0; cnt < 5; cnt++)
        {
            err = 0;
            try
            {
                fp = new System.IO.FileStream((mem_path + fname), System.IO.FileMode.Open, System.IO.FileAccess.Read);
                size = (int)fp.Length;
                if (udata != null)
                {
                    udata = null;
                }
                udata = new byte[size];
                n = 0;
                // Read may return fewer bytes than asked, so the loop keeps reading at offset n
                // until the whole file length is in udata.
                while (size > 0)
                {
                    zipsize = fp.Read(udata, n, size);
                    n += zipsize;
                    size -= zipsize;
                }
            }
            catch (System.Exception)
            {
                err = 1;
            }
            finally
            {
                if (fp != null)
                {
                    fp.Close();
                    fp.Dispose();
                }
            }
            if (err == 0)
                break;
        }
        if (cnt >= 5)
            return -1;
        if (len > udata.Length)
            len = udata.Length;
        System.Buffer.BlockCopy(udata, 0, data, st, len);
        return len;
    }

    /// <summary>
    /// Same write-and-retry scheme as setRecordName, but the file name is built from the slot
    /// number, so num 3 writes mem_path + "savedata3".
    /// </summary>
    private int setRecord(GameLib app, int num, sbyte[] data, int len)
    {
        System.IO.FileStream fp = null;
        byte[] udata = new byte[len];
        int cnt, err;
        string fname = "savedata" + num;
        System.Buffer.BlockCopy(data, 0, udata, 0, len);
        for (cnt = 0; cnt < 5; cnt++)
        {
            err = 0;
            try
            {
                fp = new System.IO.FileStream((mem_path + fname), System.IO.FileMode.OpenOrCreate, System.IO.FileAccess.Write);
                fp.Write(udata, 0, len);
            }
            catch (System.Exception)
            {
                err = 1;
            }
            finally
            {
                try
                {
                    if (fp != null)
                    {
                        fp.Close();
                        fp.Dispose();
                    }
                }
                catch (System.Exception)
                {
                    err = 1;
                }
            }
            if (err == 0)
                break;
        }
        if (cnt >= 5)
            return -1;
        return len;
    }

    /// <summary>
    /// Byte-array version of setRecord. It writes data directly with no intermediate copy, so len
    /// must not exceed data.Length.
    /// </summary>
    private int setRecordB(GameLib app, int num, byte[] data, int len)
    {
        System.IO.FileStream fp = null;
        int cnt, err;
        string fname = "savedata" + num;
        for (cnt = 0; cnt < 5; cnt++)
        {
            err = 0;
            try
            {
                fp = new System.IO.FileStream((mem_path + fname), System.IO.FileMode.OpenOrCreate, System.IO.FileAccess.Write);
                fp.Write(data, 0, len);
            }
            catch (System.Exception)
            {
                err = 1;
            }
            finally
            {
                try
                {
                    if (fp != null)
                    {
                        fp.Close();
                        fp.Dispose();
                    }
                }
                catch (System.Exception)
                {
                    err = 1;
                }
            }
            if (err == 0)
                break;
        }
        if (cnt >= 5)
            return -1;
        return len;
    }

    /// <summary>
    /// Reads file "savedata" + num into the start of data. It clamps len to the file length and
    /// returns -1 after five failed opens or reads, as getRecordName does with st = 0.
    /// </summary>
    private int getRecord(GameLib app, int num, sbyte[] data, int len)
    {
        System.IO.FileStream fp = null;
        byte[] udata = null;
        int cnt, cn, size, n, err;
        string fname = "savedata" + num;
        for (cnt = 0; cnt < 5; cnt++)
        {
            err = 0;
            try
            {
                fp = new System.IO.FileStream((mem_path + fname), System.IO.FileMode.Open, System.IO.FileAccess.Read);
                size = (int)fp.Length;
                if (udata != null)
                {
                    udata = null;
                }
                udata = new byte[size];
                cn = 0;
                while (size > 0)
                {
                    n = fp.Read(udata, cn, size);
                    cn += n;
                    size -= n;
                }
            }
            catch (System.Exception)
            {
                err = 1;
            }
            finally
            {
                if (fp != null)
                {
                    fp.Close();
                    fp.Dispose();
                }
            }
            if (err == 0)
                break;
        }
        if (cnt >= 5)
            return -1;
        if (len > udata.Length)
            len = udata.Length;
        System.Buffer.BlockCopy(udata, 0, data, 0, len);
        return len;
    }

    private int java_get_bar_data(GameLib app, int name, sbyte[] buff, int pack, int ofs)
    {
        return 0;
    }

    /// <summary>
    /// Draws a region of texture tex_idx with an opaque white tint, scale 1 and no rotation. The
    /// position is doubled by draw_pos_bai_flg and the source rectangle by draw_cut_bai_flg. Only a
    /// nonzero mode adds the 2D offset plus offwidth/offheight; mode 0 draws at the possibly
    /// doubled raw position. A tex_idx of -1 draws nothing.
    /// </summary>
    private void drawAtPointMapBuff_Write_id(int tex_idx, int x, int y, int wx, int wy, int szx, int szy, int mode)
    {
        if (draw_pos_bai_flg != 0)
        {
            x *= 2;
            y *= 2;
        }
        if (draw_cut_bai_flg != 0)
        {
            wx *= 2;
            wy *= 2;
            szx *= 2;
            szy *= 2;
        }
        if (mode != 0)
        {
            x = x + shared_data.sys_2d_ofs_x + shared_data.offwidth;
            y = y + shared_data.sys_2d_ofs_y + shared_data.offheight;
        }
        if (tex_idx != -1)
        {
            Color gc = new Color(1.0f, 1.0f, 1.0f, 1.0f);
            drawImage(tex_idx, (float)x, (float)y, (float)wx, (float)wy, (float)szx, (float)szy, 1.0f, 1.0f, 0.0f, 0, 0, gc, gc, gc, gc, 0, 0);
        }
    }

    /// <summary>
    /// Doubles the whole rectangle when draw_pos_bai_flg is set, adds the 2D offset after the
    /// doubling, and passes the result on to drawRect.
    /// </summary>
    private void _drawRect(int x, int y, int sx, int sy)
    {
        if (draw_pos_bai_flg != 0)
        {
            x *= 2;
            y *= 2;
            sx *= 2;
            sy *= 2;
        }
        x += shared_data.sys_2d_ofs_x;
        y += shared_data.sys_2d_ofs_y;
        drawRect(x, y, sx, sy);
    }
    sbyte[] img_load_type = new sbyte[256];	// one for each image slot of all_img

    /// <summary>
    /// Releases the texture in all_img slot num with the delete call that matches how it was
    /// loaded: deleteTexture2 for PNG loads marked 1 in img_load_type, otherwise deleteTexture. It
    /// then marks the slot empty with -1 and requests a resource unload. An already empty slot does
    /// nothing, so the loaders can call this before every load.
    /// </summary>
    private void Iimage_free(int num)
    {
        if (shared_data.all_img[num] != -1)
        {
            if (img_load_type[num] == 1)
            {
                deleteTexture2(shared_data.all_img[num]);
            }
            else
            {
                deleteTexture(shared_data.all_img[num]);
            }
            shared_data.all_img[num] = -1;
            img_load_type[num] = 0;
            GSYS.res_unload_req_flg = 1;
        }

    }

    private void spr_req_font_set(int no)
    {

    }

    private void set_tex_pofs(float _pofs)
    {
        this.pofs = _pofs;
    }

    private void tex_req_start(int num)
    {

    }

    private void tex_req_end()
    {

    }

    private void java_image_ptn_set_sub(GameLib app, int name, int imgIdx, short[] ptnTbl, int ptnIdx, int num, int pal, int pat_cnt, int cen_flg)
    {
    }

    /// <summary>
    /// Builds a texture from size bytes of an in-memory image buffer into slot imgIdx and returns
    /// the new handle, which is also stored in all_img. The slot's img_load_type stays 0 after
    /// Iimage_free, so a later free uses deleteTexture. size must not exceed buf.Length, or
    /// BlockCopy throws.
    /// </summary>
    private int java_image_set(sbyte[] buf, int imgIdx, int size)
    {
        Iimage_free(imgIdx);
        byte[] bbuf = new byte[size];
        System.Buffer.BlockCopy(buf, 0, bbuf, 0, size);
        shared_data.all_img[imgIdx] = makeTexture(imgIdx, bbuf, 1);
        return shared_data.all_img[imgIdx];
    }

    /// <summary>
    /// Texture handle -1 means no texture, and the width is then reported as 0 instead of querying
    /// it.
    /// </summary>
    private int Iget_image_width(int no)
    {
        if (no != -1)
        {
            return tex_getWidth(no);
        }
        return 0;
    }

    private int Iget_image_height(int no)
    {
        if (no != -1)
        {
            return tex_getHeight(no);
        }
        return 0;
    }

    /// <summary>
    /// Draws texture no at a position that is doubled, then shifted by the 2D offset. A cutx of -1
    /// means the whole texture: the cut origin becomes 0,0 and the size comes from the texture,
    /// ignoring the cuty, sizex and sizey arguments. The cut doubling runs afterwards, so
    /// whole-texture sizes are doubled too. zoomx and zoomy are percentages, so 100 draws at 1.0
    /// and 50 at 0.5. No rotation is applied.
    /// </summary>
    private void SprReq(int no, int x, int y, int cutx, int cuty, int sizex, int sizey, int cenx, int ceny, int zoomx, int zoomy, int turn, int pri, int flg)
    {
        if (draw_pos_bai_flg != 0)
        {
            x *= 2;
            y *= 2;
        }
        x += shared_data.sys_2d_ofs_x;
        y += shared_data.sys_2d_ofs_y;
        if (no != -1)
        {
            if (cutx == -1)
            {
                cutx = 0;
                cuty = 0;
                sizex = tex_getWidth(no);
                sizey = tex_getHeight(no);
            }
            if (draw_cut_bai_flg != 0)
            {
                cutx *= 2;
                cuty *= 2;
                sizex *= 2;
                sizey *= 2;
                cenx *= 2;
                ceny *= 2;
            }
            Color gc = new Color(1.0f, 1.0f, 1.0f, 1.0f);
            drawImage(no, (float)x, (float)y, (float)cutx, (float)cuty, (float)sizex, (float)sizey, zoomx / 100.0f, zoomy / 100.0f, (float)0, 0, 0, gc, gc, gc, gc, 0, shared_data.sprite_hanten_flg);
        }
    }

    /// <summary>
    /// Like SprReq, but tints and rotates. rgb_alpha is a brightness percentage applied equally to
    /// red, green and blue, and alpha is an opacity percentage: rgb_alpha 50 with alpha 100 gives
    /// color (0.5, 0.5, 0.5, 1). The sprite turns by turn around the center of its cut size,
    /// measured after doubling.
    /// </summary>
    private void SprReqSub(int no, int x, int y, int cutx, int cuty, int sizex, int sizey, int cenx, int ceny, int zoomx, int zoomy, int turn, int pri, int flg, int alpha, int rgb_alpha)
    {
        if (draw_pos_bai_flg != 0)
        {
            x *= 2;
            y *= 2;
        }
        x += shared_data.sys_2d_ofs_x;
        y += shared_data.sys_2d_ofs_y;
        if (no != -1)
        {
            if (cutx == -1)
            {
                cutx = 0;
                cuty = 0;
                sizex = tex_getWidth(no);
                sizey = tex_getHeight(no);
            }
            if (draw_cut_bai_flg != 0)
            {
                cutx *= 2;
                cuty *= 2;
                sizex *= 2;
                sizey *= 2;
                cenx *= 2;
                ceny *= 2;
            }
            Color gc;
            float a = 1.0f, r = 1.0f, g = 1.0f, b = 1.0f;
            if (rgb_alpha != 100)
            {
                float n = (float)rgb_alpha / 100.0f;
                r = g = b = n;
            }
            if (alpha != 100)
            {
                a = (float)alpha / 100.0f;
            }
            // Maps flg before drawing. 0x1000 is replaced by KEY_DIR_2. 0x2000 keeps its value but
            // forces the color to 0.3 gray, overriding rgb_alpha. Any other value becomes 0.
            if (flg == 0x1000)
            {
                flg = KEY_DIR_2;
            }
            else if (flg == 0x2000)
            {
                float n = 0.3f;
                r = g = b = n;
            }
            else
            {
                flg = 0;
            }
            gc = new Color(r, g, b, a);
            drawImage(no, (float)x, (float)y, (float)cutx, (float)cuty, (float)sizex, (float)sizey, zoomx / 100.0f, zoomy / 100.0f, turn, sizex / 2, sizey / 2, gc, gc, gc, gc, flg, shared_data.sprite_hanten_flg);
        }
    }

    /// <summary>
    /// Float-zoom variant of SprReqSub: zoomx and zoomy are passed as scale factors, so 1.0 means
    /// normal size.
    /// </summary>
    private void SprReqSubF(int no, int x, int y, int cutx, int cuty, int sizex, int sizey, int cenx, int ceny, float zoomx, float zoomy, int turn, int pri, int flg, int alpha, int rgb_alpha)
    {
        if (draw_pos_bai_flg != 0)
        {
            x *= 2;
            y *= 2;
        }
        x += shared_data.sys_2d_ofs_x;
        y += shared_data.sys_2d_ofs_y;
        if (no != -1)
        {
            if (cutx == -1)
            {
                cutx = 0;
                cuty = 0;
                sizex = tex_getWidth(no);
                sizey = tex_getHeight(no);
            }
            if (draw_cut_bai_flg != 0)
            {
                cutx *= 2;
                cuty *= 2;
                sizex *= 2;
                sizey *= 2;
                cenx *= 2;
                ceny *= 2;
            }
            Color gc;
            float a = 1.0f, r = 1.0f, g = 1.0f, b = 1.0f;
            if (rgb_alpha != 100)
            {
                float n = (float)rgb_alpha / 100.0f;
                r = g = b = n;
            }
            // Here the flg mapping is chained to the alpha test. With any alpha other than 100,
            // flg reaches drawImage unchanged and the 0x2000 gray is not applied; with alpha 100
            // it behaves as in SprReqSub.
            if (alpha != 100)
            {
                a = (float)alpha / 100.0f;
            }
            else if (flg == 0x1000)
            {
                flg = KEY_DIR_2;
            }
            else if (flg == 0x2000)
            {
                float n = 0.3f;
                r = g = b = n;
            }
            else
            {
                flg = 0;
            }
            gc = new Color(r, g, b, a);
            drawImage(no, (float)x, (float)y, (float)cutx, (float)cuty, (float)sizex, (float)sizey, zoomx, zoomy, turn, sizex / 2, sizey / 2, gc, gc, gc, gc, flg, shared_data.sprite_hanten_flg);
        }
    }

    /// <summary>
    /// Tints with a packed color instead of a gray level. Blue is the low byte, green is bits 8 to
    /// 15, and red is the byte at shift KEY_DIR_2, each scaled by 255: a green byte of 0x80 gives
    /// 128 / 255, about 0.502.
    /// </summary>
    private void SprReqSubRGB(int no, int x, int y, int cutx, int cuty, int sizex, int sizey, int cenx, int ceny, float zoomx, float zoomy, int turn, int pri, int flg, int alpha, int rgb)
    {
        if (draw_pos_bai_flg != 0)
        {
            x *= 2;
            y *= 2;
        }
        x += shared_data.sys_2d_ofs_x;
        y += shared_data.sys_2d_ofs_y;
        if (no != -1)
        {
            if (cutx == -1)
            {
                cutx = 0;
                cuty = 0;
                sizex = tex_getWidth(no);
                sizey = tex_getHeight(no);
            }
            if (draw_cut_bai_flg != 0)
            {
                cutx *= 2;
                cuty *= 2;
                sizex *= 2;
                sizey *= 2;
                cenx *= 2;
                ceny *= 2;
            }
            Color gc;
            float a = 1.0f;
            float r = (float)((rgb >> KEY_DIR_2) & 255) / 255.0f;
            float g = (float)((rgb >> 8) & 255) / 255.0f;
            float b = (float)(rgb & 255) / 255.0f;
            // As in SprReqSubF, flg is mapped only when alpha is 100. There is no 0x2000 case, so
            // 0x2000 becomes 0.
            if (alpha != 100)
            {
                a = (float)alpha / 100.0f;
            }
            else if (flg == 0x1000)
            {
                flg = KEY_DIR_2;
            }
            else
            {
                flg = 0;
            }
            gc = new Color(r, g, b, a);
            drawImage(no, (float)x, (float)y, (float)cutx, (float)cuty, (float)sizex, (float)sizey, zoomx, zoomy, turn, sizex / 2, sizey / 2, gc, gc, gc, gc, flg, shared_data.sprite_hanten_flg);
        }
    }

    /// <summary>
    /// Draws with two colors. The first two color arguments of drawImage get gc1, built from
    /// rgb_alpha and alpha, and the last two get gc2, built from rgb_alpha2 and alpha2, giving a
    /// gradient between those corner pairs.
    /// </summary>
    private void SprReqSubGrad(int no, int x, int y, int cutx, int cuty, int sizex, int sizey, int cenx, int ceny, int zoomx, int zoomy, int turn, int pri, int flg, int alpha, int alpha2, int rgb_alpha, int rgb_alpha2)
    {
        if (draw_pos_bai_flg != 0)
        {
            x *= 2;
            y *= 2;
        }
        x += shared_data.sys_2d_ofs_x;
        y += shared_data.sys_2d_ofs_y;
        if (no != -1)
        {
            if (cutx == -1)
            {
                cutx = 0;
                cuty = 0;
                sizex = tex_getWidth(no);
                sizey = tex_getHeight(no);
            }
            if (draw_cut_bai_flg != 0)
            {
                cutx *= 2;
                cuty *= 2;
                sizex *= 2;
                sizey *= 2;
                cenx *= 2;
                ceny *= 2;
            }
            Color gc1, gc2;
            float a1 = 1.0f, a2 = 1.0f, r = 1.0f, g = 1.0f, b = 1.0f;
            float r1, r2, g1, g2, b1, b2;
            r2 = g2 = r1 = g1 = b1 = b2 = r;
            if (rgb_alpha != 100)
            {
                float n = (float)rgb_alpha / 100.0f;
                r2 = g2 = b2 = n;
            }
            if (rgb_alpha2 != 100)
            {
                float n = (float)rgb_alpha2 / 100.0f;
                r1 = g1 = b1 = n;
            }
            // alpha2 is read only when alpha is not 100. With alpha at 100, both ends are fully
            // opaque whatever alpha2 holds, and the flg mapping runs instead.
            if (alpha != 100)
            {
                a1 = (float)alpha / 100.0f;
                a2 = (float)alpha2 / 100.0f;
            }
            else if (flg == 0x1000)
            {
                flg = KEY_DIR_2;
            }
            else if (flg == 0x2000)
            {
                float n = 0.3f;
                r1 = g1 = b1 = n;
                r2 = g2 = b2 = n;
            }
            else
            {
                flg = 0;
            }
            gc1 = new Color(r2, g2, b2, a1);
            gc2 = new Color(r1, g1, b1, a2);
            drawImage(no, (float)x, (float)y, (float)cutx, (float)cuty, (float)sizex, (float)sizey, zoomx / 100.0f, zoomy / 100.0f, turn, sizex / 2, sizey / 2, gc1, gc1, gc2, gc2, flg, shared_data.sprite_hanten_flg);
        }
    }

    /// <summary>
    /// Draws a cut from all_img slot num; num is a slot index, not a texture handle. The low two
    /// bits of gameLibWork.trans_mode choose a rotation in 90-degree steps around the center of the
    /// cut, so 3 gives 270. chr_draw_scale_half_flg 1 scales to 0.5 and 2 scales to 0.3.
    /// </summary>
    private void IdrawImageNumCut(int num, int x, int y, int px, int py, int sx, int sy)
    {
        int rot;
        int ax;
        int ay;
        float size = 1.0f;

        if (draw_pos_bai_flg != 0)
        {
            x *= 2;
            y *= 2;
        }
        if (draw_cut_bai_flg != 0)
        {
            px *= 2;
            py *= 2;
            sx *= 2;
            sy *= 2;
        }
        x += shared_data.sys_2d_ofs_x;
        y += shared_data.sys_2d_ofs_y;

        ax = ay = 0;
        rot = gameLibWork.trans_mode & 3;
        if (rot != 0)
        {
            rot = rot * 90;
            ax = sx / 2;
            ay = sy / 2;
        }
        if (shared_data.all_img[num] != -1)
        {
            Color gc = new Color(1.0f, 1.0f, 1.0f, 1.0f);
            if (chr_draw_scale_half_flg != 0)
            {
                size = 0.5f;
                if (chr_draw_scale_half_flg == 2)
                {
                    size = 0.3f;
                }
            }
            drawImage(shared_data.all_img[num], (float)x, (float)y, (float)px, (float)py, (float)sx, (float)sy, size, size, rot, ax, ay, gc, gc, gc, gc, 0, shared_data.sprite_hanten_flg);
        }
    }

    /// <summary>
    /// Loads an image file into slot imgIdx and, when it succeeds, registers the patterns of ptnTbl
    /// from pattern number ptnIdx on. Each pattern gets four shorts in all_ptn at ptnIdx * 4, which
    /// draw_ptn_sub2 reads as cut x, cut y, width and height, and its all_idx entry is set to
    /// imgIdx. Any exception is swallowed, leaving the slot as Iimage_free left it, -1, unless
    /// makeTexture already stored a handle.
    /// </summary>
    private void java_image_ptn_set_file(GameLib app, string file, int imgIdx, short[] ptnTbl, int ptnIdx, int pal,int cen_flg)
    {
        int j, cp, vl, n;
        int cen;

        cen = shared_data.cut_cen_idx;
        try
        {
            Iimage_free(imgIdx);
            byte[] data = sysFile.fread_buff(file, out n, japan, 0);
            if (n > 0)
            {
                shared_data.all_img[imgIdx] = makeTexture(imgIdx, data, 1);
                // ptnIdx must be between 0 and 1642 for registration. -1 or a null table loads
                // only the image.
                if ((shared_data.all_img[imgIdx] != -1) && (ptnTbl != null) && (ptnIdx != -1) && (ptnIdx < 1643))
                {
                    vl = ptnIdx;
                    cp = ptnIdx * 4;
                    // With cen_flg set, the table holds six shorts per pattern and only the first
                    // four are copied; otherwise it holds four. For example, ptnIdx 10 with eight
                    // shorts and cen_flg 0 sets all_idx[10] and all_idx[11] and fills all_ptn[40]
                    // to all_ptn[47]. With cen_flg set, entries 4, 5, 10 and 11 of a twelve-short
                    // table are skipped.
                    for (n = ptnTbl.Length, j = 0; j < n; j++)
                    {
                        if (cen_flg != 0)
                        {
                            if ((j % 6) == 0)
                                app.all_idx[vl++] = (sbyte)imgIdx;
                            if ((j % 6) < 4)
                                app.all_ptn[cp++] = ptnTbl[j];
                        }
                        else
                        {
                            if ((j % 4) == 0)
                                app.all_idx[vl++] = (sbyte)imgIdx;
                            app.all_ptn[cp++] = ptnTbl[j];
                        }
                    }
                }
            }
        }
        catch (System.Exception)
        {
        }

    }

    /// <summary>
    /// PNG variant of java_image_ptn_set_file with the same pattern registration. It marks the slot
    /// with img_load_type 1 so that Iimage_free releases it with deleteTexture2.
    /// </summary>
    private void java_image_ptn_set_file_png(GameLib app,string file, int imgIdx, short[] ptnTbl, int ptnIdx, int pal, int cen_flg)
    {
        int j, cp, vl, n;
        int cen;

        cen = shared_data.cut_cen_idx;
        try
        {
            Iimage_free(imgIdx);
            if (!japan)
            {
                // When japan is false, a file name starting with "set" first tries the
                // "e"-prefixed name, then falls back to the plain name if that load returns -1;
                // "set01" tries "eset01", then "set01".
                if (file.IndexOf("set") == 0)
                {
                    shared_data.all_img[imgIdx] = makeTexture_png(imgIdx, "e" + file, 1);
                    if (shared_data.all_img[imgIdx] == -1)
                    {
                        shared_data.all_img[imgIdx] = makeTexture_png(imgIdx, file, 1);
                    }
                }
                else
                {
                    shared_data.all_img[imgIdx] = makeTexture_png(imgIdx, file, 1);
                }
            }
            else
            {
                shared_data.all_img[imgIdx] = makeTexture_png(imgIdx, file, 1);
            }
            img_load_type[imgIdx] = 1;
            if ((shared_data.all_img[imgIdx] != -1) && (ptnTbl != null) && (ptnIdx != -1) && (ptnIdx < 1643))
            {
                vl = ptnIdx;
                cp = ptnIdx * 4;
                for (n = ptnTbl.Length, j = 0; j < n; j++)
                {
                    if (cen_flg != 0)
                    {
                        if ((j % 6) == 0)
                            app.all_idx[vl++] = (sbyte)imgIdx;
                        if ((j % 6) < 4)
                            app.all_ptn[cp++] = ptnTbl[j];
                    }
                    else
                    {
                        if ((j % 4) == 0)
                            app.all_idx[vl++] = (sbyte)imgIdx;
                        app.all_ptn[cp++] = ptnTbl[j];
                    }
                }
            }
        }
        catch (System.Exception)
        {
        }

    }

    public string get_data_bundle_name(string fname)
    {
        return null;
    }

    /// <summary>
    /// Builds the BGM bundle path "data00.bin" under sdcard_path when storage_mode is 1 and under
    /// mem_path otherwise.
    /// </summary>
    public string get_bgm_bundle_name()
    {
        string path, name;
        name = string.Format("{0}{1:D2}.bin", "data", 0);

        if (storage_mode == 1)
        {
            path = sdcard_path;
        }
        else
        {
            path = mem_path;
        }
        return path + name;
    }

    public string get_bvoice_bundle_name()
    {
        string path, name;

        // The D2 format pads KEY_DIR_1 to at least two digits, following the same "dataNN.bin"
        // pattern as the BGM bundle.
        name = string.Format("{0}{1:D2}.bin", "data", KEY_DIR_1);
        if (storage_mode == 1)
        {
            path = sdcard_path;
        }
        else
        {
            path = mem_path;
        }
        return path + name;
    }

    private void vib_set()
    {
        gameLibWork.vib_cnt = 1;
    }

    bool drawAtPointMapBuff_Write_id_init()
    {
        return true;
    }

    void drawAtPointMapBuff_Write_id_end()
    {
    }

    private void SprReqSort(int st, int ed)
    {

    }

    private void SprReqTrans(int st, int ed, int mode)
    {

    }

    /// <summary>
    /// Pads str with spaces to keta characters. A keta below 10 pads on the left to right-align;
    /// keta 10 or more pads on the right to width keta % 10. ("ab", 5) gives "   ab" and ("ab", 15)
    /// gives "ab   ". Longer strings are returned unchanged, never cut.
    /// </summary>
    private string StrKeta(GameLib app, string str, int keta)
    {
        int n;
        int sc = 0;

        if (keta >= 10)
        {
            sc = 1;
            keta %= 10;
        }
        for (n = str.Length; n < keta; n++)
        {
            if (sc != 0)
            {
                str += " ";
            }
            else
            {
                str = " " + str;
            }
        }
        return str;
    }

    /// <summary>
    /// Formats num with keta as a digit count, which the code also uses to index num_keta_tbl.
    /// Below 10, num_keta_tbl[keta] is added to the number and the first character of the result is
    /// dropped; with keta 0 nothing is dropped.
    /// </summary>
    string NumKeta(GameLib app, int num, int keta)
    {
        int sc = 0;
        string str;

        if (keta >= 10)
        {
            sc = 1;
            keta %= 10;
        }
        if (sc == 0)
        {
            // For a negative number, the magnitude is formatted with one fewer digit, and its
            // first character is replaced by the minus sign, so the sign takes up one of the keta
            // positions.
            if (num < 0)
            {
                num *= -1;
                keta--;
                str = string.Empty + (num + num_keta_tbl[keta]);
                str = "-" + str.Substring(1);
            }
            else
            {
                str = string.Empty + (num + num_keta_tbl[keta]);
                if (keta != 0)
                {
                    str = str.Substring(1);
                }
            }
        }
        else
        {
            // In the keta >= 10 mode, the text is nums followed by num, cut from index 9 - keta.
            // keta 13 becomes 3 and keeps text from index 6, or from index 7 for a negative num.
            if (num < 0)
            {
                keta--;
            }
            str = nums + num;
            str = str.Substring(9 - keta);
        }
        return str;
    }

    private void key_make(GameLib app)
    {
    }

    /// <summary>
    /// Doubles the position when draw_pos_bai_flg is set, adds the 2D offset, and forwards to the
    /// three-argument drawString.
    /// </summary>
    private void drawString(string str, int x, int y, int pri, int buff_mode)
    {
        if (draw_pos_bai_flg != 0)
        {
            x *= 2;
            y *= 2;
        }
        x += shared_data.sys_2d_ofs_x;
        y += shared_data.sys_2d_ofs_y;
        drawString(str, x, y);
    }

    // The seven image-font textures (slots 70 to 76), Japanese and English. The game's file names
    // are not in the sources: these name the slots, and absent art loads as a blank placeholder.
    string[] texture_tbl = { "font_tex0", "font_tex1", "font_tex2", "font_tex3", "font_tex4", "font_tex5", "font_tex6" };
    string[] e_texture_tbl = { "efont_tex0", "efont_tex1", "efont_tex2", "efont_tex3", "efont_tex4", "efont_tex5", "efont_tex6" };

    /// <summary>
    /// Loads font texture idx into texture slot 70 + idx from the Japanese or English table,
    /// depending on japan, and keeps its handle in sys_tex_font[idx]. idx must be 0 to 6.
    /// </summary>
    public void image_set_tbl(int idx)
    {
        string path;
        if (japan)
        {
            path = texture_tbl[idx];
        }
        else
        {
            path = e_texture_tbl[idx];
        }
        shared_data.sys_tex_font[idx] = makeTexture_png(70 + idx, path, 1);
        return;
    }

    private void app_image_load()
    {
        for (int i = 0; i < 7; i++)
        {
            image_set_tbl(i);
        }
    }

    /// <summary>
    /// Frees all seven font textures with deleteTexture2, which matches the makeTexture_png load in
    /// image_set_tbl, and marks each handle empty with -1.
    /// </summary>
    private void app_image_delate(GameLib app)
    {
        for (int i = 0; i < 7; i++)
        {
            deleteTexture2(shared_data.sys_tex_font[i]);
            shared_data.sys_tex_font[i] = -1;
            GSYS.res_unload_req_flg = 1;
        }

    }

    /// <summary>
    /// Finds the first null entry of tex_tbl among indexes 70 to 197 and builds font texture idx
    /// there with makeTexture. If entries 70 to 72 are taken and 73 is null, the texture goes to
    /// 73. Returns -1 when all 128 entries are in use; the handle should later be released with
    /// FontFree.
    /// </summary>
    private int FontReq(int idx)
    {
        int i, num = -1;

        for (i = 70; i < 70 + 128; i++)
        {
            if (tex_tbl[i] == null)
                break;
        }
        if (i != 70 + 128)
        {
            if (japan)
            {
                num = makeTexture(i, texture_tbl[idx], 1);
            }
            else
            {
                num = makeTexture(i, e_texture_tbl[idx], 1);
            }
        }

        return num;
    }

    private void FontFree(int no)
    {
        deleteTexture(no);
    }

    /// <summary>
    /// Draws pattern img_idx at its registered size, passing size as the zoom percentage and ang as
    /// the rotation. alpha_flg 1 sets the opacity to KEY_DIR_ANA_ALL percent, and alpha_flg 2
    /// passes flg 0x1000, which SprReqSub maps to KEY_DIR_2.
    /// </summary>
    private void drawTex3D_old(GameLib _p_app, int img_idx, int x, int y, int z, int alpha_flg, int size, int ang, int hanten, int pri)
    {
        int i = img_idx * 4;
        int n = _p_app.all_idx[img_idx];
        int alpha = 100;
        int kd = 0;

        if (alpha_flg == 1)
            alpha = KEY_DIR_ANA_ALL;
        if (alpha_flg == 2)
            kd = 0x1000;
        // The mirror flag is set only around this one draw and cleared to 0 afterwards rather than
        // restored, so a flag that was already 1 before the call ends up 0.
        if (hanten != 0)
        {
            shared_data.sprite_hanten_flg = 1;
        }
        draw_ptn_sub2(_p_app, img_idx,
            x, y,
            size, size,
            kd,
            alpha, 100,
            0, 0, 0, 0, ang, pri);

        if (hanten != 0)
        {
            shared_data.sprite_hanten_flg = 0;
        }
    }

    /// <summary>
    /// Resolves pattern ptn to its image slot through all_idx and skips drawing when that slot is
    /// empty. It reads the pattern's four-short cut rectangle at all_ptn[ptn * 4], so pattern 5
    /// uses entries 20 to 23, adds ofx, ofy, ofw and ofh to grow or shift the cut, and draws with
    /// SprReqSub. zoomx and zoomy stay percentages because p is 1.
    /// </summary>
    private void draw_ptn_sub2(GameLib _p_app,
        int ptn, int x, int y,
        int zoomx, int zoomy,
        int flg, int alpha, int rgb_alpha,
        int ofx, int ofy, int ofw, int ofh, int deg, int pri)
    {
        int i, n, o, s, t, p;
        int k = _p_app.all_idx[ptn];
        if (shared_data.all_img[k] != -1)
        {
            i = ptn * 4;
            p = 1;
            s = _p_app.all_ptn[i] + ofx;
            t = _p_app.all_ptn[i + 1] + ofy;
            o = _p_app.all_ptn[i + 2] + ofw;
            n = _p_app.all_ptn[i + 3] + ofh;
            SprReqSub(shared_data.all_img[k], x, y, s, t, o, n, 0, 0, zoomx * p, zoomy * p, deg, pri, flg, alpha, rgb_alpha);
        }
    }

    /// <summary>
    /// Float-zoom twin of draw_ptn_sub2. It routes to SprReqSubF, so zoomx and zoomy are scale
    /// factors rather than percentages.
    /// </summary>
    private void draw_ptn_sub2f(GameLib _p_app,
        int ptn, int x, int y,
        float zoomx, float zoomy,
        int flg, int alpha, int rgb_alpha,
        int ofx, int ofy, int ofw, int ofh, int deg, int pri)
    {
        int i, n, o, s, t, p;
        int k = _p_app.all_idx[ptn];
        if (shared_data.all_img[k] != -1)
        {
            i = ptn * 4;
            p = 1;
            s = _p_app.all_ptn[i] + ofx;
            t = _p_app.all_ptn[i + 1] + ofy;
            o = _p_app.all_ptn[i + 2] + ofw;
            n = _p_app.all_ptn[i + 3] + ofh;
            SprReqSubF(shared_data.all_img[k], x, y, s, t, o, n, 0, 0, zoomx, zoomy, deg, pri, flg, alpha, rgb_alpha);
        }
    }

    /// <summary>
    /// Draws pattern ptn with its cut width and height shortened so the sprite ends at the right
    /// and bottom edges of the clip box cx, cy, cwh, cht, given in the same coordinates as x and y.
    /// The cut origin never moves. For example, x = 100 with width 64 and a clip box at cx = 80
    /// with cwh = 50 first becomes cx = 100, cwh = 30, so the width drops to 130 - 100 = 30.
    /// Rotation and priority are passed as 0.
    /// </summary>
    private void draw_ptn_clip(GameLib _p_app, int ptn, int x, int y,
        int zoomx, int zoomy, int flg, int alpha, int rgb_alpha, int cx, int cy, int cwh, int cht)
    {
        int i, n, o, s, t, p;
        int k = _p_app.all_idx[ptn];
        if (shared_data.all_img[k] != -1)
        {
            // Pulling a clip edge that starts before x in to x, and shrinking its size by the same
            // amount, keeps the clip's right or bottom edge fixed for the comparisons below.
            if (cx < x)
            {
                cwh -= (x - cx);
                cx = x;
            }
            if (cy < y)
            {
                cht -= (y - cy);
                cy = y;
            }
            i = ptn * 4;
            p = 1;
            s = _p_app.all_ptn[i + 0];
            t = _p_app.all_ptn[i + 1];
            o = _p_app.all_ptn[i + 2];
            n = _p_app.all_ptn[i + 3];
            if ((cx + cwh) < (x + o))
                o = (cx + cwh) - x;
            if ((cy + cht) < (y + n))
                n = (cy + cht) - y;
            SprReqSub(shared_data.all_img[k], x, y, s, t, o, n, 0, 0, zoomx * p, zoomy * p, 0, 0, flg, alpha, rgb_alpha);
        }
    }

    /// <summary>
    /// Float rectangle helper: doubles all four values when draw_pos_bai_flg is set, adds the 2D
    /// offset, and fills with the current req_col2 color through the five-argument drawRect.
    /// </summary>
    private void drawRect(float x, float y, float w, float h)
    {
        if (draw_pos_bai_flg != 0)
        {
            x *= 2;
            y *= 2;
            w *= 2;
            h *= 2;
        }
        x += shared_data.sys_2d_ofs_x;
        y += shared_data.sys_2d_ofs_y;
        drawRect(x, y, w, h, req_col2);
    }

    /// <summary>
    /// Reads a little-endian 16-bit value at pos. Bytes 0x34, 0x12 give 0x1234, and 0xff, 0xff give
    /// 0xffff, which wraps to -1 in the short cast.
    /// </summary>
    short get_s_data_buff(byte[] buff, int pos)
    {
        return (short)(((buff[pos]) & 0xff) + ((buff[pos + 1]) << 8));
    }

    /// <summary>
    /// Stores the low 16 bits of data at pos, low byte first. Higher bits are dropped, so it
    /// matches get_s_data_buff.
    /// </summary>
    void set_s_data_buff(int data, byte[] buff, int pos)
    {
        for (int i = 0; i < 2; i++)
        {
            buff[pos + i] = (byte)((data >> (i * 8)) & 0xff);
        }
        return;
    }

    /// <summary>
    /// Combines four bytes starting at pos, low byte first. The first two are shifted by 0 and 8,
    /// the third by KEY_DIR_2 and the fourth by KEY_DIR_10.
    /// </summary>
    int get_i_data_buff(byte[] buff, int pos)
    {
        return (int)((buff[pos]) & 0xff) + (int)(((buff[pos + 1]) & 0xff) << 8) + (int)(((buff[pos + 2]) & 0xff) << KEY_DIR_2) + (int)((buff[pos + 3]) << KEY_DIR_10);
    }

    /// <summary>
    /// Stores all 32 bits of data at pos as four bytes, low byte first; pos + 3 must lie inside
    /// buff.
    /// </summary>
    void set_i_data_buff(int data, byte[] buff, int pos)
    {
        for (int i = 0; i < 4; i++)
        {
            buff[pos + i] = (byte)((data >> (i * 8)) & 0xff);
        }
        return;
    }

    /// <summary>
    /// Converts degrees to radians through double precision, so 180 gives pi rounded to float.
    /// </summary>
    float toRadians(float f)
    {

        return (float)(f * System.Math.PI / 180.0);
    }

    /// <summary>
    /// Returns the magnitude of num. int.MinValue has no positive counterpart, so negating it
    /// overflows and, in an unchecked context, it comes back unchanged.
    /// </summary>
    private int j_abs(int num)
    {
        if (num < 0) num *= -1;
        return num;
    }

}
