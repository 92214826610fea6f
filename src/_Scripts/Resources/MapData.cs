/*
 * Per-cell record: occupant structure, soil id, resource values, range flag.
 */
namespace Ld31 {
	public class MapData {
		public Structure Structure;
		public int Soil = 0;
		public int MineralValue = 0;
		public int AgriculturalValue = 0;
		public bool InRange = false;
	}
}
