/*
 * Checks the rules that the job tests depend on: when a building is refused, how a shortage turns
 * a structure off and back on, how rates, deficits and population follow the active structures,
 * and that removal stops a structure's clock calls. Tests set up their case by writing the stock
 * dictionary, tile values or the map directly, then run frames and read the result.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Ld31.Tests
{
    // The rules that the jobs rest on
    public class RuleTests : GameTest
    {
        [Fact]
        public void IsBlocked_and_CanBuildHere_refuse_off_map_out_of_range_wrong_soil_unaffordable_and_hemmed_in()
        {
            SkipBriefings();
            var site = CampSite();
            // On the edge column a building is hemmed in by the map's end; the column beside it is on the map
            var edge = Enumerable.Range(1, Game.Config.Height - 2).First(y => IsPlain((0, y)) && IsPlain((1, y)) && !Game.Map.IsColliding(1, y));
            // On the edge column CanBuildHere still accepts the soil while IsBlocked refuses, so
            // IsBlocked checks more than soil: edge, range, cost and neighbours all come up below.
            Run("key W", "tile 0 " + edge);
            Assert.True(Game.Ui.Toolbar.CanBuildHere());
            Assert.True(Game.Ui.Toolbar.IsBlocked());
            Run("tile 1 " + edge);
            Assert.False(Game.Ui.Toolbar.IsBlocked());
            // Dirt fails both checks for the Camp.
            var dirt = Near(site, 4).First(t => At(t).Soil == (int)SoilType.Dirt);
            Run("tile " + dirt.x + " " + dirt.y);
            Assert.False(Game.Ui.Toolbar.CanBuildHere());
            Assert.True(Game.Ui.Toolbar.IsBlocked());
            Run("tile " + site.x + " " + site.y);
            Assert.False(Game.Ui.Toolbar.IsBlocked());
            // IsBlocked reads the stock as it is, so no frame is needed: 49 wood is one short of
            // the 50 that the monitor shows as the Camp's cost, and 300 leaves enough for the
            // click below.
            Stock["Wood"] = 49;
            Assert.True(Game.Ui.Toolbar.IsBlocked());
            Stock["Wood"] = 300;

            Run("click", "wait 1");
            // Once a Camp stands, a free plain tile outside its range passes the soil check but is
            // blocked.
            var far = Tiles().First(t => IsPlain(t) && !At(t).InRange && !Game.Map.IsColliding(t.x, t.y));
            Run("tile " + far.x + " " + far.y);
            Assert.True(Game.Ui.Toolbar.CanBuildHere());
            Assert.True(Game.Ui.Toolbar.IsBlocked());

            // inner is a clear tile within three of the Camp, so its neighbours are in range too;
            // Near keeps the order of Tiles, x outer and y inner, so around runs (−1,−1), (−1,0),
            // (−1,+1), (0,−1), (0,+1), (+1,−1), (+1,0), (+1,+1) from inner.
            var inner = Free(Near(site, 3), (SoilType)At(Near(site, 3).First(IsPlain)).Soil);
            var around = Near(inner, 1).ToList();
            var hut = Game.Ui.Toolbar.Tools[1].Prefab;
            // Huts on the whole left column and on (+1,−1) and (+1,0) still leave inner buildable;
            // a sixth at (+1,+1) leaves only (0,−1) and (0,+1) free and blocks it.
            foreach (var n in new[] { around[0], around[1], around[2], around[5], around[6] })
                Game.Map.AddStructure(n.x, n.y, hut, true);
            Run("tile " + inner.x + " " + inner.y);
            Assert.False(Game.Ui.Toolbar.IsBlocked());
            Game.Map.AddStructure(around[7].x, around[7].y, hut, true);
            Assert.True(Game.Ui.Toolbar.IsBlocked());
            // The refusal text appears only after a frame, since Screen reads what was drawn last.
            Run("wait 1");
            Assert.Contains("Blocked by other Buildings.", Screen);
        }

        [Fact]
        public void Consume_turns_a_structure_off_when_short_on_again_when_supplied_and_a_mine_runs_out()
        {
            SkipBriefings();
            var site = CampSite();
            var camp = Build("Camp", site);
            Run("wait 35");
            // With no grain the Camp turns off within wait 30 and the stock stays at zero; ten
            // grain turns it back on and hides its status sprite.
            Stock["Grain"] = 0;
            Run("wait 30");
            Assert.False(camp.IsActive);
            Assert.Equal(0, Stock["Grain"]);
            Assert.Contains("OFF", Screen);
            var status = camp.StatusIndicator.GetComponent<SpriteRenderer>();
            Assert.Equal("status-inactive", status.sprite.name);
            Stock["Grain"] = 10;
            Run("wait 30");
            Assert.True(camp.IsActive);
            Assert.False(status.enabled);

            // The Woodcutter's Wood tile starts at 2: one round leaves 1, and the next leaves the
            // Woodcutter exhausted, inactive and showing the exhausted sprite, after which the
            // wood stock does not change.
            var wood = Free(Near(site, 4), SoilType.Wood);
            var woodcutter = Build("Woodcutter", wood);
            At(wood).MineralValue = 2;
            Run("wait 35");
            Assert.True(woodcutter.IsActive);
            Assert.Equal(1, At(wood).MineralValue);
            Run("wait 30");
            Assert.True(woodcutter.IsExhausted);
            Assert.False(woodcutter.IsActive);
            Assert.Same(Game.Config.ExhaustedStructure, woodcutter.GetComponent<SpriteRenderer>().sprite);
            Assert.Contains("Exhausted", Screen);
            var stock = Stock["Wood"];
            Run("wait 60");
            Assert.Equal(stock, Stock["Wood"]);
        }

        [Fact]
        public void Economy_counts_rates_deficits_and_population_of_active_structures()
        {
            SkipBriefings();
            var site = CampSite();
            var camp = Build("Camp", site);
            Build("Farm", Free(Near(site, 4), SoilType.Dirt));
            Run("wait 35");
            // With a Farm beside the Camp, the Grain rate is 2 and its deficit is the negative of
            // its rate, as for Manual below: rate −1, deficit 1.
            Assert.Equal(2, Game.Economy.GetROC("Grain"));
            Assert.Equal(-2, Game.Economy.GetDeficit("Grain"));
            Assert.Equal(0, Game.Economy.GetROC("Manual"));
            // Time.time is the engine's time, not Clock.Now; the test works out whether the extra
            // person still counts, so it passes either side of 300.
            var bonus = Time.time < 300 ? 1 : 0;
            Assert.Equal(1 + bonus, Game.Economy.Population);

            // Turning the Camp off lowers Population by one but not PopulationMax.
            Stock["Grain"] = 0;
            Run("wait 30");
            Assert.False(camp.IsActive);
            Assert.Equal(-1, Game.Economy.GetROC("Manual"));
            Assert.Equal(1, Game.Economy.GetDeficit("Manual"));
            Assert.Equal(bonus, Game.Economy.Population);
            Assert.Equal(1 + bonus, Game.Economy.PopulationMax);
        }

        [Fact]
        public void The_clock_drops_the_calls_of_a_removed_structure()
        {
            SkipBriefings();
            var site = CampSite();
            Build("Camp", site);
            // Manual is 150 at wait 35 and 151 one round later; since the clock keeps each
            // repeating call until XCancelInvoke removes its target's calls, an unchanged stock
            // after wait 90 shows that no call of the removed Camp still fires.
            Run("wait 65");
            var manual = Stock["Manual"];
            Assert.Equal(151, manual);
            Click("Remove");
            Run("tile " + site.x + " " + site.y, "click", "wait 90");
            Assert.Equal(manual, Stock["Manual"]);
        }
    }
}
