// The host's entry point: reads the options, builds the scene and runs the frame loop from the commands on standard input.
using System;
using System.Globalization;
using System.IO;
using System.Threading;
using UnityEngine;
using UnityStub;

public static class Program
{
	/// <summary>
	/// Frame rate used only to turn seconds into whole frames for wait and hold, so 0.5 seconds
	/// becomes 30 frames.
	/// </summary>
	private const int FRAMES_PER_SECOND = 60;
	private const int DEFAULT_SEED = 1;

	/// <summary>
	/// Built once in Main before any command is read; the type and show commands read it.
	/// </summary>
	private static GameScene m_scene;
	/// <summary>
	/// Set by the quit command. The read loop then stops, and Main does not call Engine.Quit a
	/// second time.
	/// </summary>
	private static bool m_quit;

	/// <summary>
	/// Returns 0 once the command loop ends, or 2 through Usage when an option is bad.
	/// </summary>
	public static int Main(string[] args)
	{
		int seed = DEFAULT_SEED;
		string dataDir = Path.Combine(Path.GetTempPath(), "OuchCouch");
		bool infinite = false;
		string followbackUrl = null;

		// Options are read left to right, and a repeated option keeps its last value. An unknown
		// word, or a value option with nothing after it, exits before the engine is touched.
		for (int i = 0; i < args.Length; i++)
		{
			string arg = args[i];
			switch (arg)
			{
				case "--seed":
				{
					int value;
					// The length check runs first, so args[i + 1] is never read past the end. The
					// invariant culture parses "12" or "-3" the same on every locale, and i++
					// skips the value just used.
					if (i + 1 >= args.Length || !int.TryParse(args[i + 1], NumberStyles.Integer, CultureInfo.InvariantCulture, out value))
					{
						return Usage("--seed needs a whole number");
					}
					seed = value;
					i++;
					break;
				}
				case "--data":
				{
					if (i + 1 >= args.Length)
					{
						return Usage("--data needs a folder");
					}
					dataDir = args[++i];
					break;
				}
				case "--infinite":
				{
					infinite = true;
					break;
				}
				case "--followback-url":
				{
					if (i + 1 >= args.Length)
					{
						return Usage("--followback-url needs an address");
					}
					followbackUrl = args[++i];
					break;
				}
				default:
				{
					return Usage("unknown option " + arg);
				}
			}
		}

		Engine.SetDataPath(dataDir);
		Engine.Seed(seed);
		Engine.AddResourcesFolder(AppContext.BaseDirectory);
		// The --infinite flag does nothing here except set this static.
		CouchGameManager.DEBUG_GAME_OVER = infinite;

		m_scene = GameScene.Build();
		// The followback address is written onto the built scene before LoadScene runs.
		if (followbackUrl != null)
		{
			m_scene.main.followbackScreen.formURL = followbackUrl;
		}

		Engine.LoadScene();

		string line;
		// m_quit is tested before each read, so no line after quit is read. End of input also ends
		// the loop.
		while (!m_quit && (line = Console.In.ReadLine()) != null)
		{
			RunLine(line);
		}

		// When input simply runs out, the engine is still quit exactly once.
		if (!m_quit)
		{
			Engine.Quit();
		}
		return 0;
	}

	private static int Usage(string problem)
	{
		Console.Error.WriteLine("example: " + problem);
		Console.Error.WriteLine("usage: example [--seed N] [--data DIR] [--infinite] [--followback-url URL] < commands");
		return 2;
	}

	#region Commands

	private static void RunLine(string line)
	{
		// Everything from the first '#' is dropped, so "press Space # jump" runs as "press Space".
		// A blank or comment-only line does nothing.
		int comment = line.IndexOf('#');
		if (comment >= 0)
		{
			line = line.Substring(0, comment);
		}
		line = line.Trim();
		if (line.Length == 0)
		{
			return;
		}

		// Only a space ends the command word, so "wait\t1" counts as an unknown command. rest is
		// kept whole for type. words splits it on spaces and tabs and drops empties, so "hold
		// Space 0.5" gives ["Space", "0.5"].
		int space = line.IndexOf(' ');
		string command = space < 0 ? line : line.Substring(0, space);
		string rest = space < 0 ? string.Empty : line.Substring(space + 1).Trim();
		string[] words = rest.Length == 0 ? new string[0] : rest.Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);

