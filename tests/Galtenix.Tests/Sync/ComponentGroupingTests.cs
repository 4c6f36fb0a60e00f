/*
 * Feeds hand-built instance/occurrence links through the grouper chain and the group factories,
 * and checks which plan and sync commands each group queues. Instance builds a model instance of
 * family fam-1, whose article links to planned item 100, standing in a room. Giving it an
 * occurrence makes it a linked pair; leaving the occurrence out makes it modelled-only.
 * PlannedOnly builds the opposite case. The last two tests call OccurrenceGroupFactory directly to
 * isolate the rules for adding an occurrence and for mismatched items.
 */
using System.Collections.Generic;
using System.Linq;
using Integration.Components;
using Integration.Components.Concepts;
using Integration.Components.Grouping;
using Integration.Components.Updating.Occurrences;
using Ninject;
using Xunit;

namespace Galtenix.Tests.Sync
{
    // Planned vs modelled components: the linked instance/occurrence pairs the matching
    // hands on are grouped through the chain the plug-in binds (system > article > room >
    // occurrence), and each group queues the plan and sync commands that bring plan and model
    // together.
    public class ComponentGroupingTests
    {
        /// <summary>The chain as the plug-in's ScopeModule binds it; the group factories come from 045's ImplementationsModule.</summary>
        private static IGrouper ProgramChain()
        {
            var kernel = new StandardKernel(new ImplementationsModule());
            // Each grouper receives the next one as its IGrouper through WhenInjectedInto, and the
            // one unconditional binding makes SystemGrouper the entry point.
            kernel.Bind<IGrouper>().To<OccurrenceGrouper>().WhenInjectedInto<RoomGrouper>().InSingletonScope();
            kernel.Bind<IGrouper>().To<RoomGrouper>().WhenInjectedInto<ArticleGrouper>().InSingletonScope();
            kernel.Bind<IGrouper>().To<ArticleGrouper>().WhenInjectedInto<SystemGrouper>();
            kernel.Bind<IGrouper>().To<SystemGrouper>().InSingletonScope();
            return kernel.Get<IGrouper>();
        }

        private static LinkedArticle Article(string modelled, string planned) => new LinkedArticle
        {
            Modelled = new ModelledArticleInfo { Id = modelled, Status = RequestStatus.Existing },
            Planned = new PlannedArticleInfo { Id = planned, Status = RequestStatus.Existing },
        };

        /// <summary>A model instance of a family type linked to a planned item, standing in a room.</summary>
        private static LinkedInstanceOccurrence Instance(string id, string occurrence, int quantity = 0, string room = "5")
        {
            var link = new LinkedInstanceOccurrence
            {
                Modelled = new ModelledLink
                {
                    Instance = new ModelledInstanceInfo { Id = id, Status = RequestStatus.Existing },
                    Article = Article("fam-1", "100"),
                },
                Planned = new PlannedLink(),
            };
            // The planned room is set on the instance's space, 5 unless another room is given.
            link.Modelled.Space.Planned = new PlannedRoomInfo { Id = room, Status = RequestStatus.Existing };
            if (occurrence != null)
            {
                link.Planned.Occurrence = new PlannedOccurrenceInfo { Id = occurrence, Status = RequestStatus.Existing, Quantity = quantity };
                // The occurrence gets the same article as the instance, so the pair sits on one
                // item.
                link.Planned.Article = Article("fam-1", "100");
            }
            return link;
        }

        /// <summary>A planned occurrence of an item that has no instance in the model.</summary>
        private static LinkedInstanceOccurrence PlannedOnly(string occurrence, string article, int quantity)
        {
            var link = new LinkedInstanceOccurrence { Modelled = new ModelledLink(), Planned = new PlannedLink() };
            link.Planned.Occurrence = new PlannedOccurrenceInfo { Id = occurrence, Status = RequestStatus.Existing, Quantity = quantity };
            // Only the planned half of the article is set; the modelled half stays empty.
            link.Planned.Article = new LinkedArticle { Planned = new PlannedArticleInfo { Id = article, Status = RequestStatus.Existing } };
            return link;
        }

