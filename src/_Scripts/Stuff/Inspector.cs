/*
 * Component holding a MapData target; Start and Update are empty.
 */
using UnityEngine;

namespace Ld31 {
	public class Inspector : Root {

		public MapData target;

		void Start () {

		}

		void Update () {

		}

	}
}
