/*
 * Collects every Excel column whose header matched one import attribute, and prints them for a
 * message as the label followed by the columns, e.g. "Room: [B, D]".
 */
using System.Collections.Generic;
using System.Linq;

namespace Integration.Office.Import {

    internal class DuplicateMatchedHeader {
        private readonly string label;
        private readonly IList<string> excelColumns;
        public DuplicateMatchedHeader (string attributeId, string label) {
            AttributeId = attributeId;
            this.label = label;
            excelColumns = new List<string>();
        }

        public string AttributeId { get; }

        public void AddExcelColumn (string excelColumn) {
            excelColumns.Add(excelColumn);
        }

        /// <summary>
        /// Needs at least one column, because Aggregate without a seed throws on an empty sequence.
        /// </summary>
        public string Print() {
            return label + ": [" + excelColumns.Select(x => x).Aggregate((x, y) => x + ", " + y) + "]";
        }
    }
}
