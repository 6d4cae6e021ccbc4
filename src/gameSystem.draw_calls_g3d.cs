/*
 * Queues 2D draw requests (lines, filled quads and triangles, images and text glyphs) into the
 * shared per-slot arrays req_vert, req_col, req_vcnt and req_flg at index req_cnt; each call fills
 * one slot and then advances req_cnt. Lines and glyphs are clipped against the rectangle kept in
 * clip_x/y/w/h, which setClip sets and setClipPush/setClipPop save and restore like a stack. Text
 * is queued in two stages: draw_dynamic_str_tex reserves a slot and records a screen rectangle in
 * font_str_req_dict, and dynamic_font_pos_recalc later fills that slot's vertices and UVs from the
 * font and clears the dictionary. 3D drawing is bracketed by draw3d_start and draw3d_end, which
 * both call req_flush(1); in between, g3d_req moves objects onto cam_layer, whose camera renders
 * only that layer.
 */
using System;
using UnityEngine;



public partial class gameSystem{
	// Fields first used in this file (their declarations were missing).
	public bool cam_shake_flg;
	/// <summary>
	/// Count of remaining weak-shake steps; shake_cam_chk decrements it only while cam_shake_flg is
	/// false.
	/// </summary>
	int cam_shake_time2;
	/// <summary>
	/// Clip rectangle: written by setClip/setClip2, read by drawLine and copied into each queued
	/// glyph at queue time.
	/// </summary>
	int clip_h;
	int clip_w;
	int clip_x;
	int clip_y;
	/// <summary>
	/// Set by req_end to cam_layer minus one, but never below the value of cam_layer when that is 0
	/// or 1.
	/// </summary>
	int end_cam_layer;
	int font_size;
	/// <summary>
	/// Current color used by the fill, line and string calls that take no color; set by setColor.
	/// </summary>
	Color req_col2;


	
	/// <summary>
	/// Builds an axis-aligned quad of length w and thickness h starting at (x0,y0), then rotates it
	/// about its start so it points at (x1,y1).
	/// </summary>
	void drawLine(float x0, float y0, float x1, float y1, Color col, float h, int flg){
		x0 = x0;
		x1 = x1;
		
		// Centers the thickness on the line. For h=1 there is no shift; for h=3 the quad starts
		// one pixel higher.
		y0 -= h/2 - 0.5f;
		y1 -= h/2 - 0.5f;
		
		int i;
		
		// Length is the endpoint distance plus 1.4. For example, (0,0)-(3,4) gives 5 + 1.4 = 6.4.
		float w = (float)Math.Sqrt((x1-x0)*(x1-x0)+(y1-y0)*(y1-y0)) + 1.4f;
		float a;
			float xx,yy;
		
		// Angle in degrees with y negated, because screen y grows downward. For (0,0)-(3,4) this
		// is atan2(-4,3), about -53.13.
		a = (float)(Math.Atan2(y0-y1,x1-x0)*180/Math.PI);
		// クリッピング
		if ( clip_enable_flg ){
			// Trims the unrotated box before rotation. A box starting left of clip_x loses the
			// overlap from its length. If the width or height ends up zero or less, nothing is
			// queued and req_cnt is unchanged.
			if ( x0 < clip_x  ){
				w -= ( clip_x - x0 );
				x0 = clip_x;
			}
			if ( y0 < clip_y ){
				h -= ( clip_y - y0 );
				y0 = clip_y;
			}
			if ( x0 + w > clip_x + clip_w ){
				w = clip_x + clip_w - x0 ;
			}
			if ( y0 + h > clip_y + clip_h ){
				h = clip_y + clip_h - y0;
			}
			if ( w <= 0 || h <= 0 ){
				return;
			}
		}
		xx = x0 + w;
		yy = y0 + h;
		
		
		set_vert( req_vert[req_cnt], x0,y0,xx,y0,xx,yy,x0,yy );
		if ( a != 0 ){
			// Pivot is the start point, half a pixel in, at the vertical middle of the quad.
			roll_vert( req_vert[req_cnt], a, x0 + 0.5f , y0 + h/2 );
		}
		for ( i = 0; i < 4; i++ ){
			req_col[req_cnt][i] = col;
		}
		req_vcnt[req_cnt] = 4;
		req_flg[req_cnt] = flg | 0;
		req_cnt++;
		
	}
	void drawLine(float x0, float y0, float x1, float y1, Color col){
		// Thickness 1, flags 0.
		drawLine( x0,y0,x1,y1,col,1,0 );
	}
	
	/// <summary>
	/// Clamps the rectangle to the screen area starting at (-screen_ofx,-screen_ofy). Moving the
	/// left edge right shrinks the width by the same amount. Example: screen_ofx=10, x=-15, sx=100
	/// gives x=-10, sx=95.
	/// </summary>
	void setClip(int x, int y, int sx, int sy){

		if ( x < -screen_ofx ){
			sx = sx + (x - (-screen_ofx));
			x = -screen_ofx;
		}
		if ( y < -screen_ofy ){
			sy = sy + (y - (-screen_ofy));
			y = -screen_ofy;
		}
		if ( x + sx > screen_width ){
			sx = screen_width - x;
		}
		if ( y + sy > screen_height ){
			sy = screen_height - y;
		}
		clip_x = x;
		clip_y = y;
		clip_w = sx;
		clip_h = sy;
	}
	/// <summary>
	/// Stores the rectangle as given, with no clamping to the screen.
	/// </summary>
	void setClip2(int x, int y, int sx, int sy){
		
		clip_x = x;
		clip_y = y;
		clip_w = sx;
		clip_h = sy;
	}
	
