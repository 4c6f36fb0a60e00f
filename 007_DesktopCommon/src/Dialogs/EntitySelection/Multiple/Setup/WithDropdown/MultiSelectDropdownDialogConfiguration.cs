/*
 * Extends the multi-select dialog configuration with a DropdownConfiguration. Every other argument
 * goes unchanged to the MultiSelectDialogConfiguration base, including the count definition, leaf
 * filter and mediator scope. Both dropdown builders create it in Build, and the dropdown factories
 * read DropdownConfiguration to fill the dropdown of the view model.
 */
using System;
using System.Collections.Generic;
using Desktop.Common.Search;
using Desktop.Common.Dialogs.EntitySelection.Multiple.Setup.WithoutDropdown;
using Frontend.Infrastructure.Notification;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;

namespace Desktop.Common.Dialogs.EntitySelection.Multiple.Setup.WithDropdown
{
    public class MultiSelectDropdownDialogConfiguration<TEntity> : MultiSelectDialogConfiguration<TEntity>
        where TEntity : DbParametricItem, new()
    {
        public MultiSelectDropdownDialogConfiguration(
            string title, 
            FlatListSelectorConfiguration<TEntity> flatListConfiguration,
            IList<DbAttributeDefinition> dbAttributeDefinitions, 
            RightSideConfiguration<TEntity> rightSideConfiguration,
            SearchConfiguration<TEntity> searchConfiguration,
            Type treeViewModelType, 
            Action<IEnumerable<TEntity>> onOkCallback, 
            IEnumerable<TEntity> defaultSelection,
            DropdownConfiguration dropdownConfiguration, 
            DbSelectAttributeDefinition countDefinition, 
            DbFilter leafNodeFilter, 
            Mediator scope)
            : base(title, flatListConfiguration, dbAttributeDefinitions, rightSideConfiguration, searchConfiguration, treeViewModelType, onOkCallback, defaultSelection, countDefinition, leafNodeFilter, scope)
        {
            // The dropdown configuration is given to ThrowIfNull under its parameter name before
            // it is stored; a builder whose WithDropdown was never called reaches this point with
            // null.
            dropdownConfiguration.ThrowIfNull(nameof(dropdownConfiguration));
            this.DropdownConfiguration = dropdownConfiguration;
        }

        public DropdownConfiguration DropdownConfiguration { get; }
    }
}
