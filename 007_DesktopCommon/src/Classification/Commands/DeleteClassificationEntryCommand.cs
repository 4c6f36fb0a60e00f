/*
 * Deletes the first selected classification entry once the user confirms a message that names it
 * by code and name. The mediator's Delete action runs the database delete so that subscribers can
 * react. CanExecute is re-evaluated on each change of the entry selection.
 */
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.Commands;
using Desktop.Common.Commands.StaticRules;
using Domain;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.Dialogs;
using Infrastructure.Data;
using Languages;

namespace Desktop.Common.Classification.Commands
{
    /// <summary>
    /// Deletes the selected classification entry after confirmation: admins only, and only an
    /// entry without sub-entries (unloaded sub-entries also block it).
    /// </summary>
    public class DeleteClassificationEntryCommand : DesktopCommand
    {
        private readonly IUserPermission userPermission;
        private readonly ISqlExecuterWithParams executer;

        public DeleteClassificationEntryCommand(Mediator scope, IUserPermission userPermission, ISqlExecuterWithParams executer)
            : base(scope)
        {
            this.userPermission = userPermission;
            this.executer = executer;
            RefreshCanExecuteWhenSelectionChange<ClassificationEntry>();
        }

        public override string Title => Language.GetLang("LANG_DELETE");

        protected override bool CanExecuteCore(object parameter)
        {
            var entry = Scope.For<ClassificationEntry>().Selection.Get().FirstOrDefault();
            // A null Subclassifications list fails the check just as a non-empty one does, so only
            // an entry known to be a leaf can be deleted.
            return userPermission.IsAdmin && entry != null && entry.Subclassifications != null && !entry.Subclassifications.Any();
        }

        /// <summary>With several entries selected, the first is deleted.</summary>
        protected override void ExecuteCore(object parameter)
        {
            // First throws on an empty selection; CanExecuteCore is what guarantees there is an
            // entry.
            var entry = Scope.For<ClassificationEntry>().Selection.Get().First();
            if (!new WpfUtilWrapper().ConfirmDelete(string.Format(Language.GetLang("LANG_CONFIRM_DELETE_CLASSIFICATION"), entry.CodeAndName)))
            {
                return;
            }

            // The persister deletes the row; Delete.Execute wraps it so that tabs subscribed to
            // Delete.After reload their trees.
            Scope.For<ClassificationEntry>().Delete.Execute(new[] { entry }, e => new DbItemPersister<ClassificationEntry>(executer).Delete(e));
        }

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            return new List<IStaticPermissionCheck> { new HasAdminRole(userPermission) };
        }
    }
}