	/// <summary>
	/// Each push must be matched by a later pop; nothing checks the bounds of save_clip.
	/// </summary>
	void setClipPush(){
		save_clip[save_clip_idx][0] = clip_x;
		save_clip[save_clip_idx][1] = clip_y;
		save_clip[save_clip_idx][2] = clip_w;
		save_clip[save_clip_idx][3] = clip_h;
		save_clip_idx ++;
	}
	
	/// <summary>
	/// Restores through setClip, so the saved rectangle is clamped again against the current screen
	/// size.
	/// </summary>
	void setClipPop(){
		save_clip_idx --;
		setClip( save_clip[save_clip_idx][0], save_clip[save_clip_idx][1], save_clip[save_clip_idx][2], save_clip[save_clip_idx][3] );
	}

	public void req_end(){
		int layer;

		layer = cam_layer;
		if ( layer > 1 ){
			layer--;
		}
		end_cam_layer = layer;
	}

	public ItweenCamera GetItweenCamera(){
		return iCamera;
	}

	public void HitCameraReq()
	{
		iCamera.HitMove();
	}

	/// <summary>
	/// Green comes from bits 8–15, blue from bits 0–7, red from the byte at shift KEY_DIR_2; alpha
	/// is 1.
	/// </summary>
	void setColor( int rgb ){
		req_col2 = new Color( ((rgb>>KEY_DIR_2) & 0xff)/255f,((rgb>>8) & 0xff)/255f,(rgb & 0xff)/255f, 1.0f );
	}
	/// <summary>
	/// Same channel layout; a is 0–255.
	/// </summary>
	void setColor( int rgb,int a ){
		req_col2 = new Color( ((rgb>>KEY_DIR_2) & 0xff)/255f,((rgb>>8) & 0xff)/255f,(rgb & 0xff)/255f, a/255.0f );
	}


	/// <summary>
	/// Numbers from 200 up select entry num-200 of all_ptn, which holds four ints per entry: u, v,
	/// width, height. Example: 203 reads width at all_ptn[14]. Lower numbers are texture numbers.
	/// </summary>
	int ptn_getWidth( int num ){
		if ( num >= 200 ){
			num -= 200;
			return gameLibWork.all_ptn[num*4+2];
		}
		return tex_getWidth( num );
	}
	int ptn_getHeight( int num ){
		if ( num >= 200 ){
			num -= 200;
			return gameLibWork.all_ptn[num*4+3];
		}
		return tex_getHeight( num );
	}

