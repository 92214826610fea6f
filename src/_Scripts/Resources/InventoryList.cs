/*
 * Draws the resource panel with IMGUI once the first building is placed. Each economy entry gets a
 * row with its name, amount, a log-scaled bar, and its rate of change or deficit. With a structure
 * tool selected, the row also shows that structure's build cost and its consumed or produced
 * amount. Rows run downward from a header, and population follows after one blank row.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;

namespace Ld31 {
	public class InventoryList : Root {
		Texture2D barTexture;
		bool isVisible;

		void OnEnable() {
			TitleScreen.OnIntroDone += new System.EventHandler(Activate);
		}


		void OnDisable () {
			TitleScreen.OnIntroDone -= new System.EventHandler(Activate);
		}
		
		void Start () {
			barTexture = Game.ColorTex(new Color(222,222,222), 100,10);
		}
		
		void Update () {
		}

		void Activate (System.Object caller, System.EventArgs e) {
			isVisible = true;
		}

		void OnGUI () {
			if (Game.Ui.FirstBuildingPlaced) {

			// Columns sit 8 px apart: xA 48, xB 176, xC 248, xD 304, xE 348.
			int xA = 48;
			int wA = 120;

			int xB = xA + wA + 8;
			int wB = 64;

			int xC = xB + wB + 8;
			int wC = 48;

			int xD = xC + wC + 8;
			int wD = 36;

			int xE = xD + wD + 8;
			int wE = 196;

			int h = 24;
			int hDis = h - 8;
			// The header sits at y 64; item rows then start at 84 and step by 16 px (hDis), less
			// than the 24 px label height.
			int lastYPos = 64;

			GUI.skin = Game.Config.Skin;
			GUI.Label (new Rect(xA, lastYPos, wA, h), "");
			GUI.Label (new Rect(xB, lastYPos, wA, h), "Supply");
			GUI.Label (new Rect(xC + 8, lastYPos, wA, h), "ROC");
			GUI.Label (new Rect(xD + 8, lastYPos, wE, h), Game.Ui.Toolbar.GetToolName());

			lastYPos += hDis + 4;
			foreach (KeyValuePair<string, int> item in Game.Economy.Inventory) {

				// Each of the four name groups draws the same bar, so all twelve names get one.
				// Width is the natural log times 8: 100 gives about 36.8 px and 1 gives 0. The
				// value > 0 test keeps Log away from 0, where it is negative infinity.
				if (new string[] {"Wood", "Stone", "Steel"}.Contains(item.Key)) {
					if (item.Value > 0) {
						GUI.Box(new Rect(xB, lastYPos + 4, Mathf.Log(item.Value) * 8, 14),"");
					}
				}

				if (new string[] {"Grain", "Meat", "Fish"}.Contains(item.Key)) {
					if (item.Value > 0) {
						GUI.Box(new Rect(xB, lastYPos + 4, Mathf.Log(item.Value) * 8, 14),"");
					}
				}

				if (new string[] {"Manual", "Skilled", "Specialized"}.Contains(item.Key)) {
					if (item.Value > 0) {
						GUI.Box(new Rect(xB, lastYPos + 4, Mathf.Log(item.Value) * 8, 14),"");
					}
				}

				if (new string[] {"Tools", "Toys", "Jewels"}.Contains(item.Key)) {
					if (item.Value > 0) {
						GUI.Box(new Rect(xB, lastYPos + 4, Mathf.Log(item.Value) * 8, 14),"");
					}
				}

				// Label
				GUI.Label(new Rect(xA, lastYPos, wA, h), item.Key);
				// Value
				GUI.Label(new Rect(xB, lastYPos, wB, h), "" + item.Value);

				//Selected Tool
				if (Game.Ui.Toolbar.Selected != null && Game.Ui.Toolbar.Selected.Structure != null) {
					// Cost shows in red when stock is below it and amber when stock covers it; a
					// key that isn't an Inventory name throws here.
					if (Game.Ui.Toolbar.Selected.Structure.BuildResources.Items[item.Key] > 0){
						if (item.Value < Game.Ui.Toolbar.Selected.Structure.BuildResources.Items[item.Key]){
						GUI.Label(new Rect(xE, lastYPos, wE, h), "<color=#e6420f>-" + Game.Ui.Toolbar.Selected.Structure.BuildResources.Items[item.Key] +"</color> to Build");

						} else {
						GUI.Label(new Rect(xE, lastYPos, wE, h), "<color=#d5b47b>-" + Game.Ui.Toolbar.Selected.Structure.BuildResources.Items[item.Key] +"</color> to Build");
						}
					}

					if (Game.Ui.Toolbar.Selected.Structure.ConsumedResources.Items[item.Key] > 0)
					{
						GUI.Label(new Rect(xD, lastYPos, wD, h), "<color=#d5b47b>-" + Game.Ui.Toolbar.Selected.Structure.ConsumedResources.Items[item.Key] +"</color>");
					}  
					// Produced uses the same rect as consumed and is drawn later, so it sits on
					// top when both are nonzero.
					if (Game.Ui.Toolbar.Selected.Structure.ProducedResources.Items[item.Key] > 0)
					{
						GUI.Label(new Rect(xD, lastYPos, wD, h), "<color=#7bd5bf>+" + Game.Ui.Toolbar.Selected.Structure.ProducedResources.Items[item.Key] +"</color>");
					}
				}

				// ROC
				int roc = Game.Economy.GetROC(item.Key);
				int deficit = Game.Economy.GetDeficit(item.Key);

				// Deficit takes priority, shown in red when stock can't cover it; otherwise a dot
				// marks zero rate, amber a negative rate and teal with a plus a positive one.
				if (item.Value < deficit && deficit > 0) {
					GUI.Label(new Rect(xC + 8, lastYPos, wC, h), "<color=#e6420f>-" + deficit  + "</color>");
				} else if (roc == 0) {
					GUI.Label(new Rect(xC + 8, lastYPos, wC, h), "·");
				} else if (roc < 0){
					GUI.Label(new Rect(xC + 8, lastYPos, wC, h), "<color=#d5b47b>" + roc  + "</color>");
				} else
				{
					GUI.Label(new Rect(xC + 8, lastYPos, wC, h), "<color=#7bd5bf>+" + roc  + "</color>");
				}

				// adjust space
				lastYPos += hDis;
			}

			lastYPos += hDis;
			GUI.Label (new Rect(xA, lastYPos, wA, h), "Population: ");
			GUI.Label (new Rect(xB, lastYPos, wB, h), ""+Game.Economy.Population);
			}
		}
	}
}
