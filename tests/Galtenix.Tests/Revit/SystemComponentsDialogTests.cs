/*
 * Resolves the system components dialog's data provider from a Ninject kernel set up like the
 * plug-in's, then checks the rows it builds from one linked instance. The links provider is
 * swapped for a fixed list. The container wraps the same kernel and binds itself as IContainerGet,
 * type discovery over the plug-in assembly, and IInstancesOf<> as an open generic. All of these
 * bindings are made before the provider is first resolved. One link yields one row per level:
 * system, item, room and occurrence.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Galtenix.Components.UI.Views;
using Galtenix.Components.UI.Views.Mapping;
using Infrastructure.Framework.Execution;
using Infrastructure.TypeDiscovery;
using Integration.Components;
using Integration.Components.Concepts;
using Integration.Components.Matching;
using Ninject;
using Torvoza.Galtenix.Revit.Configuration;
using Xunit;

namespace Galtenix.Tests.Revit
{
    // Systems and their components: the system components dialog's rows, as
    // OpenSystemComponentsDialogCommand gets them from the plug-in's container (ScopeModule with 045's
    // group factories; the UI mappers found by type discovery as Configure binds IInstancesOf<>): the
    // selected system's links are grouped system > item > room > occurrence and every level becomes a
    // row. The links provider stands for the model and the database; the dialog itself is WPF.
    public class SystemComponentsDialogTests
    {
        /// <summary>
        /// The plug-in assembly is the only one that type discovery searches for UI mappers.
        /// </summary>
        private static readonly Assembly Plugin = typeof(SystemComponentsDialogDataProvider).Assembly;

        private sealed class Links : ILinkedInstanceOccurrenceProvider<LinkedInstanceOccurrence>
        {
            /// <summary>
            /// The test fills Items before resolving, and GetWithinScope returns the list as is, so
            /// this test does not exercise scope filtering.
            /// </summary>
            public readonly List<LinkedInstanceOccurrence> Items = new List<LinkedInstanceOccurrence>();
            public IEnumerable<LinkedInstanceOccurrence> GetWithinScope() => Items;
        }

        /// <summary>A modelled instance of system "sys-1" in model room r1, linked to planned occurrence 7 in planned room 5.</summary>
        private static LinkedInstanceOccurrence Component(string id)
        {
            var link = new LinkedInstanceOccurrence { Modelled = new ModelledLink(), Planned = new PlannedLink() };
            link.Modelled.Instance = new ModelledInstanceInfo { Id = id, Description = "Fan", Status = RequestStatus.Existing };
            link.Modelled.System.Modelled = new ModelledSystemInfo { Id = "sys-1", Description = "Supply air", Status = RequestStatus.Existing };
            link.Modelled.System.Planned = new PlannedSystemInfo { Id = "3", Description = "360.01 Supply air", Status = RequestStatus.Existing };
            link.Modelled.Article = new LinkedArticle
            {
                Modelled = new ModelledArticleInfo { Id = "fam-1", Description = "Fan 200", Status = RequestStatus.Existing },
                Planned = new PlannedArticleInfo { Id = "100", Description = "Fan", Status = RequestStatus.Existing },
            };
            // The same LinkedArticle object is used on both the modelled and the planned side, so
            // both point at one item.
            link.Planned.Article = link.Modelled.Article;
            link.Modelled.Room.Modelled = new ModelledRoomInfo { Id = "r1", Description = "Office", Status = RequestStatus.Existing };
            link.Modelled.Room.Planned = new PlannedRoomInfo { Id = "5", Description = "101 Office", Status = RequestStatus.Existing };
            // The planned room refers to the same modelled room info, and an empty
            // ModelledSpaceInfo fills the space slot.
            link.Planned.Room.ModelledRoom = link.Modelled.Room.Modelled;
            link.Planned.Room.ModelledSpace = new ModelledSpaceInfo();
            link.Planned.Room.Planned = link.Modelled.Room.Planned;
            link.Planned.Occurrence = new PlannedOccurrenceInfo { Id = "7", Description = "Fan", Status = RequestStatus.Existing, Quantity = 1 };
            return link;
        }

        [Fact]
        public void The_selected_system_shows_its_items_rooms_and_occurrences_as_rows()
        {
            var links = new Links();
            links.Items.Add(Component("i1"));
            var kernel = new StandardKernel(new Integration.Components.ImplementationsModule(), new ScopeModule());
            // Rebind replaces whatever binding the modules made for the provider, so only the
            // test's links are used.
            kernel.Rebind<ILinkedInstanceOccurrenceProvider<LinkedInstanceOccurrence>>().ToConstant(links);
            var container = new global::Infrastructure.Framework.Ninject.Container(kernel);
            container.Bind<IContainerGet>(container);
            // Discovery is limited to the plug-in assembly, so only its UI mappers are found.
            container.Bind<ITypeDiscoverer>(Infrastructure.OneAssemblyTypeDiscovery.Over(Plugin));
            container.Bind(typeof(IInstancesOf<>), typeof(InstancesOf<>));

            // Resolving from the kernel after the container bindings sees those bindings, because
            // the container wraps this kernel.
            var rows = kernel.Get<ISystemComponentsDialogDataProvider<Group>>().GetGroupedInstanceLinks().ToList();

            var system = Assert.IsType<SystemGroup>(Assert.Single(rows));
            // Count is 1 because one linked instance belongs to system sys-1.
            Assert.Equal(("sys-1", "Supply air", 1), (system.Modelled.Id, system.Modelled.Description, system.Modelled.Count));
            Assert.Equal(("3", "360.01 Supply air"), (system.Planned.Id, system.Planned.Description));
            var item = Assert.IsType<ArticleGroup>(Assert.Single(system.Children));
            var room = Assert.IsType<RoomGroup>(Assert.Single(item.Children));
            var occurrence = Assert.IsType<OccurrenceGroup>(Assert.Single(room.Children));
            Assert.Equal(("7", "Fan", 1), (occurrence.Planned.Id, occurrence.Planned.Description, occurrence.Planned.Count));
            // A Quantity of 1 agrees with the one linked instance, so no quantity mismatch is
            // flagged.
            Assert.False(occurrence.IsQuantityMismatch);
        }
    }
}
