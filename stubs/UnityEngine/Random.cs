// Stand-in for Unity's engine: Random numbers.
namespace UnityEngine
{
	public static class Random
	{
		static readonly System.Random rng = new System.Random();

		// Upper bound excluded.
		public static int Range(int min, int max) { return max <= min ? min : rng.Next(min, max); }

		// Both bounds included.
		public static float Range(float min, float max) { return min + (float)rng.NextDouble() * (max - min); }
	}
}
