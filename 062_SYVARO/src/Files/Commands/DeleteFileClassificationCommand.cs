/*
 * Deletes one file classification after the user confirms. The command is enabled only for admins,
 * and only when exactly one empty classification is selected. Execute asks for confirmation with
 * the classification's name. It then runs the scope's delete with a delegate that unhooks the
 * classification from its parent, deletes it through DbItemPersister and, on success, moves the
 * selection to the parent.
 */
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.Commands;
using Desktop.Common.Notification;
using Domain;
using Frontend.WPF.Dialogs;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using StaticRules = Desktop.Common.Commands.StaticRules;

namespace SYVARO.Files.Commands
{
  public class DeleteFileClassificationCommand : MidafenCommand
  {
    private readonly IUserPermission user;

    public DeleteFileClassificationCommand(Mediator scope, IUserPermission user)
      : base(scope)
    {
      this.user = user;
    }

    public override string Title
    {
      get { return Language.GetLang("LANG_DELETE"); }
    }

    public override bool CanExecute(object parameter)
    {
      if (!user.IsAdmin)
      {
        return false;
      }

      var selectedFileClassifications = Scope.For<FileClassification>().Selection.Get().ToList();
      // Zero selected, or two or more selected, disables the command; deletion works on a single
      // item.
      if (selectedFileClassifications.Count != 1)
      {
        return false;
      }

      var fileClassification = selectedFileClassifications.First();
      // Only a leaf with no files and no subclassifications qualifies, so a delete never leaves
      // files or children without a classification.
      return fileClassification != null && !fileClassification.Files.Any() && !fileClassification.Subclassifications.Any();
    }

    public override void Execute(object parameter)
    {
      // Guards against a selection that has become empty since CanExecute ran.
      var fileClassification = Scope.For<FileClassification>().Selection.Get().FirstOrDefault();
      if (fileClassification == null)
      {
        return;
      }

      var confirm = string.Format(Language.GetLang("LANG_CONFIRM_DELETE_FILE_CLASSIFICATION"), fileClassification.Name);
      var result = new WpfUtilWrapper(Scope.Views.DialogOwner).ConfirmDelete(confirm);
      if (!result)
      {
        return;
      }

      // The delegate returns true only when the persisted delete succeeds, which tells the scope's
      // delete whether the operation worked.
      Scope.For<FileClassification>().Delete.Execute(new[] { fileClassification }, fc =>
      {
        // The parent is read first so it can be selected after the delete; for a top-level
        // classification it is null and no parent list is changed.
        var parent = fc.Parent;
        if (parent != null)
        {
          parent.Subclassifications.Remove(fc);
        }

        if (new DbItemPersister<FileClassification>(null).Delete(fc))
        {
          Scope.For<FileClassification>().Selection.Set(parent);
          return true;
        }
        return false;
      });
    }

    protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
    {
      return new List<IStaticPermissionCheck>
      {
        new StaticRules.HasAdminRole(user)
      };
    }
  }
}
