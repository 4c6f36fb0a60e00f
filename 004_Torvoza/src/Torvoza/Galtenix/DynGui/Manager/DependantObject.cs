/*
 * Pairs a field cache with the old and new string values passed to the constructor; all three
 * properties are only set there.
 */
namespace Torvoza.Galtenix.DynGui.Manager
{
    public class DependantObject
    {
        public DependantObject(Domain.DynGui.FieldCache field, string oldValue, string newValue)
        {
            Field = field;
            OldValue = oldValue;
            NewValue = newValue;
        }

        public Domain.DynGui.FieldCache Field { get; private set; }
        public string NewValue { get; private set; }
        public string OldValue { get; private set; }
    }
}
