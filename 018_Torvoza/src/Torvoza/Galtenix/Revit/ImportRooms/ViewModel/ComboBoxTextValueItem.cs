/*
 * Pairs a display label with a value of any type for combo box items that show text but carry
 * data. Both are set once in the constructor and are read-only afterwards.
 */
namespace Torvoza.Galtenix.Revit.ImportRooms.ViewModel
{
    public class ComboBoxTextValueItem<TValue>
    {
        private TValue value;
        private string label;

        public ComboBoxTextValueItem(string label, TValue value)
        {
            this.label = label;
            this.value = value;
        }

        public string Label
        {
            get { return this.label; }
        }

        public TValue Value
        {
            get { return this.value; }
        }
    }
}
