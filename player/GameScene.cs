// The scene the game expects, as the player loads it: "MainCamera" with its Camera, CHK_GSYS and
// ParticleScript2, "battle camera" with ItweenCamera, and "camera 1" with the screen effects.
// Frames run through the Unity stand-in's SceneRunner.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class GameScene
{
	public static void Load(string save_folder)
	{
		// A launch starts from an empty scene and empty engine-side globals.
		SceneRunner.Reset();
		Application.QuitRequested = false;
		Glb.Wk = new Glb.WkT();
		// A new device: the store stand-in holds no points.
		Binding.PointsHeld = Binding.PointsAdded = 0;
		System.IO.Directory.CreateDirectory(save_folder);
		Application.persistentDataPath = save_folder;
		GameObject main_camera = new GameObject("MainCamera");
		main_camera.AddComponent<Camera>();
		main_camera.AddComponent<CHK_GSYS>();
		// The battle's effect maker, and the battle camera mover holding the camera's pose.
		main_camera.AddComponent<ParticleScript2>();
		new GameObject("battle camera").AddComponent<ItweenCamera>();
		// Camera 1 carries the screen effects the game switches (gameSystem.GetCamera).
		GameObject camera1 = new GameObject("camera 1");
		camera1.AddComponent<Camera>();
		camera1.AddComponent<WaveFog>();
		camera1.AddComponent<UnityStandardAssets.ImageEffects.Twirl>();
		camera1.AddComponent<UnityStandardAssets.ImageEffects.Vortex>();
		camera1.AddComponent<UnityStandardAssets.ImageEffects.SepiaTone>();
		camera1.AddComponent<UnityStandardAssets.ImageEffects.Bloom>();
		camera1.AddComponent<UnityStandardAssets.ImageEffects.VignetteAndChromaticAberration>();
	}

	/// <summary>Runs frames; returns the errors the game's components threw meanwhile.</summary>
	public static List<Exception> Run(int frames)
	{
		for (int i = 0; i < frames; i++)
		{
			SceneRunner.Frame();
		}
		List<Exception> errors = new List<Exception>(SceneRunner.Exceptions);
		SceneRunner.Exceptions.Clear();
		return errors;
	}

	/// <summary>A key held for one frame, then the frames the screen takes to answer.</summary>
	public static List<Exception> Press(KeyCode key, int settle_frames = 10)
	{
		Input.PressKey(key);
		return Run(settle_frames);
	}

	/// <summary>
	/// A touch at screen point x, y (y from the top) for two frames: finger 0 Began, Stationary,
	/// then Ended, with the mouse pressed alongside. onTouchEvent reads touches only (its mouse
	/// branch sits behind `num != 0`, and num is always 0), as on the phone.
	/// </summary>
	public static List<Exception> Tap(int x, int y, int settle_frames = 10)
	{
		// Screen y counts up from the bottom in Unity.
		Vector2 pos = new Vector2(x, Screen.height - y);
		Input.SetMousePosition(new Vector3(pos.x, pos.y, 0));
		Input.SetMouseButton(0, true);
		Input.SetTouches(new Touch { fingerId = 0, position = pos, phase = TouchPhase.Began });
		List<Exception> errors = Run(1);
		Input.SetTouches(new Touch { fingerId = 0, position = pos, phase = TouchPhase.Stationary });
		errors.AddRange(Run(1));
		Input.SetMouseButton(0, false);
		Input.SetTouches(new Touch { fingerId = 0, position = pos, phase = TouchPhase.Ended });
		errors.AddRange(Run(settle_frames));
		return errors;
	}

	public static gameSystem.GameLib App
	{
		get { return Glb.Wk.game_system == null ? null : Glb.Wk.game_system.gameLibWork; }
	}

	/// <summary>
	/// The text the last frame drew: the glyph quads of the font atlas in the 2D layer meshes,
	/// read back through the font. Glyphs a few pixels apart in y share a row; in a row, the
	/// copies a string's outline and shadow draw (a pixel or two off) count once, and a gap wider
	/// than two glyphs separates strings.
	/// </summary>
	public static List<string> DrawnText()
	{
		List<(float x, float y, char ch)> glyphs = new List<(float x, float y, char ch)>();
		foreach (GameObject obj in SceneRunner.Objects)
		{
			MeshFilter filter = obj.GetComponent<MeshFilter>();
			if (filter == null || !obj.activeInHierarchy || !obj.name.StartsWith("mesh ")) continue;
			Mesh mesh = filter.mesh;
			Material[] materials = obj.GetComponent<MeshRenderer>().materials;
			Vector3[] vert = mesh.vertices;
			Vector2[] uv = mesh.uv;
			for (int m = 0; m < mesh.subMeshCount && m < materials.Length; m++)
			{
				Font font = materials[m] == null ? null : Font.OfAtlas(materials[m].mainTexture);
				if (font == null) continue;
				int[] tri = mesh.GetTriangles(m);
				for (int i = 0; i + 5 < tri.Length; i += 6)
				{
					Vector2 centre = new Vector2((uv[tri[i]].x + uv[tri[i + 2]].x) / 2, (uv[tri[i]].y + uv[tri[i + 2]].y) / 2);
					if (font.CharAt(centre, out char ch))
					{
						glyphs.Add((Math.Min(vert[tri[i]].x, vert[tri[i + 2]].x), Math.Min(vert[tri[i]].y, vert[tri[i + 2]].y), ch));
					}
				}
			}
		}
		glyphs.Sort((a, b) => a.y.CompareTo(b.y));
		List<string> lines = new List<string>();
		for (int start = 0; start < glyphs.Count; )
		{
			int end = start + 1;
			while (end < glyphs.Count && glyphs[end].y - glyphs[end - 1].y <= 3) end++;
			List<(float x, float y, char ch)> row = glyphs.GetRange(start, end - start);
			row.Sort((a, b) => a.x.CompareTo(b.x));
			System.Text.StringBuilder text = new System.Text.StringBuilder();
			float last_x = float.MinValue;
			char last_ch = '\0';
			foreach ((float x, float y, char ch) g in row)
			{
				if (g.ch == last_ch && g.x - last_x <= 2.5f) continue;
				if (text.Length > 0 && g.x - last_x > 40) text.Append("  ");
				text.Append(g.ch);
				last_x = g.x;
				last_ch = g.ch;
			}
			lines.Add(text.ToString());
			start = end;
		}
		return lines;
	}
}
