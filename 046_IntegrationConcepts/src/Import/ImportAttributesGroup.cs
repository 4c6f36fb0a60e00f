/*
 * A named group of import rows. The rows are copied into a private list at construction, so
 * RemoveRow changes only this group, while Rows exposes that live list.
 */
namespace Integration.Concepts.Import
{
    using System.Collections.Generic;
    using System.Linq;

    public class ImportAttributesGroup
    {
        private readonly IList<ImportAttributesRow> rows;

        public ImportAttributesGroup(string name, IEnumerable<ImportAttributesRow> rows)
        {
            this.Name = name;
            this.rows = rows.ToList();
        }

        public string Name { get; }

        public IEnumerable<ImportAttributesRow> Rows => this.rows;

        /// <summary>
        /// Returns false when the row is not present. Matching uses Equals, which for
        /// ImportAttributesRow as shown is reference identity.
        /// </summary>
        public bool RemoveRow(ImportAttributesRow rowToRemove)
        {
            return this.rows.Remove(rowToRemove);
        }
    }
}
