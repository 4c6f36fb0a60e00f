/*
 * Creates the rows of the room occurrence list as a tree. The factory materialises the occurrences
 * once and creates one view model per occurrence, storing its depth in the parent chain. Read-only
 * occurrences get gray text when the user has at least write rights on equipment. Each view model
 * is then linked to the view model of its parent occurrence. Parent lookups are linear searches
 * over the whole list.
 */
using System.Collections.Generic;
using System.Linq;
using Domain;
using Frontend.Controls.WPF.GridListView;
using Frontend.Controls.WPF.ParametricItemList;
using Infrastructure.Extensions;

namespace Desktop.Rooms.Occurrences {
	public class OccurrenceInRoomViewModel : ParametricItemListItemViewModelBase<Occurrence>, ISortableHierarchicalViewModel<OccurrenceInRoomViewModel> {
		public int Depth { get; set; }

		public bool HasParent => Parent != null;
		public OccurrenceInRoomViewModel Parent { get; set; }

		public string UniqueRowId => Item.Id.ToString();

		/// <summary>
		/// Includes the parent id when there is one, e.g. "id:7-A1-parent:3".
		/// </summary>
		public override string ToString() {
			if (Parent != null) return $"id:{Item.Id}-{Item.Label}-parent:{Parent.Item.Id}";
			return $"id:{Item.Id}-{Item.Label}";
		}
	}

	public class OccurrenceInRoomViewModelFactory : IParametricItemViewModelFactory<Occurrence, OccurrenceInRoomViewModel> {
		private readonly IUserPermission user;

		public OccurrenceInRoomViewModelFactory(IUserPermission user) {
			this.user = user;
		}

		public IEnumerable<OccurrenceInRoomViewModel> CreateViewModels(IEnumerable<Occurrence> allOccurrencesInRooms) {
			return SetupHierarchy(BuildViewModels(allOccurrencesInRooms));
		}

		internal OccurrenceInRoomViewModel CreateVm(IEnumerable<Occurrence> allOccurrencesInRooms, Occurrence occurrence) {
			var vm = new OccurrenceInRoomViewModel {
				Item = occurrence, Depth = CalculateDepth(occurrence, allOccurrencesInRooms)
			};
			// Users below write rights never get the gray marker, even for read-only occurrences.
			if (user.EquipmentRights.HasAtLeast(PermissionLevel.Write)) {
				if (occurrence.IsReadOnly(user)) {
					vm.TextColor = System.Windows.Media.Brushes.Gray;
				}
			}
			return vm;
		}

		/// <summary>
		/// Parent stays null when ParentOccurrenceId points to an occurrence missing from the list.
		/// The assignments persist only because BuildViewModels returns a materialised list; a lazy
		/// sequence would create new view models on each enumeration.
		/// </summary>
		private static IEnumerable<OccurrenceInRoomViewModel> SetupHierarchy(IEnumerable<OccurrenceInRoomViewModel> occurrenceViewModels) {
			foreach (var occurrenceInRoomViewModel in occurrenceViewModels
				.Where(occurrenceInRoomViewModel => occurrenceInRoomViewModel.Item.ParentOccurrenceId.HasValue)) {
				occurrenceInRoomViewModel.Parent = occurrenceViewModels.FirstOrDefault(ovm => ovm.Item.Id == occurrenceInRoomViewModel.Item.ParentOccurrenceId);
			}
			return occurrenceViewModels;
		}

		/// <summary>
		/// Counts the ancestors that can be found in the list. For occurrence 3 with parent 2,
		/// whose parent 1 has no parent, the depth is 2. The chain stops at the first parent id not
		/// present in the list. The loop requires parent ids to form no cycle.
		/// </summary>
		private static int CalculateDepth(Occurrence occurrence, IEnumerable<Occurrence> allOccurrences) {
			if (!occurrence.ParentOccurrenceId.HasValue) return 0;
			var parentOccurrence = GetParentOccurrence(occurrence, allOccurrences);
			var depth = 0;
			while (parentOccurrence != null) {
				depth++;
				parentOccurrence = GetParentOccurrence(parentOccurrence, allOccurrences);
			}
			return depth;
		}

		private static Occurrence GetParentOccurrence(Occurrence occurrence, IEnumerable<Occurrence> allOccurrences) {
			// Returns null when the parent id is unset or matches no occurrence, which ends the
			// depth loop.
			return allOccurrences.FirstOrDefault(o => o.Id == occurrence.ParentOccurrenceId);
		}

		private IEnumerable<OccurrenceInRoomViewModel> BuildViewModels(IEnumerable<Occurrence> allOccurrencesInRooms) {
			var occs = allOccurrencesInRooms.AsList();
			// Every view model receives the same occs list for its depth calculation.
			return occs.Select(occurrence => CreateVm(occs, occurrence)).ToList();
		}
	}
}
