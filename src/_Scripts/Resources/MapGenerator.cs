/*
 * Generates and owns the tile map: a grid of MapData cells, a textured quad showing soil, the list
 * of placed structures, and the InRange coverage read by the fog and by power-up collection. Start
 * must run in order: chop the atlas, build the mesh, fill Data from noise, paint the texture from
 * soil (read through Game.Map.Data), then place power-ups, which need Data. AddStructure and
 * RemoveStructure keep each cell's Structure and AllStructures in step, and raise static events
 * after coverage is updated.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ld31 {
	public class MapGenerator : Root {
		public MapData[,] Data;
		public List<Structure> AllStructures = new List<Structure>();

		private Texture2D _texture;
		private Color[][] _groundTiles;
		public Texture2D _GroundTilesAtlas;
			
		public float[] rareDistribution = new float[8];
		public float[] commonDistribution = new float[8];


		public GameObject PowerUpRuinsTemplate;
		public GameObject PowerUpCacheTemplate;
		public GameObject PowerUpXTemplate;

		public static event EventHandler OnBuild;
		public static event EventHandler OnBlocked;
		public static event EventHandler OnRemoving;
		public static event EventHandler OnRemoved;

		void Start () {
			transform.position = new Vector3(0,0,0);
			_groundTiles = ChopUpTiles(_GroundTilesAtlas);
			BuildMesh(Game.Config.Width, Game.Config.Height);
			Data = BuildData(Game.Config.Width, Game.Config.Height);
			BuildTexture();
			SpawnPowerUps();
		}

		void Update () {
		}

		/// <summary>
		/// Soil comes from three simplex layers sharing a random x Offset, so each run differs. map
		/// varies slowest and gamma fastest. Branches are tested in order, the first match wins,
		/// and the alpha &lt; 3 test afterwards can overwrite the result.
		/// </summary>
		public MapData[,] BuildData (int width, int height) {
			MapData[,] data = new MapData[width, height];

			FastSample raresample = new FastSample(rareDistribution);
			FastSample commonsample = new FastSample(commonDistribution);

			int Offset = UnityEngine.Random.Range(0, 20000);

			// Loop bounds come from Game.Config, not width/height; Start passes those same values,
			// so they match the array.
			for (int x = 0; x < Game.Config.Width; x++) {
				for (int y = 0; y < Game.Config.Height; y++) {
					data[x,y] = new MapData();

					float alpha;
					float beta;
					float gamma;
					float map;
					
					map =  (SimplexNoise.Noise.Generate(x * 0.01f + Offset, y * 0.01f) + 1) * 1.5f;

					gamma = (SimplexNoise.Noise.Generate(x * 0.07f + Offset, y * 0.07f) + 1) * 6;
					beta = (SimplexNoise.Noise.Generate(x * 0.011f + Offset, y * 0.011f) + 1) * 10;
					// Example: map 1.5, gamma 6 and beta 10 give alpha 24 > 10, which picks a rare
					// soil. Map 0.5, gamma 1.5 and beta 4 give alpha 2.75: the cell first becomes
					// Water, then the check below replaces it with a rare sample offset by
					// Pepples.
					alpha = map * (gamma + beta);

					if (alpha > 10) {
						data[x,y].Soil = raresample.Next() + (int)SoilType.Iron;
 					} else if (alpha < 5 && gamma < 2) {
 						data[x,y].Soil = (int)SoilType.Water;
 					} else if (alpha < 6 && beta > 3 && beta < 5) {
 						data[x,y].Soil = (int)SoilType.Dirt;
 					} else if (alpha > 5 && gamma < 3) {
 						data[x,y].Soil = (int)SoilType.Grass;
 					} else {
						data[x,y].Soil = commonsample.Next();
 					}

					if (alpha < 3 && beta > 3 && beta < 5) {
 						data[x,y].Soil = raresample.Next() + (int)SoilType.Pepples;
					}


					// Only Iron, Wood and Stone cells get a MineralValue; every other cell keeps
					// 0.
					if(data[x,y].Soil == (int)SoilType.Iron)  {
						data[x,y].MineralValue = RandFuncs.RndRange(600,2400);
					}

					if (data[x,y].Soil == (int)SoilType.Wood){
						data[x,y].MineralValue = RandFuncs.RndRange(50,200);
					}

					if (data[x,y].Soil == (int)SoilType.Stone){
						data[x,y].MineralValue = RandFuncs.RndRange(200,800);
					}
				}
			}

			return data;
		}

		/// <summary>
		/// Cuts the atlas into square tiles of Resolution px, row-major from the bottom edge, which
		/// is Unity's texture origin. Integer division drops partial edge tiles. E.g. a 128×64
		/// atlas at 32 px gives 4 per row, 2 rows and 8 tiles, and index 5 is column 1, row 1.
		/// </summary>
		private Color[][] ChopUpTiles (Texture2D atlas)
		{
			var numTilesPerRow = atlas.width / Game.Config.Resolution;
			var numRows = atlas.height / Game.Config.Resolution;

			var tiles = new Color[numTilesPerRow * numRows][];

			for (int y = 0; y < numRows; y++) {
				for (int x = 0; x < numTilesPerRow; x++) {
					tiles[y * numTilesPerRow + x] = 
						atlas.GetPixels(
							x * Game.Config.Resolution,
							y * Game.Config.Resolution,
							Game.Config.Resolution, 
							Game.Config.Resolution);
				}
			}
			return tiles;
		}

		/// <summary>
		/// Off-map coordinates report no collision, so callers may probe any cell.
		/// </summary>
		public bool IsColliding(int x, int y) {
			if (IsOnMap(x,y)) {
				return Data[x, y].Structure != null;
			}

			return false;
		}

		public void BuildTexture ()
		{

			var width = Game.Config.Resolution * Game.Config.Width;
			var height = Game.Config.Resolution * Game.Config.Height;

			_texture = new Texture2D(width, height);

			for (int y = 0; y < Game.Config.Height; y++) {
				for (int x = 0; x < Game.Config.Width; x++) {
					// Soil 0 or below falls back to tile 2; any other soil value indexes the tiles
					// directly, so it must be below the tile count.
					Color[] color = _groundTiles[2];
					int type = Game.Map.Data[x, y].Soil;

					if (type > 0)
					{
						color = _groundTiles[type];
					}

					// Each cell fills a Resolution-square block, giving Resolution pixels per
					// world unit of the quad.
					_texture.SetPixels(
						x * Game.Config.Resolution,
						y * Game.Config.Resolution,
						Game.Config.Resolution,
						Game.Config.Resolution,
						color);
				}
			}

			_texture.filterMode = FilterMode.Point;
			_texture.Apply();

			var renderer = gameObject.GetComponent<MeshRenderer>();
			renderer.sharedMaterials[0].mainTexture = _texture;
			Debug.Log("Done Texture");
		}

		private void BuildMesh(int width, int height)
		{
			Vector3[] vertices = {
				new Vector3(0, 0, 0),
				new Vector3(width, 0, 0),
				new Vector3(0, height, 0),	
				new Vector3(width, height, 0),
			};

			Vector3[] normals = {
				new Vector3(0, 0, 1),
				new Vector3(0, 0, 1),
				new Vector3(0, 0, 1),
				new Vector3(0, 0, 1)
			};

			Vector2[] uv = {
				new Vector2(0, 0),
				new Vector2(1, 0),
				new Vector2(0, 1),
				new Vector2(1, 1),

			};

			int[] triangles = { 0, 2, 1, 2, 3, 1 };

			Mesh mesh = new Mesh();
			mesh.vertices = vertices;
			mesh.triangles = triangles;
			mesh.normals = normals;
			mesh.uv = uv;

			var filter = gameObject.GetComponent<MeshFilter>();
			var meshCol = gameObject.GetComponent<MeshCollider>();
			filter.mesh = mesh;
			meshCol.sharedMesh = mesh;

			Debug.Log("Done Mesh");
		}

		public bool IsOnMap(int x, int y) {
			return x >= 0 && x < Game.Config.Width && y >= 0 && y < Game.Config.Height;
		}

		/// <summary>
		/// OnRemoving fires first, with the structure as sender, while it still exists. Then come
		/// list removal, the effect at z -2, destroy, clearing the cell and a coverage rebuild.
		/// OnRemoved fires last, so listeners see the final InRange; empty cells do nothing.
		/// </summary>
		public void RemoveStructure(int posX, int posY)
		{
			if (IsColliding(posX, posY))
			{
				if (OnRemoving != null)
					OnRemoving(Data[posX, posY].Structure, EventArgs.Empty);

				AllStructures.Remove(Data[posX, posY].Structure);

				Instantiate(Game.Config.RemoveFX, Data[posX, posY].Structure.gameObject.transform.position + new Vector3 (0,0,-2), Quaternion.identity);
				GameObject.Destroy(Data[posX, posY].Structure.gameObject);
				Data[posX, posY].Structure = null;
				RecalculateRangeMap();

				if (OnRemoved != null)
					OnRemoved(this, EventArgs.Empty);

				Debug.Log("Remove " + posX + ", " + posY);
			}
		}

		/// <summary>
		/// Marks a square of side 2*range+1 around the cell, clipped to the map, with exclusive
		/// upper clamps; e.g. posX 1, range 3 covers x 0..4.
		/// </summary>
		private void MarkInRange (int posX, int posY, int range)
		{
			for (int y = Mathf.Clamp(posY - range, 0, Game.Config.Height); y < Mathf.Clamp(posY + range + 1, 0, Game.Config.Height); y++)
			{
				for (int x = Mathf.Clamp(posX - range, 0, Game.Config.Width); x < Mathf.Clamp(posX + range + 1, 0, Game.Config.Width) ; x++)
				{
					Data[x, y].InRange = true;
				}
			}
		}

		/// <summary>
		/// A full rebuild is used because overlapping squares can't be unmarked one by one;
		/// power-ups add no coverage.
		/// </summary>
		private void RecalculateRangeMap ()
		{
			foreach (var item in Data)
			{
				item.InRange = false;
			}

			foreach (var item in AllStructures)
			{
				if (item.Type != StructureType.PowerUp)
				{
					MarkInRange(item.x, item.y, item.Range);
				}
			}
		}

		/// <summary>
		/// Returns null when the cell is off map or taken, and throws if the prefab lacks a
		/// Structure. silent skips FirstBuildingPlaced, coverage marking, the build effect and
		/// OnBuild; power-up spawning uses it.
		/// </summary>
		public Structure AddStructure (int posX, int posY, GameObject prefab, bool silent = false) {
			var structure = prefab.GetComponent<Structure>();
			if (structure == null)
			{
				throw new Exception("AddLocation: Template/Prefab must have a 'Structure' Component." + prefab.name);
			}

			if (IsOnMap(posX,posY))
			{
				
				if (IsColliding(posX,posY))
				{
					Debug.Log("AddLocation: Cannot add " + structure.Name + " at " + posX +", "+ posY +"");
					return null;
				}

				var go = Instantiate(prefab) as GameObject;
				var newLoc = go.GetComponent<Structure>();

				if (newLoc == null)
				{
					Debug.Log("Null " + prefab);
				}
				
				// The structure sits at z -1 and its build effect one step further, at -2.
				go.transform.position = new Vector3(posX, posY, -1);

				if (!silent)
				{
					if (!Game.Ui.FirstBuildingPlaced)
					{
						Game.Ui.FirstBuildingPlaced = true;
					}
					MarkInRange(posX, posY, newLoc.Range);
					Instantiate(Game.Config.BuildFX, go.transform.position + new Vector3(0,0,-1), Quaternion.identity);
				}

				AllStructures.Add(newLoc);
				Data[posX, posY].Structure = newLoc;
				Debug.Log("Location " + newLoc.Name + " spawned at " + newLoc.x + ", " + newLoc.y + " / " + newLoc.GetInstanceID());

				if (!silent && OnBuild != null)
					OnBuild(newLoc, EventArgs.Empty);
					
				return newLoc;
			} else {

					Debug.Log("AddLocation: Out of bounds.");
					return null;
			}
		}

		/// <summary>
		/// Three passes of nine random tries, one pass per template. A try is dropped on any of the
		/// six listed soils, and AddStructure returns null on an occupied cell, so each kind gets
		/// zero to nine.
		/// </summary>
		private void SpawnPowerUps ()
		{
			for (int i = 0; i < 9; i++)
			{
				var x = UnityEngine.Random.Range(0, Game.Config.Width);
				var y = UnityEngine.Random.Range(0, Game.Config.Height);

				if (new int[]{(int)SoilType.Grass, (int)SoilType.Water, (int)SoilType.Dirt, (int)SoilType.Iron, (int)SoilType.Stone, (int)SoilType.Wood}.Contains(Data[x,y].Soil)) {
					continue;
				}
				AddStructure(x, y, PowerUpRuinsTemplate, true);
			}

			for (int i = 0; i < 9; i++)
			{
				var x = UnityEngine.Random.Range(0, Game.Config.Width);
				var y = UnityEngine.Random.Range(0, Game.Config.Height);

				if (new int[]{(int)SoilType.Grass, (int)SoilType.Water, (int)SoilType.Dirt, (int)SoilType.Iron, (int)SoilType.Stone, (int)SoilType.Wood}.Contains(Data[x,y].Soil)) {
					continue;
				}
				AddStructure(x, y, PowerUpCacheTemplate, true);
			}

			for (int i = 0; i < 9; i++)
			{
				var x = UnityEngine.Random.Range(0, Game.Config.Width);
				var y = UnityEngine.Random.Range(0, Game.Config.Height);

				if (new int[]{(int)SoilType.Grass, (int)SoilType.Water, (int)SoilType.Dirt, (int)SoilType.Iron, (int)SoilType.Stone, (int)SoilType.Wood}.Contains(Data[x,y].Soil)) {
					continue;
				}
				AddStructure(x, y, PowerUpXTemplate, true);
			}
		}
	}
}
