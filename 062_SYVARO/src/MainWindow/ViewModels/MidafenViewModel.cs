/*
 * View model of the main window, kept as one shared instance that GetInstance creates and the
 * window's closing clears. It keeps the docked panes in step with the mediator: shown pane view
 * models are added to the view and tracked, and hidden ones are removed and closed. A perspective
 * switch saves the current arrangement, swaps the toolbar, closes every pane and rebuilds the new
 * layout from its pane tags. A lost connection brings up a modal dialog that ends the process when
 * closed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Windows;
using Desktop.Common;
using Desktop.Common.Docking;
using Desktop.Common.Panes;
using Desktop.Common.Notification;
using Desktop.Common.Perspective;
using Desktop.Common.Toolbar;
using Desktop.Common.ViewModels;
using Frontend.WPF.Dialogs;
using Frontend.WPF.View;
using Frontend.WPF.ViewModel;
using Infrastructure.Data;
using Infrastructure.Extensions;
using Infrastructure.Framework.Configuration;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using SYVARO.MainWindow.Layout;
using SYVARO.MainWindow.Views;
using SYVARO.Toolbar.ViewModels.Perspectives;
using MessageBoxButton = System.Windows.MessageBoxButton;
using SYVARO.Toolbar.Views;
using Torvoza.Galtenix.Library;
using Frontend.WPF.Dialogs;
using Desktop.Common.Dialogs;

namespace SYVARO.MainWindow.ViewModels {
	public class MidafenViewModel : ViewModelBase<MidafenView> {
		private readonly IPerspectiveManager perspectiveManager;
		private readonly ISqlExecuter sqlExecuter;
		private GenericMessageDialog genericDialog;
		/// <summary>
		/// Pane view models currently shown; used to find a pane's view model and to close them
		/// all.
		/// </summary>
		private readonly IList<PaneContainerViewModel> viewModels =
			new List<PaneContainerViewModel>();

		/// <summary>
		/// False only during LoadLayout: the layout loader places the pane views returned by its
		/// callback itself, so the Shown handler must not add them a second time, though it still
		/// tracks their view models.
		/// </summary>
		private bool handlePanes = true;

		public MidafenViewModel(
			MidafenView view,
			Mediator scope,
			Project project,
			IPerspectiveManager perspectiveManager,
			LayoutManager layoutManager,
			LayoutMenuProvider layoutMenuProvider,
			ISqlExecuter sqlExecuter
		) : base(view) {

			this.sqlExecuter = sqlExecuter;
			this.perspectiveManager = perspectiveManager;
			Scope = scope;
			Scope.Views.DialogOwner = View;
			View.PaneRemoved += this.ViewPaneRemoved;
			ProjectBase.CurrentInstance.Connection.ConnectionChanged += this.ConnectionChangedHandler;
			Scope.Views.Shown += obj => {
				if (this.handlePanes) {
				View.AddPane(((PaneContainerViewModel) obj).View);
				}
				this.viewModels.Add((PaneContainerViewModel) obj);
			};
			Scope.Views.Hidden += obj => {
				View.RemovePane(((PaneContainerViewModel) obj).View);
				this.viewModels.Remove((PaneContainerViewModel) obj);
				obj.ViewModel.TryClose(CanAbort.No);
			};

			Perspectives = new PerspectivesViewModel(
				new PerspectivesView(), Scope,
				project, perspectiveManager, ProjectBase.CurrentInstance, layoutMenuProvider, layoutManager, this.sqlExecuter
			);
			Perspectives.LoadingLayout += this.ToolbarLoadingLayout;
			Perspectives.LoadedLayout += (btnVM => Notify(() => Title));

			View.ViewClosed += this.ViewClosing;
		}

		/// <summary>
		/// Set only by GetInstance and reset to null in ViewClosing, so a later GetInstance builds
		/// a fresh window.
		/// </summary>
		public static MidafenViewModel Instance { get; private set; }

		

		public string Title {
			get {
				string perspective;
				// For example, Suppliers gives the localized suppliers text; an unmatched
				// perspective leaves that part empty, giving a double space after the prefix.
				switch (this.perspectiveManager.CurrentPerspective) {
					case PerspectiveTypes.Articles:
						perspective = Language.GetLang("LANG_ARTICLES");
						break;
					case PerspectiveTypes.Suppliers:
						perspective = Language.GetLang("LANG_SUPPLIERS");
						break;
					case PerspectiveTypes.Systems:
						perspective = Language.GetLang("LANG_SYSTEMS");
						break;
					case PerspectiveTypes.Documents:
						perspective = Language.GetLang("LANG_DOCUMENTS");
						break;
					case PerspectiveTypes.Rooms:
						perspective = Language.GetLang("LANG_ROOMS");
						break;
					default:
						perspective = string.Empty;
						break;
				}

				return string.Format("galteNix {0} - [{1} - {2}]",
					perspective, ProjectBase.CurrentInstance.Constructor, ProjectBase.CurrentInstance.Name);
			}
		}

		public Mediator Scope { get; }
		public ViewModelBase ToolbarContext { get; private set; }
		public PerspectivesViewModel Perspectives { get; }

		public static MidafenViewModel GetInstance(Project project) {
			if (Instance == null) {
				// Mappings are copied into the mediator only once; later instances reuse what is
				// already there.
				if (Mediator.ViewModelMappings == null) {
				Mediator.ViewModelMappings = ViewModelMapper.ViewModelMappings.ToDictionary(kvp => kvp.Key, kvp => kvp.Value);
				}
				Instance = new MidafenViewModel(
					new MidafenView(), Mediator.Instance, project, Configure.Instance.Container.Get<IPerspectiveManager>(),
					Configure.Instance.Container.Get<LayoutManager>(), Configure.Instance.Container.Get<LayoutMenuProvider>(),
					new SqlExecuter(ErrorHandling.Handle)
				);
			}
			return Instance;
		}

		public void LoadDefaultLayoutOnSelectedPerspective() {
			this.Perspectives.LoadDefaultLayoutOnSelected();
		}

		public void SaveDefaultLayoutOnSelectedPerspective() {
			this.Perspectives.UpdateLayout(View.SaveLayout());
		}

		public void ChangeToolbarTo(ViewModelBase toolbar) {
			// Handlers the old toolbar registered on the mediator are removed first, so they no
			// longer run after it is replaced.
			if (ToolbarContext != null) {
				Scope.RemoveAllHandlersFor(ToolbarContext);
			}

			ToolbarContext = toolbar;
			Notify(() => ToolbarContext);
		}

		public void LoadLayout(Layout.Layout layout) {
			handlePanes = false;
			// The callback turns each pane tag stored in the layout into a shown pane view, or
			// null when the tag maps to no known view type.
			View.LoadLayout(layout, tag => {
				var vm = ShowViewFor(tag);

				if (vm != null)
					return (PaneContainerView) vm.View;

				return null;
			});
			handlePanes = true;
		}

		private IPaneContainerViewModel<IView> ShowViewFor(string tag) {
			var viewType = GuidToTypeMap.GuidToTypeMapping.ContainsKey(tag) ? GuidToTypeMap.GuidToTypeMapping[tag] : null;

			if (viewType == null)
				return null;

			Scope.Views.Show(viewType);
			return Scope.Views.GetIfShown(viewType);
		}

		private void ViewClosing() {
			// The layout is saved before any pane is closed, since afterwards the view would hold
			// no panes to serialize.
			Perspectives.UpdateLayout(View.SaveLayout());

			viewModels.ForEach(x => x.ViewModel.TryClose(CanAbort.No));
			// ToList iterates a copy, so the loop still works if viewModels changes while views
			// are hidden.
			viewModels.ToList().ForEach(x => Scope.Views.Hide(x));

			Scope.RemoveAllHandlersFor(this);
			Scope.Views.DialogOwner = null;
			Instance = null;
		}

		private void ViewPaneRemoved(PaneContainerView paneView) {
			// Panes closed from the docking view itself are matched back to their view model and
			// hidden through the mediator as well.
			var viewModel = viewModels.FirstOrDefault(x => Equals(x.View, paneView));
			if (viewModel != null)
				Scope.Views.Hide(viewModel);
		}

		private void ToolbarLoadingLayout(Layout.Layout layout, ViewModelBase toolbar) {
			// Order matters: save the outgoing arrangement first, then swap toolbars, close all
			// panes, load the new layout, and only then tell the toolbar it is loaded.
			Perspectives.UpdateLayout(View.SaveLayout());
			ChangeToolbarTo(toolbar);

			foreach (var vm in viewModels.ToList()) {
				Scope.Views.Hide(vm);
				vm.ViewModel.TryClose(CanAbort.No);
			}

			LoadLayout(layout);

			if (toolbar is IToolbar)
				((IToolbar) toolbar).OnLoaded();
		}

		private void ConnectionChangedHandler() {
			// Only a disconnection gets a response; Dispatcher.Invoke builds and shows the dialog
			// on the UI thread, which WPF windows require.
			if (!ProjectBase.CurrentInstance.Connection.Connected) {
				global::System.Windows.Application.Current.Dispatcher.Invoke(() => {
						var title = Language.GetLang("LANG_RECONNECT");
						var message = Language.GetLang("LANG_RESTART_GALTENIX_IF_REPEATED");
						// The main window can own the dialog only while it is loaded; otherwise
						// the common dialog service shows it without that owner. Closing it exits the whole process.
						var owner = this.Scope.Views.DialogOwner != null && this.Scope.Views.DialogOwner.IsLoaded ? this.Scope.Views.DialogOwner : null;
						this.genericDialog = new GenericMessageDialog(owner, title, message, () => { Environment.Exit(0); });
						if (owner != null) {
							new WpfUtilWrapper(owner).ShowDialog(this.genericDialog);
						} else {
							DialogServiceBase.CommonDialogService.ShowDialog(this.genericDialog);
						}
				}
			);
			}
		}
	}
}
