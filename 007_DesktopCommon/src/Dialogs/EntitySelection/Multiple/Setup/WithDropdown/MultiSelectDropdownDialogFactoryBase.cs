/*
 * Shared base of the dropdown multi-select factories. It forwards all its dependencies unchanged
 * to MultiSelectDialogFactory and adds one helper that builds the message shown when a dropdown
 * has no options. The subclasses call that helper before any view model is created and leave the
 * dialog unshown in that case.
 */
using Desktop.Common.Search;
using Desktop.Common.Dialogs.EntitySelection.Multiple.Setup.WithoutDropdown;
using Frontend.Controls.WPF.GridListView.Builders;
using Frontend.Controls.WPF.Lists;
using Frontend.Infrastructure;
using Frontend.WPF.Dialogs;
using Infrastructure.ORM;
using Infrastructure.ORM.Property.Mapper;
using System.Windows;
using Languages;

namespace Desktop.Common.Dialogs.EntitySelection.Multiple.Setup.WithDropdown
{
    public abstract class MultiSelectDropdownDialogFactoryBase<TEntity, TConfig> 
        : MultiSelectDialogFactory<TEntity, TConfig> 
        where TEntity : DbParametricItem, new()
        where TConfig : MultiSelectDropdownDialogConfiguration<TEntity>
    {
        protected MultiSelectDropdownDialogFactoryBase(IDbItemBuilderFactory mapperBuilderFactory, IItemPropertyMapperFactory propertyMapperFactory,
                                                       IInjectionFactory<MultiSelectionViewModel<TEntity>> viewModelFactory,
                                                       IInjectionFactory<IColumnBuilder<TEntity>> columnBuilderFactory,
                                                       IInjectionFactory<IListExporter> listExporterFactory,
                                                       ISearchTermToDbFilterConverter searchTermToDbFilterConverter,
                                                       IInjectionFactory<IDialogHelper> dialogHelper)
            : base(mapperBuilderFactory, propertyMapperFactory, viewModelFactory, columnBuilderFactory,
                   listExporterFactory, searchTermToDbFilterConverter, dialogHelper)
        {
        }

        /// <summary>
        /// Joins two localized texts with a newline, and each text is looked up with the dropdown
        /// label as argument, so a label such as Rooms is passed to both lookups.
        /// DropdownConfiguration.NoDropdownOptionsMessage builds the same text.
        /// </summary>
        protected string CreateNoDropdownOptionsMessage(string dropdownLabel)
        {
            return Language.GetLang("LANG_NO_ENTITY_EXISTS", dropdownLabel) + "\n" +
                        Language.GetLang("LANG_TO_USE_THIS_FILTER_ENTITY_SHOULD_BE_ADDED_TO_THE_PROJECT", dropdownLabel);
        }
    }
}
