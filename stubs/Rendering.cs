// Stand-in for the Unity engine: textures, renderers, camera, 2D picking, animation and sound.
// Nothing is drawn or heard: each keeps what it is given, for the game's scripts and the host to read.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum FilterMode { Point }

    public enum CursorMode { Auto }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
        public FilterMode filterMode { get; set; }
    }

    public class Texture2D : Texture
    {
        readonly Color[] pixels;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
            pixels = new Color[width * height];
        }

        public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
        {
            var block = new Color[blockWidth * blockHeight];
            for (int row = 0; row < blockHeight; row++)
                Array.Copy(pixels, (y + row) * width + x, block, row * blockWidth, blockWidth);
            return block;
        }

        public void SetPixels(Color[] colors) { SetPixels(0, 0, width, height, colors); }

        public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
        {
            for (int row = 0; row < blockHeight; row++)
                Array.Copy(colors, row * blockWidth, pixels, (y + row) * width + x, blockWidth);
        }

        public void SetPixels32(Color32[] colors) { SetPixels(colors.Select(c => (Color)c).ToArray()); }

        /// <summary>
        /// Empty here, unlike Unity, which uploads the changed pixels to the GPU; GetPixels here
        /// reads the array directly.
        /// </summary>
        public void Apply() { }
    }

    public class Sprite : Object { }

    public class Material : Object
    {
        public Texture mainTexture { get; set; }
    }

    public class Mesh : Object
    {
        public Vector3[] vertices { get; set; }
        public int[] triangles { get; set; }
        public Vector3[] normals { get; set; }
        public Vector2[] uv { get; set; }
    }

    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        public Material[] sharedMaterials { get; set; } = { new Material() };
    }

    public class MeshRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
    }

    public class MeshFilter : Component
    {
        public Mesh mesh { get; set; }
    }

    public class MeshCollider : Component
    {
        public Mesh sharedMesh { get; set; }
    }

    public class Animator : Component
    {
        // Stand-in: the last state played.
        public string playing { get; private set; }

        public void Play(string stateName) { playing = stateName; }
    }

    public class AudioClip : Object { }

    public class AudioSource : Component
    {
        // Stand-in: the clips played, in order, for the host to print.
        public readonly List<AudioClip> played = new List<AudioClip>();

        public void PlayOneShot(AudioClip clip) { played.Add(clip); }
    }

    public static class Cursor
    {
        // Stand-in: the last cursor set.
        public static Texture2D texture { get; private set; }

        /// <summary>
        /// Keeps only the texture: the hotspot and cursorMode are ignored, unlike Unity, which uses
        /// both.
        /// </summary>
        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode) { Cursor.texture = texture; }
    }

    // An orthographic camera: the screen shows orthographicSize world units above and below its position.
    public class Camera : Component
    {
        public float orthographicSize = 5;

        /// <summary>
        /// Returns the first Camera found, whatever its tag or enabled state, unlike Unity, which
        /// wants an enabled camera tagged MainCamera.
        /// </summary>
        public static Camera main { get { return Engine.FindAll<Camera>().FirstOrDefault(); } }

        float PixelsPerUnit { get { return Screen.height / 2f / orthographicSize; } }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            var eye = transform.position;
            return new Vector3(eye.x + (position.x - Screen.width / 2f) / PixelsPerUnit, eye.y + (position.y - Screen.height / 2f) / PixelsPerUnit, eye.z + position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var eye = transform.position;
            return new Vector3((position.x - eye.x) * PixelsPerUnit + Screen.width / 2f, (position.y - eye.y) * PixelsPerUnit + Screen.height / 2f, position.z - eye.z);
        }

        public Ray ScreenPointToRay(Vector3 position) { return new Ray(ScreenToWorldPoint(new Vector3(position.x, position.y)), new Vector3(0, 0, 1)); }
    }

    public struct LayerMask
    {
        static readonly List<string> names = new List<string> { "Default" };

        public int value;

        public static implicit operator int(LayerMask mask) { return mask.value; }
        public static implicit operator LayerMask(int value) { return new LayerMask { value = value }; }

        public static int NameToLayer(string layerName)
        {
            // An unknown name is added and given the next index, unlike Unity, which returns -1.
            if (!names.Contains(layerName)) names.Add(layerName);
            return names.IndexOf(layerName);
        }
    }

    public class Collider2D : Component { }

    // A box of size, centred at the object's position plus offset.
    public class BoxCollider2D : Collider2D
    {
        public Vector2 offset;
        public Vector2 size = new Vector2(1, 1);
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
    }

    public static class Physics2D
    {
        /// <summary>
        /// The distance and ray direction are ignored: only the ray's origin is tested against
        /// unrotated, unscaled boxes, and the first match is returned rather than the nearest.
        /// </summary>
        public static RaycastHit2D GetRayIntersection(Ray ray, float distance, int layerMask)
        {
            var hit = Engine.FindAll<BoxCollider2D>().FirstOrDefault(box =>
            {
                var centre = box.transform.position + (Vector3)box.offset;
                return (layerMask & (1 << box.gameObject.layer)) != 0
                    && Math.Abs(ray.origin.x - centre.x) <= box.size.x / 2 && Math.Abs(ray.origin.y - centre.y) <= box.size.y / 2;
            });
            return new RaycastHit2D { collider = hit };
        }
    }
}
