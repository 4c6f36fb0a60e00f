/*
 * Group view model for an occurrence's connections. It builds one row view model each for the
 * group's article, room, equipment list type and equipment list category rows. Each row is exposed
 * as a named property and is also appended to the inherited RowVms list in that order. The
 * constructor leaves ImportSession unset, so it stays null until someone assigns it.
 */
using Integration.Concepts.Import.OccurrenceImporter;

namespace Integration.Office.Import {
    
    public class OccurrenceConnectionsGroupViewModel : ImportAttributesGroupViewModel {
        public OccurrenceConnectionsGroupViewModel (IImportContext importContext, OccurrenceConnectionsImportAttributesGroup connectionsGroup) : base (importContext, connectionsGroup, false) {
            ArticleRowVm = new ImportAttributesRowViewModel(importContext, connectionsGroup.ArticleRow);
            RoomRowVm = new ImportAttributesRowViewModel(importContext, connectionsGroup.RoomRow);
            EquipmentListTypeRowVm = new ImportAttributesRowViewModel(importContext, connectionsGroup.EquipmentListTypeRow);
            EquipmentListCategoryRowVm = new ImportAttributesRowViewModel(importContext, connectionsGroup.EquipmentListCategoryRow);
            RowVms.Add (ArticleRowVm);
            RowVms.Add (RoomRowVm);
            RowVms.Add (EquipmentListTypeRowVm);
            RowVms.Add(EquipmentListCategoryRowVm);
        }

        // This is not properly beautiful but since the wizard is set up to work with an IImportSession it was added here
        public OccurrenceImportSessionViewModel ImportSession { get; set; }

        public ImportAttributesRowViewModel ArticleRowVm { get; }
        public ImportAttributesRowViewModel RoomRowVm { get; }
        public ImportAttributesRowViewModel EquipmentListTypeRowVm { get; }
        public ImportAttributesRowViewModel EquipmentListCategoryRowVm { get; }
    }
}
