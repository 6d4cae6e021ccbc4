// Stand-in for UnityEngine: Application, Time, Screen, SystemInfo, QualitySettings, Handheld, Debug,
// AndroidJavaClass/AndroidJavaObject and their enums (not Unity's code).
//
// Settable for the player and tests (beyond Unity's API): Application.persistentDataPath, platform
// and systemLanguage setters, Application.QuitRequested, Application.LastOpenedURL. Time advances
// only through SceneRunner.Frame() (a simulated clock: realtimeSinceStartup advances with the frames).
using System;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		OSXEditor = 0,
		WindowsPlayer = 2,
		WindowsEditor = 7,
		Android = 11,
	}

	public enum SystemLanguage
	{
		English = 10,
		Japanese = 22,
		Unknown = 42,
	}

	public enum FullScreenMovieControlMode
	{
		CancelOnInput = 2,
	}

	public enum FullScreenMovieScalingMode
	{
		AspectFill = 2,
		Fill = 3,
	}

	public static class Application
	{
		static string s_persistentDataPath;

		/// <summary>Frames a second the runner steps Time by (0 leaves SceneRunner.FrameSeconds).</summary>
		public static int targetFrameRate { get; set; }

		/// <summary>Default: a folder under the system temp folder, made on first use. Settable.</summary>
		public static string persistentDataPath
		{
			get
			{
				if (s_persistentDataPath == null)
					s_persistentDataPath = Path.Combine(Path.GetTempPath(), "unity-standin-persistent");
				Directory.CreateDirectory(s_persistentDataPath);
				return s_persistentDataPath;
			}
			set { s_persistentDataPath = value; }
		}

		/// <summary>Default WindowsPlayer (a desktop player). Settable.</summary>
		public static RuntimePlatform platform { get; set; } = RuntimePlatform.WindowsPlayer;

		/// <summary>Default: Japanese if the current UI culture is Japanese, else English. Settable.</summary>
		public static SystemLanguage systemLanguage { get; set; } =
			System.Globalization.CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "ja"
				? SystemLanguage.Japanese : SystemLanguage.English;

		/// <summary>Stand-in: the last URL given to OpenURL (nothing is opened).</summary>
		public static string LastOpenedURL { get; set; }

		/// <summary>Stand-in: true once Quit() has been called.</summary>
		public static bool QuitRequested { get; set; }

		public static void OpenURL(string url)
		{
			LastOpenedURL = url;
		}

		public static void Quit()
		{
			QuitRequested = true;
		}
	}

	public static class Time
	{
		public static float deltaTime { get; private set; }
		public static float time { get; private set; }
		public static float realtimeSinceStartup { get; private set; }
		public static int frameCount { get; private set; }

		internal static void Advance(float dt)
		{
			deltaTime = dt;
			time += dt;
			realtimeSinceStartup += dt;
			frameCount++;
		}

		internal static void Reset()
		{
			deltaTime = 0f;
			time = 0f;
			realtimeSinceStartup = 0f;
			frameCount = 0;
		}
	}

	public static class Screen
	{
		/// <summary>Default 960.</summary>
		public static int width { get; private set; } = 960;
		/// <summary>Default 640.</summary>
		public static int height { get; private set; } = 640;

		public static void SetResolution(int width, int height, bool fullscreen)
		{
			Screen.width = width;
			Screen.height = height;
		}
	}

	public static class SystemInfo
	{
		public static string operatingSystem
		{
			get { return System.Runtime.InteropServices.RuntimeInformation.OSDescription; }
		}

		/// <summary>What Unity reports when it runs without graphics.</summary>
		public static string graphicsDeviceName
		{
			get { return "Null Device"; }
		}
	}

	public static class QualitySettings
	{
		static int s_level;

		public static void SetQualityLevel(int index)
		{
			s_level = index;
		}

		public static int GetQualityLevel()
		{
			return s_level;
		}
	}

	/// <summary>Mobile-only calls: they do nothing here.</summary>
	public static class Handheld
	{
		public static void Vibrate()
		{
		}

		/// <summary>Plays nothing and returns false.</summary>
		public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode, FullScreenMovieScalingMode scalingMode)
		{
			return false;
		}
	}

	/// <summary>Writes to stderr.</summary>
	public static class Debug
	{
		public static void Log(object message)
		{
			Console.Error.WriteLine(message);
		}

		public static void LogWarning(object message)
		{
			Console.Error.WriteLine("Warning: " + message);
		}

		public static void LogError(object message)
		{
			Console.Error.WriteLine("Error: " + message);
		}
	}

	/// <summary>
	/// Android-only Java bridge: no Java here. Calls do nothing and return default values, except
	/// that a call asking for an AndroidJavaObject gets an empty one, so chained calls do not fail.
	/// </summary>
	public class AndroidJavaObject : IDisposable
	{
		internal AndroidJavaObject()
		{
		}

		public T Call<T>(string methodName, params object[] args)
		{
			return Empty<T>();
		}

		public T Get<T>(string fieldName)
		{
			return Empty<T>();
		}

		public T GetStatic<T>(string fieldName)
		{
			return Empty<T>();
		}

		public void Dispose()
		{
		}

		static T Empty<T>()
		{
			if (typeof(T) == typeof(AndroidJavaObject))
				return (T)(object)new AndroidJavaObject();
			return default(T);
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className)
		{
		}
	}
}
