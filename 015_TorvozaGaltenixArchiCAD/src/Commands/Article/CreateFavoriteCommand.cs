/*
 * Command that creates an ArchiCAD favorite from the selected object linked to a Galtenix article,
 * and needs read-equipment permission. CanExecuteCore takes the first selected entry and requires
 * an object selection and an article, found on the item or else on its element type. It also needs
 * the external element to be an ACObjectItem, and then defers to the favorite service. ExecuteCore
 * repeats the lookup and hands a callback to the service. The callback refreshes the command state
 * and shows a success message naming the new favorite.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Desktop.Common.Commands;
using Desktop.Common.Commands.StaticRules;
using Frontend.Infrastructure.Notification;
using Infrastructure;
using Languages;
using Torvoza.Galtenix.ArchiCAD.Classes;
using Torvoza.Galtenix.ArchiCAD.Dialogs;

namespace Torvoza.Galtenix.ArchiCAD.Commands.Article
{
    using Language = Languages.Language;
    public class CreateFavoriteCommand : DesktopCommand
    {
        private readonly IFavoriteService favoriteService;
        private readonly IEnumerable<IStaticPermissionCheck> minimumPermissions;

        public CreateFavoriteCommand(
            Mediator scope,
            HasAtLeastReadEquipmentPermission hasAtLeastReadEquipmentPermission,
            IFavoriteService favoriteService)
            : base(scope)
        {
            this.favoriteService = favoriteService;
            // The permission list is built once and returned on every query.
            this.minimumPermissions = hasAtLeastReadEquipmentPermission.InNewList();

            // The title is fetched only once, here.
            Title = Language.GetLang("LANG_CREATE_ITEM_IN_ARCHICAD");
        }

        public override string Title { get; }

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions() => minimumPermissions;

        protected override bool CanExecuteCore(object parameter)
        {
            // Only the first selected entry counts, and an empty selection disables the command.
            var selection = Scope.For<AddIns.Frontend.WPF.ExternalSelection>().Selection.Get().FirstOrDefault();

            if (selection == null)
            {
                return false;
            }

            if (!selection.IsObjectSelection())
            {
                return false;
            }

            // The item's own article wins, and the element type's article is used only when the
            // item has none.
            var galtenixElement = (selection.Item.GaltenixItem as Domain.Article) ??
                                (selection.ElementType?.GaltenixItem as Domain.Article);

            if (galtenixElement == null)
            {
                return false;
            }

            var acObject = selection.Item.ExternalElement as ACObjectItem;

            if (acObject == null)
            {
                return false;
            }

            // The service makes the final decision once the selection passes every local check.
            return favoriteService.CanCreateFavoriteFor(galtenixElement, acObject);
        }

        protected override void ExecuteCore(object parameter)
        {
            // The selection is read again here rather than reused from CanExecuteCore.
            var selection = Scope.For<AddIns.Frontend.WPF.ExternalSelection>().Selection.Get().FirstOrDefault();

            if (selection == null)
            {
                return;
            }

            var galtenixElement = (selection.Item.GaltenixItem as Domain.Article) ??
                                (selection.ElementType?.GaltenixItem as Domain.Article);

            if (galtenixElement == null)
            {
                return;
            }

            var acObject = selection.Item.ExternalElement as ACObjectItem;

            if (acObject == null)
            {
                return;
            }

            favoriteService
                .CreateFavoriteFor(
                    galtenixElement,
                    acObject,
                    favorite => {
                        // The command re-evaluates whether it can run after the favorite exists,
                        // then confirms with the favorite's name.
                        RaiseCanExecuteChanged();
                        MessageBox.Show(Language.GetLang("LANG_CREATED_FAVORITE", favorite.Name), Language.GetLang("LANG_SUCCESS"), MessageBoxButton.OK, MessageBoxImage.Information);
                    });
        }
    }
}