        [Fact]
        public void Plan_and_model_differences_become_the_commands_that_settle_them()
        {
            var links = new[]
            {
                Instance("i1", "7", quantity: 1), Instance("i2", "7", quantity: 1), // planned once, modelled twice
                Instance("i3", null), Instance("i4", null),                         // modelled only, one room
                PlannedOnly("9", "200", 2),                                         // planned only
            };

            // With only the article and occurrence flags set, the top-level groups are article
            // groups and their children are occurrence groups.
            var articles = ProgramChain().Group(links, GroupBy.Article | GroupBy.Occurrence).ToList();

            var family = Assert.IsType<LinkedArticleGroup>(articles.Single(g => g.Instances.Contains(links[0])));
            var occurrences = family.Children.ToList();
            var linked = Assert.Single(occurrences.OfType<LinkedOccurrenceGroup>());
            // Occurrence 7 carries quantity 1 while two instances link to it.
            Assert.True(linked.IsOverplanned);
            var update = Assert.IsType<UpdateOccurenceQuantityToMatchModel>(Assert.Single(linked.SimplePlanCommands));
            Assert.Equal(7, update.OccurrenceId);
            Assert.Equal(new[] { "i1", "i2" }, update.Instances);
            var sync = Assert.IsType<SyncOccurrence>(Assert.Single(linked.Commands));
            Assert.Equal(new[] { "i1", "i2" }, sync.Instances);

            var modelledOnly = Assert.Single(occurrences.OfType<ModelledOnlyOccurrenceGroup>());
            var add = Assert.IsType<AddOccurrence>(Assert.Single(modelledOnly.SimplePlanCommands));
            // The item id 100 comes from the planned article id, the room from the instances' room
            // 5, and the system is 0.
            Assert.Equal((100, 5, 0), (add.ArticleId, add.RoomId, add.SystemId));
            Assert.Equal(new[] { "i3", "i4" }, add.Instances);

            // The article level gathers what its occurrences queued.
            Assert.Equal(new object[] { add, update }, family.AggregatePlanCommand.ChildCommands.OrderBy(c => ((SimplePlanCommand)c).Ranking).ToArray<object>());
            Assert.Equal(new object[] { sync }, family.AggregateSyncCommand.ChildCommands.ToArray<object>());

            var plannedOnly = Assert.IsType<PlannedOnlyArticleGroup>(articles.Single(g => g.Instances.Contains(links[4])));
            var remove = Assert.IsType<RemovePlannedOnlyOccurrence>(Assert.Single(plannedOnly.AggregatePlanCommand.ChildCommands));
            Assert.Equal(9, remove.OccurrenceId);
            // With no model side there is nothing to sync, so no sync aggregate exists at all.
            Assert.Null(plannedOnly.AggregateSyncCommand);
        }

        [Fact]
        public void Instances_without_one_common_planned_item_queue_no_new_occurrence()
        {
            var a = Instance("i1", null);
            var b = Instance("i2", null);
            // b now points at item 101 while a still points at 100, so the two share no item.
            b.Modelled.Article.Planned = new PlannedArticleInfo { Id = "101", Status = RequestStatus.Existing };

            var group = new OccurrenceGroupFactory().BuildFrom(new[] { a, b });

            Assert.IsType<ModelledOnlyOccurrenceGroup>(group);
            Assert.Empty(group.SimplePlanCommands);
            // Instances in different rooms still get their occurrence, with no room.
            var c = Instance("i3", null, room: "6");
            var add = Assert.IsType<AddOccurrence>(Assert.Single(new OccurrenceGroupFactory().BuildFrom(new[] { a, c }).SimplePlanCommands));
            // Rooms 5 and 6 differ, so the occurrence is queued with room 0.
            Assert.Equal(0, add.RoomId);
        }

        [Fact]
        public void An_occurrence_linked_to_instances_of_another_item_is_a_mismatch_and_queues_nothing()
        {
            var link = Instance("i1", "7", quantity: 1);
            // The occurrence's article is now fam-2/300, while the instance's article is still
            // fam-1/100.
            link.Planned.Article = Article("fam-2", "300");

            var group = new OccurrenceGroupFactory().BuildFrom(new[] { link });

            Assert.IsType<LinkedWithArticleMismatchOccurrenceGroup>(group);
            Assert.Empty(group.SimplePlanCommands);
            Assert.Empty(group.Commands);
            // Building a linked group directly from such a pair is refused with
            // InvalidGroupException.
            Assert.Throws<InvalidGroupException>(() => new LinkedOccurrenceGroup(new[] { link }));
        }
    }
}
