/*
 * Draws a tinted overlay quad across the whole map that marks cells outside building range, and
 * shows it only while a building tool is selected. Start builds a quad of Width by Height world
 * units and a fully transparent texture with one texel per map cell. The map's static OnBuild and
 * OnRemoved events repaint that texture from each cell's InRange flag. MapGenerator updates those
 * flags before it raises either event, so each repaint sees the new coverage.
 */
using UnityEngine;

namespace Ld31
{
    [RequireComponent(typeof(MeshRenderer))]
    [RequireComponent(typeof(MeshFilter))]
    public class Fog : Root
    {
        private Texture2D _texture;
        private MeshRenderer renderer;

        /// <summary>
        /// BuildTexture creates the _texture that UpdateTextureWorker writes into; the renderer is
        /// cached here for Update to toggle.
        /// </summary>
        private void Start()
        {
            BuildMesh(Game.Config.Width, Game.Config.Height);
            BuildTexture();
            renderer = gameObject.GetComponent<MeshRenderer>();
        }

        private void OnEnable()     {
            // Subscribe the event.
            MapGenerator.OnBuild += new System.EventHandler(UpdateTextureWorker);
            MapGenerator.OnRemoved += new System.EventHandler(UpdateTextureWorker);
        }

        void OnDisable() {
            // A freshly created delegate still unsubscribes the one added in OnEnable, because
            // delegates compare equal by target and method.
            MapGenerator.OnBuild -= new System.EventHandler(UpdateTextureWorker);
            MapGenerator.OnRemoved -= new System.EventHandler(UpdateTextureWorker);
        }

        private void Update()
        {
            // check if we're trying to build a building
            if (Game.Ui.Toolbar.Selected != null && Game.Ui.Toolbar.Selected.Type == ToolType.BUILDING)
            {
                renderer.enabled = true;
            } else {
                renderer.enabled = false;
            }

        }

        /// <summary>
        /// Repaints every texel: cells out of range get the tint at alpha 50 and covered cells
        /// alpha 0. The sender and args are ignored.
        /// </summary>
        public void UpdateTextureWorker(System.Object caller, System.EventArgs e)
        {
            int yStart = 0;
            int yEnd = Game.Config.Height;
            int xStart = 0;
            int xEnd = Game.Config.Width;
            byte alpha = 255;

            Color32[] colors = new Color32[Game.Config.Height * Game.Config.Width];
            for (int y = yStart; y < yEnd; y++)
            {
                for (int x = xStart; x < xEnd; x++)
                {
                    alpha = 50;
                    if (Game.Map.Data[x, y].InRange)
                    {
                        alpha = 0;
                    }
                    // The row-major index y * Width + x matches SetPixels32's layout from the
                    // texture's bottom row; e.g. Width 100, cell (3,2) is index 203.
                    colors[y * Game.Config.Width + x] = new Color32(244, 61, 12, alpha);
                }
            }

                _texture.SetPixels32(colors);
            // Apply uploads the changed pixels; without it the overlay keeps showing the old
            // image.
            _texture.Apply();
        }

        public void BuildTexture()
        {
            var width = Game.Config.Width;
            var height = Game.Config.Height;
            _texture = new Texture2D(width, height);
            // Point filtering keeps each cell's tint a hard square instead of blending into its
            // neighbours.
            _texture.filterMode = FilterMode.Point;

            Color32[] colors = new Color32[Game.Config.Height * Game.Config.Width];
            for (int i = 0; i < colors.Length; i++)
            {
                colors[i] = new Color32(0, 0, 0, 0);
            }

            _texture.SetPixels32(colors);
            _texture.Apply();

            var renderer = gameObject.GetComponent<MeshRenderer>();
            // Setting the shared material changes it for every renderer that uses that material.
            renderer.sharedMaterials[0].mainTexture = _texture;
            Debug.Log("FogOfWar Done");
        }

        private void BuildMesh(int width, int height)
        {
            // Quad from (0,0) to (width,height), one world unit per cell; UVs 0..1 stretch the
            // whole texture over it, so each texel covers exactly one cell.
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

            // Triangles 0-2-1 and 2-3-1 cover the quad, and their winding decides which side faces
            // front.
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
    }
}
