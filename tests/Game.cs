using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.Loader;

// Plays the game through its host, as a player does: the host's Main on a script of typed commands,
// each game in a process (or an AssemblyLoadContext) of its own, since the game's managers are singletons.
public static class Game
{
	static readonly string s_bin = AppContext.BaseDirectory;
	static readonly object s_consoleLock = new object();

	public static string NewDataFolder()
	{
		return Directory.CreateTempSubdirectory("ouchcouch").FullName;
	}

	// Runs the host in its own process and returns what it printed.
	public static string Run(string data, string script, params string[] options)
	{
		ProcessStartInfo info = new ProcessStartInfo("dotnet");
		info.ArgumentList.Add(Path.Combine(s_bin, "example.dll"));
		info.ArgumentList.Add("--data");
		info.ArgumentList.Add(data);
		foreach (string option in options)
		{
			info.ArgumentList.Add(option);
		}
		info.RedirectStandardInput = true;
		info.RedirectStandardOutput = true;
		info.RedirectStandardError = true;
		using (Process process = Process.Start(info))
		{
			// Reading stderr in the background while stdout is read keeps either pipe from filling
			// and stalling the child.
			var error = process.StandardError.ReadToEndAsync();
			process.StandardInput.Write(script);
			// Closing stdin after the script means the host's reads reach end of input after the
			// last command.
			process.StandardInput.Close();
			string output = process.StandardOutput.ReadToEnd();
			process.WaitForExit();
			return output + error.Result;
		}
	}

	// Runs the host in an AssemblyLoadContext of its own; before(stubs) is the test's own call into the
	// stand-ins of that game (e.g. marking a product paid at the store) before the game starts.
	public static string RunInContext(string data, string script, Action<Assembly> before, params string[] options)
	{
		AssemblyLoadContext context = new GameContext();
		Assembly stubs = context.LoadFromAssemblyPath(Path.Combine(s_bin, "Stubs.dll"));
		Assembly host = context.LoadFromAssemblyPath(Path.Combine(s_bin, "example.dll"));
		string[] args = new string[options.Length + 2];
		args[0] = "--data";
		args[1] = data;
		options.CopyTo(args, 2);
		// Console.In and Console.Out are process-wide, so runs that swap them must not overlap.
		lock (s_consoleLock)
		{
			TextReader input = Console.In;
			TextWriter output = Console.Out;
			StringWriter writer = new StringWriter();
			try
			{
				Console.SetIn(new StringReader(script));
				Console.SetOut(writer);
				before(stubs);
				host.EntryPoint.Invoke(null, new object[] { args });
			}
			finally
			{
				Console.SetIn(input);
				Console.SetOut(output);
				// The context was created collectible, so unloading it drops the game's singletons
				// before the next run.
				context.Unload();
			}
			return writer.ToString();
		}
	}

	// The game's own assemblies load anew in the context; the framework's are shared.
	class GameContext : AssemblyLoadContext
	{
		public GameContext() : base("game", true)
		{
		}

		protected override Assembly Load(AssemblyName name)
		{
			string path = Path.Combine(s_bin, name.Name + ".dll");
			// Returning null hands every other assembly to the default context, so the framework
			// is shared and only the game's assemblies load fresh.
			return name.Name == "Stubs" || name.Name == "OuchCouch" || name.Name == "example" ? LoadFromAssemblyPath(path) : null;
		}
	}

	public static void MarkPaid(Assembly stubs, string productId)
	{
		stubs.GetType("Billing.AppStore").GetMethod("MarkPaid").Invoke(null, new object[] { productId });
	}
}
