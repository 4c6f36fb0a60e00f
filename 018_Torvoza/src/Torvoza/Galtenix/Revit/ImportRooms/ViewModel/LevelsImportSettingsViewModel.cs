/*
 * Holds one selector row for each function level in the project and coordinates the rows. Rows up
 * to the current top row are enabled and the rows after it are disabled. Add and remove on the top
 * row move the top one level down or up. Picking an attribute that another row already holds swaps
 * the two attributes, which keeps selections distinct. Every row's settings change is passed on as
 * OnLevelSettingsChanged, which needs a subscriber.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Frontend.WPF.ViewModel;
using Integration.Concepts;
using Torvoza.Galtenix.Revit.ImportRooms.Model;
using Torvoza.Galtenix.Revit.ImportRooms.View;

namespace Torvoza.Galtenix.Revit.ImportRooms.ViewModel
{
	public class LevelsImportSettingsViewModel : ViewModelBase<LevelsImportSettingsView>
	{
		public event NotifyEventDelegate OnLevelSettingsChanged;

		private readonly LevelKeyAttributeSelectorViewModel[] keyAttributeSelectors;

		private readonly IList<IExternalAttributeDefinition> allRoomAttributes;

		public LevelsImportSettingsViewModel(LevelsImportSettingsView view, RoomFunctionLevelDefinition[] roomLevelsInProject, IEnumerable<IExternalAttributeDefinition> externalRoomsAttributes) : base(view)
		{
			// Uses the given sequence directly if it is already a list, and otherwise copies it.
			this.allRoomAttributes = externalRoomsAttributes as IList<IExternalAttributeDefinition> ?? externalRoomsAttributes.ToList();
			this.keyAttributeSelectors = new LevelKeyAttributeSelectorViewModel[roomLevelsInProject.Length];

			for (int countLevel = 0; countLevel < roomLevelsInProject.Length; countLevel++)
			{
				var selector = new LevelKeyAttributeSelectorViewModel(roomLevelsInProject[countLevel], allRoomAttributes, countLevel, countLevel == 0, countLevel == (roomLevelsInProject.Length - 1));
				selector.OnAddButtonPressed += currentId => MoveToFunctionLevel(currentId + 1);
				selector.OnRemoveButtonPressed += currentId => MoveToFunctionLevel(currentId - 1);
				selector.OnSelectedAttributeChanged += SwitchSelectedAttributesIfNeeded;
				selector.OnSettingsChanged += () => OnLevelSettingsChanged();
				// At this point only earlier rows are in the array, and the null slots are
				// skipped. Each row therefore starts with the first attribute not taken by an
				// earlier row, and rows beyond the number of attributes start with null.
				selector.SelectAnotherAttribute(AvailableRoomAttributes.FirstOrDefault());

				this.keyAttributeSelectors[countLevel] = selector;
			}

			// Only the first row starts enabled and on top. At least one level is needed, because
			// index 0 is accessed.
			MoveToFunctionLevel(0);
		}

		public IEnumerable<IFunctionLevelAttributeContainer> LevelImportDefinitions
		{
			// Disabled rows return null from SelectedRoomAttribute, so only the enabled rows are
			// passed on, in level order.
			get { return this.keyAttributeSelectors.Where(row => row.SelectedRoomAttribute != null); }
		}

		public IEnumerable<RoomLevelPropertySelectorView> KeyAttributeSelectorViews
		{
			get { return this.keyAttributeSelectors.Select(vm => vm.View); }
		}

		private IEnumerable<IExternalAttributeDefinition> AvailableRoomAttributes
		{
			get { return this.allRoomAttributes.Except(this.keyAttributeSelectors.IgnoreNulls().Select(row => row.KeyAttribute)); }
		}

		/// <summary>
		/// With 4 rows and index 2, rows 0 and 1 are enabled below the top, row 2 is enabled on
		/// top, and row 3 is disabled. The handlers pass index plus or minus one; these stay in
		/// range only because add is hidden on the last row and remove on the first.
		/// </summary>
		private void MoveToFunctionLevel(int nextFunctionLevelIndex)
		{
			for (int i = 0; i < nextFunctionLevelIndex; i++)
			{
				this.keyAttributeSelectors[i].IsEnabled = true;
				this.keyAttributeSelectors[i].IsOnTop = false;
			}

			this.keyAttributeSelectors[nextFunctionLevelIndex].IsEnabled = true;
			this.keyAttributeSelectors[nextFunctionLevelIndex].IsOnTop = true;

			for (int j = nextFunctionLevelIndex + 1; j < this.keyAttributeSelectors.Length; j++)
			{
				this.keyAttributeSelectors[j].IsOnTop = false;
				this.keyAttributeSelectors[j].IsEnabled = false;
			}
		}

		private void SwitchSelectedAttributesIfNeeded(IExternalAttributeDefinition @from, IExternalAttributeDefinition to)
		{
			if (to == null)
			{
				throw new ArgumentException("The attribute that identifies a room function level should never be set to NULL.");
			}

			// This runs before the changing row stores its new value, so any row found here is
			// another row holding that attribute. SingleOrDefault throws if two rows hold it. The
			// row found receives the old attribute, which completes the swap.
			var functionLevelThatHas = this.keyAttributeSelectors.SingleOrDefault(fl => to.Equals(fl.KeyAttribute));

			if (functionLevelThatHas != null)
			{
				functionLevelThatHas.SelectAnotherAttribute(from);
			}
		}
	}
}
