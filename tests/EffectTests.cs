using System;
using UnityEngine;
using Xunit;

// The battle's effects: the requests made into objects by the scene's ParticleScript2, the data of an
// effect prefab moving the battle camera and the acting member and handing them back, the shake,
// the battle camera's hit shake, and the field's effect pause.
[Collection("persistent data")]
public class EffectTests
{
	static GameObject[] made(string name)
	{
		return Array.FindAll(SceneRunner.Objects, o => o.name == name + "(Clone)");
	}

	// The encounter with group 1 (two monsters) from the field, as the field's encounter ends.
	static gameSystem.GameLib battle()
	{
		gameSystem.GameLib app = NewGameTests.field();
		app.scr_hensu[478] = 1;
		// The same battle each run: the game's generator (state 1) all zero, whose draw seeds the
		// battle's with 0.
		app.srnd_x[1] = app.srnd_y[1] = app.srnd_z[1] = app.srnd_w[1] = 0;
		app.gamPha = 32;
		Assert.Empty(GameScene.Run(10));
		Assert.Equal(34, app.gamPha);
		return app;
	}

	[Fact]
	public void a_falling_enemy_s_effect_is_made_where_it_stood()
	{
		gameSystem.GameLib app = battle();
		Assert.Empty(made("ef006"));
		// Attacks (the command, then the target) until the result.
		for (int i = 0; i < 2000 && app.btl_pha != 9; i++)
		{
			Assert.Empty(app.btl_pha == 2 || app.btl_pha == 7 ? GameScene.Press(KeyCode.Return) : GameScene.Run(1));
		}
		GameObject[] efe = made("ef006");
		Assert.Equal(2, efe.Length);
		// At each enemy's place (btl_mon_pos_dat), 0.2 nearer, as make_particle2 puts it.
		Assert.Equal(new Vector3(3, 0, 0.2f), efe[0].transform.position);
		Assert.Equal(new Vector3(3, 0, -1.8f), efe[1].transform.position);
	}

	[Fact]
	public void a_prefab_s_keyframes_move_the_camera_and_the_member_and_bring_them_back()
	{
		gameSystem.GameLib app = battle();
		gameSystem g = Glb.Wk.game_system;
		Vector3 rest = g._cam;
		GameObject prefab = (GameObject)Resources.Load("efe/ef901");
		prefab.AddComponent<cam_set>().c_dat = new[] {
			new CamData { PosMode = "act", camPosY = 2, camPosZ = -4, LookMode = "tag", camFov = 30, moveTime = 0.5f },
			new CamData { PosMode = "end", LookMode = "end", wait = 1, moveTime = 0.5f } };
		prefab.AddComponent<chr_mov>().mv_dat = new[] { new MoveData { x = -1, time = 0.5f }, new MoveData { mode = 3, wait = 1, time = 0.5f } };
		prefab.AddComponent<chr_rot>().r_dat = new[] { new RotData { y = 1, angle = 90, time = 0.5f }, new RotData { wait = 1, time = 0.5f } };
		// The effect itself flies from the actor (trigger, offset by tag) to its target after its wait.
		Move mv = prefab.AddComponent<Move>();
		mv.wait = 0.3f;
		mv.target = new Vector3(0, 1, 0);
		GameObject actor = GSYS.cobj_data_obj[app.scr_hensu[1211]];
		Vector3 home = actor.transform.position, enemy = GSYS.cobj_data_obj[8].transform.position;
		g.now_act_ply_obj = actor;
		g.now_act_ply_pos = home;
		app.particleSclipt2.make_particle2("efe/ef901", 0, 0, 0, 1, 1, 1, 0, 1, home, enemy, enemy, 1, "", 1, true);
		GameObject efe = made("ef901")[0];
		Assert.Empty(GameScene.Run(2));
		Assert.Equal(home, efe.transform.position);
		Assert.Empty(GameScene.Run(18));
		Assert.Equal(enemy + new Vector3(0, 1, 0), efe.transform.position);
		Assert.Equal(home + new Vector3(0, 2, -4), g._cam);
		Assert.Equal(30, g.field_of_view);
		Assert.Equal(enemy + new Vector3(-1, 0, 0), actor.transform.position);
		Assert.Equal(90, actor.transform.rotation.eulerAngles.y, 2);
		Assert.Empty(GameScene.Run(40));
		Assert.Equal(rest, g._cam);
		Assert.Equal(home, actor.transform.position);
		Assert.Equal(0, actor.transform.rotation.eulerAngles.y, 2);
	}

	[Fact]
	public void the_shake_runs_its_time_and_a_hit_shake_leaves_the_camera_where_it_was()
	{
		gameSystem.GameLib app = battle();
		gameSystem g = Glb.Wk.game_system;
		GameObject prefab = (GameObject)Resources.Load("efe/ef902");
		shake s = prefab.AddComponent<shake>();
		s.shake_wait = 0.2f;
		s.shake_time = 0.5f;
		// cam_set2 turns the camera by Euler angles, and its "end" row hands the battle's pose back.
		prefab.AddComponent<cam_set2>().c_dat = new[] {
			new CamData2 { PosMode = "off", LookMode = "abs", LookAngY = 30, camFov = 40, moveTime = 0.2f },
			new CamData2 { PosMode = "end", LookMode = "end", wait = 1, moveTime = 0 } };
		Quaternion pose = g._rot;
		app.particleSclipt2.make_particle2("efe/ef902", 0, 0, 0, 1, 1, 1, 0, 1, Vector3.zero, Vector3.zero, Vector3.zero, 1, "", 1, true);
		Assert.Empty(GameScene.Run(3));
		Assert.False(g.cam_shake_flg);
		Assert.Empty(GameScene.Run(10));
		Assert.True(g.cam_shake_flg);
		Assert.Equal(30, g._rot.eulerAngles.y, 2);
		Assert.Empty(GameScene.Run(30));
		Assert.False(g.cam_shake_flg);
		Assert.Equal(pose, g._rot);
		Vector3 rest = g._cam;
		g.HitCameraReq();
		bool moved = false;
		for (int i = 0; i < 8; i++)
		{
			Assert.Empty(GameScene.Run(1));
			moved |= !g._cam.Equals(rest);
		}
		Assert.True(moved);
		Assert.Equal(rest, g._cam);
	}

	[Fact]
	public void the_field_s_effect_pause_after_a_continue_ends_when_the_field_runs()
	{
		gameSystem.GameLib app = NewGameTests.field();
		// The pause after a continue (2) keeps the cockpit off and warps back until the field runs
		// and has faded in (efe_draw 13).
		app.efe_wait_pha = 2;
		Assert.Empty(GameScene.Run(2));
		Assert.Equal(13, app.efe_draw_flg & 0x7f);
		Assert.Empty(GameScene.Run(20));
		Assert.Equal(0, app.efe_wait_pha);
	}
}
