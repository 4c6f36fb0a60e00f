using System;
using System.Collections.Generic;
using System.Linq;
using Frontend.WPF;
using System.Windows;
using Frontend.WPF.Dialogs;

namespace SYVARO.Products.Services
{
    /// <summary>
    /// Implementation to look for a selection
    /// </summary>
    public class ChooseAnOptionFromDialog : IChooseAnOption
    {
        /// <summary>
        /// Dialog owner. If null, centered to screen
        /// </summary>
        private readonly Window dialogOwner;

        /// <summary>
        /// A new instance of <see cref="IChooseAnOption"/> gets initialized based on the given parameter
        /// </summary>
        /// <param name="dialogOwner">Dialog owner. If null, dialog will be centered to screen</param>
        public ChooseAnOptionFromDialog(Window dialogOwner)
        {
            this.dialogOwner = dialogOwner;
        }

        /// <summary>
        /// Gets or sets the option to show in the title
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// Gets or sets the description what to choose
        /// </summary>
        public string MainDescription { get; set; }

        /// <summary>
        /// Shows given options as a choice in a wpf-dialog. The method blocks the application waiting for an option to press.
        /// </summary>
        /// <typeparam name="T">Any object that can be selected by clicking the appropriate button</typeparam>
        /// <param name="options">Any <see cref="Tuple{T1,T2}"/>. <see cref="Tuple{T1,T2}.Item1"/> describes the button name while the underlying object stands for <see cref="Tuple{T1,T2}.Item2"/></param>
        /// <returns>The clicked option</returns>
        public T Choose<T>(IEnumerable<Tuple<string, T>> options)
        {
            // The options are copied to an array once so that the index returned for the clicked
            // button maps back to the same entry; the button order follows the order of the given
            // options.
            var arrayOptions = options.Select(x => new { Description = x.Item1, Body = x.Item2 }).ToArray();

            TaskDialogInterop.TaskDialogOptions taskDialogOptions = new TaskDialogInterop.TaskDialogOptions()
            {
                Owner = dialogOwner,
                Title = Title,
                MainIcon = TaskDialogInterop.VistaTaskDialogIcon.None,
                MainInstruction = MainDescription,
                CommandButtons = arrayOptions.Select(x => x.Description).ToArray()
            };


            // The call blocks until the user presses a button or closes the dialog.
            var result = new WpfUtilWrapper(dialogOwner).ShowDialog(taskDialogOptions);
            // Closing the dialog without pressing a command button leaves no index, which is
            // reported as an exception rather than returning a default value.
            if (!result.CommandButtonResult.HasValue)
                throw new IndexOutOfRangeException("No option was selected.");

            // CommandButtonResult is the zero-based index of the pressed button, e.g. the second
            // of three buttons gives 1 and returns the second option's object.
            return arrayOptions[result.CommandButtonResult.Value].Body;
        }
    }
}
