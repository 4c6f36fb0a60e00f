/*
 * Reports whether the current input is valid, along with its error messages.
 */
using System.Collections.Generic;

namespace Torvoza.Galtenix.Settings.ViewModel.EditWidgets
{
    public interface IValidable
    {
        bool IsValid { get; }
        IEnumerable<string> Errors { get; }
    }
}
