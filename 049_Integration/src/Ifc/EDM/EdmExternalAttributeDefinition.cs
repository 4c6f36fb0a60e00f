/*
 * Describes one external attribute by the select expression that loads it and the alias it is
 * loaded under. The alias, '_ext_' plus the lowercased name, is also the StringId, which drives
 * equality.
 */
using System;
using Integration.Concepts;

namespace Integration.IFC.EDM
{
    public class EdmExternalAttributeDefinition : IExternalAttributeDefinition, IEquatable<IExternalAttributeDefinition>
    {
        private readonly string attName;
        private readonly string selectAsPrefix = "_ext_";

        public EdmExternalAttributeDefinition(string attName)
        {
            this.attName = attName;
        }

        public string StringId => SelectAs;

        public string GroupLabel { get; }

        public bool IsDefined { get; }

        public bool IsReadOnly { get; }

        public string Label { get; set; }

        public string LabelDescription { get; }

        public string LabelToolTipHint { get; }

        public string SelectAs => selectAsPrefix + attName.ToLower();

        public string DataType { get; set; }
        public string Select { get; set; }

        public string GetEdmiSelect(string prefixQuery = "") => GetEdmiSelectAs(prefixQuery);

        public bool Equals(IExternalAttributeDefinition other)
        {
            // A case-sensitive StringId comparison; the aliases are already lowercased.
            return other != null && string.Equals(other.StringId, StringId, StringComparison.InvariantCulture);
        }

        private string GetEdmiSelectAs(string prefixQuery)
        {
            // For data type 's' the select is wrapped in xpfStringPrintf: Select 'Name' with alias
            // '_ext_width' gives 'xpfStringPrintf(Name)->_ext_width', or
            // 'xpfStringPrintf(p.Name)->_ext_width' with prefix 'p'; other types give
            // 'p.Name->_ext_width'.
            if (DataType == "s")
            {
                return $"xpfStringPrintf({prefixQuery}{(!string.IsNullOrEmpty(prefixQuery) ? "." : string.Empty)}{Select})->{SelectAs}";
            }

            return prefixQuery + (!string.IsNullOrEmpty(prefixQuery) ? "." : string.Empty) + Select + "->" + SelectAs;
        }
    }
}
