/*
 * Deletes the selected classification entry after the user confirms. The command is enabled only
 * for admin users and only when the first selected entry has a non-null, empty Subclassifications
 * collection. Execute takes that same first entry, shows its code and name in the confirmation,
 * and runs the scope's Delete operation with a persister that removes it.
 */
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.Commands;
using Desktop.Common.Commands.StaticRules;
using Desktop.Common.Notification;
using Frontend.WPF.Dialogs;
using Infrastructure.Data;
using Infrastructure.ORM.Persistence;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.ORM;

namespace SYVARO.Classification.Commands
{
    public class DeleteClassificationEntryCommand : MidafenCommand
    {
        private readonly Domain.IUserPermission userPermission;

        public DeleteClassificationEntryCommand(Mediator scope, Domain.IUserPermission userPermission) 
            : base(scope)
        {
            this.userPermission = userPermission;
        }

        public override string Title { get { return Language.GetLang("LANG_DELETE"); } }

        public override bool CanExecute(object parameter)
        {
            if (!userPermission.IsAdmin)
            {
                return false;
            }
            var entry = Scope.For<Domain.ClassificationEntry>().Selection.Get().FirstOrDefault();
            // A null Subclassifications collection disables the command just like a non-empty one.
            return entry != null && entry.Subclassifications != null && !entry.Subclassifications.Any();
        }

        public override void Execute(object parameter)
        {
            // First() depends on CanExecute having found a selected entry.
            Domain.ClassificationEntry entry = Scope.For<Domain.ClassificationEntry>().Selection.Get().First();
            if (!new WpfUtilWrapper(Scope.Views.DialogOwner).ConfirmDelete(string.Format(Language.GetLang("LANG_CONFIRM_DELETE_CLASSIFICATION"), entry.CodeAndName)))
            {
                return;
            }

            // The delete delegate works on the captured entry, the same one named in the
            // confirmation.
            Scope.For<Domain.ClassificationEntry>().Delete.Execute(new[] { entry }, c => new Domain.DbItemPersister<Domain.ClassificationEntry>(null).Delete(entry));
        }

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            // The same injected permission object that CanExecute checks is used for the static
            // admin role check.
            return new List<IStaticPermissionCheck> { new HasAdminRole(userPermission) };
        }
    }
}
