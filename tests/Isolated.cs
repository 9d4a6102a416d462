// Test helper: runs a scenario as in a new process, with the game's assemblies loaded afresh (fresh statics) and
// a new saved-data folder, so each scenario starts the game as a new player would.
using System;
using System.IO;
using System.Reflection;
using System.Runtime.Loader;

namespace GameTests;

static class Isolated
{
	class Context : AssemblyLoadContext
	{
		public Context() : base(true) { }

		protected override Assembly Load(AssemblyName name)
		{
			string file = Path.Combine(AppContext.BaseDirectory, name.Name + ".dll");
			return (name.Name == "Game" || name.Name == "Host" || name.Name == "Tests") ? LoadFromAssemblyPath(file) : null;
		}
	}

	public static object run(Type type, string method, string dataPath = null)
	{
		Environment.SetEnvironmentVariable("GAME_DATA_PATH", dataPath ?? newDataPath());
		Context context = new Context();
		try
		{
			Assembly tests = context.LoadFromAssemblyName(new AssemblyName("Tests"));
			return tests.GetType(type.FullName).GetMethod(method, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).Invoke(null, null);
		}
		catch (TargetInvocationException e)
		{
			System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
			return null;
		}
		finally
		{
			context.Unload();
		}
	}

	public static string newDataPath()
	{
		string path = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(path);
		return path;
	}
}
