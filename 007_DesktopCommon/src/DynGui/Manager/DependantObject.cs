/*
 * Holds one field together with its old and new string values; the private setters leave them as
 * given to the constructor.
 */
using Domain.DynGui;

namespace Desktop.Common.DynGui.Manager
{
    internal class DependantObject
    {
        public DependantObject(FieldCache field, string oldValue, string newValue)
        {
            Field = field;
            OldValue = oldValue;
            NewValue = newValue;
        }

        public FieldCache Field { get; private set; }
        public string NewValue { get; private set; }
        public string OldValue { get; private set; }
    }
}