	/// <summary>
	/// Pattern entries draw a sub-rectangle of the texture found through all_idx and
	/// shared_data.all_img; texture numbers draw the whole texture from UV origin 0. rgb_alpha
	/// scales all three channels equally and alpha sets transparency; all four corners get the same
	/// color.
	/// </summary>
	void _drawImage_f( int num, int x, int y, float perx, float pery, float alpha, float rgb_alpha ){
		int tex_no;
		float w,h,ux,uy;
		if ( num >= 200 ){
			num -= 200;
			tex_no = shared_data.all_img[gameLibWork.all_idx[num]];
			
			w = gameLibWork.all_ptn[num*4+2];
			h = gameLibWork.all_ptn[num*4+3];
			ux = gameLibWork.all_ptn[num*4+0];
			uy = gameLibWork.all_ptn[num*4+1];
		}else{
			tex_no = num;
			w = ptn_getWidth(num);
			h = ptn_getHeight(num);
			ux = 0;
			uy = 0;
		}
		Color col;

		col = new Color( rgb_alpha,rgb_alpha,rgb_alpha,alpha );

		drawImage( tex_no, x, y, ux, uy, w, h, perx,pery, 0,0,0, col,col,col,col, 0,0 );
	}
	/// <summary>
	/// Integer percentages: 100 means 1.0, so perx=50 halves the width.
	/// </summary>
	void _drawImage( int num, int x, int y, int perx, int pery, int alpha, int rgb_alpha ){
		_drawImage_f( num, x, y, perx/100.0f, pery/100.0f, alpha/100.0f,rgb_alpha/100.0f );
	}
	void _drawImage( int num, int x, int y, int perx, int pery ){
		_drawImage( num, x, y, perx, pery, 100,100 );
	}
	void _drawImage( int num, int x, int y ){
		_drawImage( num, x, y, 100,100 );
	}
	/// <summary>
	/// Centers horizontally only; y stays the top edge.
	/// </summary>
	void _drawImageCenter( int num, int x, int y ){
		x -= ptn_getWidth( num )/2;
		_drawImage( num, x, y );
	}
	void fillRect( int x, int y, int w, int h,int flg ){
		
		fillRect( x,y,w,h, flg,req_col2,req_col2,req_col2,req_col2 );
		return;
	}
	void __fillRect( int x, int y, int w, int h ){
		fillRect( x,y,w,h, 0 );
	}
	/// <summary>
	/// alpha is a percentage from 0 to 100; RGB comes from req_col2.
	/// </summary>
	void fillRect_half( int x, int y, int w, int h, int alpha ){
		Color col;
		col = new Color( req_col2.r,req_col2.g,req_col2.b, alpha/100.0f );
		fillRect( x,y,w,h, 0, col,col,col,col );
	}
	/// <summary>
	/// Unlike fillRect_half, alpha here is 0–255. Additive blend sets flag 0x10; every other blend
	/// gives 0.
	/// </summary>
	void fillRect_halfRGB( int x, int y, int w,int h, int rgb, int  alpha , int blend ){
		float r,g,b,a;
		Color col;
		int flg = 0;
		r = ((rgb>>KEY_DIR_2) & 0xff)/255.0f;
		g = ((rgb>>8) & 0xff)/255.0f;
		b = ((rgb) & 0xff)/255.0f;
		a = alpha/255.0f;
		col = new Color( r,g,b,a );
		if ( blend == Glb.Def.SPR_BLEND_ADD ){
			flg = 0x10;
		}
		fillRect( x,y,w,h, flg, col,col,col,col );
	}
	/// <summary>
	/// Alphas are percentages. For SPR_BLEND_YOKO, both vec values pass the corner colors in the
	/// order col, col2, col2, col. Otherwise vec 0 passes col, col, col2, col2, and any other vec
	/// passes col, col2, col2, col.
	/// </summary>
	void fill_gradation( int x, int y, int w,int h, int rgb0, int rgb1, int  alpha0, int alpha1, int blend, int vec ){
		// vec 0:縦方向
		float r,g,b,a;
		Color col,col2;
		int flg = 0;
		
		r = ((rgb0>>KEY_DIR_2) & 0xff)/255.0f;
		g = ((rgb0>>8) & 0xff)/255.0f;
		b = ((rgb0) & 0xff)/255.0f;
		a = alpha0/100f;
		col = new Color( r,g,b,a );

		r = ((rgb1>>KEY_DIR_2) & 0xff)/255.0f;
		g = ((rgb1>>8) & 0xff)/255.0f;
		b = ((rgb1) & 0xff)/255.0f;
		a = alpha1/100.0f;
		col2 = new Color( r,g,b,a );
		if ( blend == Glb.Def.SPR_BLEND_ADD ){
			flg = 0x10;
		}
		if ( blend == Glb.Def.SPR_BLEND_YOKO ){
			if ( vec == 0 ){
				fillRect( x,y,w,h, flg, col,col2,col2,col );
			}else{
				fillRect( x,y,w,h, flg, col,col2,col2,col );
			}
		}else{
			if ( vec == 0 ){
				fillRect( x,y,w,h, flg, col,col, col2,col2 );
			}else{
				fillRect( x,y,w,h, flg, col,col2, col2,col );
			}
		}
	}
	void drawRect( int x, int y, int w, int h ){
		drawRect( x,y,w,h,req_col2 );
	}
	void drawLine( int x0, int y0, int x1, int y1 ){
		drawLine( x0,y0,x1,y1,req_col2 );
	}
	/// <summary>
	/// Inclusive length: x=10, w=5 draws pixels 10 through 14.
	/// </summary>
	void drawLineWidth( int x, int y, int w ){
		drawLine( x,y, x+w-1,y );
	}
	void drawLineHeight( int x, int y, int h ){
		drawLine( x,y, x,y+h-1 );
	}
	void font_init(){
		set_font_type( 0 );
	}
	/// <summary>
	/// Type 0 uses KEY_DIR_6 for Japanese and KEY_DIR_5 otherwise; type 1 uses 14 for both. Any
	/// other type leaves font_size unchanged.
	/// </summary>
	void set_font_type( int type ){
		switch( type ){
			case 0: // 大
				if ( gameSystem.japan ){
					font_size = KEY_DIR_6;
				}else{
					font_size = KEY_DIR_5;
				}
				break;
			case 1: // 小
				if ( gameSystem.japan ){
					font_size = ( 14 );
				}else{
					font_size = ( 14 );
				}
				break;
		}
	}
	// 英語のみ
	void set_font_type_eng( int size ){
		if ( gameSystem.japan == false ){
			font_size = size;
		}
	}
	/// <summary>
	/// Non-Japanese text gets one size smaller.
	/// </summary>
	void set_font_type2( int size ){
		if ( gameSystem.japan ){
			font_size = size;
		}else{
			font_size = size - 1;
		}
	}
	/// <summary>
	/// Keeps at most moji_max characters and draws them only when write_flg is set. Returns x
	/// advanced by the kept part's width. Example: "ABCDE" with moji_max 3 keeps "ABC". A null
	/// string returns 0, not x; an empty result, including moji_max of 0 or less, returns x
	/// unchanged.
	/// </summary>
	int drawString_sub( string str, int x, int y, bool write_flg, int moji_max ){
		string draw_str = string.Empty;
		int cnt = 0;
		int i;
		Color req_col;
		
		req_col = req_col2;
		if ( str == null ){
			return 0;
		}
		for ( i = 0; i < str.Length; i++ ){
			char c = str[i];
			if ( cnt < moji_max ){
				draw_str += c;
				cnt++;
			}
			if ( cnt >= moji_max ){
				break;
			}
		}
		if ( draw_str != string.Empty ){
			if ( write_flg ){
				drawString_wt( draw_str, x, y );
			}
			x += str_getWidth( draw_str );
		}
		// Restores the color so calls made while drawing cannot leave req_col2 changed.
		req_col2 = req_col;
		return x;
	}
	void drawString( string str, int x, int y ){
		// Limit of 255 characters.
		drawString_sub( str,x,y , true, 255 );
	}
	void drawString_wt( string str, int x, int y ){
		tex_font_req( str, x, y, req_col2 );
	}
	void _drawStringCenter( string str, int x, int y ){
		// Centers on the full string's width.
		x -= str_getWidth( str )/2;
		drawString( str, x, y );
	}
	void drawStringRight( string str, int x, int y ){
		x -= str_getWidth( str );
		drawString( str, x, y );
	}
	/// <summary>
	/// Computes one glyph's rectangle from CharacterInfo.vert: left = x + rr.x*sx, top = y -
	/// rr.y*sx, right = left + rr.width*sx, bottom = top - rr.height*sy. Records it with the
	/// current clip under slot req_cnt and reserves that slot. Dictionary.Add throws if the slot is
	/// already a key, so the dictionary must be cleared before req_cnt reuses numbers.
	/// </summary>
	void draw_dynamic_str_tex( int tno, float x, float y, float sx, float sy, Color col, int flg, CharacterInfo cinfo,int font_idx ){
		float vx1,vy1;
		float vx2 = cinfo.vert.x;
		float vy2 = cinfo.vert.y;
		float vsx  = cinfo.width;
		
		float vsy = 30;
		x -= draw_pofs;
		y -= draw_pofs;
		vsx += draw_pofs;
		vsy += draw_pofs;
		
		Rect rr = cinfo.vert;
		
		x += (rr.x * sx);
		y -= (rr.y * sx);
		vx1 = x + (rr.width * sx);
		vy1 = y - (rr.height * sy);
		
		
		FontStrReqPos font_str_req = new FontStrReqPos();
		font_str_req.x = x;
		font_str_req.y = y;
		font_str_req.r = vx1;
		font_str_req.b = vy1;
		font_str_req.col = col;
		font_str_req.flg = flg;
		font_str_req.str = ((char)cinfo.index).ToString();
		font_str_req.cx = clip_x;
		font_str_req.cy = clip_y;
		font_str_req.cw = clip_w;
		font_str_req.ch = clip_h;
		font_str_req.font_idx = font_idx;
		font_str_req_dict.Add( req_cnt, font_str_req );
		req_cnt++;
	}
	/// <summary>
	/// When font_render_flg is 0, first asks each font to rasterize every queued character so
	/// GetCharacterInfo can find it. Then fills each reserved slot: edges outside the stored clip
	/// are moved in, and the trimmed pixels are converted to UV by dividing by the texture size.
	/// Example: x=5, cx=10 trims 5 pixels, which is 5/256 of a 256-wide texture. Glyphs the font
	/// cannot supply leave their slot unfilled.
	/// </summary>
	void dynamic_font_pos_recalc(){
		if ( font_render_flg == 0 ){
			foreach( FontStrReqPos font_req in font_str_req_dict.Values ){
				tex_font_res[font_req.font_idx].RequestCharactersInTexture( font_req.str );
			}
		}
		foreach( int i in font_str_req_dict.Keys ){
			FontStrReqPos font_str_req = font_str_req_dict[i];
			CharacterInfo cinfo;
			if( tex_font_res[font_str_req.font_idx].GetCharacterInfo( font_str_req.str[0], out cinfo ) ){
				Rect rr = cinfo.uv;
				float ho = 0.5f;
				float uv_lx = 0;
				float uv_rx = 0;
				float uv_ty = 0;
				float uv_by = 0;
				// クリッピング
				if ( font_str_req.x < font_str_req.cx ){
					uv_lx = font_str_req.cx - font_str_req.x;
					font_str_req.x = font_str_req.cx;
				}
				if ( font_str_req.y < font_str_req.cy ){
					uv_ty = font_str_req.cy - font_str_req.y;
					font_str_req.y = font_str_req.cy;
				}
				if ( font_str_req.r > font_str_req.cx + font_str_req.cw ){
					uv_rx = font_str_req.r - (font_str_req.cx + font_str_req.cw);
					font_str_req.r = font_str_req.cx + font_str_req.cw;
				}
				if ( font_str_req.b > font_str_req.cy + font_str_req.ch ){
					uv_by = font_str_req.b - (font_str_req.cy + font_str_req.ch);
					font_str_req.b = font_str_req.cy + font_str_req.ch;
				}
				// Font textures are numbered 199 plus font_idx.
				int tno = 199 + font_str_req.font_idx;
				req_tno[i] = tno;
				
				// 頂点をセット
				set_vert( req_vert[i], 
						  font_str_req.x, font_str_req.y, 
						  font_str_req.r, font_str_req.y, 
						  font_str_req.r, font_str_req.b+ho, 
						  font_str_req.x, font_str_req.b+ho 
						  );
				// Flipped glyphs have their UV axes swapped, so horizontal trims divide by texture
				// height and vertical trims by width.
				if ( cinfo.flipped ){
					// 反転
					ho /= tex_width[tno];
					if ( uv_lx != 0 ){
						uv_lx /= tex_height[tno];
					}
					if ( uv_ty != 0 ){
						uv_ty /= tex_width[tno];
					}
					if ( uv_rx != 0 ){
						uv_rx /= tex_height[tno];
					}
					if ( uv_by != 0 ){
						uv_by /= tex_width[tno];
					}
					req_uv[i][0] = new Vector2( rr.x + rr.width - uv_ty,rr.y - uv_lx );
					req_uv[i][1] = new Vector2( rr.x + rr.width - uv_ty,rr.y + rr.height + uv_rx );
					req_uv[i][2] = new Vector2( rr.x - ho+uv_by,      rr.y + rr.height + uv_rx );
					req_uv[i][3] = new Vector2( rr.x - ho+uv_by,      rr.y - uv_lx);
				}else{
					ho /= tex_height[tno];
					if ( uv_lx != 0 ){
						uv_lx /= tex_width[tno];
					}
					if ( uv_ty != 0 ){
						uv_ty /= tex_height[tno];
					}
					if ( uv_rx != 0 ){
						uv_rx /= tex_width[tno];
					}
					if ( uv_by != 0 ){
						uv_by /= tex_height[tno];
					}
					req_uv[i][0] = new Vector2( rr.x +uv_lx,            rr.y + rr.height +uv_ty );
					req_uv[i][1] = new Vector2( rr.x + rr.width -uv_rx, rr.y + rr.height +uv_ty );
					req_uv[i][2] = new Vector2( rr.x + rr.width -uv_rx, rr.y + ho -uv_by  );
					req_uv[i][3] = new Vector2( rr.x +uv_lx,            rr.y + ho -uv_by );
				}
				
				
				
				
				for ( int j = 0; j < 4;j++ ){
					req_col[i][j] = font_str_req.col;
				}
				req_vcnt[i] = 4;
				req_flg[i] = font_str_req.flg | 1; // フォントマップはα情報が入っている
				
			}
		}
		font_str_req_dict.Clear();
	}



	
	void g3d_init(){
	}
	/// <summary>
	/// Depth and culling mask come from cam_layer, so this camera draws only objects g3d_req has
	/// put on that layer.
	/// </summary>
	void g3d_camera_init( float x, float y, float w, float h, float near, float far, bool orthographic_flg ){
		Camera cam = gcam.GetComponent<Camera>();
		cam.depth = cam_layer;
		cam.cullingMask = 1<<cam_layer;
		if ( orthographic_flg ){
			// Orthographic size 3 (a view 6 units tall) holds up to a height/width ratio of 2/3;
			// taller screens grow it. Example: 720/960 = 0.75 gives 3 + 3*(0.75 - 0.667), about
			// 3.25.
			float top = 3;
			float anim = (float)screen_height/screen_width;
			float g3d_anim = 2.0f / 3.0f;
			cam.orthographic = true;
			// 3Dカメラ自体の設定は高さを基準にして高さ分のサイズ（6m）を画面いっぱいに移すと
			// 幅が足りなくなる分をサイズを大きくして補っている

			// カメラが見ている範囲の高さを6としてアスペクト比2/3時の値
			cam.orthographicSize = 3;

			if (anim > g3d_anim)
				cam.orthographicSize = top + top * (anim - g3d_anim);
		}else{
			cam.orthographic = false;
		}
		// Viewport fractions are measured against the pixel size of the separate camera field.
		cam.rect = new Rect(
				x/camera.pixelWidth,
				y/camera.pixelHeight,
				w/camera.pixelWidth,
				h/camera.pixelHeight);
		cam.nearClipPlane = near;
		cam.farClipPlane = far;
		cam.transform.position = new Vector3(0,0,0);
		cam.transform.rotation = new Quaternion(0,0,0,0);
		return;
	}
	
