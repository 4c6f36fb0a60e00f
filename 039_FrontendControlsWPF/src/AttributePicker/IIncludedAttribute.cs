/*
 * An attribute chosen for use, with current and default positions, display texts and a mandatory
 * flag; it raises property change notifications.
 */
using System.ComponentModel;

namespace Frontend.Controls.WPF.AttributePicker
{
    public interface IIncludedAttribute : INotifyPropertyChanged
    {
        string StringId { get; }

        int CurrentPosition { get; set; }
        int DefaultPosition { get; set; }        

        string GroupName { get; }

        string HelpText { get; }

        string Label { get; }

        bool IsMandatory { get; }

    }
}
