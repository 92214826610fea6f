/*
 * Each test plays one job through Run's text commands and the Click and Build helpers of GameTest,
 * then checks the result in the game's objects, the stock dictionary, the sounds played or the
 * text drawn. Screen holds only what the last frame drew, so each check on text follows a wait, a
 * tile move or a click that ran a frame. Most tests start with SkipBriefings and CampSite, so a
 * Camp stands before the rest of the job is checked.
 */
using System.Linq;
using Ld31.Host;
using UnityEngine;
using Xunit;

namespace Ld31.Tests
{
    // One test for each job in JOBS.md, played through the scene as the host builds it
    public class JobTests : GameTest
    {
        /// <summary>
        /// Reads the first material of the object named Fog; the fog is checked with one pixel for
        /// each tile, as Fog below shows.
        /// </summary>
        static Texture2D FogTexture { get { return (Texture2D)GameObject.Find("Fog").GetComponent<MeshRenderer>().sharedMaterials[0].mainTexture; } }

        /// <summary>
        /// Takes the one pixel at the tile's coordinates and returns only its alpha, which is how
        /// thick the fog is there.
        /// </summary>
        static float Fog((int x, int y) tile) { return FogTexture.GetPixels(tile.x, tile.y, 1, 1)[0].a; }

        [Fact]
        public void Start_generates_the_map_and_starts_the_first_briefing()
        {
            // Flattens the two-dimensional map array so that the soil and mineral checks below
            // cover every tile.
            var tiles = Game.Map.Data.Cast<MapData>().ToList();
            // At least twelve different soils must appear on the map.
            Assert.True(tiles.Select(t => t.Soil).Distinct().Count() >= 12);
            // InRange includes both ends, so Wood tiles may hold 50 to 200 and Iron tiles 600 to
            // 2400.
            Assert.All(tiles.Where(t => t.Soil == (int)SoilType.Wood), t => Assert.InRange(t.MineralValue, 50, 200));
            Assert.All(tiles.Where(t => t.Soil == (int)SoilType.Iron), t => Assert.InRange(t.MineralValue, 600, 2400));
            // The ground texture must be four times as wide as the fog texture checked below.
            Assert.Equal(48 * 4, Game.Map.GetComponent<MeshRenderer>().sharedMaterials[0].mainTexture.width);
            // Both triangles of the ground and the fog quad turn their front, clockwise, to the camera, which looks along +z
            foreach (var mesh in new[] { Game.Map.GetComponent<MeshFilter>().mesh, GameObject.Find("Fog").GetComponent<MeshFilter>().mesh })
                for (int i = 0; i < mesh.triangles.Length; i += 3)
                {
                    Vector3 a = mesh.vertices[mesh.triangles[i]], b = mesh.vertices[mesh.triangles[i + 1]], c = mesh.vertices[mesh.triangles[i + 2]];
                    // The two-dimensional cross product of edges ab and ac is negative only when
                    // a, b, c run clockwise with y up; e.g. a (0,0), b (0,1), c (1,0) gives 0·0 −
                    // 1·1 = −1.
                    Assert.True((b.x - a.x) * (c.y - a.y) - (b.y - a.y) * (c.x - a.x) < 0);
                }
            Assert.Equal(48, FogTexture.width);
            // At the start the only structures are relics with three names, and each one is a
            // PowerUp.
            Assert.Equal(new[] { "Cache", "Ruins", "X" }, Game.Map.AllStructures.Select(s => s.Name).Distinct().OrderBy(n => n));
            Assert.All(Game.Map.AllStructures, s => Assert.Equal(StructureType.PowerUp, s.Type));
            // The title screen shows the configured cursor and draws the title graphic in its
            // first frame.
            Assert.Same(Game.Config.CursorTexture, Cursor.texture);
            Assert.Contains(GUI.drawn, control => control.content.image == Game.TitleScreen.TitleGraphic);

            // After wait 60 the first briefing shows its AUTOLOG text but not yet LAUNCHED, so the
            // briefing types out over time.
            Run("wait 60");
            Assert.Contains("AUTOLOG", Screen);
            Assert.DoesNotContain("LAUNCHED", Screen);
        }

