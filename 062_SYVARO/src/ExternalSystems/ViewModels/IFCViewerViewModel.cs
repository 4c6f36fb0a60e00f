/*
 * Hosts the IFC viewer pane, creating its navigation handler and event handler and keeping the
 * status message and loaded 3D model in line with the project's IFC connection. While connected,
 * it subscribes to the connection's viewer-model generation status; each status change sets a
 * message and either closes the model or loads the generated file. Connecting and disconnecting
 * move that subscription, and unsubscribing from events releases the project, connection and scope
 * handlers and closes the model.
 */
using System;
using Desktop.Common.Notification;
using Desktop.Common.ViewModels;
using Integration.Concepts.ConnectionStatus;
using Torvoza.Galtenix;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.Library;
using Torvoza.Edm;
using SYVARO.ExternalSystems.Views;
using Vo.Library;

namespace SYVARO.ExternalSystems.ViewModels
{
    public class IfcViewerViewModel : BasePaneViewModel<IfcViewerView>
    {
        /// <summary>
        /// Its scope handlers are removed by Scope.RemoveAllHandlersFor when the pane unsubscribes
        /// from events.
        /// </summary>
        public readonly IfcViewerEventHandler EventHandler;

        private readonly Project project;

        // The connection the status handler is added to; on disconnect the project no longer holds it.
        private EDMIConnection statusConnection;

        public IfcViewerViewModel(Mediator scope, Func<IIfcObjectStore> getObjectStore, IExternalDataSourceRegistry externalDataSourceRegistry) : base(new IfcViewerView(), scope)
        {
            View.StatusMessage = Language.GetLang("LANG_READING");

            // Created before the event handler, which receives it in its constructor.
            NavigationHandler = new IfcViewerNavigationHandler(Viewer);
            EventHandler = new IfcViewerEventHandler(NavigationHandler, Scope, View, getObjectStore, externalDataSourceRegistry);

            project = (Project) Project.CurrentInstance;
            project.ConnectedToIfcChanged += OnConnectedToIfcChanged;

            // Only a connected project has a status to follow; otherwise the pane asks the user to
            // connect.
            if(project.ConnectedToIfc)
            {
                statusConnection = project.EDM;
                project.EDM.SubscribeViewerModelStatus(ViewerModelStatusChanged);
            } else
            {
                View.StatusMessage = Language.GetLang("LANG_CONNECT_TO_IFC");
            }
            // Picks in the viewer flow back through GuidSelected into the scope selection.
            Viewer.AfterSelectedGuid += EventHandler.GuidSelected;
            Viewer.ViewerReady += IfcViewerReady;
        }
        
        public IfcViewerNavigationHandler NavigationHandler { get; private set; }

        public EvrevelViewerForm Viewer
        {
            get { return View.Viewer; }
        }

        public bool IsViewerReady
        {
            // True only when the view holds a viewer that reports itself initialized.
            get { return Viewer != null && Viewer.IsInitialized(); }
        }

        protected sealed override string PaneName
        {
            get { return Language.GetLang("LANG_IFC_VIEWER"); }
        }

        protected override void OnUnsubscribeFromEvents()
        {
            project.ConnectedToIfcChanged.RemoveHandler(OnConnectedToIfcChanged);
            // The status handler is removed only while connected, because it is subscribed only in
            // that state.
            if(project.ConnectedToIfc)
            {
                project.EDM.UnSubscribeViewerModelStatus(ViewerModelStatusChanged);
            }
            Scope.RemoveAllHandlersFor(EventHandler);
            // The model is closed only on an initialized viewer.
            if(IsViewerReady)
            {
                Viewer.CloseOmxModel();
            }
        }

        protected override void OnShown()
        {
            base.OnShown();
            if(Viewer != null && project.ConnectedToIfc)
            {
                // Reapplies the current generation status so the message and model match it
                // whenever the pane is shown.
                ViewerModelStatusChanged(project.EDM.ViewerModelFileGenerationStatus);
            }
        }

        protected override void Focused()
        {
        }

        private void IfcViewerReady()
        {
            Viewer.SetViewPoint("Home");
        }

        private void ViewerModelStatusChanged(ViewerModelFileGenerationStatus type)
        {
            switch(type)
            {
                case ViewerModelFileGenerationStatus.Invalid:
                    View.StatusMessage = Language.GetLang("Invalid 3D Viewer model");
                    break;

                case ViewerModelFileGenerationStatus.Checking:
                    View.StatusMessage = Language.GetLang("Checking 3D model");
                    break;

                case ViewerModelFileGenerationStatus.Generating:
                    View.StatusMessage = Language.GetLang("Generating 3D Viewer model...");
                    // During generation the current model is closed only for IFC-type connections.
                    if(project.EDM.ConnectionType == EDMConnectionType.IFC)
                    {
                        Viewer.CloseOmxModel();
                    }
                    break;

                case ViewerModelFileGenerationStatus.Downloading:
                    View.StatusMessage = Language.GetLang("LANG_DOWNLOADING_3D_DATA");
                    break;

                case ViewerModelFileGenerationStatus.Available:
                    View.StatusMessage = Language.GetLang("LANG_3D_LOADING");
                    // The loading message is replaced by an empty one once SetTargetModel returns.
                    Viewer.SetTargetModel(project.EDM.ViewerModelPath);
                    View.StatusMessage = string.Empty;
                    break;
            }
        }

        private void OnConnectedToIfcChanged()
        {
            if(project.ConnectedToIfc)
            {
                // Keeps the connection it subscribes to, then applies the current status at once
                // so the pane does not wait for the next change.
                statusConnection = project.EDM;
                project.EDM.SubscribeViewerModelStatus(ViewerModelStatusChanged);
                ViewerModelStatusChanged(project.EDM.ViewerModelFileGenerationStatus);
            } else
            {
                // The null-conditional covers a pane that has never been connected; after
                // unsubscribing it closes the model and prompts for a connection.
                statusConnection?.UnSubscribeViewerModelStatus(ViewerModelStatusChanged);
                Viewer.CloseOmxModel();
                View.StatusMessage = Language.GetLang("LANG_CONNECT_TO_IFC");
            }
        }
    }
}
