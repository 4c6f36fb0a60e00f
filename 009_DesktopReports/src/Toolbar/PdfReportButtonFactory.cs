namespace Desktop.Reports.Toolbar
{
  using Desktop.Common.Commands;
  using Desktop.Common.Toolbar.Controls;
  using Desktop.Reports.Toolbar.ToolbarCommands;

  using Domain;

  using Frontend.Infrastructure.Notification;

  /// <summary>
  /// Factory of controls for pdf report toolbar
  /// </summary>
  public class PdfReportButtonFactory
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
    /// The favorite commands provider
    /// </summary>
    private readonly ReportFavoriteCommandProvider favoriteCommandsProvider;

    /// <summary>
    /// Initializes a new instance of the <see cref="PdfReportButtonFactory"/> class.
    /// </summary>
    /// <param name="scope">The scope.</param>
    /// <param name="userPermission">The user permission.</param>
    /// <param name="favoriteCommandsProvider">The favorite commands provider</param>
    /// <param name="commandFactory">The command factory.</param>
    public PdfReportButtonFactory(Mediator scope, IUserPermission userPermission, ReportFavoriteCommandProvider favoriteCommandsProvider, ICommandFactory commandFactory)
    {
      this.scope = scope;
      this.userPermission = userPermission;
      this.favoriteCommandsProvider = favoriteCommandsProvider;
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
      // The admin check is made at creation time, so a permission change does not affect buttons
      // that are already built.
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
      // Every button here uses an empty second text argument and evaluates CanExecute on the UI
      // thread.
      return new ToolbarButtonViewModel(this.scope, (IDesktopCommand)this.commandFactory.Create<DeleteReportCommand>(), "DeleteIcon", string.Empty, CanExecuteThread.UI);
    }

    /// <summary>
    /// Creates the edit button.
    /// </summary>
    /// <returns>
    /// The <see cref="UpdateableToolbarButtonViewModel"/>
    /// </returns>
    public ToolbarButtonViewModel CreateEditButton()
    {
      return new ToolbarButtonViewModel(this.scope, (IDesktopCommand)this.commandFactory.Create<EditReportCommand>(), "EditIcon", string.Empty, CanExecuteThread.UI);
    }

    /// <summary>
    /// Creates the save button.
    /// </summary>
    /// <returns>
    /// A <see cref="UpdateableToolbarButtonViewModel"/> object.
    /// </returns>
    public ToolbarButtonViewModel CreateSaveButton()
    {
      return new ToolbarButtonViewModel(this.scope, (IDesktopCommand)this.commandFactory.Create<SaveReportCommand>(), "SaveIcon", string.Empty, CanExecuteThread.UI);
    }

    /// <summary>
    /// Creates the save as button.
    /// </summary>
    /// <returns>
    /// A <see cref="UpdateableToolbarButtonViewModel"/> object.
    /// </returns>
    public ToolbarButtonViewModel CreateSaveAsButton()
    {
      return new ToolbarButtonViewModel(this.scope, (IDesktopCommand)this.commandFactory.Create<SaveReportAsCommand>(), "SaveCopyIcon", string.Empty, CanExecuteThread.UI);
    }

    /// <summary>
    /// Creates the admin favorite button.
    /// </summary>
    /// <returns>
    /// The <see cref="RefreshableSplitButtonViewModel"/>.
    /// </returns>
    private RefreshableSplitButtonViewModel CreateAdminFavoriteButton()
    {
      // The icon order is add then remove, the reverse of the non-admin toggle.
      return new RefreshableSplitButtonViewModel(this.scope, this.favoriteCommandsProvider, "AddFavoriteIcon", "RemoveFavoriteIcon", null, null);
    }

    /// <summary>
    /// Creates the non admin favorite button.
    /// </summary>
    /// <returns>
    /// The <see cref="ToolbarButtonViewModel"/>.
    /// </returns>
    private ToggleRefreshableIconToolbarButtonViewModel CreateNonAdminFavoriteButton()
    {
      // The command must implement ITwoStateCommand, otherwise the cast throws.
      return new ToggleRefreshableIconToolbarButtonViewModel(
        this.scope,
        (ITwoStateCommand)this.commandFactory.Create<AddRemovePdfFavoriteCommand>(),
        "RemoveFavoriteIcon",
        "AddFavoriteIcon",
        CanExecuteThread.UI);
    }
  }
}
