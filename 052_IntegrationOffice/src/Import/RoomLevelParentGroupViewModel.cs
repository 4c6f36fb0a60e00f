/*
 * Extends the generic import attribute group view model with a row for the group's full number,
 * appended to RowVms after whatever rows the base constructor adds.
 */
using Integration.Concepts.Import.RoomLevelImporter;

namespace Integration.Office.Import
{
    public class RoomLevelParentGroupViewModel : ImportAttributesGroupViewModel
    {
        #region Initialization
        public RoomLevelParentGroupViewModel(IImportContext importContext, RoomLevelParentImportAttributesGroup group) : base(importContext, @group, false)
        {
            FullNumberRowVm = new ImportAttributesRowViewModel(importContext, group.FullNumberRow);
            RowVms.Add(FullNumberRowVm);
        }
        #endregion

        #region Properties
        /// <summary>
        /// Settable, and left unassigned by this class.
        /// </summary>
        public RoomLevelImportSessionViewModel ImportSessionVm { get; set; }

        public ImportAttributesRowViewModel FullNumberRowVm { get; }

        #endregion
    }
}
