/*
 * Shows database items in the property panel. The constructor loads the current selection at once
 * through Update. Update drops nulls and does the heavy work in the background: it fetches one
 * provider per item, reloads the stored items' panel attributes and refreshes the value choices.
 * The completion then hands the providers to Show, which receives an empty list when nothing is
 * selected.
 */
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.MainViews;
using Desktop.Common.Property.Providers;
using Frontend.Controls.WPF.Property;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.Multithreading;
using Frontend.WPF.View;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Languages;

namespace Desktop.Common.Property
{
    /// <summary>
    /// Property editor for database items, through each type's DbParametricItemDisplayablePropertiesProvider:
    /// in the background (the loading adorner on the pane's view) the selected items' panel
    /// attributes are read again and the definitions' value choices refreshed for them, then the
    /// panel shows them (several at once as a multi-edit).
    /// </summary>
    public class DbParametricItemTypePropertyViewModel<T> : DisplayablePropertyTypeViewModel<T> where T : DbParametricItem, new()
    {
        private readonly IView view;
        private readonly IAsyncHelper asyncHelper;
        private readonly IDbItemBuilderFactory builderFactory;

        public DbParametricItemTypePropertyViewModel(Mediator scope, IView view, IAsyncHelper asyncHelper, IDbItemBuilderFactory builderFactory,
            IPropertyPaneSelectionProvider<T> selectionProvider, IPerspectiveModule module)
            : base(scope, module, selectionProvider)
        {
            this.view = view;
            this.asyncHelper = asyncHelper;
            this.builderFactory = builderFactory;
            // The panel is filled at construction, without waiting for a selection change.
            Update(selectionProvider.GetSelection().AsList());
        }

        /// <summary>
        /// A provider either wraps the item or is the item itself; the direct cast fails for
        /// anything else.
        /// </summary>
        protected override T EntityOf(IDisplayablePropertiesProvider provider) =>
            provider is DbParametricItemDisplayablePropertiesProvider<T> itemProvider ? itemProvider.Item : (T)provider;

        protected override void Update(IList<T> originalSelection)
        {
            var items = originalSelection.IgnoreNulls().ToList();
            // Starts empty, so an empty selection returns early and Show gets no providers.
            IList<IDisplayablePropertiesProvider> providers = new List<IDisplayablePropertiesProvider>();
            asyncHelper.Async(view, () =>
            {
                if (!items.Any())
                    return;
                asyncHelper.SetAdornerText(Language.GetLang("LANG_FETCHING_PROPERTIES"));
                providers = items.Select(DbParametricItemDisplayablePropertiesProviderManager.Instance.GetFor).ToList();
                // The first provider's groups stand for the whole selection, which shares type T.
                var definitions = providers.First().GetDisplayablePropertiesGroupCollection().Definitions.ToList();
                // Items with IsNew set are left out of the reload, but they still get their value
                // choices refreshed below.
                builderFactory.Get<T>().Reload(items.Where(x => !x.IsNew).ToList(), definitions.OfType<AttributeDefinition>());
                // Every definition that offers value choices recomputes them for the complete
                // selection.
                definitions.OfType<IRefreshValueOptions>().ForEach(x => x.RefreshValueOptions(items));
                asyncHelper.SetAdornerText(Language.GetLang("LANG_UPDATING_USER_INTERFACE"));
            }, () => Show(providers));
        }
    }
}
