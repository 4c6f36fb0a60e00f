/*
 * Links a selected Revit spatial element to a Galtenix room through a room-linking window. CanLink
 * accepts RevitSpatialElement and its subclasses, and Link defers the work to a one-time plugin
 * task that builds a LinkExistingRoomViewModel for the element. If building that view model raises
 * ModelNameNotSetException, the user is told and shown the options window instead of the link
 * window.
 */
#region Using Directives

using System.Windows;
using AddIns.Frontend.WPF.Common;
using Autodesk.Revit.UI;
using Domain;
using Frontend.Controls.WPF.GridListView.Builders;
using Frontend.Infrastructure;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.Dialogs;
using Frontend.WPF.Services;
using Integration.Concepts;
using Integration.Concepts.Model;
using Languages;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing;
using Torvoza.Galtenix.Revit.ViewModel;
using Torvoza.Galtenix.Revit.Views;
using Torvoza.Galtenix.View;

#endregion

namespace Torvoza.Galtenix.Revit.Linking
{
    using Language = Languages.Language;
    public class RoomElementLinker : IElementLinker
    {
        /// <summary>
        /// Passed on to the room view model and not used otherwise in this class.
        /// </summary>
        private readonly Mediator scope;
        private readonly IInjectionFactory<IColumnBuilder<Room>> roomColumnBuilderFactory;
        private readonly IInjectionFactory<IColumnBuilder<RoomTemplate>> roomTemplateColumnBuilderFactory;
        private readonly IMessageBoxService messageBoxService;

        public RoomElementLinker(Mediator scope, IInjectionFactory<IColumnBuilder<Room>> roomColumnBuilderFactory, IInjectionFactory<IColumnBuilder<RoomTemplate>> roomTemplateColumnBuilderFactory, IMessageBoxService messageBoxService)
        {
            this.scope = scope;
            this.roomColumnBuilderFactory = roomColumnBuilderFactory;
            this.roomTemplateColumnBuilderFactory = roomTemplateColumnBuilderFactory;
            this.messageBoxService = messageBoxService;
        }

        /// <summary>
        /// The type check accepts subclasses and returns false for null, unlike the exact-type
        /// comparison in ArticleElementLinker.
        /// </summary>
        public bool CanLink(IExternalItem selection)
        {
            return selection is RevitSpatialElement;
        }

        public void Link(IExternalItem selection)
        {
            if (!CanLink(selection))
            {
                return;
            }
            // The selection is captured by the lambda, and the cast inside relies on the guard
            // above.
            GaltenixRevitPlugin.EnqueueOneTimeTask(ui =>
            {
                RevitIdlingCommandData commandData = new RevitIdlingCommandData(ui.ActiveUIDocument.Document);
                RevitLinkRoomViewModelBase roomLinkViewModel;
                // Only the view model construction is guarded, so exceptions from opening the
                // window are not caught here.
                try
                {
                    roomLinkViewModel = new LinkExistingRoomViewModel(scope, commandData, roomColumnBuilderFactory, roomTemplateColumnBuilderFactory, ((RevitSpatialElement)selection).RevitElement);
                }
                catch (ModelNameNotSetException)
                {
                    messageBoxService.Show(Language.GetLang("LANG_THE_CONFIGURATION_YOU_ARE_USING_REQUIRES_A_MODEL"), Language.GetLang("LANG_MODEL_NAME_IS_REQUIRED"), MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    DialogHelper.StaticShowModalDialog(new OptionsWindow(), new OptionsWindowViewModel(commandData.Document));
                    return;
                }

                LinkRoomWindow window = new LinkRoomWindow();
                // The task ends right after opening the window and reads no result back from it.
                DialogHelper.Show(window, roomLinkViewModel, true);
            });
        }
    }
}
