/*
 * Sums the weights once into running totals. Next scales a random value by the total and returns
 * the first index whose total exceeds it: weights {1, 3} give totals {1, 4}, so a pick of 2.5
 * returns 1.
 */
using System;

namespace Ld31 {
	// Draws an index with a probability in proportion to its weight
	public class FastSample {
		float[] weights;
		float[] cumulative;

		public FastSample (float[] weights) {
			this.weights = weights;
			cumulative = new float[weights.Length];
			float total = 0;
			for (int i = 0; i < weights.Length; i++) {
				total += weights[i];
				cumulative[i] = total;
			}
		}

		public int Next () {
			float pick = UnityEngine.Random.value * cumulative[cumulative.Length - 1];
			for (int i = 0; i < cumulative.Length; i++) {
				if (pick < cumulative[i]) {
					return i;
				}
			}
			return Array.FindLastIndex(weights, w => w > 0);
		}
	}
}
