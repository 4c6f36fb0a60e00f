/*
 * Generic open-product command for occurrence lists, typed by the list view model and its item
 * view model. It is enabled when occurrences have focus and every selected occurrence has a
 * positive product id. Execute takes the first selected occurrence and reloads it including its
 * Product when that is not loaded. It then collects the occurrences with products as listed in the
 * TList pane's default collection view and opens the product-for-occurrence dialog with them.
 */
namespace Desktop.Common.Products.Commands
{
    #region using directives

    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Data;
    using Desktop.Common.Commands;
    using Desktop.Common.Commands.StaticRules;
    using Desktop.Common.Dialogs;
    using Desktop.Common.Events;
    using Desktop.Common.Lists;
    using Desktop.Common.MainViews;
    using Desktop.Common.Panes;
    using Domain;
    using Frontend.Controls.WPF.ParametricItemList;
    using Frontend.Infrastructure.Notification;
    using Frontend.WPF.View;
    using Infrastructure.Extensions;
    using Infrastructure.ORM;
    using Languages;

    #endregion

    public class OpenProductForOccurrenceBaseCommand<TList, TItem> : DesktopCommand
        where TList : ListViewModel<Occurrence, TItem>
        where TItem : ParametricItemListItemViewModelBase<Occurrence>
    {
        private readonly IPerspectiveModule perspectiveModule;
        private readonly IUserPermission permission;
        private readonly IDbItemBuilderFactory builderFactory;
        private readonly IProductDialogStarter productDialogStarter;

        public OpenProductForOccurrenceBaseCommand(Mediator scope, IPerspectiveModule perspectiveModule, IUserPermission permission, IDbItemBuilderFactory builderFactory, IProductDialogStarter productDialogStarter)
            : base(scope)
        {
            this.perspectiveModule = perspectiveModule;
            this.permission = permission;
            this.builderFactory = builderFactory;
            this.productDialogStarter = productDialogStarter;

            this.RefreshCanExecuteWhenSelectionChange<Occurrence>();
            this.RefreshCanExecuteWhenFocusChange();
            // Item changes count because the enable rule reads each occurrence's ProductId, which
            // can change without any change in selection.
            this.RefreshCanExecuteWhenItemChange<Occurrence>();
        }

        public override string Title => Language.GetLang("LANG_OPEN_PRODUCT");

        protected override bool CanExecuteCore(object parameter)
        {
            return this.HasValidSelection();
        }

        protected override void ExecuteCore(object parameter)
        {
            var occurrence = this.Scope.For<Occurrence>().Selection.Get().FirstOrDefault();
            if (occurrence == null)
            {
                return;
            }

            // ProductId can be set while Product is not loaded, so the occurrence is reloaded
            // including its Product before the dialog uses it.
            if (occurrence.Product == null)
            {
                this.builderFactory
                    .Get<Occurrence>()
                    .Including(o => o.Product)
                    .Reload(occurrence);
            }

            var listPane = this.perspectiveModule.Views.GetIfShown(typeof(TList));
            // A missing pane or a view model of another type gives an empty list rather than null.
            var occurrences = this.GetOccurrencesWithProductFromList(listPane);
            
            this.productDialogStarter.OpenProductForOccurrenceDialog(occurrence, occurrences, DialogSelectionBehavior.SetGlobalSelection);
        }

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            return new List<IStaticPermissionCheck>
            {
                new HasAtLeastReadEquipmentPermission(this.permission)
            };
        }

        private bool HasValidSelection()
        {
            var focussedType = this.Scope.Focus.GetFocusedEntityType();
            if (focussedType != typeof(Occurrence))
            {
                return false;
            }

            var selected = this.Scope.For<Occurrence>().Selection.Get();
            if(selected.Empty())
            {
                return false;
            }

            // One selected occurrence with a null or zero ProductId disables the command, even if
            // the others have products.
            return selected.All(o => o.ProductId.HasValue && o.ProductId.Value > 0);
        }

        private IList<Occurrence> GetOccurrencesWithProductFromList(IPaneContainerViewModel<IView> listPane)
        {
            if(listPane == null)
            {
                return new List<Occurrence>();
            }

            var listViewModel = listPane.ViewModel as TList;
            if(listViewModel == null)
            {
                return new List<Occurrence>();
            }

            // Reading the default collection view rather than Items yields the items in the view's
            // current sort and filter, as the list displays them.
            var listItems = CollectionViewSource.GetDefaultView(listViewModel.Items);
            if(listItems == null)
            {
                return new List<Occurrence>();
            }
            // Each view entry is cast to TItem; entries without a positive product id are dropped,
            // using the same rule as HasValidSelection.
            return listItems
                .Cast<TItem>()
                .ToList()
                .Where(i => i.Item.ProductId.HasValue && i.Item.ProductId.Value > 0)
                .Select(i => i.Item)
                .IgnoreNulls()
                .ToList();
        }
    }
}
