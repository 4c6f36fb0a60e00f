/*
 * Describes a classification system by source, edition and name labels, an optional edition date
 * and the items that belong to it. The labels are strings in the attribute table. The date and the
 * item list are cached references that LoadValues sets from row ids and the getters resolve
 * through ObjectStore. The date can be set, writing to the store before the cache, while the item
 * list is read-only here.
 */
using System.Data;
using Ifc.Base;

namespace Ifc.Base.IfcClasses
{
    public class IfcClassification : Instance
    {
        IfcCalendarDate refEditionDate;
        /// <summary>
        /// Only LoadValues assigns this field, since Contains has no setter. It stays null when the
        /// row's Contains column is null.
        /// </summary>
        Aggregate<IfcClassificationItem> invAggContains;

        /// <summary>
        /// INVERSE Contains : LIST [0:?] OF IfcClassificationItem FOR ItemOf;
        /// </summary>
        public Aggregate<IfcClassificationItem> Contains => invAggContains is null ? 
            null : ObjectStore.Get<Aggregate<IfcClassificationItem>>(invAggContains);
        public IfcLabel Source
        {
            get => (IfcLabel)(string)Attributes["Source"];
            set => SetAttribute("Source", (string)value);
        }

        public IfcLabel Edition
        {
            get => (IfcLabel)(string)Attributes["Edition"];
            set => SetAttribute("Edition", (string)value);
        }

        public IfcLabel Name
        {
            get => (IfcLabel)(string)Attributes["Name"];
            set => SetAttribute("Name", (string)value);
        }

        public IfcCalendarDate EditionDate
        {
            get => refEditionDate is null ? null : ObjectStore.Get<IfcCalendarDate>(refEditionDate);
            set
            {
                ObjectStore.SetInstanceAttribute(this, "EditionDate", value);
                refEditionDate = value;
            }
        }

        protected override void LoadValues(System.Data.DataRow row)
        {
            // Each reference is taken from its own column, and a null id simply leaves that field
            // unset.
            var refid = row.Field<long?>("EditionDate");
            if (refid.HasValue)
                refEditionDate = ObjectStore.Get<IfcCalendarDate>((int)refid.Value, false);

            var aggid = row.Field<long?>("Contains");
            if (aggid.HasValue)
                invAggContains = ObjectStore.Get<Aggregate<IfcClassificationItem>>((int)aggid.Value, false);
        }
    }
}
