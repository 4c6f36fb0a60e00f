using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Input;
using AddIns.Frontend.WPF;
using AddIns.Frontend.WPF.Common;
using AddIns.Frontend.WPF.Panel;
using Domain;
using Frontend.Infrastructure.Notification;
using Infrastructure.Framework.Execution;
using Infrastructure.ORM;
using Infrastructure.TypeDiscovery;
using Integration.Concepts;
using Integration.Concepts.Model;
using Ninject;
using Torvoza.Galtenix.ArchiCAD;
using Torvoza.Galtenix.ArchiCAD.Classes;
using Torvoza.Galtenix.ArchiCAD.Configuration;
using Torvoza.Galtenix.ArchiCAD.Dialogs;
using Torvoza.Galtenix.ArchiCAD.PropertyPanel;
using Xunit;

namespace Galtenix.Tests.ArchiCAD
{
    // Link zones or objects: the property panel's link button as the add-in's container joins it
    // (ArchiCadModule's mediator, external selection provider and linker provider, bound here as the module
    // binds them - the module itself can't load under Mono: it names WPF types; the linkers found by type
    // discovery as Configure binds IInstancesOf<>): the linker that accepts the one selected element opens its
    // link dialog - ZoneLinker the room dialog for that zone, ObjectLinker the item dialog for the selection.
    // The two dialog services (WPF windows) are played by Dialogs.
    public class LinkTests
    {
        private static readonly Assembly AddIn = typeof(ArchiCadModule).Assembly;
        private readonly Dialogs dialogs = new Dialogs();
        private readonly Mediator scope;
        private readonly object panel;

        public LinkTests()
        {
            var kernel = new StandardKernel();
            kernel.Bind<Mediator>().ToConstant(new Mediator("ArchiCAD"));
            kernel.Bind(typeof(IExternalSelectionProvider)).To(AddIn.GetType("Torvoza.Galtenix.ArchiCAD.Linking.ExternalSelectionProvider"));
            kernel.Bind<ILinkerProvider>().To<LinkerProvider>();
            var container = new global::Infrastructure.Framework.Ninject.Container(kernel);
            container.Bind<IContainerGet>(container);
            container.Bind<ITypeDiscoverer>(Infrastructure.OneAssemblyTypeDiscovery.Over(AddIn));
            container.Bind(typeof(IInstancesOf<>), typeof(InstancesOf<>));
            kernel.Bind<ILinkRoomDialogService>().ToConstant(dialogs);
            kernel.Bind<ILinkArticleDialogService>().ToConstant(dialogs);
            kernel.Bind<ILinkToArchicadView>().ToConstant(new View());
            scope = kernel.Get<Mediator>();
            panel = kernel.Get(AddIn.GetType("Torvoza.Galtenix.ArchiCAD.PropertyPanel.LinkToArchicadViewModel"));
        }

        private ICommand Link => (ICommand)panel.GetType().GetProperty("LinkCommand").GetValue(panel);

        // As ZoneSelectionState and ObjectSelectionState publish an unlinked zone or object.
        private void Select(params ILinkedItem<IExternalItem, IParametricItem>[] elements)
        {
            scope.For<ExternalSelection>().Selection.Set(elements.Select(e => new ExternalSelection(e)));
            panel.GetType().GetMethod("Load").Invoke(panel, null);
        }

        private static LinkedItemBase<AcZoneItem, Room> Zone(string guid) => new LinkedItemBase<AcZoneItem, Room>
            { State = LinkedItemStates.NotLinked, ExternalElement = new AcZoneItem(new ACElementInfo { Guid = guid, Name = "Kitchen" }, () => null, () => null) };

        private static LinkedItemBase<ACObjectItem, Article> Chair(string guid) => new LinkedItemBase<ACObjectItem, Article>
            { State = LinkedItemStates.NotLinked, ExternalElement = new ACObjectItem(new ACElementInfo { Guid = guid, Name = "Chair" }, () => null, () => null) };

        [Fact]
        public void The_selected_zone_opens_the_room_link_dialog_and_an_object_the_item_link_dialog()
        {
            Select(Zone("zone-1"));
            Assert.True(Link.CanExecute(null));
            Link.Execute(null);
            Assert.Equal(new[] { "room zone-1 new=False" }, dialogs.Calls);

            Select(Chair("obj-7"));
            Assert.True(Link.CanExecute(null));
            Link.Execute(null);
            Assert.Equal(new[] { "room zone-1 new=False", "item  new=False" }, dialogs.Calls);

            Select(Zone("zone-1"), Zone("zone-2"));
            Assert.False(Link.CanExecute(null));
            Link.Execute(null);
            Assert.Equal(2, dialogs.Calls.Count);
        }

        private sealed class Dialogs : ILinkRoomDialogService, ILinkArticleDialogService
        {
            public readonly List<string> Calls = new List<string>();

            public bool ShowLinkRoomDialog(string guid, bool newRoom)
            {
                Calls.Add($"room {guid} new={newRoom}");
                return true;
            }

            public void Show(string guid, bool newArticle) => Calls.Add($"item {guid} new={newArticle}");
        }

        private sealed class View : ILinkToArchicadView
        {
            public object DataContext { set { } }

            public System.Windows.Threading.Dispatcher Dispatcher => null;
        }
    }
}
