using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Ld31.Host;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Ld31.Tests
{
    // Each test plays a fresh scene, as the host builds it, on a fixed seed; it fails when a frame printed an exception.
    public abstract class GameTest : IDisposable
    {
        /// <summary>
        /// Exceptions printed in any frame are kept here and checked only in Dispose, so a test
        /// fails on them even when all its asserts passed.
        /// </summary>
        readonly List<string> exceptions = new List<string>();
        readonly Session session = new Session(TextWriter.Null);

        protected GameTest()
        {
            // Subscribed before the session starts, so an exception printed while the scene is
            // built is caught too.
            Application.logMessageReceived += Collect;
            session.Start(7);
        }

        public void Dispose()
        {
            Application.logMessageReceived -= Collect;
            // Only entries logged as exceptions count; errors and warnings do not fail a test.
            Assert.Empty(exceptions);
        }

        void Collect(string text, string stackTrace, LogType type)
        {
            if (type == LogType.Exception) exceptions.Add(text);
        }

        protected Game Game { get { return Session.Game; } }
        protected Dictionary<string, int> Stock { get { return Game.Economy.Inventory; } }
        protected IEnumerable<AudioClip> Sounds { get { return Game.Audio.Source.played; } }

        // All the text that OnGUI drew in the last frame
        protected string Screen { get { return Session.Plain(string.Join("\n", GUI.drawn.Select(control => control.content.text))); } }

        // The texts drawn on the monitor's row for a resource
        protected string[] Row(string resource)
        {
            // First throws when no control shows that exact text; a row is every control whose top
            // edge has exactly the same y.
            var y = GUI.drawn.First(control => control.content.text == resource).rect.y;
            return GUI.drawn.Where(control => control.rect.y == y).Select(control => Session.Plain(control.content.text)).ToArray();
        }

        protected void Run(params string[] lines)
        {
            foreach (var line in lines) session.Run(line);
        }

        // The briefings confirmed, until the toolbar shows
        protected void SkipBriefings() { Run("click", "click", "click", "click", "click", "click", "wait 200"); }

        // Clicks a control by its text, or a toolbar icon by its tool's name
        protected void Click(string name)
        {
            // With several matches, the last one drawn wins; the click lands on the centre of its
            // rect.
            var icon = GUI.drawn.Last(control => control.content.tooltip == name || control.content.text == name).rect;
            Run("mouse " + (icon.x + icon.width / 2) + " " + (icon.y + icon.height / 2), "click");
        }

        protected Structure Build(string tool, (int x, int y) tile)
        {
            Click(tool);
            // One wait lets the frame place the structure before the tile is read back.
            Run("tile " + tile.x + " " + tile.y, "click", "wait 1");
            return Game.Map.Data[tile.x, tile.y].Structure;
        }

        protected MapData At((int x, int y) tile) { return Game.Map.Data[tile.x, tile.y]; }

        // The tiles a building may stand on, and those of them around a tile
        protected IEnumerable<(int x, int y)> Tiles()
        {
            // Keeps two tiles clear of every edge, so a width of 48 gives x from 2 to 45.
            return from x in Enumerable.Range(2, Game.Config.Width - 4) from y in Enumerable.Range(2, Game.Config.Height - 4) select (x, y);
        }

        protected IEnumerable<(int x, int y)> Near((int x, int y) tile, int range)
        {
            // A square range that leaves out the tile itself and is clipped to Tiles, so near the
            // border it holds fewer tiles.
            return Tiles().Where(t => t != tile && Math.Abs(t.x - tile.x) <= range && Math.Abs(t.y - tile.y) <= range);
        }

        protected (int x, int y) Free(IEnumerable<(int x, int y)> tiles, SoilType soil)
        {
            // Throws when no tile of that soil is free.
            return tiles.First(t => At(t).Soil == (int)soil && IsClear(t));
        }

        // No structure on the tile or around it
        protected bool IsClear((int x, int y) tile) { return Near(tile, 1).Append(tile).All(n => !Game.Map.IsColliding(n.x, n.y)); }

        protected bool IsPlain((int x, int y) tile)
        {
            // Plain means a soil outside this list of resource soils.
            return !new[] { SoilType.Grass, SoilType.Water, SoilType.Dirt, SoilType.Iron, SoilType.Stone, SoilType.Wood }.Contains((SoilType)At(tile).Soil);
        }

        // A tile where a Camp can go, with free Dirt and Wood and a relic within its range
        protected (int x, int y) CampSite()
        {
            // The relic test looks for a structure with no other structure on the eight tiles
            // around it.
            return Tiles().First(t => IsPlain(t) && IsClear(t)
                && Near(t, 4).Any(n => Game.Map.IsColliding(n.x, n.y) && Near(n, 1).All(m => !Game.Map.IsColliding(m.x, m.y)))
                && new[] { SoilType.Dirt, SoilType.Wood }.All(soil => Near(t, 4).Any(n => At(n).Soil == (int)soil && IsClear(n))));
        }

        /// <summary>
        /// Near leaves out the camp's own tile, so the camp itself is never returned.
        /// </summary>
        protected (int x, int y) Relic((int x, int y) camp) { return Near(camp, 4).First(n => Game.Map.IsColliding(n.x, n.y)); }
    }
}
