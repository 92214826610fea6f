// The game's scene, built in code: what the Unity scene and its prefabs hold. The art is blank placeholders.
using UnityEngine;

namespace Ld31.Host
{
    public static class Scene
    {
        /// <summary>
        /// Level number used both as the key Build is registered under and as the index
        /// Session.Start loads.
        /// </summary>
        public const int Level = 0;

        /// <summary>
        /// Must run before Application.LoadLevel(Level), which looks the builder up in
        /// Application.levels. Build runs inside that load, and Awake and OnEnable of every scene
        /// component wait until the whole scene exists.
        /// </summary>
        public static void Register() { Application.levels[Level] = Build; }

        public static void Build()
        {
            // Same size the host's commands assume: "mouse" flips its y through Screen.height, so
            // y 0 given there becomes 768 here.
            Screen.width = 1024;
            Screen.height = 768;

            // Session.Game finds this object by the name "Game", so the host depends on that name.
            var game = new GameObject("Game");
            var config = game.AddComponent<Config>();
            // The map is 48 by 32 tiles, at 4 pixels per tile.
            config.Width = 48;
            config.Height = 32;
            config.Resolution = 4;
            // The status indicator and the four effects are prefabs, kept out of the scene, so
            // they appear only when copied with Instantiate.
            config.StatusIndicator = StatusIndicator();
            config.BuildFX = GameObject.Prefab("BuildFX");
            config.RemoveFX = GameObject.Prefab("RemoveFX");
            config.ActiveFX = GameObject.Prefab("ActiveFX");
            config.PowerUpFX = GameObject.Prefab("PowerUpFX");
            config.ExhaustedStructure = new Sprite { name = "exhausted" };
            config.CursorTexture = Blank("cursor", 16, 16);
            config.Skin = new GUISkin { name = "skin" };
            config.SkinSmall = new GUISkin { name = "skin-small" };

            var main = game.AddComponent<Game>();
            main.Config = config;
            main.Controls = game.AddComponent<Controls>();
            main.Clock = game.AddComponent<Clock>();
            main.Economy = game.AddComponent<Economy>();
            main.MissionControl = game.AddComponent<MissionControl>();
            main.Messages = game.AddComponent<MessageManager>();
            main.TitleScreen = game.AddComponent<TitleScreen>();
            main.TitleScreen.TitleGraphic = Blank("title", 256, 64);
            game.AddComponent<InventoryList>();

            main.Audio = game.AddComponent<AudioEngine>();
            main.Audio.Source = game.AddComponent<AudioSource>();
            main.Audio.TextClip = new AudioClip { name = "text" };
            main.Audio.SelectClip = new AudioClip { name = "select" };
            main.Audio.BuildClip = new AudioClip { name = "build" };
            main.Audio.BlockedClip = new AudioClip { name = "blocked" };
            main.Audio.RemoveClip = new AudioClip { name = "remove" };
            main.Audio.CollectClip = new AudioClip { name = "collect" };

            // After the soil come range, build cost, consumption and production: a Camp has range
            // 4, costs 50 wood, consumes 1 grain and produces 1 manual.
            var camp = Structure("Camp", StructureType.House, SoilType.Any, 4, new Inventory { Wood = 50 }, new Inventory { Grain = 1 }, new Inventory { Manual = 1 });
            var hut = Structure("Hut", StructureType.House, SoilType.Any, 2, new Inventory { Wood = 20 }, new Inventory { Grain = 1 }, new Inventory { Manual = 2 });
            var farm = Structure("Farm", StructureType.Farm, SoilType.Dirt, 1, new Inventory { Wood = 20 }, new Inventory { Manual = 1 }, new Inventory { Grain = 3 });
            var woodcutter = Structure("Woodcutter", StructureType.Mine, SoilType.Wood, 1, new Inventory { Wood = 10, Tools = 1 }, new Inventory { Manual = 1 }, new Inventory { Wood = 2 });

            var ui = main.Ui = game.AddComponent<Interface>();
            ui.Selection = game.AddComponent<EntitySelection>();
            ui.Toolbar = game.AddComponent<Toolbar>();
            // The toolbar keeps this order. The final null entry becomes the removal tool through
            // Tool, and only the first entry is flagged IsFirst.
            ui.Toolbar.Tools = new[] { Tool(game, camp), Tool(game, hut), Tool(game, farm), Tool(game, woodcutter), Tool(game, null) };
            ui.Toolbar.Tools[0].IsFirst = true;

            var map = Surface("Map");
            main.Map = map.AddComponent<MapGenerator>();
            // Four tiles by four, each Resolution pixels wide: 4 * 4 = 16 pixels a side.
            main.Map._GroundTilesAtlas = Blank("ground", 4 * config.Resolution, 4 * config.Resolution);
            // Two sets of eight relative weights, not fractions: the rare set sums to 13 and the
            // common set to 16.
            main.Map.rareDistribution = new float[] { 1, 1, 4, 2, 2, 1, 1, 1 };
            main.Map.commonDistribution = new float[] { 4, 1, 1, 4, 2, 2, 1, 1 };
            // Power-up templates have range 0 and empty build and consumption inventories; only
            // what they yield differs.
            main.Map.PowerUpRuinsTemplate = Structure("Ruins", StructureType.PowerUp, SoilType.Any, 0, new Inventory(), new Inventory(), new Inventory { Stone = 20, Steel = 10, Tools = 5 });
            main.Map.PowerUpCacheTemplate = Structure("Cache", StructureType.PowerUp, SoilType.Any, 0, new Inventory(), new Inventory(), new Inventory { Wood = 100, Grain = 100 });
            main.Map.PowerUpXTemplate = Structure("X", StructureType.PowerUp, SoilType.Any, 0, new Inventory(), new Inventory(), new Inventory { Toys = 5, Jewels = 5 });

            Surface("Fog").AddComponent<Fog>();

            // The pointer object that Zeiger moves onto the tile under the mouse; Interface
            // reaches it through ui.Zeiger.
            var pointer = new GameObject("Pointer");
            pointer.AddComponent<SpriteRenderer>().sprite = new Sprite { name = "pointer" };
            ui.Zeiger = pointer.AddComponent<Zeiger>();
            pointer.AddComponent<Animator>();
            pointer.AddComponent<Cycle>();

            // The whole map, above the toolbar
            var view = new GameObject("Main Camera");
            // Centred on the map's width (48 / 2 = 24). An orthographic size of 20 shows 40 units
            // of height, from y -5.75 to 34.25, so the 32 rows fit with room below them.
            view.transform.position = new Vector3(config.Width / 2f, 14.25f, -10);
            main.View = view.AddComponent<Camera>();
            main.View.orthographicSize = 20;
        }

