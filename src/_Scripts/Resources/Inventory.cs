/*
 * Holds twelve integer resource counts as public serializable fields. Items copies them into a new
 * dictionary keyed by field name on every read, so edits to that dictionary never reach the
 * fields.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Ld31
{
	[Serializable]
	public class Inventory {
		public int Wood = 0;
		public int Stone = 0;
		public int Steel = 0;

		public int Grain = 0;
		public int Meat = 0;
		public int Fish = 0;

		public int Tools = 0;
		public int Toys = 0;
		public int Jewels = 0;

		public int Manual = 0;
		public int Skilled = 0;
		public int Specialized = 0;

		/// <summary>
		/// Indexing Items with a name outside these twelve throws KeyNotFoundException.
		/// </summary>
		public Dictionary<string, int>Items {
			get {

			var list = new Dictionary<string, int>();
			list.Add("Wood", Wood);
			list.Add("Stone", Stone);
			list.Add("Steel", Steel);
			list.Add("Grain", Grain);
			list.Add("Meat", Meat);
			list.Add("Fish", Fish);
			list.Add("Tools", Tools);
			list.Add("Toys", Toys);
			list.Add("Jewels", Jewels);
			list.Add("Manual", Manual);
			list.Add("Skilled", Skilled);
			list.Add("Specialized", Specialized);
			return list;
			}
		}
	}
}
