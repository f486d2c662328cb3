// Stand-in for Unity's engine: Time, driven by EngineHost's player loop.
namespace UnityEngine
{
	public static class Time
	{
		public static float time { get { return (float)EngineHost.time; } }
		public static float deltaTime { get { return (float)EngineHost.deltaTime; } }
		public static float realtimeSinceStartup { get { return (float)EngineHost.RealSeconds; } }
	}
}
