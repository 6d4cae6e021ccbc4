// The player: does Unity's part for the game's scripts on a console. It loads the scene the game
// expects (GameScene), runs frames, takes one key a line from standard input and prints the
// phase and the text that the last frame drew.
using System;
using System.Collections.Generic;
using UnityEngine;

static class Program
{
	/// <summary>
	/// Runs one session. It needs the save folder, loads the scene and reports the 60 frames after
	/// loading. It then reads commands until input ends, "quit" is given or the game asks to quit.
	/// It returns 2 when the folder is missing and 0 otherwise, even when frames raised errors.
	/// </summary>
	static int Main(string[] args)
	{
		if (args.Length < 1)
		{
			Console.Error.WriteLine("usage: player SAVE_FOLDER [en|ja]");
			return 2;
		}
		if (args.Length > 1)
		{
			// Any second word other than "ja" chooses English, so "player saves fr" plays in
			// English.
			Application.systemLanguage = args[1] == "ja" ? SystemLanguage.Japanese : SystemLanguage.English;
		}
		// The device's network is up when a server stand-in is set (GAME_SERVER).
		Binding.NetworkUp = GSYS.server != null;
		// Load has to come before any Run, Press or Tap, and before report reads GameScene.App.
		GameScene.Load(args[0]);
		report(GameScene.Run(60));
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			// Empty entries are dropped, so "up   3" and " up 3 " both give the words "up" and
			// "3"; a blank line yields no words and is skipped.
			string[] w = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (w.Length == 0) continue;
			if (w[0] == "quit") break;
			// A null list means the words matched no command, and the help is printed. An empty
			// list means the command ran without errors, and it still gets a report.
			List<Exception> errors = command(w);
			if (errors == null)
			{
				Console.WriteLine("? keys: up down left right enter escape menu map pad4 [times] | hold KEY FRAMES | tap X Y | type TEXT | wait FRAMES | quit");
				continue;
			}
			report(errors);
			// Checked only after the report, so the state left by the quitting frame is still
			// printed.
			if (Application.QuitRequested) break;
		}
		return 0;
	}

	/// <summary>
	/// Both "escape" and "back" give KeyCode.Escape, so either word works for that key.
	/// </summary>
	static readonly Dictionary<string, KeyCode> keys = new Dictionary<string, KeyCode>
	{
		{ "up", KeyCode.UpArrow }, { "down", KeyCode.DownArrow }, { "left", KeyCode.LeftArrow },
		{ "right", KeyCode.RightArrow }, { "enter", KeyCode.Return }, { "escape", KeyCode.Escape },
		{ "back", KeyCode.Escape }, { "menu", KeyCode.Menu },
		{ "map", KeyCode.JoystickButton1 }, { "pad4", KeyCode.JoystickButton4 },
	};

	/// <summary>
	/// Tries the forms in a fixed order: a key name, then hold, example, type, wait and tap. A
	/// known word with missing or non-numeric arguments, such as "wait x" or "tap 5", falls to the
	/// end and returns null, so the caller prints the help instead of running frames.
	/// </summary>
	static List<Exception> command(string[] w)
	{
		int n;
		if (keys.TryGetValue(w[0], out KeyCode key))
		{
			// The count is 1 when it is absent or not a number. "down 3" presses three times and
			// "down x" once, while "down 0" or "down -2" presses nothing and returns an empty
			// list.
			n = w.Length > 1 && int.TryParse(w[1], out int t) ? t : 1;
			List<Exception> errors = new List<Exception>();
			for (int i = 0; i < n; i++)
			{
				// Each press is its own GameScene.Press, and the errors of all presses are
				// gathered into one list.
				errors.AddRange(GameScene.Press(key));
			}
			return errors;
		}
		if (w[0] == "hold" && w.Length > 2 && keys.TryGetValue(w[1], out key) && int.TryParse(w[2], out n))
		{
			// The key held down for N frames, then the frames the screen takes to answer.
			Input.SetKey(key, true);
			// "hold left 30" keeps the key down through 30 frames; the release comes before the
			// closing 10 frames so the game sees the key let go.
			List<Exception> errors = GameScene.Run(n);
			Input.SetKey(key, false);
			errors.AddRange(GameScene.Run(10));
			return errors;
		}
		// The command exists only while the phase is 34. With no App the null-conditional compare
		// is false, so it falls through to null and the help.
		if (w[0] == "example" && GameScene.App?.gamPha == 34)
		{
			return EffectExample.Run();
		}
		if (w[0] == "type")
		{
			// Typing into the name field while it takes input (Unity's InputField); alone, it empties it.
			if (TextInput.Object != null && TextInput.Active) TextInput.InputText = string.Join(" ", w, 1, w.Length - 1);
			return GameScene.Run(10);
		}
		if (w[0] == "wait" && w.Length > 1 && int.TryParse(w[1], out n))
		{
			return GameScene.Run(n);
		}
		// Both coordinates must parse as integers, e.g. "tap 120 340".
		if (w[0] == "tap" && w.Length > 2 && int.TryParse(w[1], out int x) && int.TryParse(w[2], out int y))
		{
			return GameScene.Tap(x, y);
		}
		return null;
	}

	// The held count of an item (scr_flg[720 + item], from 330 scr_flg[600 + item - 330]).
	static int held(gameSystem.GameLib app, int item)
	{
		// For example item 5 reads scr_flg[725], item 330 reads scr_flg[600] and item 367 reads
		// scr_flg[637].
		return item >= 330 ? app.scr_flg[600 + item - 330] : app.scr_flg[720 + item];
	}

	/// <summary>
	/// Number of Binding.Sent entries already printed; it is kept between reports so each report
	/// prints only the new ones.
	/// </summary>
	static int sent_shown;
	/// <summary>
	/// Last opened page already printed, compared with Application.LastOpenedURL so a change prints
	/// once.
	/// </summary>
	static string opened_shown;

	/// <summary>
	/// Prints the errors first, then the phase line and the lines for the current phase, then the
	/// drawn text. With no App it prints "phase -" and stops there.
	/// </summary>
	static void report(List<Exception> errors)
	{
		foreach (Exception e in errors)
		{
			Console.WriteLine("error: " + e.GetType().Name + ": " + e.Message);
		}
		gameSystem.GameLib app = GameScene.App;
		if (app == null)
		{
			Console.WriteLine("phase -");
			return;
		}
		Console.WriteLine("phase " + app.gamPha + " mod " + app.gamMod + " cursor " + app.selNum);
		// Cells are pixels divided by 60 with integer division, so x 125 gives cell 2.
		if (app.gamPha == 13) Console.WriteLine("map " + app.scr_hensu[460] + " cell " + app.gchr_x[app.plyIdx] / 60 + " " + app.gchr_y[app.plyIdx] / 60);
		if (app.gamPha == 13) Console.WriteLine("vehicle " + app.scr_flg[gameSystem.KEY_DIR_23] + " ship place " + app.scr_hensu[414] / 60 + " " + app.scr_hensu[415] / 60);
		if (app.gamPha == 13) Console.WriteLine("field bgm " + Velroren.SndDrv.bgm_no + " fog " + (Glb.Wk.game_system.GetCamera<WaveFog>().enabled ? "on" : "off") + " chests opened " + app.scr_hensu[4100] + " item 1 held " + app.scr_flg[721] + " encounter gauge " + app.scr_hensu[1268] + " follower " + (app.scr_flg[74] != 0 ? app.fairy_x[0] / 60 + " " + app.fairy_y[0] / 60 : "none") + " mini map " + app.sys_save[65] + " history " + app.rireki_disp_flg + " ring " + app.menu_open_flg + " escape " + app.riremito_pha + " answer " + app.selAsk + " place " + app.scr_hensu[421]);
		// Starts at character 2 and lists only live characters moving as type 5 ("floor") or type
		// 17 ("switch"). Positions divide by 60.0, so a floor at 150 prints 2.5. A switch shows
		// the low bit of its picture number.
		for (int i = 2; app.gamPha == 13 && i < app.eveChrCnt; i++) if (app.gchr_flg[i] != 0 && (app.gchr_move_type[i] == 5 || app.gchr_move_type[i] == 17)) Console.WriteLine((app.gchr_move_type[i] == 5 ? "floor " : "switch ") + i + " at " + app.gchr_x[i] / 60.0 + " " + app.gchr_y[i] / 60.0 + (app.gchr_move_type[i] == 5 ? " speed " + app.gchr_spd[i] : " on " + (app.gchr_image_num[i] & 1)));
		// Gold joins the low 16 bits of scr_hensu[469] with scr_hensu[470] shifted up 16, so 5 and
		// 1 give 65541. Items sums the 330 counts from scr_flg[720] on.
		if (app.gamPha == 13) Console.WriteLine("gold " + ((app.scr_hensu[469] & 0xffff) | app.scr_hensu[470] << 16) + " items " + System.Linq.Enumerable.Sum(new ArraySegment<sbyte>(app.scr_flg, 720, 330), f => (int)f) + " quick save " + app.sys_save[17]);
		if (app.scr_msg_wait == 2) Console.WriteLine("choice " + app.sel_idx);
		if (app.gamPha == 13 && app.scr_hensu[462] != 0) Console.WriteLine("field shop " + app.scr_hensu[462] + " mode " + app.shop_mode + " step " + app.shop_sel_flg + " row " + app.menu_csr + " basket " + app.shop_buy_num_list[app.menu_csr] + " total " + app.shop_all_price + " guild " + ((app.scr_hensu[416] & 0xffff) | app.scr_hensu[417] << 16));
		// scr_hensu[430] picks the leader's slot; its hp is joined from two halves the same way as
		// gold.
		if (app.gamPha == 13) Console.WriteLine("leader hp " + ((app.scr_hensu[555 + app.scr_hensu[430]] & 0xffff) | app.scr_hensu[1276 + app.scr_hensu[430]] << 16) + " sp " + app.scr_hensu[571 + app.scr_hensu[430]]);
		if (app.gamPha == 13) Console.WriteLine("party split " + (app.scr_hensu[4084] >> 1 & 1) + " partner " + app.gchr_x[app.ply_sub_num] / 60 + " " + app.gchr_y[app.ply_sub_num] / 60 + " action " + app.ply_act_flg + (app.tboxIdx >= 0 ? " chest picture " + app.gchr_image_num[app.tboxIdx] : ""));
		if (app.gamPha == 83) Console.WriteLine("garden plots " + app.scr_hensu[3696] + " " + app.scr_hensu[3697] + " " + app.scr_hensu[3698] + " seeds " + app.scr_flg[960] + " crops " + app.scr_flg[964]);
		Console.WriteLine("volume " + Velroren.SndDrv.src[0].volume.ToString("0.00") + " se " + Velroren.SndDrv.src[1].volume.ToString("0.00") + " consent " + app.sys_save[199] + " terms viewed " + Glb.Wk.game_system.GSYS.eula_view_cnt + " tickets " + Glb.Wk.game_system.GetTicket(app) + " icade " + app.sys_save[101]);
		// The printed level is the stored value plus one, and "next" is joined from two halves,
		// with scr_hensu[1211] choosing the pair.
		if (app.gamPha == 13 || app.gamPha == 34 || app.gamPha == 39) Console.WriteLine("leader level " + (app.scr_hensu[899 + app.scr_hensu[1211]] + 1) + " next " + ((app.scr_hensu[907 + app.scr_hensu[1211] * 2] & 65535) | (app.scr_hensu[908 + app.scr_hensu[1211] * 2] << 16)));
		// Each array is cut to its first btl_chr_max entries, so fighters print in slot order.
		if (app.gamPha == 34 || app.gamPha == 39) Console.WriteLine("battle " + app.btl_pha + " hp " + string.Join(" ", Array.ConvertAll(app.btl_chr_hp[..app.btl_chr_max], h => h.ToString())) + " of " + string.Join(" ", Array.ConvertAll(app.btl_chr_hp_max[..app.btl_chr_max], h => h.ToString())) + " party " + app.btl_ply_max + " status " + string.Join(" ", Array.ConvertAll(app.btl_chr_stat[..app.btl_chr_max], h => h.ToString())));
		if (app.gamPha == 34)
		{
			// The battle camera (_cam) and the battle effects ParticleScript2 made so far, the last one's place.
			GameObject[] efe = Array.FindAll(SceneRunner.Objects, o => o.name.StartsWith("ef") && o.name.EndsWith("(Clone)"));
			Vector3 c = Glb.Wk.game_system._cam, e = efe.Length == 0 ? Vector3.zero : efe[^1].transform.position;
			Console.WriteLine($"camera {c.x:0.00} {c.y:0.00} {c.z:0.00} effects {efe.Length}" + (efe.Length == 0 ? "" : $" last {efe[^1].name} at {e.x:0.00} {e.y:0.00} {e.z:0.00}"));
		}
		// The shop line also prints outside phase 81 while kakin_shop_flg is set.
		if (app.gamPha == 81 || app.kakin_shop_flg != 0)
		{
			Console.WriteLine("shop page " + app.selSys + " group " + app.selGrp + " item " + app.selItm + " answer " + app.selAsk + " step " + app.shop_sel_flg + " pull " + app.selCurSubPos + " " + app.selEqu + " " + app.selPos + " held " + held(app, app.shop_item_list[app.menu_csr]) + " prize " + app.renzoku_wep_idx_save[0] + " x" + held(app, app.renzoku_wep_idx_save[0]) + " kakin tickets " + held(app, 367) + (Application.LastOpenedURL == null ? "" : " opened " + Application.LastOpenedURL));
		}
		// What the game asked of the outside since the last report: plug-in calls, the page opened.
		if (Binding.Sent.Count > sent_shown || Application.LastOpenedURL != opened_shown)
			Console.WriteLine("sent " + string.Join(", ", Binding.Sent.GetRange(sent_shown, Binding.Sent.Count - sent_shown)) + " | opened " + (opened_shown = Application.LastOpenedURL));
		// Set after every report, printed or not, so the next report starts at the current count.
		sent_shown = Binding.Sent.Count;
		if (app.mnuFlg != 0)
		{
			Console.WriteLine("menu flags " + app.mnuFlg + " entry " + app.selMnu + " list " + app.selSys + " member " + app.show_chr);
		}
		if (TextInput.Object != null)
		{
			Console.WriteLine("name entry step " + TextInput.Mode + " place " + app.selPos + " text \"" + TextInput.InputText + "\"");
		}
		// Lines drawn by the last frame run, each indented two spaces.
		foreach (string text in GameScene.DrawnText())
		{
			Console.WriteLine("  " + text);
		}
	}
}
