/*
 * Wraps an equipment list type for a choice list; the parameterless form is the empty choice, with
 * a null type and an empty label.
 */
using Domain;

namespace Integration.Office.Import {

    public class EquipmentListTypeViewModel {

        public EquipmentListTypeViewModel() {
            EquipmentListType = null;
            Label = string.Empty;
        }
    
        public EquipmentListTypeViewModel (EquipmentListType equipmentListType) {
            EquipmentListType = equipmentListType;
            Label = EquipmentListType.Name;
        }

        public EquipmentListType EquipmentListType { get; }
        public string Label { get; }
    }
}
