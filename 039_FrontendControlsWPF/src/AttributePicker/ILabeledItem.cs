/*
 * Display text, help text and a read-only flag, shared by attributes and groups.
 */
namespace Frontend.Controls.WPF.AttributePicker
{
    public interface ILabeledItem
    {
        string Label { get; }
        string HelpText { get; }
        bool IsReadOnly { get; }
    }
}
