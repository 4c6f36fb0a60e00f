/*
 * Commands that let the user pick a firm in a modal dialog and hand the chosen firm back to the
 * button that invoked them. The abstract base loads all firms, opens a SelectFirmView titled by
 * the subclass's DialogTitle, and, once the dialog is confirmed, fires any firm created inside the
 * dialog through the scope's Add event before writing the selection into the button. The four
 * subclasses differ only in their localized captions and their CanExecute rule. Parent firm checks
 * the current user's firm rights, system supplier needs a selected system, and product supplier
 * and manufacturer check the product's article permission.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Desktop.Common.Commands;
using Desktop.Common.DynGui.GuiElements;
using Desktop.Common.Notification;
using Domain;
using SYVARO.Firms.Services;
using SYVARO.Firms.ViewModels;
using Torvoza.Galtenix.ORM;

namespace SYVARO.Firms.Commands
{
    public abstract class SelectFirmCommand : MidafenCommand
    {
        public abstract string DialogTitle { get; }

        protected SelectFirmCommand(Mediator scope) : base(scope)
        {
        }

        public override void Execute(object parameter)
        {
            // The type check is exact equality, so subclasses of GuiElementButton are rejected
            // too; rejected input returns before any firms are read from the database.
            if (parameter == null || parameter.GetType() != typeof(GuiElementButton))
            {
                return;
            }

            // Every firm is read from the database on each execution; the list is not cached
            // between calls.
            var firms = DbItemMapperBuilder.Create<Firm>().GetAllItems();
            var view = new SelectFirmView(Scope.Views.DialogOwner);

            var viewModel = new SelectFirmViewModel(view, firms, new CreateFirmDialogService(Scope.Views.DialogOwner));
            view.Title = DialogTitle;

            view.ShowDialog();

            // When the dialog is cancelled, nothing is fired and the button's result is left as it
            // was.
            if (!viewModel.DialogResult)
            {
                return;
            }
            // A newly created firm is fired even if the user then picked a different firm, and
            // this happens before the button receives its result.
            if (viewModel.NewFirm != null)
            {
                Scope.For<Firm>().Add.Fire(new[] { viewModel.NewFirm });
            }

            (parameter as GuiElementButton).SetCommandResult(viewModel.SelectedFirm);
        }
    }

    public class SetParentFirmCommand : SelectFirmCommand
    {
        public SetParentFirmCommand(Mediator scope) : base(scope)
        {
        }

        public override string DialogTitle
        {
            get { return Torvoza.Galtenix.Language.Language.GetLang("LANG_SELECT_PARENT_COMPANY"); }
        }

        public override string Title
        {
            get
            {
                return Torvoza.Galtenix.Language.Language.GetLang("LANG_SELECT_PARENT_COMPANY");
            }
        }

        public override bool CanExecute(object parameter)
        {
            // Enabled when the current user's FirmRights compares at or below ReadWrite in
            // RuleLevel's ordering; the parameter is ignored.
            return Torvoza.Galtenix.Classes.ProjectBase.CurrentInstance.CurrentUser.FirmRights <= RuleLevel.ReadWrite;
        }

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            return new List<IStaticPermissionCheck>()
            {
                new Desktop.Common.Commands.StaticRules.HasAtLeastWriteFirmPermission(Torvoza.Galtenix.Classes.ProjectBase.CurrentInstance.CurrentUser),
            };
        }
    }

    public class SetSystemSupplierCommand : SelectFirmCommand
    {
        public SetSystemSupplierCommand(Mediator scope) : base(scope) { }

        public override string DialogTitle
        {
            get { return Torvoza.Galtenix.Language.Language.GetLang("LANG_SELECT_SUPPLIER"); }
        }

        public override string Title
        {
            get
            {
                return Torvoza.Galtenix.Language.Language.GetLang("LANG_SELECT_SUPPLIER");
            }
        }

        public override bool CanExecute(object parameter)
        {
            // Enabled only while at least one system is selected in the scope.
            return Scope.For<Domain.System>().Selection.Get().Any();
        }

        /// <summary>
        /// No static permission checks are returned, unlike the parent firm command.
        /// </summary>
        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            return new List<IStaticPermissionCheck>()
            ;
        }
    }

    public class SetProductSupplierCommand : SelectFirmCommand
    {
        /// <summary>
        /// Read only by CanExecute; the inherited Execute never uses it.
        /// </summary>
        private readonly Product product;

        public SetProductSupplierCommand(Mediator scope, Product product)
            : base(scope)
        {
            this.product = product;
        }

        public override string DialogTitle
        {
            get { return Torvoza.Galtenix.Language.Language.GetLang("LANG_SELECT_SUPPLIER"); }
        }

        public override string Title
        {
            get
            {
                return Torvoza.Galtenix.Language.Language.GetLang("LANG_SELECT_SUPPLIER");
            }
        }

        public override bool CanExecute(object parameter)
        {
            return product.ArticleUserPermission <= RuleLevel.ReadWrite;
        }

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            return new List<IStaticPermissionCheck>();
        }
    }

    public class SetManufacturerCommand : SelectFirmCommand
    {
        private readonly Product product;

        public SetManufacturerCommand(Mediator scope, Product product)
            : base(scope)
        {
            this.product = product;
        }

        public override string DialogTitle
        {
            get { return Torvoza.Galtenix.Language.Language.GetLang("LANG_SELECT_MANUFACTURER"); }
        }

        public override string Title
        {
            get
            {
                return Torvoza.Galtenix.Language.Language.GetLang("LANG_SELECT_MANUFACTURER");
            }
        }

        public override bool CanExecute(object parameter)
        {
            return product.ArticleUserPermission <= RuleLevel.ReadWrite;
        }

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            return new List<IStaticPermissionCheck>();
        }
    }
}
