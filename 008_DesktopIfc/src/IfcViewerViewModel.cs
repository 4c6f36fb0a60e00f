/*
 * Hosts the 3D IFC viewer in a pane and keeps its status text in step with model-file generation
 * and the data source connection. The constructor wraps the view's viewer in an
 * IfcViewerNavigationHandler and hands it, with the view, to the injected event handler. While
 * subscribed, global ViewerModelFileGeneration messages drive ConnectionStatusMessage, and once a
 * valid file exists they load it into the viewer. Losing the connection closes the model. OnShown
 * replays the current generation status, so a pane shown after the message still loads the model.
 */
using System;
using System.IO;
using Desktop.Common;
using Desktop.Common.MainViews;
using Desktop.Common.Navigation;
using Desktop.Common.Panes;
using Frontend.Infrastructure.Notification;
using Integration.Concepts.ConnectionStatus;
using Integration.Ifc;
using Integration.IfcViewer;
using Languages;

namespace Desktop.Ifc
{
	// Inside the namespace: 061's global enum of the same name would capture it otherwise.
	using ViewerModelFileGenerationStatus = Integration.Ifc.ViewerModelFileGenerationStatus;

	[CLSCompliant(false)]
	public class IfcViewerViewModel : BasePaneViewModel<IfcViewerView>
	{
		private readonly IExternalDataSourceRegistry dataSourceRegistry;
		private string connectionStatusMessage;

		public IfcViewerViewModel(Mediator scope, IExternalDataSourceRegistry dataSourceRegistry,
			BaseIfcViewerEventHandler eventHandler, IPerspectiveModule module) : base(new IfcViewerView(), scope, module)
		{
			this.dataSourceRegistry = dataSourceRegistry;
			// The reading text is replaced by the connect prompt before the constructor returns,
			// so the prompt is the first message anyone sees.
			ConnectionStatusMessage = Language.GetLang("LANG_READING");

			NavigationHandler = new IfcViewerNavigationHandler(Viewer);

			EventHandler = eventHandler;
			EventHandler.Initialize(NavigationHandler, View);

			ConnectionStatusMessage = Language.GetLang("LANG_CONNECT_TO_IFC");
		}

        public BaseIfcViewerEventHandler EventHandler { get; }
		public IfcViewerNavigationHandler NavigationHandler { get; private set; }

		public EvrevelViewerForm Viewer => View.Viewer;
		public bool IsViewerReady => Viewer?.IsInitialized() == true;

		public string ConnectionStatusMessage
		{
			get { return connectionStatusMessage; }
			set
			{
				// Notify runs only on a real change, so a repeated status raises no change
				// notification.
				if (connectionStatusMessage == value)
				{
					return;
				}
				connectionStatusMessage = value;
				Notify();
			}
		}

		protected sealed override string PaneName => Language.GetLang("LANG_IFC_VIEWER");

		protected override void OnSubscribeToEvents()
		{
			base.OnSubscribeToEvents();

            Messenger.GlobalMessenger.SubscribeTo<ViewerModelFileGeneration>(ViewerModelStatusChanged);
			dataSourceRegistry.ConnectionChanged += OnConnectionChanged;
			if (!dataSourceRegistry.IsConnected)
			{
				ConnectionStatusMessage = Language.GetLang("LANG_CONNECT_TO_IFC");
			}

            Viewer.AfterSelectedGuid += EventHandler.GuidSelected;
			Viewer.ViewerReady += IfcViewerReady;
		}

		protected override void OnUnsubscribeFromEvents()
		{
			base.OnUnsubscribeFromEvents();

			dataSourceRegistry.ConnectionChanged.RemoveHandler(OnConnectionChanged);
			Messenger.GlobalMessenger.UnsubscribeFrom<ViewerModelFileGeneration>(this);
			EventHandler.UnsubscribeFromEvents();

			Scope.RemoveAllHandlersFor(EventHandler);
			((IHandlerHolder)CurrentPerspective.Views).RemoveHandlersFor(EventHandler);

			// CloseOmxModel is called only on a viewer that reports it is initialized.
			if (IsViewerReady)
			{
				Viewer.CloseOmxModel();
			}
		}

		protected override void OnShown()
		{
			base.OnShown();
			// Without a connection nothing is replayed, and the connect prompt set on subscribe
			// stays.
			if (Viewer != null && dataSourceRegistry.IsConnected)
			{
				ViewerModelStatusChanged(ViewerModelFileGeneration.Current);
			}
		}

		protected override void Focused()
		{
		}

		private void IfcViewerReady()
		{
		}

		private void ViewerModelStatusChanged(ViewerModelFileGeneration status)
		{
			// A status value with no case here leaves the message unchanged.
			switch (status.Status)
			{
				case ViewerModelFileGenerationStatus.Invalid:
					ConnectionStatusMessage = Language.GetLang("LANG_INVALID_3D_VIEWER_MODEL");
					break;
				case ViewerModelFileGenerationStatus.Checking:
					ConnectionStatusMessage = Language.GetLang("LANG_CHECKING_3D_MODEL");
					break;
				case ViewerModelFileGenerationStatus.Generating:
					// The loaded model is closed while a new file is generated.
					Viewer.CloseOmxModel();
					ConnectionStatusMessage = Language.GetLang("LANG_GENERATING_3D_VIEWER_MODEL");
					break;
				case ViewerModelFileGenerationStatus.Downloading:
					ConnectionStatusMessage = Language.GetLang("LANG_DOWNLOADING_3D_DATA");
					break;
				case ViewerModelFileGenerationStatus.Valid:
					ConnectionStatusMessage = Language.GetLang("LANG_3D_LOADING");
					// A Valid status with an empty or missing path, such as a deleted file, ends
					// on the invalid-model message and loads nothing.
					if (string.IsNullOrEmpty(status.ViewerModelPath) || !File.Exists(status.ViewerModelPath))
					{
						ConnectionStatusMessage = Language.GetLang("LANG_INVALID_3D_VIEWER_MODEL");
						break;
					}
					Viewer.SetTargetModel(status.ViewerModelPath);
					// Null clears the status text once the model is handed to the viewer.
					ConnectionStatusMessage = null;
					break;
				case ViewerModelFileGenerationStatus.PermissionDenied:
					ConnectionStatusMessage = Language.GetLang("LANG_PERMISSION_DENIED");
					break;
			}
		}

		private void OnConnectionChanged()
		{
			// Only disconnection is handled here. A reconnect waits for the next generation
			// message or for OnShown.
			if (!dataSourceRegistry.IsConnected)
			{
				Viewer.CloseOmxModel();
				ConnectionStatusMessage = Language.GetLang("LANG_CONNECT_TO_IFC");
			}
		}
	}
}
