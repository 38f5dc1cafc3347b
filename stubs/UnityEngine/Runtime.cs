// Stand-in for Unity's engine (UnityEngine): Time, Input and KeyCode, Application, NetworkReachability, Screen, SleepTimeout, Random, Debug, LayerMask.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Time
	{
		internal const double FRAME_TIME = 1.0 / 60.0;

		internal static double s_time;
		internal static double s_fixedTime;
		internal static bool s_inFixedStep;
		private static float s_deltaTime = (float)FRAME_TIME;
		private static float s_fixedDeltaTime = 0.02f;
		private static int s_frameCount;

		public static float deltaTime
		{
			get { return s_inFixedStep ? s_fixedDeltaTime : s_deltaTime; }
		}

		public static float fixedDeltaTime
		{
			get { return s_fixedDeltaTime; }
			set { s_fixedDeltaTime = value; }
		}

		public static float time
		{
			get { return (float)(s_inFixedStep ? s_fixedTime : s_time); }
		}

		public static int frameCount
		{
			get { return s_frameCount; }
		}

		internal static void BeginFrame()
		{
			s_frameCount++;
			// Every frame advances by exactly 1/60 s in this stub, whereas Unity's deltaTime is
			// the measured real frame time.
			s_deltaTime = (float)FRAME_TIME;
			s_time += FRAME_TIME;
		}

		internal static bool NextFixedStep()
		{
			if (s_fixedTime + s_fixedDeltaTime > s_time + 1e-9)
				return false;
			s_fixedTime += s_fixedDeltaTime;
			return true;
		}
	}

	public enum KeyCode
	{
		None = 0,
		Return = 13,
		Escape = 27,
		Space = 32,
		Alpha0 = 48,
		Alpha1 = 49,
		Alpha2 = 50,
		Alpha3 = 51,
		Alpha4 = 52,
		Alpha5 = 53,
		Alpha6 = 54,
		Alpha7 = 55,
		Alpha8 = 56,
		Alpha9 = 57,
		A = 97,
		B = 98,
		C = 99,
		D = 100,
		E = 101,
		F = 102,
		G = 103,
		H = 104,
		I = 105,
		J = 106,
		K = 107,
		L = 108,
		M = 109,
		N = 110,
		O = 111,
		P = 112,
		Q = 113,
		R = 114,
		S = 115,
		T = 116,
		U = 117,
		V = 118,
		W = 119,
		X = 120,
		Y = 121,
		Z = 122,
		UpArrow = 273,
		DownArrow = 274,
		RightArrow = 275,
		LeftArrow = 276,
		JoystickButton0 = 330,
		JoystickButton1 = 331,
		JoystickButton2 = 332,
		JoystickButton3 = 333
	}

	public static class Input
	{
		private static readonly HashSet<KeyCode> s_held = new HashSet<KeyCode>();
		private static readonly HashSet<KeyCode> s_down = new HashSet<KeyCode>();
		private static readonly HashSet<KeyCode> s_up = new HashSet<KeyCode>();

		public static bool GetKey(KeyCode key)
		{
			return s_held.Contains(key);
		}

		public static bool GetKeyDown(KeyCode key)
		{
			return s_down.Contains(key);
		}

		public static bool GetKeyUp(KeyCode key)
		{
			return s_up.Contains(key);
		}

		private static readonly Dictionary<string, float> s_axes = new Dictionary<string, float>();

		public static float GetAxis(string axisName)
		{
			float value;
			// An axis that was never set reads as 0 in this stub, unlike Unity, which throws an
			// ArgumentException for an axis that is not set up.
			return s_axes.TryGetValue(axisName, out value) ? value : 0f;
		}

		internal static void SetAxis(string axisName, float value)
		{
			s_axes[axisName] = value;
		}

		internal static void KeyDown(KeyCode key)
		{
			if (s_held.Add(key))
				s_down.Add(key);
		}

		internal static void KeyUp(KeyCode key)
		{
			if (s_held.Remove(key))
				s_up.Add(key);
		}

		internal static void EndFrame()
		{
			s_down.Clear();
			s_up.Clear();
		}
	}

	public enum NetworkReachability
	{
		NotReachable,
		ReachableViaLocalAreaNetwork
	}

	public static class Application
	{
		private static string s_persistentDataPath;
		private static NetworkReachability s_reachability = NetworkReachability.ReachableViaLocalAreaNetwork;

		// This is a player, never the editor
		public static bool isEditor
		{
			get { return false; }
		}

		public static string persistentDataPath
		{
			get
			{
				if (s_persistentDataPath == null)
					persistentDataPath = Path.Combine(Path.GetTempPath(), "OuchCouch");
				return s_persistentDataPath;
			}
			// the folder exists, as on a device
			internal set
			{
				s_persistentDataPath = Path.GetFullPath(value);
				try
				{
					Directory.CreateDirectory(s_persistentDataPath);
				}
				catch (Exception e)
				{
					Debug.LogWarning("Application: cannot create " + s_persistentDataPath + ": " + e.Message);
				}
			}
		}

		public static NetworkReachability internetReachability
		{
			get { return s_reachability; }
			internal set { s_reachability = value; }
		}

		public static int targetFrameRate
		{
			// The frame rate setting is ignored and cannot be read back in this stub, unlike
			// Unity, where it paces rendering and has a getter.
			set { }
		}
	}

	public static class Screen
	{
		private static int s_width = 1280;
		private static int s_height = 720;
		private static bool s_fullScreen = true;

		public static int width
		{
			get { return s_width; }
		}

		public static int height
		{
			get { return s_height; }
		}

		public static bool fullScreen
		{
			get { return s_fullScreen; }
			set { s_fullScreen = value; }
		}

		public static int sleepTimeout
		{
			set { }
		}

		public static void SetResolution(int width, int height, bool fullscreen, int preferredRefreshRate = 0)
		{
			s_width = width;
			s_height = height;
			s_fullScreen = fullscreen;
		}
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
	}

	public static class Random
	{
		private static System.Random s_random = new System.Random();

		internal static void Seed(int seed)
		{
			s_random = new System.Random(seed);
		}

		// [min, max)
		public static int Range(int min, int max)
		{
			if (max <= min)
				return min;
			return s_random.Next(min, max);
		}

		// [min, max]
		public static float Range(float min, float max)
		{
			return min + (float)s_random.NextDouble() * (max - min);
		}
	}

	public static class Debug
	{
		private static readonly HashSet<string> s_reported = new HashSet<string>();

		public static void Log(object message)
		{
			Console.WriteLine(message ?? "Null");
		}

		public static void LogWarning(object message)
		{
			Log("Warning: " + (message ?? "Null"));
		}

		public static void LogError(object message)
		{
			Log("Error: " + (message ?? "Null"));
		}

		public static void LogException(Exception exception)
		{
			string trace = exception.StackTrace ?? "";
			int newline = trace.IndexOf('\n');
			string key = exception.GetType().FullName + ": " + exception.Message + " " + (newline < 0 ? trace : trace.Substring(0, newline));
			// A repeat of the same type, message and first stack line prints only the type and
			// message in this stub, unlike Unity, which logs every exception in full.
			if (s_reported.Add(key))
				Console.WriteLine("Error: " + exception);
			else
				Console.WriteLine("Error: " + exception.GetType().Name + ": " + exception.Message);
		}
	}

	public struct LayerMask
	{
		private static readonly string[] s_names = new string[32];

		static LayerMask()
		{
			s_names[0] = "Default";
			s_names[1] = "TransparentFX";
			s_names[2] = "Ignore Raycast";
			s_names[4] = "Water";
			s_names[5] = "UI";
			s_names[8] = "Ground";
			s_names[9] = "Slope";
			s_names[10] = "Girls";
			s_names[11] = "Player";
			s_names[12] = "PlayerAttach";
		}

		public static int NameToLayer(string layerName)
		{
			for (int i = 0; i < s_names.Length; i++)
			{
				if (s_names[i] != null && s_names[i] == layerName)
					return i;
			}
			return -1;
		}
	}
}
