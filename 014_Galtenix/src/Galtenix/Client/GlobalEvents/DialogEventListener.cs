/*
 * Turns global messenger requests into modal dialogs. The constructor makes all subscriptions, so
 * the handlers are live as soon as the listener exists. A room request either reuses a room dialog
 * that is already open under the current dialog mediator, loading the requested room into it, or
 * opens a new RoomDialogView inside a fresh mediator scope. The ById handlers load the entity and
 * its browse pool through the item builder factory. They then republish an ordinary request inside
 * a DialogNinjectRebinder scope, so the regular handlers open the dialog. The file dialog writes
 * its result and the edited file back onto the request object.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Desktop.Articles;
using Desktop.Articles.ArticleDialog;
using Desktop.Common;
using Desktop.Common.Commands;
using Desktop.Common.Events;
using Desktop.Common.Files;
using Desktop.Common.MainViews;
using Desktop.Common.Perspective;
using Desktop.Common.Views;
using Desktop.Common.Wcf;
using Desktop.Reports;
using Desktop.Rooms.RoomDialog;

using Domain;

using Frontend.Infrastructure;
using Frontend.Infrastructure.DI;
using Frontend.WPF.Dialogs;

using Infrastructure.ORM;
using Infrastructure.Syntax;


using Infrastructure.ORM.Filter;

using Desktop.Rooms;


using Frontend.Infrastructure.Notification;
using System.Windows;
using Frontend.WPF.ViewModel;
using Desktop.Common.Perspective;

namespace Galtenix.Client.GlobalEvents
{
    internal partial class DialogEventListener
    {
        private readonly IViewFinder viewFinder;
        private readonly GetMainWindow getMainWindow;
        private readonly IDbItemBuilderFactory itemMapperBuilderFactory;
        private readonly Func<IPerspectiveModule> mainViewFactory;
        private readonly Func<FileViewModelFactory> fileViewModelFactory;
        private readonly IInjectionFactory<IDialogHelper> dialogHelper;

        public DialogEventListener(
            IViewFinder viewFinder,
            GetMainWindow getMainWindow,
            IDbItemBuilderFactory itemMapperBuilderFactory,
            Func<IPerspectiveModule> mainViewFactory,
            Func<FileViewModelFactory> fileViewModelFactory,
            IInjectionFactory<IDialogHelper> dialogHelper)
        {
            this.viewFinder = viewFinder;
            this.getMainWindow = getMainWindow;
            this.itemMapperBuilderFactory = itemMapperBuilderFactory;
            this.mainViewFactory = mainViewFactory;
            this.fileViewModelFactory = fileViewModelFactory;
            this.dialogHelper = dialogHelper;

            Messenger.GlobalMessenger.SubscribeTo<RequestArticleDialog>(OpenArticleDialog);
            // Room and room template requests share one generic handler; the second type argument
            // picks the view model type a new dialog is built with.
            Messenger.GlobalMessenger.SubscribeTo<RequestRoomDialog<Room>>(OpenRoomDialog<Room, RoomDialogViewModel>);
            Messenger.GlobalMessenger.SubscribeTo<RequestRoomDialog<RoomTemplate>>(OpenRoomDialog<RoomTemplate, RoomTemplateDialogViewModel>);
            Messenger.GlobalMessenger.SubscribeTo<RequestReportDialog>(ShowReportDialog);
            Messenger.GlobalMessenger.SubscribeTo<RequestFileDialog>(ShowFileDialog);
            // By-id room requests are subscribed only for Room, so OpenRoomDialogById runs here
            // with TRoom = Room.
            Messenger.GlobalMessenger.SubscribeTo<RequestRoomDialogById<Room>>(OpenRoomDialogById);
            Messenger.GlobalMessenger.SubscribeTo<RequestArticleDialogById>(OpenArticleDialogById);
        }

        /// <summary>
        /// Selects the tab named by request.DefaultTab. An equipment list can have several tabs, so
        /// for EquipmentList the match is by EquipmentListId against request.TabTypeId rather than
        /// by tab type. If nothing matches, the current selection is kept, and SelectedTab is
        /// assigned only when the match differs from it.
        /// </summary>
        private static void SetSelectedTabFromRequest<TViewType>(RequestRoomDialog<TViewType> request, AbstractRoomDialogViewModel<TViewType> vm)
            where TViewType : AbstractRoom, new()
        {
            ITabsViewModel tabModel;
            if (request.DefaultTab == RoomDialogTabType.EquipmentList)
            {
                // The 'as' cast gives null when the matching equipment tab is not an
                // ITabsViewModel, which leaves the selection unchanged.
                tabModel = vm.Tabs.OfType<IEquipmentListTab>().FirstOrDefault(i => i.EquipmentListId == request.TabTypeId) as ITabsViewModel;
            }
            else
            {
                tabModel = vm.Tabs.FirstOrDefault(i => i.TabType == request.DefaultTab);
            }
            if (tabModel != null && tabModel != vm.SelectedTab)
            {
                vm.SelectedTab = tabModel;
            }
        }

        private void OpenRoomDialog<TRoom, TViewType>(RequestRoomDialog<TRoom> request)
            where TRoom : AbstractRoom, new()
            where TViewType : AbstractRoomDialogViewModel<TRoom>
        {
            // A room dialog counts as open only when one is found and a dialog mediator is
            // current.
            var dialog = DetermineIfDialogIsAlreadyOpen<RoomDialogView>();
            if (dialog.HasValue)
            {
                // Reuse path: when the open dialog edits the same room type, the requested room is
                // loaded into it instead of stacking a second modal.
                if (dialog.Value.DataContext is AbstractRoomDialogViewModel<TRoom> roomDialog)
                {
                    LoadRoom(request, roomDialog);
                    return;
                }
                // The open dialog is for the other room type, e.g. a template dialog when a Room
                // is requested. The current mediator is popped for the recursive call, and the
                // finally pushes it back so the outer dialog keeps its mediator even if the nested
                // call throws.
                var mediator = DialogStatus.GetDialogMediator();
                try
                {
                    DialogStatus.PopDialogMediator();
                    OpenRoomDialog<TRoom, TViewType>(request);
                }
                finally
                {
                    DialogStatus.PushDialogMediator(mediator);
                }
            }
            else
            {
                // New dialog path: the scope name is built from the room type, e.g. "RoomDialog"
                // or "RoomTemplateDialog", and the scope covers the whole dialog lifetime.
                using (new NewMediatorScope(typeof (TRoom).Name + "Dialog"))
                {
                    var view = new RoomDialogView(typeof (TViewType));
                    // The view builds its own DataContext from the type passed in, which is why
                    // the cast to TViewType holds.
                    var viewModel = (TViewType)view.DataContext;

                    LoadRoom(request, viewModel);
                    // Unload runs after the modal call returns, still inside the mediator scope.
                    DialogHelper.ShowModalStatic(view);
                    viewModel.Unload();
                }
            }
        }

        /// <summary>
        /// A dialog found while no dialog mediator is current is reported as Nothing.
        /// </summary>
        private Maybe<T> DetermineIfDialogIsAlreadyOpen<T>()
        {
            Maybe<T> maybe = viewFinder.FindOpenDialogOfType<T>();
            if (DialogStatus.GetDialogMediator() != null && maybe.HasValue) return maybe;
            return Maybe<T>.Nothing;
        }

        /// <summary>
        /// Opens the file dialog over the main window. It copies the dialog result and the possibly
        /// replaced file back onto the request, so the publisher reads the outcome from the request
        /// object.
        /// </summary>
        private void ShowFileDialog(RequestFileDialog request)
        {
            var fileDialogViewModel = new FileDialogViewModel(new FileDialogView(getMainWindow.Invoke()), request.File, fileViewModelFactory.Invoke(), mainViewFactory.Invoke());
            request.DialogResult = DialogHelper.StaticShowModalDialog(fileDialogViewModel.View, fileDialogViewModel);
            request.File = fileDialogViewModel.Dialog.File;
        }
        private void OpenRoomDialogById<TRoom>(RequestRoomDialogById<TRoom> request) where TRoom : AbstractRoom, new()
        {
            // The pool holds rooms whose RoomFunctionNumber is among AvailableRoomIds, each id
            // converted with ToString before the comparison; with no ids the pool is an empty
            // list.
            TRoom itemBuilderByID = itemMapperBuilderFactory.Get<TRoom>().GetItem(request.RoomId);
            IEnumerable<TRoom> pool = request.AvailableRoomIds != null ? itemMapperBuilderFactory.Get<TRoom>().GetItems(DbFilter.For<TRoom>(f => f.Where(r => r.RoomFunctionNumber).In(request.AvailableRoomIds.Select(id => id.ToString())))) : new List<TRoom>();
            // A mediator is pushed before republishing, so the room handler sees a current
            // mediator and may reuse an open room dialog; it is popped once Publish returns.
            DialogStatus.PushDialogMediator(new Mediator("internal room dialog mediator from vulcan"));
            using (new DialogNinjectRebinder(Container.NinjectInstance))
            { 
                   Messenger.GlobalMessenger.Publish(new RequestRoomDialog<TRoom>(itemBuilderByID, pool, request.DefaultTab, request.TabTypeId));
            }
            DialogStatus.PopDialogMediator();
        }
        private void OpenArticleDialogById(RequestArticleDialogById request)
        {
            Article article = itemMapperBuilderFactory.Get<Article>().GetItem(request.ArticleId);
            // The pool is filtered on Article Id directly. Unlike the room path, no dialog
            // mediator is pushed around the republish.
            IEnumerable<Article> pool = request.ArticleIdsToIterateOver != null ? itemMapperBuilderFactory.Get<Article>().GetItems(DbFilter.For<Article>(f => f.Where(r => r.Id).In(request.ArticleIdsToIterateOver))) : new List<Article>();
            using (new DialogNinjectRebinder(Container.NinjectInstance))
            {
                Messenger.GlobalMessenger.Publish(new RequestArticleDialog(article, pool, request.DialogSelectionBehavior));
            }
        }
    }
}
