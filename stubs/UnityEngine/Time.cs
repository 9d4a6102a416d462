// Stand-in for UnityEngine's Time: a fixed-step clock driven by EngineLoop (1/30 s a frame). The "real" time is
// the same frame clock, so runs are repeatable however fast the frames go.
namespace UnityEngine
{
	public static class Time
	{
		public static float deltaTime { get { return EngineLoop.frameStep; } }

		public static float time { get { return (float)EngineLoop.time; } }

		public static float realtimeSinceStartup { get { return (float)EngineLoop.time; } }
	}
}
