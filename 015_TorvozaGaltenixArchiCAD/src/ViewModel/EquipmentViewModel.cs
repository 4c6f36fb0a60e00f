/*
 * Represents one equipment row for an ArchiCAD zone, combining a room, the zone and the ArchiCAD
 * objects placed in it. The instance list drives the model counts, the combined object name and
 * the merged attribute values. Both constructors set the zone and room names, and the one taking
 * instances also requires a non-empty list and marks the row as having model objects. AddAcInfo
 * appends further objects and recounts them. Context menu entries are built from the row's current
 * state and bound to commands on the owning equipment list view model, with the row passed as the
 * command parameter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain;
using Frontend.Controls.WPF.ContextMenu;
using Languages;
using Torvoza.Galtenix.ArchiCAD.Classes;
using Infrastructure.ORM.Property.Mapper;
using Integration.Concepts.AggregateOccurrences;
using Torvoza.Galtenix.ViewModel;
using Integration.Concepts;
using Area = UnitsNet.Area;

namespace Torvoza.Galtenix.ArchiCAD.ViewModel
{
	using Language = Languages.Language;
    public class EquipmentViewModel : Torvoza.Galtenix.ViewModel.EquipmentViewModel
    {
        protected readonly ModelEquipmentListViewModel EquipmentListVM;
        private readonly string keyValue;

		public EquipmentViewModel(ModelEquipmentListViewModel vm, AbstractRoom room, IItemPropertyMapper<FakeAggregateOccurrence> fakeAggregateOccurrenceItemPropertyMapper, AcZoneItem acRoom)
            : base(room, fakeAggregateOccurrenceItemPropertyMapper)
        {
            ZoneItem = acRoom;
            ModelRoomName = acRoom.Name;
            ModelRoomNumber = acRoom.Number;
            Instances = new List<ACObjectItem>();
            EquipmentListVM = vm;
        }
        /// <summary>
        /// Rejects a null or empty instance list, because a row built this way must represent at
        /// least one placed model object.
        /// </summary>
        public EquipmentViewModel(ModelEquipmentListViewModel vm, AbstractRoom room, AcZoneItem acRoom, IEnumerable<ACObjectItem> instances, IItemPropertyMapper<FakeAggregateOccurrence> fakeAggregateOccurrenceItemPropertyMapper, ACObjectItem item) : this(vm, room, fakeAggregateOccurrenceItemPropertyMapper, acRoom)
        {
            if (instances == null)
            {
                throw new ArgumentNullException(nameof(instances));
            }

            // Materializes the sequence once, reusing it when it is already an array, so later
            // enumerations do not run the source query again.
            var objectItems = (instances as ACObjectItem[]) ?? instances.ToArray();

            if (!objectItems.Any())
            {
                throw new ArgumentException("instances is empty");
            }

            // A null item leaves KeyValue as an empty string.
            keyValue = item != null ? item.KeyValue : string.Empty;

            HasModelObject = true;
            Instances.AddRange(objectItems);
            // Both counts are set to the number of instances, for example three placed objects
            // give a current and total count of 3.
            ModelCountCurrentModel = ModelCountTotal = objectItems.Count();
        }

        public string ObjectName
        {
            get
            {
                if (!Instances.Any())
                {
                    return string.Empty;
                }

                // Labels are deduplicated and sorted, for example Lamp, Detector and Lamp become
                // "Detector, Lamp".
                return Instances
                 .Select(i => i.Label)
                 .Distinct()
                 .OrderBy((name) => name)
                 .Aggregate((x, y) => x + ", " + y);
            }
        }

        /// <summary>
        /// Offered only when the row has model objects, none of which are yet linked to
        /// occurrences.
        /// </summary>
        public override bool CanCreateNewInGaltenix =>
			IsAddableToGaltenix &&
			HasModelObject &&
			ModelCountTotal > 0 &&
            Occurrences == null;

        /// <summary>
        /// For example, two placed objects against a gross count of 5 allow placement only when the
        /// favorite names a library part and a zone is known.
        /// </summary>
        public bool CanPlaceInModel => ModelCountTotal < GrossCount && Favorite != null && !string.IsNullOrEmpty(Favorite.LibPartName) && ZoneItem != null;

        public override IEnumerable<ContextMenuItemViewModel> ContextMenuItems
        {
            get
            {
                if (HasModelObject)
                {
                    yield return new ContextMenuItemViewModel(Language.GetLang("LANG_SHOW_IN_MODEL"), EquipmentListVM.SelectEquipmentCommand, this);
                }
                if (CanPlaceInModel)
                {
                    yield return new ContextMenuItemViewModel("Place in Model", EquipmentListVM.UpdateModelAutomaticallyCommand, this);
                    yield return new ContextMenuItemViewModel("Place in Model Manually", EquipmentListVM.UpdateModelManuallyCommand, this);
                }
                if (CanAddToGaltenix)
                {
                    yield return new ContextMenuItemViewModel(Language.GetLang("LANG_ADD_TO_GALTENIX"), EquipmentListVM.AddToGaltenixCommand, this);
                }
				// The create entry appears only when adding is not possible, and it reuses the add
				// command.
				if (!CanAddToGaltenix && CanCreateNewInGaltenix)
				{
					yield return new ContextMenuItemViewModel(Language.GetLang("LANG_CREATE_IN_GALTENIX"), EquipmentListVM.AddToGaltenixCommand, this);
				}
				if (CanUpdateGaltenix)
                {
                    yield return new ContextMenuItemViewModel(Language.GetLang("LANG_UPDATE_GALTENIX"), EquipmentListVM.UpdateGaltenixCommand, this);
                }

				if (CanDeleteFromGaltenix)
				{
					yield return new ContextMenuItemViewModel(Language.GetLang("LANG_DELETE_FROM_GALTENIX"), EquipmentListVM.DeleteFromGaltenixCommand, this);
				}
			}
		}

		public List<ACObjectItem> Instances { get; private set; }
		public ACFavoriteItem Favorite { get; set; }
		public AcZoneItem ZoneItem { get; set; }
        public string KeyValue => keyValue;

		public void AddAcInfo(IEnumerable<ACObjectItem> instances)
        {
            // Guards against Instances being null before appending.
            Instances = Instances ?? new List<ACObjectItem>();
            Instances.AddRange(instances);
            // Recounts the whole list, for example two existing objects plus three new ones give
            // 5.
            ModelCountCurrentModel = ModelCountTotal = Instances.Count();
            HasModelObject = true;
        }

        /// <summary>
        /// DefaultIfEmpty keeps Aggregate from throwing when there are no instances, so an empty
        /// list returns an empty string. Values such as 10, 10 and 20 come back as "10, 20".
        /// </summary>
        public string GetAttributeValue(IExternalAttributeDefinition attbStringId)
        {
            // Objects in the model may carry different values for the same parameter,
            // e.g. lights, air diffusers, smoke detectors etc. Since multiple values
            // per parameter are not supported, the distinct values of all objects
            // inside the room are combined into one.
            return Instances
                .Select(i => Convert.ToString(i.GetElementValue(attbStringId).Value))
                .Distinct()
                .DefaultIfEmpty(string.Empty)
                .Aggregate((sum, next) => sum + ", " + next);
        }
    }
}
