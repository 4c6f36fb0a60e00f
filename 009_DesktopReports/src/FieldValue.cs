/*
 * An immutable pair of a FieldCache and a string option value, both set once in the constructor.
 */
using Domain.DynGui;

namespace Desktop.Reports
{
    public class FieldValue
    {
        public FieldValue(FieldCache fieldCache, string optionValue)
        {
            FieldCache = fieldCache;
            OptionValue = optionValue;
        }
        
        public FieldCache FieldCache { get; }
        public string OptionValue { get; }
    }
}
