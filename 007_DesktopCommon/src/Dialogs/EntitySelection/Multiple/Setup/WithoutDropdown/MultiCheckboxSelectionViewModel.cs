/*
 * One checkbox option: an identifier, display name, checked state and position value.
 */
namespace Desktop.Common.Dialogs.EntitySelection.Multiple.Setup.WithoutDropdown
{
    public class MultiCheckboxSelectionViewModel
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public bool Checked { get; set; }
        public int Position { get; set; }
    }
}
