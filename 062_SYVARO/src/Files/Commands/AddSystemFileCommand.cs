/*
 * Adds files picked in an open dialog to every selected system. The command is enabled only when
 * systems are selected and none is read-only for the injected user permission. Execute builds one
 * system file per picked file through SystemFileFactory and passes the list to the base class's
 * OnFilesCreated.
 */
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.Commands;
using Desktop.Common.Notification;
using Domain;
using Domain.Services.Files;
using Frontend.WPF.Dialogs;
using Infrastructure.Data;
using Infrastructure.FileService;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.ORM;
using SYVARO.Files.Model;
using IProject = Domain.IProject;
using StaticRules = Desktop.Common.Commands.StaticRules;

namespace SYVARO.Files.Commands
{
  public class AddSystemFileCommand : AddFileCommand
  {
    private readonly IUserPermission user;

    public AddSystemFileCommand(Mediator scope, IUserPermission user, IFileServicePreferences preferences, ISqlExecuter executer, IProject project)
      : base(scope, preferences, executer, project)
    {
      this.user = user;
    }

    public override string Title
    {
      get { return Language.GetLang("LANG_ADD_DOCUMENTS"); }
    }

    public override bool CanExecute(object parameter)
    {
      var systems = Scope.For<Domain.System>().Selection.Get();
      // Any comes first because All is true on an empty sequence; without it, an empty selection
      // would enable the command.
      return systems.Any() && systems.All(s => !s.IsReadOnly(user));
    }

    public override void Execute(object parameter)
    {
      var systems = Scope.For<Domain.System>().Selection.Get().ToList();
      // Each picked file gets its own system file built with the whole systems list; ToList on the
      // next line runs the factory before OnFilesCreated receives the files.
      var files = OpenDialog().Files.Select(fileInfo => new SystemFileFactory().Create(fileInfo.Name, fileInfo.PathAndFileName, systems));
      OnFilesCreated(files.ToList());
    }

    protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
    {
      return new List<IStaticPermissionCheck>
      {
        new StaticRules.HasAtLeastWriteSystemPermission(ProjectBase.CurrentInstance.CurrentUser)
      };
    }
  }
}