		// Any exception from a command is printed as an error line, and the next line still runs.
		try
		{
			switch (command)
			{
				case "wait":
				{
					float seconds;
					if (words.Length != 1 || !TryParseSeconds(words[0], out seconds))
					{
						Error("wait needs a number of seconds: " + line);
						return;
					}
					// Because FrameCount rounds, "wait 0.005" runs no frames at all.
					Frames(seconds);
					break;
				}
				case "press":
				{
					KeyCode key;
					if (words.Length != 1 || !TryParseKey(words[0], out key))
					{
						Error("press needs a key name (a KeyCode, e.g. Space, Return, LeftArrow): " + line);
						return;
					}
					// The key is down for exactly one frame and then up for one frame, so each
					// edge gets a frame of its own.
					Engine.KeyDown(key);
					Engine.Frame();
					Engine.KeyUp(key);
					Engine.Frame();
					break;
				}
				case "hold":
				{
					KeyCode key;
					float seconds;
					if (words.Length != 2 || !TryParseKey(words[0], out key) || !TryParseSeconds(words[1], out seconds))
					{
						Error("hold needs a key name and a number of seconds: " + line);
						return;
					}
					Engine.KeyDown(key);
					// At least one frame runs with the key down, even for 0 seconds. "hold Space
					// 1" gives 60 frames down plus one release frame.
					int frames = Math.Max(1, FrameCount(seconds));
					for (int i = 0; i < frames; i++)
					{
						Engine.Frame();
					}
					Engine.KeyUp(key);
					Engine.Frame();
					break;
				}
				case "type":
				{
					UIInput input = m_scene.ActiveInput();
					if (input == null)
					{
						Error("no input field on screen");
						return;
					}
					// Sets the whole rest of the line, spaces kept, into the active field without
					// running a frame.
					input.value = rest;
					break;
				}
				case "show":
				{
					if (words.Length != 0)
					{
						Error("show takes no arguments: " + line);
						return;
					}
					Show.Print(m_scene);
					break;
				}
				case "pause":
				{
					Engine.Pause(true);
					break;
				}
				case "resume":
				{
					Engine.Pause(false);
					break;
				}
				case "quit":
				{
					Engine.Quit();
					m_quit = true;
					break;
				}
				case "network":
				{
					// Only the exact lower-case words "on" and "off" are accepted.
					if (words.Length == 1 && words[0] == "off")
					{
						Engine.SetReachability(NetworkReachability.NotReachable);
					}
					else if (words.Length == 1 && words[0] == "on")
					{
						Engine.SetReachability(NetworkReachability.ReachableViaLocalAreaNetwork);
					}
					else
					{
						Error("network needs on or off: " + line);
					}
					break;
				}
				case "sleep":
				{
					float seconds;
					if (words.Length != 1 || !TryParseSeconds(words[0], out seconds))
					{
						Error("sleep needs a number of seconds: " + line);
						return;
					}
					// Waits in real time on this thread; no frames advance.
					Thread.Sleep(TimeSpan.FromSeconds(seconds));
					break;
				}
				default:
				{
					Error("unknown command: " + line);
					break;
				}
			}
		}
		catch (Exception e)
		{
			Error(command + " failed: " + e);
		}
	}

	private static void Frames(float seconds)
	{
		int frames = FrameCount(seconds);
		for (int i = 0; i < frames; i++)
		{
			Engine.Frame();
		}
	}

	private static int FrameCount(float seconds)
	{
		// Rounds to the nearest frame, so 0.1 seconds gives 6 frames.
		return (int)Math.Round(seconds * FRAMES_PER_SECOND);
	}

	private static bool TryParseSeconds(string text, out float seconds)
	{
		// Only finite, non-negative values in invariant format pass. "1.5" passes, while "-1" and
		// "NaN" fail the >= 0 test.
		return float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds) && seconds >= 0f && !float.IsInfinity(seconds);
	}

	// A KeyCode by its name only (numbers are not key names)
	private static bool TryParseKey(string text, out KeyCode key)
	{
		key = KeyCode.None;
		// Requiring a letter first refuses numeric text such as "32", which Enum.TryParse would
		// accept as a value. The match is case-sensitive, so "space" fails. IsDefined refuses
		// undefined combinations, and None is refused too.
		if (text.Length == 0 || !char.IsLetter(text[0]))
		{
			return false;
		}
		return Enum.TryParse<KeyCode>(text, false, out key) && Enum.IsDefined(typeof(KeyCode), key) && key != KeyCode.None;
	}

	private static void Error(string message)
	{
		// Errors go to standard output, mixed in with what show prints.
		Console.WriteLine("error: " + message);
	}

	#endregion
}
