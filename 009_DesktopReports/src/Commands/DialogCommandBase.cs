/*
 * Base for report dialog commands over TEntity. Such commands can always execute and show their
 * items by the Label property.
 */
using Frontend.Infrastructure.Commands;
using System.Collections.Generic;
using Desktop.Common.DynGui.GuiElements;

namespace Desktop.Reports.Commands
{
    public abstract class DialogCommandBase<TEntity> : CommandBase, IDialogCommandBase
    {
        public string DisplayMemberPath => "Label";

        public override bool CanExecute(object parameter)
        {
            return true;
        }

        protected abstract IEnumerable<TEntity> GetCurrentButtonValue(GuiElementButton button);
    }
}