        [Fact]
        public void Briefings_type_out_and_tasks_follow_the_game()
        {
            // The confirm prompt must show after this wait, the click and one more frame.
            Run("wait 30", "click", "wait 1");
            Assert.Contains("<LMB TO CONFIRM>", Screen);
            Run("click", "wait 90");
            Assert.Contains("ACKNOWLEDGEMENT RECEIVED", Screen);
            // Four more clicks reach the base setup briefing; the toolbar stays hidden until the
            // wait below has passed.
            Run("click", "click", "click", "click", "wait 60");
            Assert.Contains("PLEASE BEGIN WITH BASE SETUP", Screen);
            Assert.False(Game.Ui.Toolbar.Visible);

            Run("wait 140");
            Assert.True(Game.Ui.Toolbar.Visible);
            Assert.Contains("Place initial CAMP-Unit", Screen);

            // Building the Camp moves the task list on to the Camp message and then to the hut
            // task.
            Build("Camp", CampSite());
            Run("wait 120");
            Assert.Contains("CAMP-Unit detected", Screen);
            Run("wait 200");
            Assert.Contains("Place three (3) HUT-Units", Screen);
        }

        [Fact]
        public void A_tool_is_chosen_by_icon_or_key_and_dropped()
        {
            // Before a Camp stands, the Hut icon chooses nothing, while Camp can be chosen by W or
            // by its icon; Escape and a right click both drop the chosen tool.
            SkipBriefings();
            Click("Hut");
            Assert.Null(Game.Ui.Toolbar.Selected);
            Run("key W");
            Assert.Equal("Camp", Game.Ui.Toolbar.Selected.Name);
            Run("key Escape");
            Assert.Null(Game.Ui.Toolbar.Selected);
            Click("Camp");
            Assert.Equal("Camp", Game.Ui.Toolbar.Selected.Name);
            Run("rclick");
            Assert.Null(Game.Ui.Toolbar.Selected);

            Build("Camp", CampSite());
            // With a Camp built, E moves from Camp to Hut and Q moves back.
            Run("key E");
            Assert.Equal("Hut", Game.Ui.Toolbar.Selected.Name);
            Run("key Q");
            Assert.Equal("Camp", Game.Ui.Toolbar.Selected.Name);
            Click("Farm");
            Assert.Equal("Farm", Game.Ui.Toolbar.Selected.Name);

            // With no wood, the next frame draws the Hut icon, found by its tooltip, with its
            // disabled image.
            Stock["Wood"] = 0;
            Run("wait 1");
            Assert.Equal("Hut (disabled)", GUI.drawn.Single(control => control.content.tooltip == "Hut").content.image.name);
        }

        [Fact]
        public void A_building_is_placed_in_range_and_a_refused_click_is_told()
        {
            SkipBriefings();
            var site = CampSite();
            // Build returns the structure on the tile; 250 wood is left, and the refused clicks
            // below must not lower it.
            var camp = Build("Camp", site);
            Assert.Equal("Camp", camp.Name);
            Assert.Equal(250, Stock["Wood"]);
            // Near uses the larger of the x and y distances, so taking Near(site, 4) from
            // Near(site, 5) leaves the ring exactly five away; e.g. from (10, 10) the tile (15,
            // 12) is in the ring and (14, 12) is not.
            var outside = Near(site, 5).Except(Near(site, 4)).ToList();
            Assert.All(Near(site, 4), t => Assert.True(At(t).InRange));
            Assert.All(outside, t => Assert.False(At(t).InRange));
            // Tiles in range have no fog, while the ring outside keeps an alpha of 50/255,
            // compared to three decimal places.
            Assert.All(Near(site, 4), t => Assert.Equal(0, Fog(t)));
            Assert.All(outside, t => Assert.Equal(50 / 255f, Fog(t), 3));
            // The fog layer is shown while a tool is chosen and hidden once Escape drops it.
            Assert.True(GameObject.Find("Fog").GetComponent<MeshRenderer>().enabled);

            // A Farm on plain ground in range is refused with the Dirt message and the blocked
            // sound, and nothing is placed.
            var plain = Near(site, 4).First(t => IsPlain(t) && !Game.Map.IsColliding(t.x, t.y));
            Click("Farm");
            Run("tile " + plain.x + " " + plain.y, "click");
            Assert.Null(At(plain).Structure);
            Assert.Contains("Cannot build here. Need Dirt", Screen);
            Assert.Contains(Sounds, clip => clip.name == "blocked");

            // A tile outside every range is refused with its own message, and the wood stock stays
            // at 250.
            var far = Tiles().First(t => !At(t).InRange);
            Run("tile " + far.x + " " + far.y, "click");
            Assert.Contains("Out of Range.", Screen);
            Assert.Equal(250, Stock["Wood"]);
            Run("key Escape");
            Assert.False(GameObject.Find("Fog").GetComponent<MeshRenderer>().enabled);
        }

