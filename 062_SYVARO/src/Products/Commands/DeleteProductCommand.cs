/*
 * Deletes the selected products after permission, tender and confirmation checks. CanExecute
 * demands a non-empty selection of saved products whose article permission is at most Limitated.
 * Execute may stop with an error box for tendered products, then asks for confirmation before the
 * error-handled delete runs with the injected executer.
 */
using Infrastructure.Data;
using System;
using System.Collections.Generic;
using System.Linq;
using SYVARO.Commands;
using Desktop.Common.Commands;
using Desktop.Common.Notification;
using System.Windows;
using Torvoza.Galtenix.Language;
using Domain;
using Torvoza.Galtenix.Classes;
using Frontend.WPF.Dialogs;
using StaticRules = Desktop.Common.Commands.StaticRules;

namespace SYVARO.Products.Commands
{
    public class DeleteProductCommand : MidafenCommand
    {
        private readonly IUserPermission user;
        private readonly ISqlExecuter sqlExecuter;

        public DeleteProductCommand(Mediator scope, IUserPermission user, ISqlExecuter sqlExecuter)
            : base(scope)
        {
            this.sqlExecuter = sqlExecuter;
			this.user = user;
        }

        public override string Title
        {
            get { return Language.GetLang("LANG_DELETE_PRODUCT"); }
        }

        public override bool CanExecute(object parameter)
        {
            var selection = Scope.For<Product>().Selection.Get();
            // Any null, new or over-Limitated entry disables the command for the whole selection.
            return selection.Any() &&
                   selection.All(
                       x =>
                           x != null && !x.IsNew && !(x.ArticleUserPermission > UserPermission.Permissions.Limitated));
        }

        //prüfen ob das artikelprodukt einem angebot angehört
        public override void Execute(object parameter)
        {
            var selection = Scope.For<Product>().Selection.Get();
            if (selection.Any(x => x.TenderId != null) && user.TenderRights > UserPermission.Permissions.Limitated)
            {
            	MessageBox.Show(Language.GetLang("LANG_CANT_DELETE_PRODUCT_IN_TENDER"), Language.GetLang("LANG_ERROR"), MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }
         
            // A single product is named by its NumberAndName; two or more use the plural text with
            // the count, for example 3.
            string content = selection.Count == 1
                                 ? string.Format(Language.GetLang("LANG_CONFIRM_DELETE_PRODUCT"),
                                                 selection.First().NumberAndName)
                                 : string.Format(Language.GetLang("LANG_CONFIRM_DELETE_PRODUCTS"),
                                                 selection.Count);

            // Declining the confirmation returns without deleting anything.
            if (!new WpfUtilWrapper(Scope.Views.DialogOwner).ConfirmDelete(content))
            {
                return;
            }

            this.ErrorHandledDelete<Product>(sqlExecuter);
        }

        /// <summary>
        /// The static minimum is write equipment permission of the current project user, checked
        /// apart from the injected user field.
        /// </summary>
        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            return new List<IStaticPermissionCheck> { new StaticRules.HasAtLeastWriteEquipmentPermission(ProjectBase.CurrentInstance.CurrentUser) };
        }
    }
}
