/*
 * Builds a MultiSelectDropdownDialogConfiguration whose dropdown options are plain objects rather
 * than one entity type. The base builder holds the list-related settings, WithDropdown adds the
 * dropdown, and Build combines them. Build needs a prior WithDropdown call, because otherwise the
 * dropdown field is null when the dialog configuration hands it to ThrowIfNull.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.Dialogs.EntitySelection.Multiple.Setup.WithoutDropdown;
using Infrastructure.Extensions;
using Infrastructure.ORM;

namespace Desktop.Common.Dialogs.EntitySelection.Multiple.Setup.WithDropdown
{
    public class MultiSelectDropdownObjectConfigurationBuilder<TEntity>
        :MultiSelectConfigurationBuilderBase<TEntity, MultiSelectDropdownDialogConfiguration<TEntity>>
        where TEntity : DbParametricItem, new()
    {
        /// <summary>
        /// Stays null until WithDropdown runs, and each call replaces it.
        /// </summary>
        private DropdownConfiguration dropdownConfiguration;

        public MultiSelectDropdownObjectConfigurationBuilder(string title,
                                                       Action<IEnumerable<TEntity>> onOkCallback,
                                                       IEnumerable<TEntity> defaultSelection,
                                                       RightSideConfiguration<TEntity> rightSideConfiguration)
            : base(title, onOkCallback, defaultSelection, rightSideConfiguration)
        {
        }

        /// <summary>
        /// Unlike the typed builder, this one takes the context filter before the display member
        /// path, so callers must keep that argument order.
        /// </summary>
        public MultiSelectDropdownObjectConfigurationBuilder<TEntity> WithDropdown(
            string label,
            IEnumerable<object> options,
            object defaultSelection,
            Func<object, DbFilter> contextFilterFunc, 
            string dropdownDisplayMemberPath)
        {
            // A null default picks the first element of the list, or null when the list is empty.
            var optionsList = options.AsList();
            dropdownConfiguration = new DropdownConfiguration(
                optionsList, 
                defaultSelection ?? optionsList.FirstOrDefault(), 
                contextFilterFunc,
                label, 
                dropdownDisplayMemberPath);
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
