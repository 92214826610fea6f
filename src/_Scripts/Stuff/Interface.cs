/*
 * Turns world clicks into actions each frame unless the mouse is over toolbar GUI. With a tool
 * selected, it builds or removes at Zeiger's x, y. With none, it runs box or click selection and
 * collects in-range power-ups.
 */
using UnityEngine;
using System;

namespace Ld31 {
	public class Interface : Root {
		public Toolbar Toolbar;
		public Zeiger Zeiger;
		public EntitySelection Selection;
		private bool dragged;
		private Vector3 dragStart;

		public bool FirstBuildingPlaced = false;

		public static event EventHandler OnBlocked;

		// Use this for initialization
		void Start () {

		}
		
		// Update is called once per frame
		void Update () {
			// Don't handle game input when on GUI
			if (Game.Ui.Toolbar.IsMouseOnGUI()) {
				return;
			}

			OnWorld();
		}

		private void OnWorld () {
			if (Game.Ui.Toolbar.Selected != null) {
				// Check game is supposed to react
				if (Game.Ui.Toolbar.Selected.Type == ToolType.BUILDING)
				{
					// A trigger while blocked raises OnBlocked instead of building.
					if (!Game.Ui.Toolbar.IsBlocked() && Game.Controls.GetTrigger())
					{
						Game.Map.AddStructure(Zeiger.x, Zeiger.y, Toolbar.Selected.Prefab);
					} else if (Game.Controls.GetTrigger() && OnBlocked != null) {
						OnBlocked(this, EventArgs.Empty);
					}
				}

				if (Game.Ui.Toolbar.Selected.Type == ToolType.REMOVAL && Game.Controls.GetTrigger()) {
					Game.Map.RemoveStructure(Zeiger.x, Zeiger.y);
				}
			} else {
				if (Game.Controls.GetDown()) {
					// A press resets dragged and records the start, so the drag box spans from the
					// press point to the current mouse.
					dragged = false;
					dragStart = Input.mousePosition;
				}

				// Don't exclude so we can just click
				if (Game.Controls.GetDrag()) {
					dragged = true;
					Selection.Try(Game.View, dragStart, Input.mousePosition);
				}

				if (Game.Controls.GetTrigger() && Game.Map.Data[Zeiger.x, Zeiger.y].InRange) {
					if(Game.Map.IsColliding(Zeiger.x, Zeiger.y) && Game.Map.Data[Zeiger.x, Zeiger.y].Structure.Type == StructureType.PowerUp){
						Game.Map.Data[Zeiger.x, Zeiger.y].Structure.Collect();
					}
				}

				// Point selection happens only for a click with no drag since the last press.
				if (Game.Controls.GetTrigger() && !dragged) {
					Selection.Try(Game.View, Input.mousePosition);
				}
			}
		}

	}
}