	/// <summary>
	/// Picks the camera and 2D objects for the current cam_layer.
	/// </summary>
	void g3d_req_init( float x, float y, float w, float h, float near, float far, bool orthographic_flg ){
		gcam = gcam_tbl[cam_layer];
		
		gobj2d = gobj2d_tbl[cam_layer];
		
		
		// Converts a top-down y to bottom-up. Example: screen_height 640, y=40, h=200 gives 400.
		y = screen_height - (y+h);
		
		g3d_camera_init(
			view_x + (x ) * view_scale,
			view_y + y * view_scale,
			w * view_scale,
			h * view_scale,
			near,far,orthographic_flg
		);
		gcam.SetActiveRecursively(true);
		gobj2d.SetActiveRecursively(true);
	}
	void set_vert( Vector3 []vert, float x0, float y0, float z0, float x1, float y1, float z1,float x2, float y2, float z2, float x3, float y3, float z3 ){
		vert[0] = new Vector3(x0,y0,z0);
		vert[1] = new Vector3(x1,y1,z1);
		vert[2] = new Vector3(x2,y2,z2);
		vert[3] = new Vector3(x3,y3,z3);
	}
	/// <summary>
	/// Stores the four vertices and per-vertex colors in the given order without clipping.
	/// </summary>
	void fillRect( Vector3 ver0, Vector3 ver1, Vector3 ver2, Vector3 ver3, int flg, Color col0, Color col1, Color col2, Color col3 ){

		set_vert( req_vert[req_cnt], ver0.x, ver0.y, ver0.z, ver1.x, ver1.y, ver1.z, ver2.x, ver2.y, ver2.z, ver3.x, ver3.y, ver3.z );
		req_col[req_cnt][0] = col0;
		req_col[req_cnt][1] = col1;
		req_col[req_cnt][2] = col2;
		req_col[req_cnt][3] = col3;
		req_vcnt[req_cnt] = 4;
		req_flg[req_cnt] = flg | 0;
		req_cnt++;
	}
	/// <summary>
	/// req_vcnt 3 marks a triangle; the fourth vertex is set to the origin and its color is left as
	/// it was.
	/// </summary>
	void fillTriangle( Vector3 ver0, Vector3 ver1, Vector3 ver2, int flg, Color col0, Color col1, Color col2 ){

		set_vert( req_vert[req_cnt], ver0.x, ver0.y, ver0.z, ver1.x, ver1.y, ver1.z, ver2.x, ver2.y, ver2.z, 0,0,0 );
		req_col[req_cnt][0] = col0;
		req_col[req_cnt][1] = col1;
		req_col[req_cnt][2] = col2;
		req_vcnt[req_cnt] = 3;
		req_flg[req_cnt] = flg | 0;
		req_cnt++;
	}
	
