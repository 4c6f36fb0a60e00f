/*
 * Holds an immutable pair of a display label and a typed value, set once by the constructor and
 * read through get-only properties.
 */
using System;

namespace Torvoza.Wpf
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
        public String Label { get { return label; } }
        public TValue Value { get { return value; } }
    }
}
