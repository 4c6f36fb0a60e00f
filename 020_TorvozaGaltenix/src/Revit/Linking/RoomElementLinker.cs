/*
 * Links a selected Revit spatial element to a room by opening the link room window. Link queues a
 * one-time plugin task. That task builds a LinkExistingRoomViewModel from the active document, the
 * shared mediator, the room and room template column builder factories, and the selected Revit
 * element. If building the view model reports a missing model name, a warning is shown through the
 * message box service. The options window then opens in place of the link window.
 */
using System.Windows;
using Domain;
using Frontend.Controls.WPF.GridListView.Builders;
using Frontend.Infrastructure.Notification;
using Frontend.WPF;
using Frontend.WPF.Dialogs;
using Frontend.WPF.Services;
using Infrastructure;
using Infrastructure.ORM;
using Integration.Concepts;
using Integration.Concepts.Model;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.Revit;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing;
using Torvoza.Galtenix.Revit.ViewModel;
using Torvoza.Galtenix.Revit.Views;
using Torvoza.Galtenix.View;

namespace Torvoza.Galtenix.Revit.Linking
{
    public class RoomElementLinker : IElementLinker
    {
        private readonly Mediator scope;
        private readonly IInjectionFactory<IColumnBuilder<Room>> roomColumnBuilderFactory;
        private readonly IInjectionFactory<IColumnBuilder<RoomTemplate>> roomTemplateColumnBuilderFactory;
        private readonly IMessageBoxService messageBoxService;

        public RoomElementLinker(
            Mediator scope,
            IInjectionFactory<IColumnBuilder<Room>> roomColumnBuilderFactory,
            IInjectionFactory<IColumnBuilder<RoomTemplate>> roomTemplateColumnBuilderFactory,
            IMessageBoxService messageBoxService
        )
        {
            this.scope = scope;
            this.roomColumnBuilderFactory = roomColumnBuilderFactory;
            this.roomTemplateColumnBuilderFactory = roomTemplateColumnBuilderFactory;
            this.messageBoxService = messageBoxService;
        }

        public bool CanLink(IExternalItem selection)
        {
            // Any RevitSpatialElement, subclasses included, is accepted; a null selection gives
            // false.
            return selection is RevitSpatialElement;
        }

        public void Link(IExternalItem selection)
        {
            if (!CanLink(selection))
            {
                return;
            }
            // All Revit document access happens inside the queued task, which receives the UI
            // application. Link itself returns after queueing.
            GaltenixRevitPlugin.EnqueueOneTimeTask(
                ui =>
                {
                    var revitCommandData = new RevitIdlingCommandData(ui.ActiveUIDocument.Document);
                    RevitLinkRoomViewModelBase vm;
                    try
                    {
                        // Only this constructor is inside the try, so a missing model name is
                        // caught before any window is created. The cast holds because CanLink has
                        // already accepted this same selection.
                        vm = new LinkExistingRoomViewModel(
                            scope,
                            revitCommandData,
                            roomColumnBuilderFactory,
                            roomTemplateColumnBuilderFactory,
                            ((RevitSpatialElement) selection).RevitElement
                        );
                    }
                    catch (ModelNameNotSetException)
                    {
                        messageBoxService.Show(
                            Language.Language.GetLang("LANG_THE_CONFIGURATION_YOU_ARE_USING_REQUIRES_A_MODEL"),
                            Language.Language.GetLang("LANG_MODEL_NAME_IS_REQUIRED"),
                            MessageBoxButton.OK,
                            MessageBoxImage.Exclamation
                        );
                        var window = new OptionsWindow();
                        var optionsWindowViewModel = new OptionsWindowViewModel(revitCommandData.Document);
                        window.StaticShowModalDialog(optionsWindowViewModel);
                        // Return skips the link window, because no view model was built.
                        return;
                    }
                    var linkRoomWindow = new LinkRoomWindow();
                    // Unlike the article linker's modal dialog, the window is opened with Show and
                    // true as its second argument, and no selection update follows here.
                    linkRoomWindow.Show(vm, true);
                },
                EmptyTaskOwner.Instance
            );
        }
    }
}
