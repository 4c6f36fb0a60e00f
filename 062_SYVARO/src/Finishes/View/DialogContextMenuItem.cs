/*
 * Context menu item that carries a dialog and runs it when chosen: setting Dialog stores the value
 * and replaces the item's Command with one that calls the dialog's Show.
 */
using Frontend.Controls.WPF.GridListView;
using Frontend.WPF.Dialogs.ViewFirst;
using Frontend.WPF.Framework.Interaction;
using Frontend.WPF.Framework.Values;
using Frontend.Infrastructure.Commands;

namespace SYVARO.Finishes.View
{
    public class DialogContextMenuItem : ContextMenuItem
    {
        public static DependencyProperty<DialogContextMenuItem, IDialog> DialogProperty = DependencyProperty<DialogContextMenuItem, IDialog>.Register(d => d.Dialog);
        
        public IDialog Dialog
        {
            get { return DialogProperty.GetValue(this); }
            set
            {
                DialogProperty.SetValue(this, value);
                // value must not be null here, since value.Show is read to build the command.
                Command = DelegateCommand.Create(value.Show);
            }
        }
    }
}
