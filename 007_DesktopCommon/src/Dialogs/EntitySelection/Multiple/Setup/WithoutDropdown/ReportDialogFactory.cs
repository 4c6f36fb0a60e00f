/*
 * Base for factories that display a dialog from a ReportDialogConfiguration subtype. It holds the
 * services its subclasses share: a factory for dialog helpers, plus the item builder and property
 * mapper factories. Subclasses implement ConfigureAndDisplayDialog.
 */
using Desktop.Common.Dialogs.EntitySelection.Multiple.Selectors;
using Desktop.Common.Search;
using Frontend.WPF.Dialogs;
using Infrastructure.ORM;
using Infrastructure.ORM.Property.Mapper;
using Frontend.Infrastructure;

namespace Desktop.Common.Dialogs.EntitySelection.Multiple.Setup.WithoutDropdown
{
    public abstract class ReportDialogFactory<TConfigType> where TConfigType : ReportDialogConfiguration
    {

        public abstract void ConfigureAndDisplayDialog(TConfigType config);

        protected ReportDialogFactory(IInjectionFactory<IDialogHelper> dialogHelper, IDbItemBuilderFactory mapperBuilderFactory, IItemPropertyMapperFactory propertyMapperFactory)
        {
            DialogHelper = dialogHelper;
            MapperBuilderFactory = mapperBuilderFactory;
            PropertyMapperFactory = propertyMapperFactory;
        }

        /// <summary>
        /// Kept as a factory, and the subclasses shown create a new helper each time they show a
        /// dialog.
        /// </summary>
        protected IInjectionFactory<IDialogHelper> DialogHelper { get; }

        protected IDbItemBuilderFactory MapperBuilderFactory { get; }

        protected IItemPropertyMapperFactory PropertyMapperFactory { get; }
    }
}
