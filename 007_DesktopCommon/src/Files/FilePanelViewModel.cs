/*
 * Runs a documents pane that follows the selection of entities carrying files, loads their files
 * through a background helper, and shows them in either an icon view or a list view chosen by a
 * stored user preference. A selection change goes through SelectionChangeHandler to GetFilesFor,
 * and the result is handed to OnFilesLoaded. OnFilesLoaded reloads both child view models, rewires
 * their events and reapplies the earlier file selection. LastFocusedEntityType is the shared
 * state: refreshes, drop checks and file creation all depend on it. Dropped files are checked by
 * CanDrop, turned into File objects by a maker chosen for the focused entity type, and then passed
 * to the file service.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Desktop.Common.Commands;
using Desktop.Common.MainViews;
using Desktop.Common.PaneTitles;
using Desktop.Common.Panes;
using Desktop.Common.Perspective;
using Domain;
using Domain.Services.Files;
using Frontend.Controls.WPF.Lists;
using Frontend.Controls.WPF.ParametricItemList;
using Frontend.Infrastructure.Notification;
using Infrastructure.Preferences;
using Frontend.WPF.DragAndDrop;
using Frontend.WPF.Multithreading;
using Infrastructure;
using Infrastructure.Extensions;
using Infrastructure.ORM.Attribute;
using Languages;

namespace Desktop.Common.Files
{
	public partial class FilePanelViewModel : BasePaneViewModel<FilePanelView>, IListWithBasicCommands
	{
		private readonly IUserPermission userPermission;
		private readonly IGenericFileTypeService genericFileTypeService;
		private readonly IFileService fileService;
		private readonly IGenericFileService genericFileService;
		private readonly SelectionEventHandler selectionEventHandler;
		private readonly IAsyncHelper asyncHelper;
		private readonly IPerspectiveModule module;
		private readonly ITitleGenerationRules titleGenerationRules;
		/// <summary>
		/// Lazy&lt;T&gt;.Value always returns the same instance, so every refresh reloads and
		/// reattaches one list view model instead of creating a new one.
		/// </summary>
		private readonly Lazy<FilePanelListViewModel> filePanelListViewModel;
		private readonly ICommandFactory cmdFactory;
		private readonly Lazy<AddOccurrenceFileTaskDialogService> addOccurrenceFileTaskDialogService;
		private readonly Lazy<FilePanelIconsViewModel> filePanelIconsViewModel;
		private readonly IUserPreferenceService preferenceService;
		/// <summary>
		/// True when the list layout is shown instead of icons; it starts from the stored
		/// preference and is flipped only by SwitchListView.
		/// </summary>
		private bool isListShown;
		private FilePanelIconsViewModel icons;
		private FilePanelListViewModel list;
		private bool noEntitiesSelected;

		public FilePanelViewModel(Mediator scope, IUserPermission userPermission,
			IGenericFileTypeService genericFileTypeService, IGenericFileService genericFileService,
			IFileService fileService,
			IAsyncHelper asyncHelper, Lazy<FilePanelIconsViewModel> filePanelIconsViewModel,
			Lazy<FilePanelListViewModel> filePanelListViewModel, ICommandFactory cmdFactory,
			Lazy<AddOccurrenceFileTaskDialogService> addOccurrenceFileTaskDialogService,
			IPerspectiveModule module,
			ITitleGenerationRules titleGenerationRules, IUserPreferenceService preferenceService)
			: base(new FilePanelView(), scope, module)
		{
			this.userPermission = userPermission;
			this.genericFileTypeService = genericFileTypeService;
			this.fileService = fileService;
			this.genericFileService = genericFileService;
			this.asyncHelper = asyncHelper;
			this.module = module;
			this.titleGenerationRules = titleGenerationRules;
			this.preferenceService = preferenceService;
			this.filePanelListViewModel = filePanelListViewModel;
			this.cmdFactory = cmdFactory;

			this.addOccurrenceFileTaskDialogService = addOccurrenceFileTaskDialogService;
			this.filePanelIconsViewModel = filePanelIconsViewModel;

			// Handlers for each entity type are added through RegisterSelectionChangeHandler and
			// removed through UnregisterSelectionChangeHandler.
			selectionEventHandler = new SelectionEventHandler(scope, GetType(),
				new List<Type> { typeof(File) });
			// With no stored value the default false applies, so the icon layout is shown first.
			var shown = Convert.ToBoolean(preferenceService.GetPreference("DocumentLayoutListShown", false));
			isListShown = shown;
		}

		/// <summary>
		/// The icon view invokes this with a one-element array, and the list view invokes it with
		/// the whole current file selection.
		/// </summary>
		public Action<IEnumerable<File>> OnDoubleClickAction { get; private set; }

		/// <summary>
		/// Raises a change notification only on a real change; Clear sets it to true and
		/// OnFilesLoaded sets it to false once files are loaded for an actual context.
		/// </summary>
		public bool NoEntitiesSelected
		{
			get { return noEntitiesSelected; }
			set
			{
				if (noEntitiesSelected == value)
				{
					return;
				}

				noEntitiesSelected = value;
				Notify(() => NoEntitiesSelected);
			}
		}

		protected sealed override string PaneName
		{
			get { return Language.GetLang("LANG_DOCUMENTS"); }
		}

		private FilePanelIconsViewModel Icons
		{
			get { return icons; }
			// The previous instance is detached before the new one is wired, so a reload of the
			// same lazy instance doesn't stack duplicate handlers; value must not be null because
			// it is dereferenced straight away.
			set
			{
				if (icons != null)
				{
					icons.DropFile.RemoveHandler(OnDropFiles);
					icons.CanDropFile.RemoveHandler(OnCanDropFiles);
					// The double-click handler is a lambda and can't be removed by delegate, so it
					// is removed by its owner instead.
					icons.DoubleClick.RemoveHandlerFor(this);
				}

				icons = value;
				icons.DropFile += OnDropFiles;
				icons.CanDropFile += OnCanDropFiles;
				icons.DoubleClick += file => OnDoubleClickAction(new[] { file });
			}
		}

		private FilePanelListViewModel List
		{
			get { return list; }
			// Only the drop handler is managed here; the list's double-click handler is detached
			// and reattached in RefreshListViewModel.
			set
			{
				if (list != null)
				{
					list.DropFile.RemoveHandler(OnDropFiles);
				}

				list = value;
				list.DropFile += OnDropFiles;
			}
		}

		public object CurrentView
		{
			// Stays null until the first load has created the shown view model.
			get { return isListShown ? (object)List : Icons; }
		}

		public void SwitchListView()
		{
			// The negated value is written before the flip, so the stored preference matches the
			// new layout. The file selection is then cleared and CurrentView is re-announced, so
			// the bound content swaps to the other view.
			preferenceService.SetUserProjectPreferenceValue("DocumentLayoutListShown", !isListShown);
			isListShown = !isListShown;
			Scope.For<File>().Selection.Clear();
			Notify(() => CurrentView);
		}

		public void EditColumns()
		{
			// EditColumns and ExportToExcel do nothing until a selection or load has created the
			// list view model.
			if (List == null)
			{
				return;
			}
			List.View.EditColumns();
		}

		public void ExportToExcel(string title)
		{
			if (List == null)
			{
				return;
			}
			List.ExportToExcelCommand.Execute(title);
		}

		public Type LastFocusedEntityType { get; private set; }

		public void Unload()
		{
			OnUnsubscribeFromEvents();
		}

		public override void OnIsVisibleChanged()
		{
			// On becoming visible, the pane reloads for the type recorded while it was hidden.
			if (IsPaneVisible)
			{
				Refresh(LastFocusedEntityType, false);
			}
		}

		protected override void OnShown()
		{
			// Uses the scope's currently focused type rather than LastFocusedEntityType, so the
			// first display matches what the user is looking at now.
			Refresh(Scope.Focus.GetFocusedEntityType(), true);
			base.OnShown();
		}

		protected override void Focused()
		{
			Scope.Focus.Set<FilePanelViewModel, File>();
		}

		protected override ITitleBuilder CreateTitleController()
		{
			return new PaneNameSelectionAndSearchTitleBuilder(PaneName, SupportsMultiSelection.No, titleGenerationRules);
		}

		private void PopulateListByType(Type type)
		{
			// Skips the refresh when the focused type hasn't changed.
			if (LastFocusedEntityType == type)
			{
				return;
			}
			Refresh(type, true);
		}

		private void SelectionChangeHandler<T>(IReadOnlyCollection<T> newSelection)
			where T : ISupportFile
		{
			TitleController.UpdateSelectionTitleBasedOn(newSelection);

			// With zero or several selected items the panel is emptied; for example, selecting two
			// articles shows no files and sets NoEntitiesSelected to true.
			if (newSelection.Count != 1)
			{
				Clear();
				return;
			}

			ISupportFile fileContext = newSelection.First();
			Type type = fileContext.GetType();
			// The type is recorded before the visibility check, so a hidden pane can still reload
			// for it in OnIsVisibleChanged once shown.
			LastFocusedEntityType = type;

			if (!IsPaneVisible)
			{
				return;
			}

			// The list is created here so that its visible columns decide which attributes the
			// load fetches, even while icons are shown.
			if (List == null)
			{
				List = filePanelListViewModel.Value;
			}

			var attributesToLoad = List != null
				? List.GetCurrentVisibleAttributeDefinitions()
				: Enumerable.Empty<AttributeDefinition>();

			IEnumerable<File> files = Enumerable.Empty<File>();

			// The load delegate writes the captured files local and the completion delegate reads
			// it, so the completion must run after the load.
			asyncHelper.Async(View, () => files = GetFilesFor(fileContext, attributesToLoad),
				() => OnFilesLoaded(files, fileContext));
		}


		private IEnumerable<File> GetFilesFor<TEntity>(TEntity entity,IEnumerable<AttributeDefinition> attributesDefinitionsToLoad) where TEntity : ISupportFile
		{
			// The uncategorized pseudo-classification has no owning entity, so its files come from
			// a separate query that takes no permission argument.
			if (entity is FileClassifications.UncategorizedFileClassification)
			{
				return genericFileService.GetUncategorizedFiles(attributesDefinitionsToLoad);
			}
			return genericFileService.GetFilesFor(entity, attributesDefinitionsToLoad, userPermission);
		}

		private void OnFilesLoaded(IEnumerable<File> files, ISupportFile fileContext)
		{
			// The current file selection is read before the child view models reload, so it can be
			// reapplied afterwards.
			var fileSelection = Scope.For<File>().Selection.Get();
			RefreshListViewModel(files, fileContext);
			RefreshIconViewModel(files, fileContext);
			Notify(() => Icons);
			Notify(() => List);
			Notify(() => CurrentView);

			// Clear passes a null context, which skips the type update and selection restore and
			// leaves the reset to Clear itself.
			if (fileContext != null)
			{
				LastFocusedEntityType = fileContext.GetType();
				NoEntitiesSelected = false;
				RestoreFileSelectionIfSet(fileSelection);
			}
		}

		private void RestoreFileSelectionIfSet(IEnumerable<File> fileSelection)
		{
			if (!fileSelection.Any())
			{
				return;
			}

			// The selection is restored only in the view that is currently shown.
			if (isListShown)
				List.SetFileSelection(fileSelection.AsList());
			else
				Icons.SetFileSelection(fileSelection.AsList());
		}

		private void RefreshIconViewModel(IEnumerable<File> files, ISupportFile fileContext)
		{
			if (Icons != null)
			{
				// Scope and module handlers tied to the old instance are dropped before it is
				// reloaded, so they don't fire twice.
				Scope.RemoveAllHandlersFor(Icons);
				module.Views.RemoveHandlersFor(Icons);
			}
			filePanelIconsViewModel.Value.Load(files, fileContext);

			Icons = filePanelIconsViewModel.Value;
		}

		private void RefreshListViewModel(IEnumerable<File> files, ISupportFile fileContext)
		{
			if (List != null)
			{
				Scope.RemoveAllHandlersFor(List);
				// The double-click handler is removed before reloading and added again after,
				// which keeps exactly one subscription from this method.
				List.View.DoubleClick.RemoveHandler(OnFileDoubleClick);
				module.Views.RemoveHandlersFor(List);
			}

			filePanelListViewModel.Value.Load(files, fileContext);
			List = filePanelListViewModel.Value;
			List.View.DoubleClick += OnFileDoubleClick;
		}

		private void Clear()
		{
			// The empty load runs first because it doesn't touch the type; resetting the type and
			// flag afterwards marks the panel as having no selection.
			OnFilesLoaded(new List<File>(), null);
			LastFocusedEntityType = null;
			NoEntitiesSelected = true;
		}

		private void OnCanDropFiles(CanDropFilesEventArgs e)
		{
			// Only ever sets CanDrop to true, never back to false.
			if (CanDrop(LastFocusedEntityType, e.Files))
			{
				e.CanDrop = true;
			}
		}

		private void OnDropFiles(DropFilesEventArgs e)
		{
			if (CanDrop(LastFocusedEntityType, e.Files))
			{
				var data = new FileAddData(e.Files);
				// The focused type is copied before the maker is built, because building the
				// occurrence maker opens a dialog.
				var relatedEntityType = LastFocusedEntityType;
				var fileMaker = MakeFileMaker(relatedEntityType);

				if (fileMaker == null)
				{
					return;
				}
				var files = new List<File>();
				foreach (var fileOnDisk in data.Files)
				{
					var file = fileMaker(fileOnDisk);
					// A null result stops the whole drop, so nothing is added: with three dropped
					// files where the second gives null, none are saved.
					if (file == null)
					{
						return;
					}
					files.Add(file);
				}
				fileService.AddFiles(files, Scope);
			}
		}

		private Func<FileOnDisk, File> MakeFileMaker(Type relatedEntityType)
		{
			// Precedence is: occurrences first through a dialog, then any selected file
			// classification, then any other supported type, and anything else throws.
			if (relatedEntityType == typeof(Occurrence))
			{
				return MakeFileMakerForOccurrences(Scope.For<Occurrence>().Selection.Get());
			}

			// The classification selection is taken when the maker is built, while the generic
			// maker reads its selection each time it creates a file.
			var fileClassificationSelection = Scope.For<FileClassification>().Selection.Get();
			if (fileClassificationSelection.Any())
			{
				return fileOnDisk =>
				       genericFileService.CreateFor(fileOnDisk.Name, fileOnDisk.PathAndFileName, fileClassificationSelection);
			}

			if (genericFileTypeService.SupportFileTypes.Contains(relatedEntityType))
			{
				// Dispatches to the generic overload using relatedEntityType as its type argument.
				return MethodCalls.CallGeneric<FilePanelViewModel, Func<FileOnDisk, File>>(this, relatedEntityType, x => x.MakeFileMaker<ISupportFile>());
			}

			throw new NotSupportedException();
		}

		private Func<FileOnDisk, File> MakeFileMaker<TSupportFile>() where TSupportFile : class, ISupportFile
		{
			return fileOnDisk => genericFileService.CreateFor(fileOnDisk.Name, fileOnDisk.PathAndFileName, Scope.For<TSupportFile>().Selection.Get());
		}

		private Func<FileOnDisk, File> MakeFileMakerForOccurrences(IReadOnlyCollection<Occurrence> occurences)
		{
			// The user's choice picks the owners: the occurrences' articles, the occurrences
			// themselves, or their products; any other result returns null and cancels the drop.
			var result = addOccurrenceFileTaskDialogService.Value.ShowDialog(occurences.AsList());
			switch (result)
			{
				case AddOccurrenceFileTaskDialogServiceResult.AddFileToArticles:
					return
						fileOnDisk =>
						genericFileService.CreateFor(fileOnDisk.Name, fileOnDisk.PathAndFileName, occurences.Select(o => o.Article));

				case AddOccurrenceFileTaskDialogServiceResult.AddFileToOccurrences:
					return
						fileOnDisk =>
						genericFileService.CreateFor(fileOnDisk.Name, fileOnDisk.PathAndFileName, occurences);

				case AddOccurrenceFileTaskDialogServiceResult.AddFileToProducts:
					return
						fileOnDisk =>
						genericFileService.CreateFor(fileOnDisk.Name, fileOnDisk.PathAndFileName,
							occurences.Select(o => o.Product));
			}
			return null;
		}

		private bool CanDrop(Type lastFocusedEntityType, IEnumerable<string> droppedFiles)
		{
			// The dropped file list is materialized once because it is enumerated again by Any and
			// Count.
			droppedFiles = droppedFiles.AsList();

			if (lastFocusedEntityType == null || !droppedFiles.Any())
			{
				return false;
			}
			// In the Docs module only classifications accept drops. A drop of two or more files
			// needs permission to create unassigned files, while a single file needs edit rights
			// on every selected classification.
			if (module.ModuleType == ModuleType.Docs)
			{
				if (lastFocusedEntityType != typeof(FileClassification))
				{
					return false;
				}
				if (droppedFiles.Count() > 1)
				{
					return genericFileService.CanCreateUnassignedFiles(userPermission);
				}
				return CanDrop<FileClassification>();
			}
			return MethodCalls.CallGeneric<FilePanelViewModel, bool>(this, lastFocusedEntityType, x => x.CanDrop<ISupportFile>());
		}

		private bool CanDrop<TItem>() where TItem : class, ISupportFile
		{
			// Returns true only when at least one item of TItem is selected and each selected item
			// passes the edit check.
			var entityCheck = genericFileService.CanEditFileFunc<TItem>(userPermission);

			return Scope.For<TItem>().Selection.Get().Any() &&
			       Scope.For<TItem>().Selection.Get().All(item => entityCheck(item));
		}

		private void OnFileDoubleClick()
		{
			// An empty file selection leaves the double-click unhandled.
			var files = Scope.For<File>().Selection.Get();
			if (files.Any())
			{
				OnDoubleClickAction?.Invoke(files);
			}
		}

		private void RegisterOnAfterEditHandler<TType>()
			where TType : class, ISupportFile
		{
			// After any edit of TType, the panel refreshes for that type.
			Scope.For<TType>().Edit.After += e => Refresh(typeof(TType), false);
		}

		private void RegisterSelectionChangeHandler<TType>()
			where TType : class, ISupportFile
		{
			selectionEventHandler.Add<TType>(x => SelectionChangeHandler(x.AsList()));
		}

		private void UnregisterSelectionChangeHandler<TType>()
			where TType : class, ISupportFile
		{
			selectionEventHandler.RemoveAllHandlersFor<TType>();
		}

		private void RefreshSelection<TType>()
			where TType : class, ISupportFile
		{
			// Replays the current selection as if it had just changed.
			SelectionChangeHandler(Scope.For<TType>().Selection.Get());
		}

		/// <summary>
		/// The three file handlers below ignore their argument and re-query for
		/// LastFocusedEntityType; the reload variant passes true instead of false.
		/// </summary>
		private void RefreshOnFilesChanged(IList<File> e)
		{
			Refresh(LastFocusedEntityType, false);
		}

		private void RefreshOnFilesEdited(IList<File> e)
		{
			Refresh(LastFocusedEntityType, false);
		}

		private void ReloadOnFilesChanged(IList<File> e)
		{
			Refresh(LastFocusedEntityType, true);
		}

		private void OpenFile(IEnumerable<File> files)
		{
			// Does nothing when OnlyOrDefault gives null; otherwise the command runs only if
			// CanExecute(null) allows it.
			var file = files.OnlyOrDefault();
			if (file == null)
			{
				return;
			}
			var command = cmdFactory.Create<OpenFileCommand>();
			if (command.CanExecute(null))
			{
				command.Execute(file);
			}
		}

		private void OpenFileWithDialog(IEnumerable<File> files)
		{
			var file = files.OnlyOrDefault();
			if (file == null)
			{
				return;
			}
			var command = cmdFactory.Create<OpenFileDialogCommand>();
			if (command.CanExecute(null))
			{
				command.Execute(file);
			}
		}

		/// <summary>
		/// Any change to article levels or classification types empties the panel; the list
		/// argument is not used.
		/// </summary>
		private void ClearOnArticleLevelsChanged(IList<ArticleLevel> levels)
		{
			Clear();
		}

		private void ClearOnClassificationTypesChanged(IList<ClassificationType> types)
		{
			Clear();
		}
	}
}
