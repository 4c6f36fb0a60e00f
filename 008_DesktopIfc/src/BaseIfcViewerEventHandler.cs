/*
 * Bridges an IFC viewer and the application's Mediator selection model, with subclasses supplying
 * the viewer-specific reactions. The constructor subscribes to room-level selection messages from
 * the global messenger and forwards them into the scope, and it routes focus changes that carry no
 * selection change to the abstract FocusType. Initialize must run next: it supplies the view whose
 * dispatcher Async needs, and it hooks the navigation handler's ViewerReady to
 * ViewerOnViewerReady. GuidSelected looks up an IFC object on a background task and then makes it
 * the selected and focused external item. UnsubscribeFromEvents drops the messenger subscription
 * and leaves everything else to the subclass.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Desktop.Common.Ifc;
using Domain;
using Frontend.Infrastructure.Notification;
using global::Ifc.Base;
using global::Ifc.Base.IfcClasses;
using Infrastructure;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Infrastructure.Data;
using Infrastructure.Notification;
using Integration.Concepts.ConnectionStatus;
using Integration.Concepts.Configurations;
using Integration.Concepts.Model;
using Integration.Desktop;
using Integration.Ifc.Model;
using Integration.Ifc.Room;
using Integration.Ifc.Occurrences;
using Integration.IfcViewer;
using Frontend.WPF.Multithreading;
using Frontend.WPF.View;

namespace Desktop.Ifc
{
    [CLSCompliant(false)]
    public abstract class BaseIfcViewerEventHandler
    {
 
        /// <summary>
        /// Backing field of HighlightArticleOption; it starts at the enum default, RoomOccursIn,
        /// and no event announces that initial value.
        /// </summary>
        private HighlightOccurrenceOption highlightArticleOption;

        protected abstract void OnUnsubscribeFromEvents();
        protected abstract void FocusType(Type obj);

        protected BaseIfcViewerEventHandler(Mediator scope, Func<IIfcObjectStore> getObjectStore, DbItemBuilder<Room> roomBuilder, ISqlExecuter executer, IAsyncHelper asyncHelper, IExternalDataSourceRegistry externalDataSourceRegistry)
        {
            Scope = scope;
            GetObjectStore = getObjectStore;
            RoomBuilder = roomBuilder;
            Executer = executer;
            AsyncHelper = asyncHelper;
            ExternalDataSourceRegistry = externalDataSourceRegistry;
            // UnsubscribeFromEvents removes this subscription by passing this instance.
            Messenger.GlobalMessenger.SubscribeTo<IfcSelectEvent<RoomLevel>>(IfcSelectionChange);
            // The handler is given the concrete subclass type and an empty list of types, and its
            // FocusChangedWithNoSelectionChange event is forwarded to the subclass's FocusType.
            SelectionEventHandler = new SelectionEventHandler(scope, GetType(), new List<Type>());
            SelectionEventHandler.FocusChangedWithNoSelectionChange += FocusType;
            HighlightOccurrenceOptionChanged = new WeakEvent<HighlightOccurrenceOption>();
        }

        protected abstract void ViewerOnViewerReady();

        /// <summary>
        /// Room has the same underlying value as RoomOccursIn, so the two compare equal and cannot
        /// be told apart once stored.
        /// </summary>
        public enum HighlightOccurrenceOption
        {
            RoomOccursIn,
            Item,
            // The name the article handler gives the room mode.
            Room = RoomOccursIn
        }

        /// <summary>
        ///     When that the ViewerItem is selected from other navigationscope that it is displayed
        ///     which option to
        ///     be used for highlighting the items in IFC viewer that is displayed.
        /// </summary>
        public HighlightOccurrenceOption HighlightArticleOption
        {
            get => highlightArticleOption;
            // Every assignment fires HighlightOccurrenceOptionChanged, even when the value is
            // unchanged.
            set
            {
                highlightArticleOption = value;
                HighlightOccurrenceOptionChanged.Fire(value);
            }
        }

        /// <summary>
        /// Created in the constructor; the setter is public, so replacing the instance cuts off
        /// listeners attached to the old one.
        /// </summary>
        public WeakEvent<HighlightOccurrenceOption> HighlightOccurrenceOptionChanged { get; set; }

        protected Func<IIfcObjectStore> GetObjectStore { get; }
        protected DbItemBuilder<Room> RoomBuilder { get; }
        protected ISqlExecuter Executer { get; }
        protected IAsyncHelper AsyncHelper { get; }
        protected IExternalDataSourceRegistry ExternalDataSourceRegistry { get; }
        protected Mediator Scope { get; }
        protected SelectionEventHandler SelectionEventHandler { get; }
        /// <summary>
        /// NavigationHandler and View stay null until Initialize is called.
        /// </summary>
        protected IIfcViewerNavigationHandler NavigationHandler { get; private set; }
        protected IView View { get; private set; }

        /// <summary>
        ///     Initialization
        /// </summary>
        /// <param name="navigationHandler">Navigation handler</param>
        /// <param name="view">View</param>
        public void Initialize(IIfcViewerNavigationHandler navigationHandler, IView view)
        {
            NavigationHandler = navigationHandler;
            View = view;

            //Setup eventhandlers
            NavigationHandler.ViewerReady += ViewerOnViewerReady;
        }

        public void UnsubscribeFromEvents()
        {
            Messenger.GlobalMessenger.UnsubscribeFrom<IfcSelectEvent<RoomLevel>>(this);
            OnUnsubscribeFromEvents();
        }

        /// <summary>
        /// Runs the lookup on a background task and the selection afterwards; externalObject is the
        /// captured variable through which the first delegate hands its result to the second.
        /// </summary>
        public void GuidSelected(string guid, string type)
        {
            IExternalItem externalObject = null;
            Async(() =>
            {
                // Any failure in the lookup is swallowed, so externalObject stays null and the
                // second step changes nothing.
                try
                {
                    // Queries objects of the given IFC type, subtypes included, filtered by
                    // GlobalId with the guid inserted into the filter text; when several match,
                    // only the first is used.
                    var obj = GetObjectStore().GetAllWithSubtypes<IfcObjectDefinition>(type, null, "GlobalId='{0}'".FormatWith(guid)).FirstOrDefault();

                    if (obj != null)
                    {
                        // Only an IFCSPACE object that is a spatial structure element becomes an
                        // IfcRoom; every other found object, including an IFCSPACE that fails the
                        // cast, is wrapped as an IfcInstance.
                        var ifcSpatialStructureElement = type == "IFCSPACE" ? obj as IfcSpatialStructureElement : null;
                        if (ifcSpatialStructureElement != null)
                        {
                            externalObject = new IfcRoom(ifcSpatialStructureElement);
                        }
                        else
                        {
                            externalObject = new IfcInstance(obj);
                        }
                    }
                }
                catch (Exception)
                {
                }
            },
                          () =>
                          {
                              // When nothing was found, the current selection and focus are left
                              // as they were.
                              if (externalObject != null)
                              {
                                  //Selected item has been found in IFC object store
                                  Scope.For<IExternalItem>().Selection.Set(externalObject);
                                  Scope.Focus.Set(null, typeof(IExternalItem));
                              }
                          });

        }

        /// <summary>
        ///     Wrapper for async operation creating a Task.
        /// </summary>
        /// <param name="longStandingAction">The long standing action</param>
        /// <param name="uiRefreshAction">The ui refresh action</param>
        public void Async(Action longStandingAction, Action uiRefreshAction)
        {
            // The controller gets an empty action and the view's dispatcher; View is dereferenced
            // here, so calling this before Initialize throws a NullReferenceException.
            new Frontend.Infrastructure.Multithreading.TaskController(() => { }, View.Dispatcher).Start(longStandingAction, uiRefreshAction);
        }

        private void IfcSelectionChange(IfcSelectEvent<RoomLevel> e)
        {
            // Records the event's selection for RoomLevel, passing the concrete subclass type
            // along with it.
            Scope.For<RoomLevel>().Selection.SetFor(GetType(), e.Selection);
        }
    }
}
