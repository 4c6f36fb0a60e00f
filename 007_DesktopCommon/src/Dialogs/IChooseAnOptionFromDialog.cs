/*
 * Shows a window-owned dialog in which each option pairs a string with the value of type T that
 * Choose returns.
 */
namespace Desktop.Common.Dialogs
{
    using System.Collections.Generic;
    using System.Windows;

    public interface IChooseAnOptionFromDialog
    {
        T Choose<T>(Window dialogOwner, string title, string mainInstruction, IEnumerable<System.Tuple<string, T>> options);
    }
}
