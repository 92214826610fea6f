namespace Ld31 {
	public static class RandFuncs {
		// A random whole number from min to max, both included
		public static int RndRange (int min, int max) {
			return UnityEngine.Random.Range(min, max + 1);
		}
	}
}
