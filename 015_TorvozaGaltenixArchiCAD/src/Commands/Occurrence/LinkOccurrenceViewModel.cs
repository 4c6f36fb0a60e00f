using Infrastructure.Validation;
using Desktop.Common.Commands;
using Desktop.Common.Dialogs;
using Frontend.Controls.WPF.Property.Validation;
using Torvoza.Galtenix.ArchiCAD.Dialogs;
using Integration.Desktop.Equipment.LinkOccurrence;

namespace Torvoza.Galtenix.ArchiCAD.Commands.Occurrence
{
    /// <summary>
    /// This class has only an empty constructor and holds no state.
    /// </summary>
    internal class LinkOccurrenceViewModel
    {
        public LinkOccurrenceViewModel(){}
    }
}
