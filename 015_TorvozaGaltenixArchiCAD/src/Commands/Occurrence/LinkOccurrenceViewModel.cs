/*
 * Declares an internal view-model type with only a parameterless constructor.
 */
using Desktop.Common.Commands;
using Desktop.Common.Dialogs;
using Torvoza.Galtenix.ArchiCAD.Dialogs;

namespace Torvoza.Galtenix.ArchiCAD.Commands.Occurrence
{
    internal class LinkOccurrenceViewModel
    {
        public LinkOccurrenceViewModel(){}
    }
}
