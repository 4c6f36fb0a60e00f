/*
 * Fixes the configuration type of MultiSelectConfigurationBuilderBase to
 * MultiSelectDialogConfiguration<TEntity> itself, the exact type the base Build creates, so its
 * cast to TConfigType succeeds; the constructor only forwards its arguments.
 */
using System;
using System.Collections.Generic;
using Infrastructure.ORM;

namespace Desktop.Common.Dialogs.EntitySelection.Multiple.Setup.WithoutDropdown
{
    public class MultiSelectConfigurationBuilder<TEntity> : MultiSelectConfigurationBuilderBase<TEntity, MultiSelectDialogConfiguration<TEntity>> where TEntity : DbParametricItem, new()
    {
        public MultiSelectConfigurationBuilder(string title, Action<IEnumerable<TEntity>> onOkCallback, IEnumerable<TEntity> defaultSelection, RightSideConfiguration<TEntity> rightSideConfiguration) : base(title, onOkCallback, defaultSelection, rightSideConfiguration)
        {
            
        }
    }
}
