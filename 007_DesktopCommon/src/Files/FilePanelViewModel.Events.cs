using System;
using System.Linq;
using Desktop.Common.Perspective;
using Domain;
using Infrastructure;

namespace Desktop.Common.Files
{
	/// <summary>
	/// The half of the partial FilePanelViewModel that wires it (held nowhere; the other half's
	/// handlers, Refresh and OnDoubleClickAction are used but never hooked up there): every entity
	/// type that supports files drives the pane through its selection and edits, file changes
	/// refresh it, level and classification type selections empty it.
	/// </summary>
	public partial class FilePanelViewModel
	{
		protected override void OnInitialize()
		{
			base.OnInitialize();
			// In the documents perspective the pane stays open and a double-click opens the file;
			// elsewhere it opens the file dialog.
			if (module.ModuleType == ModuleType.Docs)
			{
				CanClosePane = false;
				OnDoubleClickAction = OpenFile;
			}
			else
			{
				OnDoubleClickAction = OpenFileWithDialog;
			}
		}

		protected override void OnSubscribeToEvents()
		{
			base.OnSubscribeToEvents();
			foreach (var type in genericFileTypeService.SupportFileTypes)
			{
				MethodCalls.CallGeneric(this, type, x => x.RegisterSelectionChangeHandler<ISupportFile>());
				MethodCalls.CallGeneric(this, type, x => x.RegisterOnAfterEditHandler<ISupportFile>());
			}

			selectionEventHandler.FocusChangedWithNoSelectionChange += PopulateListByType;
			Scope.For<ArticleLevel>().Selection.Changed.After += ClearOnArticleLevelsChanged;
			Scope.For<ClassificationType>().Selection.Changed.After += ClearOnClassificationTypesChanged;
			Scope.For<File>().Add.After += RefreshOnFilesChanged;
			Scope.For<File>().Edit.After += RefreshOnFilesEdited;
			// A deleted file may still be selected: the selection is cleared on reload.
			Scope.For<File>().Delete.After += ReloadOnFilesChanged;
		}

		protected override void OnUnsubscribeFromEvents()
		{
			foreach (var type in genericFileTypeService.SupportFileTypes)
			{
				MethodCalls.CallGeneric(this, type, x => x.UnregisterSelectionChangeHandler<ISupportFile>());
			}

			selectionEventHandler.FocusChangedWithNoSelectionChange -= PopulateListByType;
			base.OnUnsubscribeFromEvents();
		}

		/// <summary>
		/// Shows the files of the current selection of the given type: File itself changes
		/// nothing, a type without files (or none) empties the pane.
		/// </summary>
		private void Refresh(Type type, bool clearSelection)
		{
			if (clearSelection)
			{
				Scope.For<File>().Selection.Clear();
			}

			if (type == typeof(File))
			{
				return;
			}

			if (type == null || !genericFileTypeService.SupportFileTypes.Contains(type))
			{
				Clear();
				return;
			}

			MethodCalls.CallGeneric(this, type, x => x.RefreshSelection<ISupportFile>());
		}
	}
}
