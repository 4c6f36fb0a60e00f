namespace Desktop.Reports.Toolbar
{
  using Desktop.Common.Commands;
  using Desktop.Common.Toolbar.Controls;
  using Desktop.Reports.ExcelExport;
  using Desktop.Reports.ExcelExport.Commands;

  using Domain;

  using Frontend.Infrastructure.Notification;

  /// <summary>
  /// Factory of controls for excel report toolbar
  /// </summary>
  public class ExcelReportButtonFactory
  {
    /// <summary>
    /// The application scope
    /// </summary>
    private readonly Mediator scope;

    /// <summary>
    /// The command factory.
    /// </summary>
    private readonly ICommandFactory commandFactory;

    /// <summary>
    /// The user permission.
    /// </summary>
    private readonly IUserPermission userPermission;

    /// <summary>
    /// The excel favorite command provider
    /// </summary>
    private readonly ExcelFavoriteCommandProvider excelFavoriteCommandProvider;

    /// <summary>
    /// Initializes a new instance of the <see cref="ExcelReportButtonFactory"/> class.
    /// </summary>
    /// <param name="scope">The scope.</param>
    /// <param name="userPermission">The user permission.</param>
    /// <param name="excelFavoriteCommandProvider">The excel favorite command provider</param>
    /// <param name="commandFactory">The command factory.</param>
    public ExcelReportButtonFactory(Mediator scope, IUserPermission userPermission, ExcelFavoriteCommandProvider excelFavoriteCommandProvider, ICommandFactory commandFactory)
    {
      this.scope = scope;
      this.userPermission = userPermission;
      this.excelFavoriteCommandProvider = excelFavoriteCommandProvider;
      this.commandFactory = commandFactory;
    }

    /// <summary>
    /// Creates the favorite button.
    /// </summary>
    /// <returns>
    /// The <see cref="ToolbarButtonViewModel"/>.
    /// </returns>
    /// <exception cref="System.InvalidOperationException">Command must be ITwoStateCommand</exception>
    public ToolbarButtonViewModel CreateFavoriteButton()
    {
      // Admins get a split button from the favourite command provider, while other users get a
      // single add/remove toggle.
      if (this.userPermission.IsAdmin)
      {
        return this.CreateAdminFavoriteButton();
      }

      return this.CreateNonAdminFavoriteButton();
    }

    /// <summary>
    /// Creates the delete button.
    /// </summary>
    /// <returns>
    /// A <see cref="UpdateableToolbarButtonViewModel"/> object.
    /// </returns>
    public ToolbarButtonViewModel CreateDeleteButton()
    {
      // The command factory's result is cast to IDesktopCommand; a command that does not implement
      // it throws InvalidCastException here.
      return new ToolbarButtonViewModel(this.scope, (IDesktopCommand)this.commandFactory.Create<RemoveExcelReportCommand>(), "DeleteIcon", string.Empty, CanExecuteThread.UI);
    }

    /// <summary>
    /// Creates the edit button.
    /// </summary>
    /// <returns>
    /// The <see cref="UpdateableToolbarButtonViewModel"/>
    /// </returns>
    public ToolbarButtonViewModel CreateEditButton()
    {
      return new ToolbarButtonViewModel(this.scope, (IDesktopCommand)this.commandFactory.Create<EditExcelReportCommand>(), "EditIcon", string.Empty, CanExecuteThread.UI);
    }

    /// <summary>
    /// Creates the save button.
    /// </summary>
    /// <returns>
    /// A <see cref="UpdateableToolbarButtonViewModel"/> object.
    /// </returns>
    public ToolbarButtonViewModel CreateSaveButton()
    {
      return new ToolbarButtonViewModel(this.scope, (IDesktopCommand)this.commandFactory.Create<SaveExportCommand>(), "SaveIcon", string.Empty, CanExecuteThread.UI);
    }

    /// <summary>
    /// Creates the save as button.
    /// </summary>
    /// <returns>
    /// A <see cref="UpdateableToolbarButtonViewModel"/> object.
    /// </returns>
    public ToolbarButtonViewModel CreateSaveAsButton()
    {
      return new ToolbarButtonViewModel(this.scope, (IDesktopCommand)this.commandFactory.Create<CopyExcelReportCommand>(), "SaveCopyIcon", string.Empty, CanExecuteThread.UI);
    }

    /// <summary>
    /// Creates the power query button.
    /// </summary>
    /// <returns>
    /// A <see cref="UpdateableToolbarButtonViewModel"/> object.
    /// </returns>
    public ToolbarButtonViewModel CreatePowerQueryButton()
    {
      // The power query button uses the copy link icon.
      return new ToolbarButtonViewModel(this.scope, (IDesktopCommand)this.commandFactory.Create<ShowPowerQueryCommand>(), "CopyLinkIcon", string.Empty, CanExecuteThread.UI);
    }

    /// <summary>
    /// Creates the advanced editor button.
    /// </summary>
    /// <returns></returns>
    public ToolbarButtonViewModel CreateAdvancedEditorButton()
    {
      return new ToolbarButtonViewModel(this.scope, (IDesktopCommand)this.commandFactory.Create<OpenAdvancedEditorCommand>(), "SettingsIcon", string.Empty, CanExecuteThread.UI);
    }

    /// <summary>
    /// Creates the admin favorite button.
    /// </summary>
    /// <returns>
    /// The <see cref="RefreshableSplitButtonViewModel"/>.
    /// </returns>
    private RefreshableSplitButtonViewModel CreateAdminFavoriteButton()
    {
      // The icon order is add then remove, the reverse of the non-admin toggle; the last two
      // arguments are deliberately passed as null.
      return new RefreshableSplitButtonViewModel(this.scope, this.excelFavoriteCommandProvider, "AddFavoriteIcon", "RemoveFavoriteIcon", null, null);
    }

    /// <summary>
    /// Creates the non admin favorite button.
    /// </summary>
    /// <returns>
    /// The <see cref="ToolbarButtonViewModel"/>.
    /// </returns>
    private ToggleRefreshableIconToolbarButtonViewModel CreateNonAdminFavoriteButton()
    {
      // The command must implement ITwoStateCommand, otherwise the cast throws. The first icon
      // shown is remove and the second is add.
      return new ToggleRefreshableIconToolbarButtonViewModel(
        this.scope,
        (ITwoStateCommand)this.commandFactory.Create<AddRemoveExcelFavoriteCommand>(),
        "RemoveFavoriteIcon",
        "AddFavoriteIcon",
        CanExecuteThread.UI);
    }
  }
}
