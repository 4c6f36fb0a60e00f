/*
 * Command that creates a new product for the assigned occurrence after the user confirms. The
 * product is saved through the scope and handed back to the button that raised the command.
 */
using System.Collections.Generic;
using Desktop.Common.Commands;
using Desktop.Common.DynGui.GuiElements;
using Desktop.Common.Products.Commands;
using Domain;
using Domain.Services;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.Services;
using Infrastructure.ORM.Persistence;
using Languages;

namespace Desktop.Common.Occurrences.Providers
{
    public class OccurrenceNewProductCommand : DesktopCommand
    {
        private readonly IDbItemPersister<Product> productPersister;
        private readonly IMessageBoxService messageBoxService;
        private readonly ICommandFactory cmdFactory;

        public OccurrenceNewProductCommand(Mediator scope, IDbItemPersister<Product> productPersister, IMessageBoxService messageBoxService, ICommandFactory cmdFactory)
            : base(scope)
        {
            this.productPersister = productPersister;
            this.messageBoxService = messageBoxService;
            this.cmdFactory = cmdFactory;
        }

        /// <summary>
        /// Set by the caller before use; while it is null the command cannot execute.
        /// </summary>
        public Occurrence Occurrence { private get; set; }

        public override string Title => string.Empty;

        protected override bool CanExecuteCore(object parameter)
        {
            // CanAssignProduct on the occurrence decides whether a new product is allowed.
            return Occurrence != null && Occurrence.CanAssignProduct();
        }

        protected override void ExecuteCore(object parameter)
        {
            // The button is needed to return the result, so any other parameter does nothing.
            var btn = parameter as GuiElementButton;
            if (btn == null)
            {
                return;
            }

            var res = messageBoxService.OkCancel(Language.GetLang("LANG_NEW_PRODUCT_ON_OCCURRENCE"), Language.GetLang("LANG_NEW_PRODUCT"));

            // Only Cancel aborts; any other result continues to the product dialog.
            if (res == System.Windows.MessageBoxResult.Cancel)
            {
                return;
            }

            // The dialog receives the occurrence's article; a null product means the dialog
            // produced nothing, and nothing is saved.
            var product = cmdFactory.Create<CreateProductForOccurrenceCommand>().ShowNewProductDialog(Occurrence.Article);
            if (product == null)
            {
                return;
            }

            // The scope's add pipeline receives the product and persists it through the supplied
            // persister.
            Scope.For<Product>().Add.Execute(new[] {product}, p => productPersister.Save(p));
            // The product is stored on the button only after the add has run.
            btn.SetCommandResult(product);
        }

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            // No minimum permissions apply; access is limited only by CanExecuteCore.
            return EmptyPermissionChecks;
        }
    }
}
