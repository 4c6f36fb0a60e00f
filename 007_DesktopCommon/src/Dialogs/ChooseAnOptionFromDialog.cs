/*
 * Shows a task dialog with one command button per option and returns the value paired with the
 * button the user clicked. Button labels and values come from a single array, so the index the
 * dialog reports maps straight back to the chosen option.
 */
using Frontend.WPF.Dialogs;
using TaskDialogInterop;
using System.Linq;
using System.Windows;
using System;
using System.Collections.Generic;

namespace Desktop.Common.Dialogs
{
    public class ChooseAnOptionFromDialog : IChooseAnOptionFromDialog
    {
        public T Choose<T>(Window dialogOwner, string title, string mainInstruction, IEnumerable<Tuple<string, T>> options)
        {
            // Options are enumerated once into an array, so the button order and the lookup below
            // use the same sequence.
            var commandButtons = options.Select(x => new {Description = x.Item1, Body = x.Item2}).ToArray();
            var taskTialogOptions = new TaskDialogOptions
            {
                Owner = dialogOwner,
                Title = title,
                MainIcon = VistaTaskDialogIcon.None,
                MainInstruction = mainInstruction,
                CommandButtons = commandButtons.Select(x => x.Description).ToArray(),
            };

            var result = new WpfUtilWrapper(dialogOwner).ShowDialog(taskTialogOptions);
            // The dialog can close without any command button, for example when it is dismissed,
            // and that case is reported as an exception rather than a default value.
            if (!result.CommandButtonResult.HasValue)
            {
                throw new InvalidOperationException("No option was selected.");
            }

            // With options ("A", 1) and ("B", 2), clicking the second button gives index 1, and
            // the method returns 2.
            return commandButtons[result.CommandButtonResult.Value].Body;
        }
    }
}
