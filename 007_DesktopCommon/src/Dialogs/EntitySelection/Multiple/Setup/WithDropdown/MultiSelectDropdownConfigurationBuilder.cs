/*
 * Builds a MultiSelectDropdownDialogConfiguration whose dropdown options are typed as TEntityType.
 * The base builder supplies the title, callback, default selection, right-side setup and other
 * list settings, WithDropdown adds the dropdown part, and Build combines both. WithDropdown has to
 * be called before Build, because otherwise the dropdown field is still null when the dialog
 * configuration passes it to ThrowIfNull.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.Dialogs.EntitySelection.Multiple.Setup.WithoutDropdown;
using Infrastructure.Extensions;
using Infrastructure.ORM;

namespace Desktop.Common.Dialogs.EntitySelection.Multiple.Setup.WithDropdown
{
    public class MultiSelectDropdownConfigurationBuilder<TEntity, TEntityType> 
        : MultiSelectConfigurationBuilderBase<TEntity, MultiSelectDropdownDialogConfiguration<TEntity>>
        where TEntity : DbParametricItem, new()
        where TEntityType : DbParametricItem, new()
    {
        /// <summary>
        /// Only WithDropdown sets this, and a later call replaces the earlier value.
        /// </summary>
        private DropdownConfiguration dropdownConfiguration;

        public MultiSelectDropdownConfigurationBuilder(string title,
                                                       Action<IEnumerable<TEntity>> onOkCallback,
                                                       IEnumerable<TEntity> defaultSelection,
                                                       RightSideConfiguration<TEntity> rightSideConfiguration)
            : base(title, onOkCallback, defaultSelection, rightSideConfiguration)
        {
        }

        public MultiSelectDropdownConfigurationBuilder<TEntity, TEntityType> WithDropdown(
            string label, 
            IEnumerable<TEntityType> options,
            TEntityType defaultSelection, 
            string dropdownDisplayMemberPath,
            Func<object, DbFilter> contextFilterFunc)
        {
            // The list from AsList serves both as the fallback source and as the stored options;
            // for options A and B with a null default, A becomes the default.
            var optionsList = options.AsList();
            dropdownConfiguration = new DropdownConfiguration(
                optionsList,
                defaultSelection ?? optionsList.FirstOrDefault(), 
                contextFilterFunc, 
                label,
                dropdownDisplayMemberPath);
            // Returns the same builder so calls can be chained.
            return this;
        }

        public override MultiSelectDropdownDialogConfiguration<TEntity> Build()
        {
            return new MultiSelectDropdownDialogConfiguration<TEntity>(
                Title,
                FlatSelectorConfiguration,
                AttributeDefinitions,
                RightHandSideConfiguration,
                SearchConfiguration,
                TreeViewType,
                OnOkCallback,
                DefaultSelection,
                dropdownConfiguration, 
                LeafNodeCountDefinition,
                LeafNodeFilter,
                Mediator);
        }
    }
}
