// The player: does Unity's part for the game's scripts on a console. It loads the scene the game
// expects, runs frames through the Unity stand-in, takes one key a line from standard input and
// prints the phase and the text that the last frame drew.
using System;
using System.Collections.Generic;
using UnityEngine;

static class Program
{
	const int settle_frames = 10;

	static int Main(string[] args)
	{
		if (args.Length < 1)
		{
			Console.Error.WriteLine("usage: player SAVE_FOLDER [en|ja]");
			return 2;
		}
		System.IO.Directory.CreateDirectory(args[0]);
		Application.persistentDataPath = args[0];
		if (args.Length > 1)
		{
			Application.systemLanguage = args[1] == "ja" ? SystemLanguage.Japanese : SystemLanguage.English;
		}
		GameObject main_camera = new GameObject("MainCamera");
		main_camera.AddComponent<Camera>();
		main_camera.AddComponent<CHK_GSYS>();
		// Camera 1 carries the screen effects the game switches (gameSystem.GetCamera).
		GameObject camera1 = new GameObject("camera 1");
		camera1.AddComponent<Camera>();
		camera1.AddComponent<WaveFog>();
		camera1.AddComponent<UnityStandardAssets.ImageEffects.Twirl>();
		camera1.AddComponent<UnityStandardAssets.ImageEffects.Vortex>();
		camera1.AddComponent<UnityStandardAssets.ImageEffects.SepiaTone>();
		camera1.AddComponent<UnityStandardAssets.ImageEffects.Bloom>();
		camera1.AddComponent<UnityStandardAssets.ImageEffects.VignetteAndChromaticAberration>();
		run(60);
		report();
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			string[] w = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (w.Length == 0) continue;
			if (w[0] == "quit") break;
			if (!command(w))
			{
				Console.WriteLine("? keys: up down left right enter escape menu [times] | tap X Y | wait FRAMES | quit");
				continue;
			}
			report();
			if (Application.QuitRequested) break;
		}
		return 0;
	}

	static readonly Dictionary<string, KeyCode> keys = new Dictionary<string, KeyCode>
	{
		{ "up", KeyCode.UpArrow }, { "down", KeyCode.DownArrow }, { "left", KeyCode.LeftArrow },
		{ "right", KeyCode.RightArrow }, { "enter", KeyCode.Return }, { "escape", KeyCode.Escape },
		{ "back", KeyCode.Escape }, { "menu", KeyCode.Menu },
	};

	static bool command(string[] w)
	{
		int n;
		if (keys.TryGetValue(w[0], out KeyCode key))
		{
			n = w.Length > 1 && int.TryParse(w[1], out int t) ? t : 1;
			for (int i = 0; i < n; i++)
			{
				Input.PressKey(key);
				run(settle_frames);
			}
			return true;
		}
		if (w[0] == "wait" && w.Length > 1 && int.TryParse(w[1], out n))
		{
			run(n);
			return true;
		}
		if (w[0] == "tap" && w.Length > 2 && int.TryParse(w[1], out int x) && int.TryParse(w[2], out int y))
		{
			// Screen y counts up from the bottom in Unity.
			Input.SetMousePosition(new Vector3(x, Screen.height - y, 0));
			Input.SetMouseButton(0, true);
			run(2);
			Input.SetMouseButton(0, false);
			run(settle_frames);
			return true;
		}
		return false;
	}

	static void run(int frames)
	{
		for (int i = 0; i < frames; i++)
		{
			SceneRunner.Frame();
		}
		foreach (Exception e in SceneRunner.Exceptions)
		{
			Console.WriteLine("error: " + e.GetType().Name + ": " + e.Message);
		}
		SceneRunner.Exceptions.Clear();
	}

	static void report()
	{
		gameSystem game = Glb.Wk.game_system;
		if (game == null || game.gameLibWork == null)
		{
			Console.WriteLine("phase -");
			return;
		}
		Console.WriteLine("phase " + game.gameLibWork.gamPha + " mod " + game.gameLibWork.gamMod);
		foreach (string text in drawn_text())
		{
			Console.WriteLine("  " + text);
		}
	}

	/// <summary>
	/// The text the last frame drew: the glyph quads of the font atlas in the 2D layer meshes,
	/// read back through the font, one line for each row, left to right.
	/// </summary>
	static List<string> drawn_text()
	{
		Font font = Resources.Load("font/PixelMplusRegular_0") as Font;
		SortedDictionary<int, SortedDictionary<float, char>> rows = new SortedDictionary<int, SortedDictionary<float, char>>();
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
				if (materials[m] == null || materials[m].mainTexture != font.material.mainTexture) continue;
				int[] tri = mesh.GetTriangles(m);
				for (int i = 0; i + 5 < tri.Length; i += 6)
				{
					Vector2 centre = new Vector2((uv[tri[i]].x + uv[tri[i + 2]].x) / 2, (uv[tri[i]].y + uv[tri[i + 2]].y) / 2);
					if (!font.CharAt(centre, out char ch)) continue;
					int row = (int)Math.Round(Math.Min(vert[tri[i]].y, vert[tri[i + 2]].y) / 4);
					if (!rows.TryGetValue(row, out SortedDictionary<float, char> line))
					{
						rows[row] = line = new SortedDictionary<float, char>();
					}
					line[Math.Min(vert[tri[i]].x, vert[tri[i + 2]].x)] = ch;
				}
			}
		}
		List<string> lines = new List<string>();
		foreach (SortedDictionary<float, char> line in rows.Values)
		{
			lines.Add(string.Concat(line.Values));
		}
		return lines;
	}
}
