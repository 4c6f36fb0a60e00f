/*
 * An attribute group that also exposes the row holding the parent level's full number, so callers
 * reach it without searching the rows.
 */
using System.Collections.Generic;

namespace Integration.Concepts.Import.RoomLevelImporter
{
    public class RoomLevelParentImportAttributesGroup : ImportAttributesGroup
    {
        public RoomLevelParentImportAttributesGroup(string name, IEnumerable<ImportAttributesRow> rows, ImportAttributesRow fullNumberRow): base(name, rows)
        {
            FullNumberRow = fullNumberRow;
        }

        public ImportAttributesRow FullNumberRow { get; }
    }
}
