/*
 * Adds one project file under the selected file classifications. CanExecute needs a non-empty
 * classification selection plus a rights check on the injected user. Execute reads the selection
 * again and passes it to AddProjectFile. That method builds a ProjectFile at revision 1 from the
 * first picked file and attaches each classification once. It then hands the file to
 * OpenFileDialogCommand, built from this command's own scope, user, preferences, executer and
 * project.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.Commands;
using Desktop.Common.Notification;
using Domain;
using Infrastructure.Data;
using Infrastructure.FileService;
using Torvoza.Galtenix.Language;
using StaticRules = Desktop.Common.Commands.StaticRules;

namespace SYVARO.Files.Commands
{
  public class AddProjectFileCommand : AddFileCommand
  {
    private readonly IUser user;

    public AddProjectFileCommand(Mediator scope, IUser user, IFileServicePreferences preferences, ISqlExecuter executer, IProject project)
      : base(scope, preferences, executer, project)
    {
      this.user = user;
    }

    public override string Title
    {
      get { return Language.GetLang("LANG_ADD"); }
    }

    /// <summary>
    /// Pinned to false and the setter discards assignments, so the dialog cannot be switched to
    /// multiple selection; AddProjectFile would read only the first file in any case.
    /// </summary>
    public override bool Multiselect
    {
      get { return false; }
      set { }
    }

    public override bool CanExecute(object parameter)
    {
      if (!Scope.For<FileClassification>().Selection.Get().Any())
      {
        return false;
      }

      // The three comparisons are joined by OR, so one right at or below its threshold is enough
      // even when the other two are not.
      return user.RoomRights <= RoomPermission.ReadOnly || user.DefaultEquipmentRights <= DefaultEquipmentPermission.ReadOnly || user.SystemRights <= SystemPermission.Read;
    }

    public override void Execute(object parameter)
    {
      var fileClassifications = Scope.For<FileClassification>().Selection.Get().ToList();
      // The selection may have changed since CanExecute ran; an empty one returns before any
      // dialog is shown.
      if (!fileClassifications.Any())
      {
        return;
      }
      AddProjectFile(fileClassifications);
    }

    protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
    {
      return new List<IStaticPermissionCheck>
      {
        new StaticRules.HasAtLeastWriteSystemPermission(user),
        new StaticRules.HasAtLeastLimitedRoomPermission(user),
        new StaticRules.HasDefaultEquipmentWritePermission(user)
      };
    }

    private void AddProjectFile(IList<FileClassification> fileClassifications)
    {
      var file = new ProjectFile
      {
        Revision = 1
      };

      // FirstOrDefault gives null when the dialog yields no file, and then nothing is built or
      // opened.
      var f = OpenDialog().Files.FirstOrDefault();
      if (f != null)
      {
        file.Name = f.Name;
        file.TempPath = f.PathAndFileName;
        foreach (var classification in fileClassifications)
        {
          // Skips a classification already in the list, so duplicates in the selection are
          // attached only once.
          if (!file.Classifications.Contains(classification))
          {
            file.Classifications.Add(classification);
          }
        }

        new OpenFileDialogCommand(Scope, user, Preferences, Executer, Project).Execute(file);
      }
    }
  }
}