        [Fact]
        public void The_removal_tool_removes_a_structure_and_its_range()
        {
            SkipBriefings();
            var site = CampSite();
            Build("Camp", site);
            // Hovering with the removal tool names what is under the pointer, or the tile's
            // coordinates when nothing is there.
            var empty = Near(site, 4).First(t => !Game.Map.IsColliding(t.x, t.y));
            Click("Remove");
            Run("tile " + empty.x + " " + empty.y);
            Assert.Contains("Nothing to Remove at " + empty.x + ", " + empty.y, Screen);
            Run("tile " + site.x + " " + site.y);
            Assert.Contains("Remove Camp.", Screen);
            Run("click", "wait 1");

            // Removing the Camp clears its tile, its object and the InRange flag of every tile,
            // and the fog comes back on its tile.
            Assert.Null(At(site).Structure);
            Assert.DoesNotContain(Game.Map.AllStructures, s => s.Name == "Camp");
            Assert.Null(GameObject.Find("Camp(Clone)"));
            Assert.All(Game.Map.Data.Cast<MapData>(), t => Assert.False(t.InRange));
            Assert.Equal(50 / 255f, Fog(site), 3);
        }

        [Fact]
        public void Structures_produce_each_interval_of_game_time()
        {
            SkipBriefings();
            var camp = Build("Camp", CampSite());
            // At wait 35 the Camp is active with 150 Manual; the wait 90 brings three rounds of +1
            // Manual and −1 Grain, so Manual goes from 150 to 153 and Grain from 149, as the
            // monitor test reads it at the same point, to 146.
            Run("wait 35");
            Assert.True(camp.IsActive);
            Assert.Equal(150, Stock["Manual"]);
            Run("wait 90");
            Assert.Equal(153, Stock["Manual"]);
            Assert.Equal(146, Stock["Grain"]);
        }

        [Fact]
        public void The_resource_monitor_shows_stock_rates_and_the_chosen_tool()
        {
            SkipBriefings();
            // The Supply section appears only once a structure has been built and time has passed.
            Assert.DoesNotContain("Supply", Screen);
            Build("Camp", CampSite());
            Run("wait 35");
            Assert.Contains("Supply", Screen);
            // Empty texts are dropped first; the Wood row shows the stock and the chosen Camp
            // tool's cost, while the Grain and Manual rows show the stock and the same rate twice.
            Assert.Equal(new[] { "Wood", "250", "-50 to Build", "·" }, Row("Wood").Where(text => text != ""));
            Assert.Equal(new[] { "Grain", "149", "-1", "-1" }, Row("Grain").Where(text => text != ""));
            Assert.Equal(new[] { "Manual", "150", "+1", "+1" }, Row("Manual").Where(text => text != ""));
            // The population figure is the second text on its row.
            Assert.Equal(Game.Economy.Population.ToString(), Row("Population: ")[1]);
        }

        [Fact]
        public void A_relic_in_range_is_investigated_for_loot()
        {
            SkipBriefings();
            var site = CampSite();
            Build("Camp", site);
            var relic = Relic(site);
            // Stock is copied before the first click and again after it, so the report must list,
            // for every item in stock, what the relic added, a gain of zero included, e.g. 0x
            // Wood.
            var before = Stock.ToDictionary(item => item.Key, item => item.Value);
            Run("key Escape", "tile " + relic.x + " " + relic.y);
            Assert.Contains("Investigate?", Screen);
            Run("click");
            var after = Stock.ToDictionary(item => item.Key, item => item.Value);
            // The second click confirms; the relic's tile is empty, and the report stays until
            // Close.
            Run("click", "wait 1");

            Assert.Null(At(relic).Structure);
            Assert.Contains("Report:", Screen);
            foreach (var item in before)
                Assert.Contains((after[item.Key] - item.Value) + "x " + item.Key + "\n", Screen);
            Run("wait 1");
            Click("Close");
            Run("wait 1");
            Assert.DoesNotContain("Report:", Screen);
        }

        [Fact]
        public void Structures_are_selected_by_click_shift_click_and_drag()
        {
            // The two relics are taken away from the map's edges, so the drag at the end, one tile
            // to either side of the second relic, stays on the map.
            var relics = Game.Map.AllStructures.Where(s => s.x > 1 && s.y > 1 && s.x < 46 && s.y < 30).Take(2).ToArray();
            var a = relics[0].gameObject;
            var b = relics[1].gameObject;
            // A plain click selects one relic, and a click with Shift held adds the second.
            Run("tile " + relics[0].x + " " + relics[0].y, "click");
            Assert.True(Game.Ui.Selection.Contains(a));
            Run("hold LeftShift", "tile " + relics[1].x + " " + relics[1].y, "click");
            Assert.Equal(2, Game.Ui.Selection.Count());
            // A further click on the second relic while Shift is still held takes it out again and
            // leaves the first.
            Run("click", "release LeftShift");
            Assert.False(Game.Ui.Selection.Contains(b));
            Assert.True(Game.Ui.Selection.Contains(a));

            // A click on a clear tile empties the selection.
            var empty = Tiles().First(IsClear);
            Run("tile " + empty.x + " " + empty.y, "click");
            Assert.Equal(0, Game.Ui.Selection.Count());

            // Pressing at one corner and releasing at the opposite corner drags a box around the
            // second relic, which selects it.
            Run("tile " + (relics[1].x - 1) + " " + (relics[1].y - 1), "down", "tile " + (relics[1].x + 1) + " " + (relics[1].y + 1), "up");
            Assert.True(Game.Ui.Selection.Contains(b));
        }

