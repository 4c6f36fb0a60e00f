/*
 * Deletes the selected picture after the user confirms in a dialog. CanExecute needs a selected
 * article that is not read-only and a picture selection with no read-only entries, and the
 * write-equipment permission check also applies. Execute removes the database row, then fires the
 * picture Delete event and an Edit event for the selected articles.
 */
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.Commands;
using Desktop.Common.Commands.StaticRules;
using Desktop.Common.Notification;
using Domain;
using SYVARO.Pictures.Models;
using SYVARO.Pictures.Services;
using Language = Torvoza.Galtenix.Language.Language;

namespace SYVARO.Pictures.Commands
{
    public class DeleteCommand : MidafenCommand
    {
        private readonly IUserPermission userPermission;
        private readonly string title;

        public DeleteCommand(Mediator scope, IUserPermission userPermission) : base(scope)
        {
            this.userPermission = userPermission;
            title = Language.GetLang("LANG_DELETE");
        }

        public override string Title
        {
            get
            {
                return title;
            }
        }

        public override bool CanExecute(object parameter)
        {
            var articles = Scope.For<Article>().Selection.Get();
            if (!articles.Any())
            {
                return false;
            }

            // Only the first selected article is checked for IsReadOnly.
            if (articles.First().IsReadOnly)
            {
                return false;
            }

            var pictures = Scope.For<PictureInfo>().Selection.Get();

            if (pictures.Any())
            {
                // Read-only pictures are the ones inherited from a parent article, so a selection
                // containing any of them disables delete.
                return pictures.All(picture => !(picture.Readonly));
            }

            return false;
        }

        public override void Execute(object parameter)
        {
            var pictureToDelete = Scope.For<PictureInfo>().Selection.Get().FirstOrDefault();
            // Only the first selected picture is deleted; a null or read-only one ends the
            // command.
            if (pictureToDelete == null || pictureToDelete.Readonly)
            {
                return;
            }

            if (!
                new Frontend.WPF.Dialogs.WpfUtilWrapper(Scope.Views.DialogOwner).ConfirmDelete(Language.GetLang("LANG_CONFIRM_DELETE_IMAGE"))) 
            {
                return;
            }

            // The row is removed before either event fires, and the article Edit event carries the
            // whole current article selection.
            new PictureDeleter(pictureToDelete).Delete();
            Scope.For<PictureInfo>().Delete.Fire(new[] { pictureToDelete });
            Scope.For<Article>().Edit.Fire(Scope.For<Article>().Selection.Get());
        }

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            return new List<IStaticPermissionCheck>
            {
                new HasAtLeastWriteEquipmentPermission(userPermission),
            };
        }
    }
}
