/*
 * Four property-panel commands copy a link to the selected occurrence or room, either as a client
 * URI built with IUriComposer or as a web link built with IWebUriComposer. Each subclass only
 * supplies the selection, and the generic base class composes and copies the link. To build the
 * selection, each one reads the current ExternalSelection from the mediator scope when called,
 * casts each selected entry's Galtenix item to the command's type, and removes duplicates. All
 * four override ShowNotification with an empty body.
 */
using System.Collections.Generic;
using System.Linq;


using DI = Autodesk.Revit.UI;

using Desktop.Common;
using Desktop.Common.Commands;
using Desktop.Common.Toolbar.Controls;

using Frontend.Infrastructure.Notification;

using Integration.Concepts;
using Integration.Concepts.Model;
using Integration.Desktop;

using AddIns.Frontend.WPF;

using Desktop.Common.Uri;
using Domain;
using Domain.Services;

using Infrastructure;
using Infrastructure.DI;

using Frontend.WPF.Dialogs;
using Frontend.Controls.WPF.GridListView.Builders;
using Torvoza.Galtenix.Language;


using Autodesk.Revit.UI;
using Autodesk.Revit.DB;

using Torvoza.Galtenix.Revit.Classes;


using Infrastructure.ORM;
using Torvoza.Galtenix.View;
using Microsoft.Win32;

using System.Windows;
using Frontend.Controls.WPF.ContextMenu;
using Torvoza.Galtenix.Revit.ExternalCommands;
using Torvoza.Galtenix.Revit.RevitServices;
using Torvoza.Galtenix.Revit.ViewModel;

namespace Torvoza.Galtenix.Revit.PropertyPanel.Commands
{
    public class CopyLinkToOccurrenceInClientCommand : CopyGaltenixUriCommand<Occurrence>
    {
        public CopyLinkToOccurrenceInClientCommand(Mediator scope, IUriComposer uriComposer) : base(scope, uriComposer)
        {
        }

        protected override IReadOnlyCollection<Occurrence> GetSelection()
        {
            // The explicit cast throws InvalidCastException when a selected entry's Galtenix item
            // is of another type, such as a room selected while this occurrence command runs; a
            // null item passes through as null. Distinct relies on the type's own equality, so one
            // occurrence reached through two selected entries yields one element.
            return Scope.For<ExternalSelection>().Selection.Get().Select(es => (Occurrence)es.Item.GaltenixItem).Distinct().AsReadOnly();
        }

        protected override void ShowNotification()
        {

        }
    }

    public class CopyLinkToOccurrenceInWebCommand : CopyWebLinkCommand<Occurrence>
    {
        public CopyLinkToOccurrenceInWebCommand(Mediator scope, IWebUriComposer uriComposer) : base(scope, uriComposer)
        {
        }

        protected override IReadOnlyCollection<Occurrence> GetSelection()
        {
            return Scope.For<ExternalSelection>().Selection.Get().Select(es => (Occurrence)es.Item.GaltenixItem).Distinct().AsReadOnly();
        }

        protected override void ShowNotification()
        {

        }
    }

    public class CopyLinkToRoomInWebCommand : CopyWebLinkCommand<Room>
    {
        public CopyLinkToRoomInWebCommand(Mediator scope, IWebUriComposer uriComposer) : base(scope, uriComposer)
        {
        }

        protected override IReadOnlyCollection<Room> GetSelection()
        {
            // This follows the occurrence pattern with Room as the target type. The selection is
            // re-read on every call, so the result reflects what is selected when the command
            // executes, not when it was created.
            return Scope.For<ExternalSelection>().Selection.Get().Select(es => (Room)es.Item.GaltenixItem).Distinct().AsReadOnly();
        }

        protected override void ShowNotification()
        {

        }
    }

    public class CopyLinkToRoomInClientCommand : CopyGaltenixUriCommand<Room>
    {
        public CopyLinkToRoomInClientCommand(Mediator scope, IUriComposer uriComposer) : base(scope, uriComposer)
        {
        }

        protected override IReadOnlyCollection<Room> GetSelection()
        {
            return Scope.For<ExternalSelection>().Selection.Get().Select(es => (Room)es.Item.GaltenixItem).Distinct().AsReadOnly();
        }

        protected override void ShowNotification()
        {

        }
    }


}
