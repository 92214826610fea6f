/*
 * Inspector data for one toolbar entry: texts, enabled and disabled icons, type, prefab, structure
 * and flags.
 */
using UnityEngine;

namespace Ld31
{
	public class Tool : Root
	{
		public bool IsFirst;

		public string Name = "Unnamed";
		public string Tooltip = "n/a";
		public string Note = "-";


		public Texture2D toolbarIconTexture;

		public Texture2D toolbarIconTextureDisabled;

		public ToolType Type;

		public GameObject Prefab;
		public Structure Structure;
		public bool IsSelected = false;

		public Tool()
		{
		}
	}
}
