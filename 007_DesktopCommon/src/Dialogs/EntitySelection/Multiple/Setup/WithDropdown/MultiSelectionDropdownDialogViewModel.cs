/*
 * Extends the multi-selection dialog with an optional dropdown. Configure first sets up the base
 * dialog, then stores the options and a function that turns a picked option into a DbFilter. Each
 * time SelectedOption is set, that function's filter is pushed to every selector, so what the
 * selectors offer narrows to the option. HasDropdown is true only once options have been given, so
 * the view can hide the dropdown otherwise.
 */
using System;
using System.Collections.Generic;
using Frontend.Controls.WPF.GridListView.Builders;
using Frontend.Controls.WPF.Lists;
using Frontend.Infrastructure;
using Infrastructure.ORM;
using Infrastructure.ORM.Property.Mapper;

namespace Desktop.Common.Dialogs.EntitySelection.Multiple.Setup.WithDropdown
{
    /// <summary>
    /// The multi-selection dialog with a dropdown above the selectors: the option picked there
    /// limits what every selector offers (its context filter).
    /// </summary>
    public class MultiSelectionDropdownDialogViewModel<TEntity> : MultiSelectionViewModel<TEntity>
        where TEntity : DbParametricItem, new()
    {
        private Func<object, DbFilter> getContextFilterForOption;
        private object selectedOption;

        public MultiSelectionDropdownDialogViewModel(IInjectionFactory<IColumnBuilder<TEntity>> columnBuilderFactory,
                                                     IItemPropertyMapperFactory propertyMapperFactory,
                                                     IInjectionFactory<IListExporter> listExporterFactory)
            : base(columnBuilderFactory, propertyMapperFactory, listExporterFactory)
        {
        }

        /// <summary>
        /// False when Configure receives null options; setting the default option still pushes a
        /// filter to the selectors if a filter function was given.
        /// </summary>
        public bool HasDropdown => DropdownOptions != null;

        public IList<object> DropdownOptions { get; private set; }

        public string DropdownLabel { get; private set; }

        public string DisplayMemberPath { get; private set; }

        public object SelectedOption
        {
            get => selectedOption;
            set
            {
                selectedOption = value;
                Notify(nameof(SelectedOption));
                UpdateContextFilter();
            }
        }

        public void Configure(WithoutDropdown.DialogConfiguration<TEntity> configuration,
                              Action<IEnumerable<TEntity>> callbackOnOk,
                              IList<object> options,
                              string label,
                              object defaultOption,
                              string displayMemberPath,
                              Func<object, DbFilter> getContextFilterForOption,
                              Func<IEnumerable<TEntity>, bool> canCallbackOnOk)
        {
            // The base dialog is configured before the default option is set, because setting that
            // option reaches into the selectors.
            Configure(configuration, callbackOnOk, canCallbackOnOk);

            this.getContextFilterForOption = getContextFilterForOption;
            DropdownOptions = options;
            DropdownLabel = label;
            DisplayMemberPath = displayMemberPath;
            Notify(nameof(DropdownOptions));
            Notify(nameof(HasDropdown));
            Notify(nameof(DropdownLabel));
            Notify(nameof(DisplayMemberPath));

            // Set through the property, after the filter function is stored, so the default
            // option's filter reaches the selectors at once.
            SelectedOption = defaultOption;
        }

        private void UpdateContextFilter()
        {
            // Skips the push while there is no filter function or no selectors, for example when
            // an option is set before Configure.
            if (getContextFilterForOption == null || Selectors == null)
                return;

            // The function receives the option as it is, including null when nothing is picked,
            // and the same filter object goes to every selector.
            var filter = getContextFilterForOption(selectedOption);
            foreach (var selector in Selectors.Selectors)
                selector.UpdateContextFilter(filter);
        }
    }
}
