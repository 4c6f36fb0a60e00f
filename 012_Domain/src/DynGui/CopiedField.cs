/*
 * Pairs a cached field with its copy; both flags read only the original, telling whether it lists
 * any enabling or disabling fields and whether its data type is Logic.
 */
using Infrastructure;
using System;

namespace Domain.DynGui
{
    public class CopiedField
    {
        public CopiedField(FieldCache originalField, FieldCache copyField)
        {
            OriginalField = originalField;
            CopyField = copyField;
        }

        public FieldCache CopyField { get; private set; }

        public bool IsEnabledAndDisabledField { get { return OriginalField.EnabledDisabledBy != null && OriginalField.EnabledDisabledBy.Length > 0; } }

        public bool IsLogicField { get { return OriginalField.Type == FieldDataType.Logic; } }

        public FieldCache OriginalField { get; private set; }
    }
}