	/// <summary>
	/// Projects both endpoints to screen pixels, builds the same rotated quad as the 2D drawLine,
	/// then unprojects each corner. Corners 0 and 3 use ver0's depth and corners 1 and 2 use
	/// ver1's, so the line keeps a thickness of h pixels at any distance. col0 colors the start
	/// corners and col1 the end corners. There is no clipping, and flags are 0.
	/// </summary>
	void drawLine( Vector3 ver0, Vector3 ver1, Color col0, Color col1, float h ){
		Camera cam;
		
		cam = gcam.GetComponent<Camera>();
		ver0 = cam.WorldToViewportPoint( ver0 );
		
		ver1 = cam.WorldToViewportPoint( ver1 );
		
		
		float x0 = ver0.x*screen_width;
		float y0 = (1-ver0.y)*screen_height;
		
		float x1 = ver1.x*screen_width;
		float y1 = (1-ver1.y)*screen_height;
		
		
		x0 -= 0.5f;
		x1 -= 0.5f;
		
		y0 -= (h)/2;
		y1 -= (h)/2;
		
		float w = (float)Math.Sqrt((x1-x0)*(x1-x0)+(y1-y0)*(y1-y0)) + 1;
		float xx;
		float yy;
		
		xx = x0+w;
		yy =  y0+h;
		
		float a;
		
		a = (float)(Math.Atan2(y0-y1,x1-x0)*180/Math.PI);
		set_vert( req_vert[req_cnt], 
		         x0,y0,
		         xx,y0,
		         xx,yy,
		         x0,yy );
		if ( a != 0 ){
			roll_vert( req_vert[req_cnt], a, x0 + 0.5f , y0 + h/2 );
		}
		req_vert[req_cnt][0] = cam.ViewportToWorldPoint( new Vector3( (req_vert[req_cnt][0].x/screen_width),1-(req_vert[req_cnt][0].y/screen_height),ver0.z ) );
		req_vert[req_cnt][1] = cam.ViewportToWorldPoint( new Vector3( (req_vert[req_cnt][1].x/screen_width),1-(req_vert[req_cnt][1].y/screen_height),ver1.z ) );
		req_vert[req_cnt][2] = cam.ViewportToWorldPoint( new Vector3( (req_vert[req_cnt][2].x/screen_width),1-(req_vert[req_cnt][2].y/screen_height),ver1.z ) );
		req_vert[req_cnt][3] = cam.ViewportToWorldPoint( new Vector3( (req_vert[req_cnt][3].x/screen_width),1-(req_vert[req_cnt][3].y/screen_height),ver0.z ) );
		
		req_col[req_cnt][0] = req_col[req_cnt][3] = col0;
		req_col[req_cnt][1] = req_col[req_cnt][2] = col1;
		
		req_vcnt[req_cnt] = 4;
		req_flg[req_cnt] = 0;
		req_cnt++;

	}
	
