/*
 * Builds the Documents tab with three button groups: file classification management, document file
 * actions, and a layout switch. Every button command is obtained from commandFactory by type and
 * bound to the shared mediator scope. Only the classification group carries a visibility rule set,
 * built from the current user through HideIfNotAdminUserRule. The document and layout groups are
 * created without one.
 */
using System.Collections.Generic;
using Desktop.Common.Commands;
using Desktop.Common.FileClassifications.Commands;
using Desktop.Common.Files;
using Desktop.Common.Notification;
using Desktop.Common.Toolbar.Controls;
using Domain;
using Domain.Services.Files;
using Frontend.Infrastructure;
using Infrastructure.Data;
using Infrastructure.FileService;
using Torvoza.Galtenix.Language;
using SYVARO.VisibilityRules;

namespace SYVARO.Toolbar.ViewModels.Configuration.Tabs
{
	public class DocumentPerspectiveDocumentsTab : ToolbarTabViewModel
	{
		private readonly IFileClassificationService classificationService;
		private readonly IUser currentUser;
		private readonly ISqlExecuter executer;
		private readonly IFileServicePreferences preferences;
		private readonly IProject project;
		/// <summary>
		/// Builds the current generation's commands in the perspective of this toolbar.
		/// </summary>
		private readonly ICommandFactory commandFactory;
		/// <summary>
		/// The same mediator instance is handed to every button this tab builds.
		/// </summary>
		private readonly Mediator scope;

		/// <summary>
		/// The current user is kept so that OnBuildGroups can build the admin rule for the
		/// classification group.
		/// </summary>
		public DocumentPerspectiveDocumentsTab(Mediator scope,
											   IUser currentUser,
											   IFileServicePreferences preferences,
											   ISqlExecuter executer,
											   IProject project,
											   IFileClassificationService classificationService,
											   ICommandFactory commandFactory)
			: base(TabType.Documents, TabFocusBehavior.IsAlwaysVisible)
		{
			this.scope = scope;
			this.commandFactory = commandFactory;
			this.currentUser = currentUser;
			this.preferences = preferences;
			this.executer = executer;
			this.project = project;
			this.classificationService = classificationService;
			// The header text is looked up by language key once, at construction.
			Header = Language.GetLang("LANG_DOCUMENTS");
		}

		protected override IEnumerable<IToolbarGroupViewModel> OnBuildGroups()
		{
			List<ToolbarGroupViewModel> groups = new List<ToolbarGroupViewModel>();

			// The admin rule set is created anew on each OnBuildGroups call and attached only to
			// the classification group. This puts the create, delete and both move commands under
			// one condition tied to the current user.
			Desktop.Common.VisibilityRules.VisibilityRules adminRules = new Desktop.Common.VisibilityRules.VisibilityRules(null);
			adminRules.Add(new HideIfNotAdminUserRule(currentUser));

			// Moving a classification up and moving it down are separate commands, each built by
			// the factory, and each has its own icon and tooltip key.
			groups.Add(new ToolbarGroupViewModel(
				new ToolbarButtonViewModel[]
				{
					new ToolbarButtonViewModel(scope, commandFactory.Create<CreateFileClassificationCommand>(), "classification", "ClassificationAdd32")
					{
						UseLargeIcon = true,
						ToolTipConstant = "LANG_TOOLTIP_NEW_DOCUMENT_CLASSIFICATION"
					},
					new ToolbarButtonViewModel(scope, commandFactory.Create<DeleteFileClassificationCommand>(), "classification", "ClassificationDelete32")
					{
						UseLargeIcon = true,
						ToolTipConstant = "LANG_TOOLTIP_DELETE_DOCUMENT_CLASSIFICATION"
					},
					new ToolbarButtonViewModel(scope, commandFactory.Create<MoveFileClassificationPositionUpCommand>(), "classification", "ClassificationMoveUp32")
					{
						UseLargeIcon = true,
						ToolTipConstant = "LANG_TOOLTIP_MOVE_DOCUMENT_CLASSIFICATION_UP"
					},
					new ToolbarButtonViewModel(scope, commandFactory.Create<MoveFileClassificationPositionDownCommand>(), "classification", "ClassificationMoveDown32")
					{
						UseLargeIcon = true,
						ToolTipConstant = "LANG_TOOLTIP_MOVE_DOCUMENT_CLASSIFICATION_DOWN"
					}
				}, 0, adminRules)
			{
				Header = Language.GetLang("LANG_FILE_CLASSIFICATIONS"),
				LargeImageSource = Frontend.WPF.Icons.IconManager.GetFileImage("File32")
			});

			// The document group passes no rule set, so its add, delete, open and download buttons
			// carry no per-group rule from this tab.
			groups.Add(new ToolbarGroupViewModel(
				new ToolbarButtonViewModel[]
				{
					new ToolbarButtonViewModel(scope, commandFactory.Create<AddFileAndLinkToCommand>(), "file", "FileAdd32")
					{
						UseLargeIcon = true,
						ToolTipConstant = "LANG_TOOLTIP_ADD_PROJECT_DOCUMENT"
					},
					new ToolbarButtonViewModel(scope, commandFactory.Create<DeleteFileCommand>(), "file", "FileDelete32")
					{
						UseLargeIcon = true,
						ToolTipConstant = "LANG_TOOLTIP_DELETE_DOCUMENT"
					},
					new ToolbarButtonViewModel(scope, commandFactory.Create<OpenFileCommand>(), "file", "FileOpen32")
					{
						UseLargeIcon = true,
						ToolTipConstant = "LANG_TOOLTIP_OPEN_DOCUMENT"
					},
					new ToolbarButtonViewModel(scope, commandFactory.Create<DownloadFileCommand>(), "file", "FileDownload32")
					{
						UseLargeIcon = true,
						ToolTipConstant = "LANG_TOOLTIP_DOWNLOAD_DOCUMENTS"
					}
				})
			{
				Header = Language.GetLang("LANG_DOCUMENTS"),
				LargeImageSource = Frontend.WPF.Icons.IconManager.GetFileImage("File32")
			});

			// The layout group holds a single button, whose command comes from the factory like
			// every other command on this tab.
			groups.Add(new ToolbarGroupViewModel(
				new ToolbarButtonViewModel[]
				{
					new ToolbarButtonViewModel(scope, commandFactory.Create<SwitchIconsListCommand>(), "common", "WindowList260")
					{
						UseLargeIcon = true,
						ToolTipConstant = "LANG_TOOLTIP_DOCUMENT_SWITCH_VIEW"
					}
				})
			{
				Header = Language.GetLang("LANG_LAYOUT"),
				LargeImageSource = Frontend.WPF.Icons.IconManager.GetCommonImage("Settings32")
			});

			return groups;
		}

		/// <summary>
		/// Returns a new empty list on each call, so the tab adds no rules beyond the admin rule on
		/// the classification group.
		/// </summary>
		protected override IEnumerable<Desktop.Common.IVisibilityRule> OnBuildRules()
		{
			return new List<Desktop.Common.IVisibilityRule>();
		}
	}
}
