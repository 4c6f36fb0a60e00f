/*
 * Persisted dynamic-GUI value row: four text key parts that identify a field, plus text, numeric,
 * logical and HTML value slots.
 */
using Infrastructure.ORM;

namespace Domain.DynGui
{
    public abstract class DynGuiData : DbParametricItem, IFieldKey
    {
        public string FieldNo { get; set; }

        public string GroupElementNo { get; set; }

        public string GroupNo { get; set; }

        public string FlagNo { get; set; }

        public string TextValue { get; set; }

        public decimal NumericValue { get; set; }

        public bool LogicValue { get; set; }

        public string HtmlValue { get; set; }

        /// <summary>
        /// Removes the attribute stored under the definition's StringId and discards the removed
        /// value; the result of TryRemove is ignored.
        /// </summary>
        internal void RemoveAttribute(IAttributeDefinition def)
        {
            Dbattributes.TryRemove(def.StringId, out _);
        }
    }
}
