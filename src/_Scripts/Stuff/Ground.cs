/*
 * Soil record with float resource values set by its constructor; defaults 0, 0.1, 0.1.
 */
using UnityEngine;

namespace Ld31 {
	public class Ground {
		public int Soil = 0;
		public float MineralValue = 0.1f;
		public float AgriculturalValue = 0.1f;

		public Ground (int soil, float mineralValue, float agriculturalValue) {
			Soil = soil;
			MineralValue = mineralValue;
			AgriculturalValue = agriculturalValue;
		}
	}
}
