using Infrastructure.ORM;

namespace Frontend.Controls.WPF.AttributePicker
{
    /// <summary>
    /// The rule of pickers and column builders whose attributes are all editable: none is read-only.
    /// </summary>
    public class NeverReadOnlyRuleProvider : IReadOnlyRuleProvider
    {
        public IsReadOnlyOverride IsReadOnly(IAttributeDefinition attributeDefinition)
        {
            return IsReadOnlyOverride.No;
        }
    }
}