	/// <summary>
	/// Moves the object and every descendant, including inactive ones, to cam_layer. Children are
	/// updated only when the root's layer differs.
	/// </summary>
	void g3d_req( GameObject gobj, int ren_obj_idx=-1 ){
		int i;
		if ( gobj == null )
			return;

		// レイヤー決め
		if ( gobj.layer != cam_layer ){
			gobj.layer = cam_layer;
			Transform []tran = gobj.GetComponentsInChildren<Transform>(true);
			for ( i = 0; i < tran.Length; i++ ){
				tran[i].gameObject.layer = cam_layer;
			}
		}
		g3d_req_cnt++;
	}
	/// <summary>
	/// Moves the object and all descendants back to layer 20.
	/// </summary>
	void g3d_del_req( GameObject gobj, int ren_obj_idx = -1 ){
		int i;
		
		if ( gobj != null ){
			gobj.layer = 20; // UILayer
			Transform []tran = gobj.GetComponentsInChildren<Transform>(true);
			for ( i = 0; i < tran.Length; i++ ){
				tran[i].gameObject.layer = 20;
			}
		}
	}
	
	void g3d_col_set_chr( GameLib app, int chr_idx, float r, float g, float b, float a, int max_ofs ){
		// An empty renderer name means all renderers of the object.
		g3d_col_set_chr_sub( app, chr_idx, r,g,b,a, max_ofs, -1, "" );
	}
	
