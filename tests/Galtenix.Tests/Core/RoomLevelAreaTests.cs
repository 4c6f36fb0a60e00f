using System.Collections.Generic;
using Torvoza.Galtenix.Classes;
using Xunit;

namespace Galtenix.Tests.Core
{
    /// <summary>
    /// (The room levels' areas: the room window's area list, 021 RoomLevelAreaViewModel, and the graphical
    /// function planner, 042 MainViewModel): the project's levels hung under the top item as the planner does, and their
    /// figures from GrossNetAreaManager/GrossNetAreaData.
    /// Project P1: level A (factor 1.2, one room of its own: 5 programmed, 4 designed) with A1 (no factor; rooms 10 and 20,
    /// designed 9 and 19; designed gross 35) and A2 (no rooms: planned net 40, gross 50, factor 1.1; designed gross 50).
    /// </summary>
    public class RoomLevelAreaTests
    {
        [Fact]
        public void Each_level_sums_its_rooms_and_sublevels_and_a_changed_factor_moves_the_sums_above()
        {
            WithLevels((manager, levels) =>
            {
                GrossNetAreaData a = manager.GetAreaData(levels["A"].ID), a1 = manager.GetAreaData(levels["A1"].ID), a2 = manager.GetAreaData(levels["A2"].ID);
                Assert.Equal(30M, a1.ProgrammedNetArea);
                Assert.Equal(30M, a1.ProgrammedGrossArea);
                // A level without rooms takes its planned net area; its gross is that times its factor.
                Assert.Equal(40M, a2.ProgrammedNetArea);
                Assert.Equal(44M, a2.ProgrammedGrossArea);
                // A: its own room (5 x 1.2) and its sublevels.
                Assert.Equal(75M, a.ProgrammedNetArea);
                Assert.Equal(80M, a.ProgrammedGrossArea);
                Assert.Equal(32M, a.DesignedNetArea);
                Assert.Equal(85M, a.DesignedGrossArea);
                Assert.Equal(1.07M, manager.GetAreaData(0).ProgrammedGrossNetFactor);

                var raised = new List<string>();
                a.PropertyChanged += (s, e) => raised.Add(e.PropertyName);
                a1.ChangeProgrammedGrossNetFactor(1.5M);
                Assert.Equal(45M, a1.ProgrammedGrossArea);
                Assert.Equal(95M, a.ProgrammedGrossArea);
                Assert.Contains("ProgrammedGrossArea", raised);

                // A deleted level leaves the sums (042 RemoveRoomLevel).
                manager.RemoveAreaData(levels["A2"]);
                Assert.Null(manager.GetAreaData(levels["A2"].ID));
                Assert.Equal(35M, a.ProgrammedNetArea);
            });
        }

        [Fact]
        public void The_locked_planner_value_is_kept_and_reload_drops_the_edits()
        {
            WithLevels((manager, levels) =>
            {
                GrossNetAreaData a = manager.GetAreaData(levels["A"].ID), a2 = manager.GetAreaData(levels["A2"].ID);
                Assert.Equal(1.25M, a2.FunctionPlannerGrossNetFactor);

                // The factor is held (the default): a new gross area moves the planned net area.
                Assert.True(a2.LockFunctionPlannerGrossNetFactor);
                a2.ChangeFunctionPlannerGrossArea(60M);
                Assert.Equal(48M, a2.FunctionPlannerNetArea);
                Assert.Equal(83M, a.ProgrammedNetArea);

                // The gross area held: a new net area moves the factor.
                a2.LockFunctionPlannerGrossArea = true;
                Assert.False(a2.LockFunctionPlannerGrossNetFactor);
                a2.FunctionPlannerNetArea = 50M;
                Assert.Equal(60M, a2.FunctionPlannerGrossArea);
                Assert.Equal(1.2M, a2.FunctionPlannerGrossNetFactor);

                a2.Reload();
                Assert.Equal(40M, a2.FunctionPlannerNetArea);
                Assert.Equal(50M, a2.FunctionPlannerGrossArea);
                Assert.Equal(75M, a.ProgrammedNetArea);
            });
        }

        private static void WithLevels(System.Action<GrossNetAreaManager, Dictionary<string, RoomLevel>> test)
        {
            // The levels as RoomLevel.Load reads them from level_sqm_sum (Load itself can't run under Mono: it reaches the
            // WPF-typed ProjectBase): own values, and the sums over the rooms on the level and below it.
            var levels = new Dictionary<string, RoomLevel>
            {
                ["A"] = Level(1, "A", 0, factor: 1.2M, rooms: 3, programmed: 35, designed: 32),
                ["A1"] = Level(2, "A1", 1, factor: 0M, rooms: 2, programmed: 30, designed: 28, designedGross: 35),
                ["A2"] = Level(3, "A2", 1, factor: 1.1M, plannedGross: 50, plannedNet: 40, designedGross: 50),
            };
            // As 042's MainViewModel.LoadRoomLevels: each level under its parent, the top ones under the top item.
            var top = new RoomLevelTopItem(0, "P1", null);
            top.AppendChild(levels["A"]);
            levels["A"].AppendChild(levels["A1"]);
            levels["A"].AppendChild(levels["A2"]);
            var manager = new GrossNetAreaManager();
            manager.Load(top);
            manager.GetAreaData(0).ComputeAreaData();
            test(manager, levels);
        }

        private static RoomLevel Level(int id, string name, int parent, decimal factor, int rooms = 0, double programmed = 0, double designed = 0,
            decimal plannedGross = 0, decimal plannedNet = 0, decimal designedGross = 0)
        {
            return new RoomLevel(id, name, null, name, parent)
            {
                ProgrammedGrossNetFactor = factor,
                NoMembers = rooms,
                SumProgrammedNetArea = (decimal)programmed,
                DesignedArea = designed,
                FunctionPlannerGrossArea = plannedGross,
                FunctionPlannerNetArea = plannedNet,
                DesignedGrossArea = designedGross,
            };
        }
    }
}
