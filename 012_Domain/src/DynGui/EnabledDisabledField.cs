/*
 * Pairs a flag number with a field definition, and both are set only by the constructor.
 */
namespace Domain.DynGui
{
    public class EnabledDisabledField
    {
        public EnabledDisabledField(string flagNo, FieldCache field)
        {
            FlagNo = flagNo;
            Field = field;
        }

        public FieldCache Field { get; private set; }

        public string FlagNo { get; private set; }
    }
}