        [Fact]
        public void The_pointer_follows_the_mouse_and_says_what_is_there()
        {
            // Zeiger truncates the mouse's world point and clamps it to the map, so it lands on
            // the tile the command points at; its text names the resource there.
            var dirt = Tiles().First(t => At(t).Soil == (int)SoilType.Dirt);
            Run("tile " + dirt.x + " " + dirt.y);
            Assert.Equal(dirt, (Game.Ui.Zeiger.x, Game.Ui.Zeiger.y));
            Assert.Contains("Resource: Dirt.", Screen);
            // A relic outside any range is named as too far, and a plain tile is named by its
            // soil.
            var relic = Game.Map.AllStructures[0];
            Run("tile " + relic.x + " " + relic.y);
            Assert.Contains(relic.Name + ": Too far to investigate.", Screen);
            var plain = Tiles().First(t => IsPlain(t) && !Game.Map.IsColliding(t.x, t.y));
            Run("tile " + plain.x + " " + plain.y);
            Assert.Contains("Terrain: " + (SoilType)At(plain).Soil + ".", Screen);

            // The pointer's animation starts only after some time and plays cycle by wait 60.
            var cycle = GameObject.Find("Pointer").GetComponent<Animator>();
            Assert.Null(cycle.playing);
            Run("wait 60");
            Assert.Equal("cycle", cycle.playing);

            SkipBriefings();
            var site = CampSite();
            // With the Camp tool chosen by W, the text over a site names the building.
            Run("key W", "tile " + site.x + " " + site.y);
            Assert.Contains("Build Camp", Screen);
        }

        [Fact]
        public void Space_pauses_and_resumes_game_time()
        {
            // Clock.Update toggles Paused and returns before adding the frame's time, so while
            // paused Clock.Now stands still and the Camp's repeating call never comes due.
            SkipBriefings();
            Build("Camp", CampSite());
            Run("wait 35", "key Space");
            var manual = Stock["Manual"];
            var now = Game.Clock.Now;
            Run("wait 90");
            Assert.Equal(manual, Stock["Manual"]);
            Assert.Equal(now, Game.Clock.Now);
            // After resuming, wait 65 brings two more rounds, so Manual rises by 2.
            Run("key Space", "wait 65");
            Assert.Equal(manual + 2, Stock["Manual"]);
        }

        [Fact]
        public void The_game_menu_helps_restarts_and_quits()
        {
            // Help opens a guide that Close shuts again.
            Run("wait 1");
            Click("Help");
            Run("wait 40");
            Assert.Contains("GETTING STARTED", Screen);
            Click("Close");
            Run("wait 1");
            Assert.DoesNotContain("GETTING STARTED", Screen);

            // Restart replaces the session's Game with a new one whose clock starts at zero.
            var game = Game;
            Click("Restart");
            Assert.NotSame(game, Game);
            Assert.Equal(0f, Game.Clock.Now);

            // Quit sets Application.quitRequested, which ends the read loop in Program.Main.
            Click("Quit");
            Assert.True(Application.quitRequested);
        }

        [Fact]
        public void Sounds_play_for_typing_tools_building_refusal_removal_and_relics()
        {
            // Typing, choosing, building, the refused click on Dirt, investigating and removing
            // together must play exactly these six sounds, compared sorted and without duplicates.
            SkipBriefings();
            var site = CampSite();
            Build("Camp", site);
            var dirt = Near(site, 4).First(t => At(t).Soil == (int)SoilType.Dirt);
            var relic = Relic(site);
            Run("tile " + dirt.x + " " + dirt.y, "click", "key Escape", "tile " + relic.x + " " + relic.y, "click");
            Click("Remove");
            Run("tile " + site.x + " " + site.y, "click");
            Assert.Equal(new[] { "blocked", "build", "collect", "remove", "select", "text" }, Sounds.Select(clip => clip.name).Distinct().OrderBy(name => name));
        }
    }
}
