/*
 * Creates the product group by building a ProductGroupView through the injection factory and
 * labelling it with the localized LANG_PRODUCT text.
 */
using System.Windows.Threading;
using Desktop.Common.Occurrences.Providers;
using Frontend.Infrastructure;
using Frontend.WPF.Utils;

namespace Desktop.Common.Property
{
    public class ProductCustomDisplayablePropertiesGroupFactory : IProductCustomDisplayablePropertiesGroupFactory
    {
        private readonly IInjectionFactory<ProductGroupView> viewFactory;

        public ProductCustomDisplayablePropertiesGroupFactory(
            IInjectionFactory<ProductGroupView> viewFactory)
        {
            this.viewFactory = viewFactory;
        }

        public ICustomDisplayablePropertiesGroup CreateProductCustomGroup()
        {
            CustomDisplayablePropertiesGroup customDisplayablePropertiesGroup =null;
            // The WPF view must be created on the UI thread; the local is read right after
            // MarshallMethod returns, so the result is non-null only if the delegate has run by
            // then.
            new UiThreadMarshaller().MarshallMethod(() =>
            {
                customDisplayablePropertiesGroup = new CustomDisplayablePropertiesGroup(viewFactory.Create(),
                                                                                        Languages.Language.GetLang(
                                                                                            "LANG_PRODUCT"));
            }, DispatcherPriority.Normal);
            return customDisplayablePropertiesGroup;
        }
    }
}