        static Texture2D Blank(string name, int width, int height) { return new Texture2D(width, height) { name = name }; }

        /// <summary>
        /// A scene object with a mesh filter, renderer and collider, used for both the map and the
        /// fog.
        /// </summary>
        static GameObject Surface(string name)
        {
            var surface = new GameObject(name);
            surface.AddComponent<MeshFilter>();
            surface.AddComponent<MeshRenderer>();
            surface.AddComponent<MeshCollider>();
            return surface;
        }

        static GameObject StatusIndicator()
        {
            var prefab = GameObject.Prefab("StatusIndicator");
            prefab.AddComponent<SpriteRenderer>();
            var indicator = prefab.AddComponent<StatusIndicator>();
            indicator.StatusExhausted = new Sprite { name = "status-exhausted" };
            indicator.StatusInactive = new Sprite { name = "status-inactive" };
            return prefab;
        }

        /// <summary>
        /// Builds a structure prefab on the "Structures" layer. The collider is offset by half a
        /// tile, so a box anchored at a tile's corner covers that tile, matching Session's "tile"
        /// command, which aims at x + 0.5, y + 0.5.
        /// </summary>
        static GameObject Structure(string name, StructureType type, SoilType soil, int range, Inventory build, Inventory consumes, Inventory produces)
        {
            var prefab = GameObject.Prefab(name);
            prefab.layer = LayerMask.NameToLayer("Structures");
            prefab.AddComponent<BoxCollider2D>().offset = new Vector2(0.5f, 0.5f);
            prefab.AddComponent<SpriteRenderer>().sprite = new Sprite { name = name };
            var structure = prefab.AddComponent<Structure>();
            structure.Name = name;
            structure.Type = type;
            structure.SoilType = soil;
            structure.Range = range;
            structure.BuildResources = build;
            structure.ConsumedResources = consumes;
            structure.ProducedResources = produces;
            return prefab;
        }

        // A tool that builds the prefab, or the removal tool for none
        static Tool Tool(GameObject game, GameObject prefab)
        {
            // Each Tool is a component on the Game object itself, so GetComponent<Tool> there
            // returns only the first one added, the Camp tool.
            var tool = game.AddComponent<Tool>();
            tool.Name = prefab == null ? "Remove" : prefab.name;
            tool.Type = prefab == null ? ToolType.REMOVAL : ToolType.BUILDING;
            tool.Prefab = prefab;
            tool.Structure = prefab == null ? null : prefab.GetComponent<Structure>();
            // Blank 34-pixel icons named after the tool; the removal tool gets "Remove" and
            // "Remove (disabled)".
            tool.toolbarIconTexture = Blank(tool.Name, 34, 34);
            tool.toolbarIconTextureDisabled = Blank(tool.Name + " (disabled)", 34, 34);
            return tool;
        }
    }
}