	/// <summary>
	/// Characters below 6+max_ofs map to object scr_hensu[1211+chr_idx]; the others map to 8 + area
	/// - btl_ply_max. Shadow objects sit 44 and 61 past those bases and get white at 70% of the
	/// alpha. Example: scr_hensu[1213]=5 for chr_idx 2 gives shadow 49.
	/// </summary>
	void g3d_col_set_chr_sub( GameLib app, int chr_idx, float r, float g, float b, float a, int max_ofs, int hako_idx, string ren_name ){
		int idx;
		int gobj_idx;
		float alpha = a;
		int area;
		area = btl_area_chr_get( app, chr_idx );
		if ( chr_idx < 6+max_ofs ){
			gobj_idx = app.scr_hensu[1211 + chr_idx];
			if ( ren_name == "" ){
				g3d_col_set( gobj_idx, new Color( 1*r,1*g,1*b,1*a ) );
			}else{
				g3d_col_set2( gobj_idx, new Color( 1*r,1*g,1*b,1*a ),ren_name );
			}
		}else{
			gobj_idx = 8 + area - app.btl_ply_max;
			if ( ren_name == "" ){
				g3d_col_set( gobj_idx,  new Color(1*r,1*g,1*b,1*a) );
			}else{
				g3d_col_set2( gobj_idx, new Color(1*r,1*g,1*b,1*a),ren_name );
			}
		}
		if ( max_ofs == 0 && app.shadow_use_flg == false ){
			// shadow
			if ( chr_idx < 6+max_ofs ){
				idx = 44+ app.scr_hensu[1211 + chr_idx];
			}else{
				idx = 61 + area - app.btl_ply_max;
			}
			g3d_col_set( idx, new Color( 1f,1f,1f,a*0.7f ) );
		}
		if ( max_ofs == 0 ){
			app.btl_chr_alpha_now[area] = alpha;
		}
		
	}
	void g3d_col_set( int gobj_idx, Color col ){
		g3d_col_set_sub( GSYS.cobj_data_obj[gobj_idx],col, gobj_idx );
	}
	/// <summary>
	/// Skips the work when the cached obj_color already equals col. Otherwise sets _Color through a
	/// MaterialPropertyBlock on each renderer in obj_renderer[ren_obj_idx]; SetPropertyBlock
	/// replaces any block those renderers had. obj is only null-checked.
	/// </summary>
	void g3d_col_set_sub( GameObject obj, Color col, int ren_obj_idx ){
		MaterialPropertyBlock	mat_blk;
		if ( obj != null ){
			
			if ( GSYS.obj_color[ren_obj_idx] != col ){
				int i;
				mat_blk = new MaterialPropertyBlock();
				mat_blk.SetColor( "_Color", col );
				for ( i = 0; i < GSYS.obj_renderer[ren_obj_idx].Length; i++ ){
					GSYS.obj_renderer[ren_obj_idx][i].SetPropertyBlock( mat_blk );
				}
				GSYS.obj_color[ren_obj_idx] = col;
			}
		}
	}
	
	void g3d_col_set2( int gobj_idx, Color col, string ren_name ){
		g3d_col_set_sub2( GSYS.cobj_data_obj[gobj_idx],col,ren_name,gobj_idx );
	}
	/// <summary>
	/// Applies only to renderers with a matching name. The cache is per object, so a second call
	/// with the same color but a different ren_name does nothing.
	/// </summary>
	void g3d_col_set_sub2( GameObject obj, Color col, string ren_name, int ren_obj_idx ){
		MaterialPropertyBlock	mat_blk;
		if ( obj != null ){
			if ( GSYS.obj_color[ren_obj_idx] != col ){
				int i;
				mat_blk = new MaterialPropertyBlock();
				mat_blk.SetColor( "_Color", col );
				for ( i = 0; i < GSYS.obj_renderer[ren_obj_idx].Length; i++ ){
					if ( ren_name == GSYS.obj_renderer[ren_obj_idx][i].name){
						GSYS.obj_renderer[ren_obj_idx][i].SetPropertyBlock( mat_blk );
						
					}
				}
				GSYS.obj_color[ren_obj_idx] = col;
			}
		}
	}
	/// <summary>
	/// Applies to every renderer except the named one, under the same per-object cache.
	/// </summary>
	void g3d_col_set_sub3( GameObject obj, Color col, string non_ren_name, int ren_obj_idx ){
		MaterialPropertyBlock	mat_blk;
		if ( obj != null ){
			if ( GSYS.obj_color[ren_obj_idx] != col ){
				int i;
				mat_blk = new MaterialPropertyBlock();
				mat_blk.SetColor( "_Color", col );
				for ( i = 0; i < GSYS.obj_renderer[ren_obj_idx].Length; i++ ){
					if ( non_ren_name != GSYS.obj_renderer[ren_obj_idx][i].name){
						GSYS.obj_renderer[ren_obj_idx][i].SetPropertyBlock( mat_blk );
						
					}
				}
				GSYS.obj_color[ren_obj_idx] = col;
			}
		}
	}
	/// <summary>
	/// Hands queued requests to req_flush before g3d_req_init switches gcam and gobj2d.
	/// </summary>
	void draw3d_start_sub( int x, int y, int w, int h, float c_near, float c_far, bool orthographic_flg ){
		req_flush(1);
		g3d_req_init( x,y,w,h, c_near, c_far, orthographic_flg );
	}
	void draw3d_start( int x, int y, int w, int h, bool orthographic_flg=true ){
		if(orthographic_flg){
			// In orthographic mode the near plane of -50 also draws objects up to 50 units behind
			// the camera position.
			draw3d_start_sub( x,y,w,h,-50, 1000,orthographic_flg );
		}else{
			draw3d_start_sub( x,y,w,h, 0.01f, 1000f,orthographic_flg );
		}
	}
	/// <summary>
	/// Flushes the 3D requests, then returns to 2D through g2d_req_init.
	/// </summary>
	void draw3d_end(){
		req_flush(1);
		g2d_req_init( 1f );
	}
	Vector3 draw3d_camera_pos_get(){
		return gcam.GetComponent<Camera>().transform.position;
	}

