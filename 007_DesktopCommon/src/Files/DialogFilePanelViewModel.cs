/*
 * A file panel view model for use inside a dialog. It passes every dependency unchanged to
 * FilePanelViewModel and makes the pane visible from construction. Load lets the host dialog run
 * the base class's OnShown handling on demand.
 */
using System;
using Desktop.Common.Commands;
using Desktop.Common.MainViews;
using Desktop.Common.PaneTitles;
using Domain;
using Domain.Services.Files;
using Frontend.Infrastructure.Notification;
using Infrastructure.Preferences;
using Frontend.WPF.Multithreading;

namespace Desktop.Common.Files
{
	public class DialogFilePanelViewModel : FilePanelViewModel
	{
		public DialogFilePanelViewModel(
			Mediator scope, 
			IUserPermission userPermission, 
			IGenericFileTypeService genericFileTypeService, 
			IGenericFileService genericFileService, 
			IFileService fileService, 
			IAsyncHelper asyncHelper,
			ICommandFactory cmdFactory,
			Lazy<FilePanelIconsViewModel> filePanelIconsViewModel, 
			Lazy<FilePanelListViewModel> filePanelListViewModel, 
			Lazy<AddOccurrenceFileTaskDialogService> service,
			IPerspectiveModule module,
			ITitleGenerationRules titleGenerationRules,
			IUserPreferenceService userPreference)
			: base(
				scope, 
				userPermission, 
				genericFileTypeService, 
				genericFileService, 
				fileService, 
				asyncHelper,
				filePanelIconsViewModel, 
				filePanelListViewModel, 
				cmdFactory, 
				service,
				module,
				titleGenerationRules,
				userPreference)
		{
			// The pane is visible before Load runs, so no separate show step is needed once the
			// dialog displays the panel.
			IsPaneVisible = true;
		}

		/// <summary>
		/// Nothing in this class calls OnShown itself; the dialog has to call Load for the base
		/// class's show handling to run.
		/// </summary>
		public void Load()
		{
			OnShown();
		}
	}
}
