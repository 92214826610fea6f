/*
 * Plain settings and assets that Scene.Build fills in and other components read through
 * Game.Config; it has no behaviour of its own.
 */
using UnityEngine;

namespace Ld31 {
	public class Config : MonoBehaviour {
		// Map size in tiles, and pixels per tile
		public int Width;
		public int Height;
		public int Resolution;

		public GameObject StatusIndicator;
		public GameObject BuildFX;
		public GameObject RemoveFX;
		public GameObject ActiveFX;
		public GameObject PowerUpFX;

		public Sprite ExhaustedStructure;
		public Texture2D CursorTexture;

		public GUISkin Skin;
		public GUISkin SkinSmall;
	}
}
