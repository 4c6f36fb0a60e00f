/*
 * Wraps an occurrence import session for the WPF wizard. It offers the equipment list types as a
 * choice list headed by an empty entry, and pushes the chosen type into the session. Every
 * IImportSession member is forwarded unchanged to the wrapped session, so this class adds only the
 * selection state and the AlwaysSpecifyEquipmentListType notification.
 */
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Linq;
using Frontend.WPF.ViewModel;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Integration.Concepts.Import;
using Integration.Concepts.Import.OccurrenceImporter;
using Domain;

namespace Integration.Office.Import {

    public class OccurrenceImportSessionViewModel : ViewModelBase, IImportSession<Occurrence> {

        public OccurrenceImportSessionViewModel(OccurrenceImportSession session, IEnumerable<EquipmentListType> equipmentListTypes) {
            ImportSession = session;
            // The empty entry comes first and stands for no type. It is selected through the
            // field, so the setter does not run and the session's SelectedEquipmentListType is not
            // touched at construction.
            EquipmentListTypeVms = new ObservableCollection<EquipmentListTypeViewModel> { new EquipmentListTypeViewModel() };
            equipmentListTypes.ForEach (elt => EquipmentListTypeVms.Add (new EquipmentListTypeViewModel (elt)));
            selectedEquipmentListTypeVm = EquipmentListTypeVms.First();
        }

        public OccurrenceImportSession ImportSession { get; }

        /// <summary>
        /// True while the empty entry is selected.
        /// </summary>
        public bool AlwaysSpecifyEquipmentListType =>
            SelectedEquipmentListTypeVm.EquipmentListType == null;

        public ObservableCollection<EquipmentListTypeViewModel> EquipmentListTypeVms { get; }
        private EquipmentListTypeViewModel selectedEquipmentListTypeVm;

        public EquipmentListTypeViewModel SelectedEquipmentListTypeVm {
            get => selectedEquipmentListTypeVm;
            // Value must not be null, since its EquipmentListType is read before the notification.
            set {
                selectedEquipmentListTypeVm = value;
                ImportSession.SelectedEquipmentListType = selectedEquipmentListTypeVm.EquipmentListType;
                Notify ("AlwaysSpecifyEquipmentListType"); // causes the ImportAttributesGroupView to be updated (visible values and error messages)
            }
        }

        public void OnSessionInitialize () => ImportSession.OnSessionInitialize ();
        public void OnSessionCompleted () => ImportSession.OnSessionCompleted ();
        public void OnItemsImported (IEnumerable<Occurrence> items) => ImportSession.OnItemsImported (items);
        public void OnItemsUpdated (IEnumerable<Occurrence> items) => ImportSession.OnItemsUpdated (items);
        public void ClearItemAttributeValues () => ImportSession.ClearItemAttributeValues ();
        public bool ProcessItemAttributeValues(DbParametricItem onItem, IImportDataContext context, ImportLogger logger) => ImportSession.ProcessItemAttributeValues (onItem, context, logger);
        public bool ShouldSetItemAttributeValueOnSession(IImportAttribute forAttribute) => ImportSession.ShouldSetItemAttributeValueOnSession (forAttribute);
        public void SetItemAttributeValue(DbParametricItem onItem, ImportConfigurationElement configurationElement, object value, IImportDataContext context, ImportLogger logger) => 
            ImportSession.SetItemAttributeValue(onItem, configurationElement, value, context, logger);
    }
}
