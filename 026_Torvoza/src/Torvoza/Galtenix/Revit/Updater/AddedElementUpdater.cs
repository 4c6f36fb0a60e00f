/*
 * Runs when new spatial elements are added and asks the user to link each one through a modal
 * dialog. Keys on all added elements are cleared first, and then each element gets a
 * LinkNewRoomViewModel shown in a LinkRoomWindow. An element is deleted from the document when the
 * dialog returns false or when the view model cannot be built because no model name is set.
 */
using System.Windows;
using Autodesk.Revit.DB;
using Frontend.Controls.WPF.GridListView.Builders;
using Frontend.Infrastructure;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.Dialogs;
using Frontend.WPF.Services;
using Domain;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing;
using Torvoza.Galtenix.Revit.ViewModel;

namespace Torvoza.Galtenix.Revit.Updater
{
    using System;
    using System.Collections.Generic;
    using Torvoza.Galtenix.Revit.RevitServices;
    using Torvoza.Galtenix.View;

    /// <summary>
    /// Triggers when new elements are added
    /// </summary>
	class AddedElementUpdater : ElementUpdater, IAddElementUpdater
    {
        /// <summary>
        /// Invoked once per added element, so each view model receives the mediator the factory
        /// returns at that moment.
        /// </summary>
        private readonly Func<Mediator> mediatorFunc;
        private readonly Lazy<IInjectionFactory<IColumnBuilder<Domain.Room>>> createRoomColumnBuilderFactory;
        private readonly IMessageBoxService messageBoxService;
        private readonly Lazy<IInjectionFactory<IColumnBuilder<RoomTemplate>>> createRoomTemplateColumnBuilderFactory;

        public AddedElementUpdater(
            Func<Mediator> mediatorFunc,
            Lazy<IInjectionFactory<IColumnBuilder<Domain.Room>>> createRoomColumnBuilderFactory, IMessageBoxService messageBoxService, Lazy<IInjectionFactory<IColumnBuilder<RoomTemplate>>> createRoomTemplateColumnBuilderFactory)
        {
            this.mediatorFunc = mediatorFunc;
            this.createRoomColumnBuilderFactory = createRoomColumnBuilderFactory;
            this.messageBoxService = messageBoxService;
            this.createRoomTemplateColumnBuilderFactory = createRoomTemplateColumnBuilderFactory;
        }

        public override void HandleElementChanges(IRevitCommandData commandData, ICollection<ElementId> elementIds)
        {
            KeyClearer keyClearer = new KeyClearer(ProjectBase.CurrentInstance.CurrentUser, this.messageBoxService);
            // Runs for the whole batch before any dialog opens, so keys are already cleared even
            // on elements the user later deletes.
            keyClearer.ClearKeys(elementIds, commandData, false);

            foreach (ElementId elementId in elementIds)
            {

                // The direct cast requires every id to refer to a SpatialElement; any other
                // element type throws InvalidCastException here.
                SpatialElement spatialElement = (SpatialElement)commandData.Document.GetElement(elementId);

                RevitLinkRoomViewModelBase viewModel;
                try
                {
					viewModel = new LinkNewRoomViewModel(this.mediatorFunc(), commandData, this.createRoomColumnBuilderFactory.Value, this.createRoomTemplateColumnBuilderFactory.Value, spatialElement);
                }
                catch (ModelNameNotSetException)
                {
                    // After the warning the element is deleted and the method returns, so any ids
                    // left in the collection get no dialog at all.
                    MessageBox.Show(Languages.Language.GetLang("LANG_THE_CONFIGURATION_YOU_ARE_USING_REQUIRES_A_MODEL"), Languages.Language.GetLang("LANG_MODEL_NAME_IS_REQUIRED"), MessageBoxButton.OK, MessageBoxImage.Warning);
                    commandData.Document.DeleteIfExists(elementId);
                    return;
                }

                LinkRoomWindow window = new LinkRoomWindow();

                bool? result = DialogHelper.StaticShowModalDialog(window, viewModel);
                // Only an explicit false deletes the element; true and null (a dialog closed
                // without a result) both keep it.
                if (result == false)
                {
                    commandData.Document.DeleteIfExists(elementId);
                }
            }
        }
    }
}
