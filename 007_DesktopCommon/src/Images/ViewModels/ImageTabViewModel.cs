/*
 * Supplies the content of an image tab: a fixed toolbar of image commands plus an image pane whose
 * lifetime is driven by Load and Unload. The constructor builds eight small-icon buttons, each
 * wrapping a command from the command factory with an icon name, an empty label, a tooltip key and
 * background can-execute evaluation. It then calls Load, so the pane exists right away. Load
 * creates the pane once and afterwards reloads it only after an Unload, so repeated Load calls do
 * not load it twice.
 */
using System;
using System.Collections.Generic;
using Desktop.Common.Commands;
using Desktop.Common.Images.Commands;
using Desktop.Common.Images.Views;
using Desktop.Common.MainViews;
using Desktop.Common.Toolbar.Controls;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.ViewModel;

namespace Desktop.Common.Images.ViewModels
{
public class ImageTabViewModel : ViewModelBase<ImageTabView>, ICustomTabContent
{
	private readonly Func<ImagePaneViewModel> imagePaneFactory;
	private bool paneUnloaded;

	public ImageTabViewModel(Mediator scope, Func<ImagePaneViewModel> imagePaneFactory, ICommandFactory commandFactory) : base(new ImageTabView())
	{
		this.imagePaneFactory = imagePaneFactory;
		// Buttons are exposed through Buttons in the order they appear in this list.
		Buttons = new List<IToolbarButtonViewModel>
		{
			new ToolbarButtonViewModel(scope, commandFactory.Create<AddImageCommandBase>(), "AddIcon", "", CanExecuteThread.Background)
			{
				UseLargeIcon = false,
				ToolTipConstant = "LANG_TOOLTIP_IMAGE_ADD_IMAGE_TO_ITEM"
			},
			new ToolbarButtonViewModel(scope, commandFactory.Create<DeleteImageCommand>(), "RemovePermanentlyIcon", "", CanExecuteThread.Background)
			{
				UseLargeIcon = false,
				ToolTipConstant = "LANG_TOOLTIP_IMAGE_DELETE_IMAGE"
			},
			new ToolbarButtonViewModel(scope, commandFactory.Create<DownloadImageCommand>(), "ExportIcon", "", CanExecuteThread.Background)
			{
				UseLargeIcon = false,
				ToolTipConstant = "LANG_TOOLTIP_IMAGE_DOWNLOAD"
			},
			new ToolbarButtonViewModel(scope, commandFactory.Create<MoveUpImageCommand>(), "UpIcon", "", CanExecuteThread.Background)
			{
				UseLargeIcon = false,
				ToolTipConstant = "LANG_TOOLTIP_IMAGE_UP"
			},
			new ToolbarButtonViewModel(scope, commandFactory.Create<MoveDownImageCommand>(), "DownIcon", "", CanExecuteThread.Background)
			{
				UseLargeIcon = false,
				ToolTipConstant = "LANG_TOOLTIP_IMAGE_DOWN"
			},
			new ToolbarButtonViewModel(scope, commandFactory.Create<RotateImageCommand>(), "RotateClockWiseIcon", "", CanExecuteThread.Background)
			{
				UseLargeIcon = false,
				ToolTipConstant = "LANG_TOOLTIP_IMAGE_ROTATE"
			},
			new ToolbarButtonViewModel(scope, commandFactory.Create<CopyImageCommand>(), "CopyIcon", "", CanExecuteThread.Background)
			{
				UseLargeIcon = false,
				ToolTipConstant = "LANG_TOOLTIP_IMAGE_COPY"
			},
			new ToolbarButtonViewModel(scope, commandFactory.Create<ShowFullSizeImageCommand>(), "ExpandIcon", "", CanExecuteThread.Background)
			{
				UseLargeIcon = false,
				ToolTipConstant = "LANG_TOOLTIP_IMAGE_VIEW_IMAGE_FULLSCREEN"
			}
		};
		// Creates and loads the pane during construction, so ImagePaneViewModel is non-null from
		// here on.
		Load();
	}

	public ImagePaneViewModel ImagePaneViewModel { get; private set; }
	public IEnumerable<IToolbarButtonViewModel> Buttons { get; set; }

	public void Load()
	{
		// On the first call, builds the pane through the factory and loads it. On later calls,
		// reloads only if Unload ran on an existing pane; otherwise does nothing.
		if (ImagePaneViewModel == null)
		{
			ImagePaneViewModel = imagePaneFactory();
			ImagePaneViewModel.Load();
		}
		else if (paneUnloaded)
		{
			ImagePaneViewModel.Load();
		}
		paneUnloaded = false;
	}

	public void Unload()
	{
		// Unload keeps the pane instance, so a later Load reloads it instead of recreating it.
		ImagePaneViewModel?.Unload();
		// Stays false when no pane exists, so a later Load takes the creation branch rather than
		// the reload branch.
		paneUnloaded = ImagePaneViewModel != null;
	}
}
}
