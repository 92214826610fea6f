using UnityEngine;

namespace Ld31 {
	// The map pointer: it stands on the tile under the mouse and says what is there
	public class Zeiger : Root {
		public int x;
		public int y;

		void Update () {
			Vector3 point = Game.View.ScreenToWorldPoint(Input.mousePosition);
			x = Mathf.Clamp((int)point.x, 0, Game.Config.Width - 1);
			y = Mathf.Clamp((int)point.y, 0, Game.Config.Height - 1);
			transform.position = new Vector3(x, y, transform.position.z);
		}

		void OnGUI () {
			if (!Game.Ui.Toolbar.IsMouseOnGUI()) {
				GUI.skin = Game.Config.Skin;
				GUI.Label(new Rect(Input.mousePosition.x + 16, Screen.height - Input.mousePosition.y, 500, 32), Game.Ui.Toolbar.GetTooltip());
			}
		}
	}
}