	Quaternion draw3d_camera_rot_get(){
		return gcam.GetComponent<Camera>().transform.rotation;
	}

	

	/// <summary>
	/// Strong shake: spd = (cam_shake_time/2)&amp;3 changes every two calls. Phase 0 raises y by
	/// 0.1, phase 2 shifts x by +0.2 and y by -0.1, and phases 1 and 3 leave the position
	/// unchanged. Weak shake: cam_shake_time2 &amp; 2 alternates every two calls between 0, which
	/// adds 0.01 to x and y, and 2, which leaves it.
	/// </summary>
	Vector3 shake_cam_chk( Vector3 cam_vec ){
		
		if ( cam_shake_flg ){
			int spd = cam_shake_time/2&3;
			if ( spd == 0 ){
				cam_vec.y += 0.1f;
			} else if ( spd == 2 ){
				cam_vec.x += 0.2f;
				cam_vec.y -= 0.1f;
			}
			cam_shake_time++;
		} else if ( cam_shake_time2 != 0 ){
			int spd = cam_shake_time2 &2;
			if ( spd == 0 ){
				cam_vec.y += 0.01f;
				cam_vec.x += 0.01f;
			}else  if ( spd == 1 ){
				cam_vec.x -= 0.01f;
				cam_vec.y -= 0.01f;
			}
			cam_shake_time2--;
		}
		return cam_vec;
	}
	
	
	
	/// <summary>
	/// Fits the game's height/width ratio inside the camera's pixel area with centered bars.
	/// Example: a 960x640 game on 1920x1080 gives a width fraction of 0.5625/0.667, about 0.84,
	/// offset about 0.08.
	/// </summary>
	void cam_aspect_chk( Camera cam ){
		float aspect;
		float docu_aspect;
		
		aspect = (float)screen_height / screen_width;
		cam.rect = new Rect( 0, 0,1,1 );
		docu_aspect = (float)cam.pixelHeight/cam.pixelWidth;
		if ( aspect > docu_aspect ){
			docu_aspect = docu_aspect / aspect;
			cam.rect = new Rect( (1-docu_aspect)*0.5f, 0,docu_aspect,1 );
		} else{
			docu_aspect = aspect / docu_aspect;
			cam.rect = new Rect( 0, (1-docu_aspect)*0.5f,1,docu_aspect );
		}
		return;
	}
	
	
	/// <summary>
	/// Applies shake, then sets the orientation. The rotation assignment follows the up assignment,
	/// so the final orientation is rot. cam_aspect_chk then replaces the rect set by
	/// g3d_camera_init.
	/// </summary>
	void draw3d_camera2( Vector3 cam, Quaternion rot, Vector3 up, float fov ){
		Camera	a;
		
		a = gcam.GetComponent<Camera>();
		a.transform.position = shake_cam_chk( cam );
		a.transform.up = up;
		a.transform.rotation = rot;
		a.fieldOfView = fov;
		cam_aspect_chk( a );
	}
	
	// 特定位置から常に見る。
	void draw3d_camera( Vector3 cam, Vector3 look, Vector3 up ){
		Camera	a;
		
		a = gcam.GetComponent<Camera>();
		a.transform.position = cam;
		a.transform.up = up;
		a.transform.LookAt( look );
		
		
	}

	/// <summary>
	/// Unity keeps using this matrix instead of the transform until ResetWorldToCameraMatrix is
	/// called.
	/// </summary>
	void draw3d_camera( Matrix4x4 mat ){
		Camera	a;

		a = gcam.GetComponent<Camera>();
		a.worldToCameraMatrix = mat;
	}

	/// <summary>
	/// Sets the world position outright; it does not add an offset.
	/// </summary>
	void M_postTranslate2(int cobj_num, float x, float y, float z)
	{
		if(GSYS.cobj_data_obj[cobj_num]  !=null)
		{
			Vector3 offset = new Vector3(x,y,z);
			GSYS.cobj_data_obj[cobj_num].transform.position = offset;
		}
	}
	/// <summary>
	/// Adds the Euler angles in local space on top of the current rotation.
	/// </summary>
	void M_postRotate2(int cobj_num, float x, float y, float z)
	{
		Vector3 offset = new Vector3(x,y,z);
		if(GSYS.cobj_data_obj[cobj_num]  !=null)
		{
			GSYS.cobj_data_obj[cobj_num].transform.Rotate(offset);
		}
	}
	/// <summary>
	/// Replaces the rotation with the given Euler angles.
	/// </summary>
	void M_postRotate(int cobj_num, float x, float y, float z)
	{
		Vector3 offset = new Vector3(x,y,z);
		if(GSYS.cobj_data_obj[cobj_num]  !=null)
		{
			GSYS.cobj_data_obj[cobj_num].transform.rotation = Quaternion.Euler(offset);
		}
	}
}
