/*
 * Builds one selector row per room function level and coordinates the rows. Only rows up to the
 * active index are enabled, and a non-null key attribute is kept on just one row. The constructor
 * wires each row's events before seeding its attribute from those not yet taken, then activates
 * row 0. Add and remove shift the active index by one, an attribute change is swapped with the row
 * that held the new attribute, and any row's settings change is relayed as OnLevelSettingsChanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Torvoza.Galtenix.Addins.Classes;
#pragma warning disable 169

using Torvoza.Galtenix.MVVM;
using Torvoza.Galtenix.Revit.ImportRooms.Model;
using Torvoza.Galtenix.Revit.ImportRooms.View;
using Torvoza.MVVM;

namespace Torvoza.Galtenix.Revit.ImportRooms.ViewModel {
	public class LevelsImportSettingsViewModel : ViewModelBase<LevelsImportSettingsView> {

		public event NotifyEventDelegate OnLevelSettingsChanged;

		private readonly LevelKeyAttributeSelectorViewModel[] keyAttributeSelectors;
		private readonly IList<IExternalAttributeDefinition> allRoomAttributes;

		#region Constructor

		public LevelsImportSettingsViewModel(LevelsImportSettingsView view, RoomFunctionLevelDefinition[] roomLevelsInProject, IEnumerable<IExternalAttributeDefinition> externalRoomsAttributes) : base(view) {
			// An incoming list is reused as it is; any other sequence is copied into a list once.
			allRoomAttributes = externalRoomsAttributes as IList<IExternalAttributeDefinition> ?? externalRoomsAttributes.ToList();
			keyAttributeSelectors = new LevelKeyAttributeSelectorViewModel[roomLevelsInProject.Length];

			for (int i = 0; i < roomLevelsInProject.Length; i++) {
				// With a single level, the row is both first and last, so it shows no add or
				// remove button.
				var selector = new LevelKeyAttributeSelectorViewModel(roomLevelsInProject[i], allRoomAttributes, i, i == 0, i == roomLevelsInProject.Length - 1);
				selector.OnAddButtonPressed += currentIdx => this.MoveToFunctionLevel(currentIdx + 1);
				selector.OnRemoveButtonPressed += currentIdx => this.MoveToFunctionLevel(currentIdx - 1);
				selector.OnSelectedAttributeChanged += SwitchSelectedAttributesIfNeeded;
				// The relay has no null check, so OnLevelSettingsChanged must have a subscriber
				// before any row changes. Seeding and MoveToFunctionLevel raise no settings
				// events.
				selector.OnSettingsChanged += () => this.OnLevelSettingsChanged();

				// Each row gets the first attribute that earlier rows have not taken. With
				// attributes A and B and three levels, the rows get A, B and null.
				selector.SelectAnotherAttribute(this.AvailableRoomAttributes.FirstOrDefault());
				keyAttributeSelectors[i] = selector;
			}

			// Needs at least one level, since this indexes the first row.
			MoveToFunctionLevel(0);
		}

		private IEnumerable<IExternalAttributeDefinition> AvailableRoomAttributes {
			get {
				// Array slots not yet filled during construction are null and are skipped by
				// IgnoreNulls.
				return allRoomAttributes.Except(keyAttributeSelectors.IgnoreNulls().Select(row => row.KeyAttribute));
			}
		}

		#endregion


		#region Event Handlers

		/// <summary>
		/// Enables every row up to the given index and puts only that row on top; later rows are
		/// disabled. With three rows, index 1 gives row 0 enabled, row 1 enabled and on top, and
		/// row 2 disabled.
		/// </summary>
		private void MoveToFunctionLevel(int nextFunctionLevelIndex) {
			for (int i = 0; i < nextFunctionLevelIndex; i++) {
				keyAttributeSelectors[i].IsEnabled = true; //Steuert, ob der SchlüsselWahl + Modus-Wahl (EinZahlVorName, EinNameVorZahl..) eingestellt werden kann
				keyAttributeSelectors[i].IsOnTop = false;
			}

			// Das derzeit bearbeitbare Feld kommt in den Vordergrund
			keyAttributeSelectors[nextFunctionLevelIndex].IsEnabled = true;
			keyAttributeSelectors[nextFunctionLevelIndex].IsOnTop = true;

			// Eingabefelder für aktuell noch nicht maßgebliche Stockwerke werden ausgeblendet
			for (int i = nextFunctionLevelIndex + 1; i < keyAttributeSelectors.Length; i++) {
				keyAttributeSelectors[i].IsOnTop = false;
				keyAttributeSelectors[i].IsEnabled = false;
			}
		}

		private void SwitchSelectedAttributesIfNeeded(IExternalAttributeDefinition from, IExternalAttributeDefinition to) {
			if (to == null) {
				throw new ArgumentException("The attribute that identifies a room function level should never be set to NULL.");
			}

			// This runs before the changing row stores 'to', so only the row that currently holds
			// 'to' matches. Because attributes stay distinct, SingleOrDefault finds at most one
			// row.
			LevelKeyAttributeSelectorViewModel deselect = keyAttributeSelectors.SingleOrDefault(fl => to.Equals(fl.KeyAttribute));
			if (deselect != null) {
				deselect.SelectAnotherAttribute(from);
			}
		}

		#endregion
		
		#region Presenter Methods

		public IEnumerable<IFunctionLevelAttributeContainer> LevelImportDefinitions {
			// Disabled rows report null here, so only rows up to the active one, with an attribute
			// set, become import definitions.
			get { return keyAttributeSelectors.Where(row => row.SelectedRoomAttribute != null); }
		}

		public IEnumerable<RoomLevelPropertySelectorView> KeyAttributeSelectorViews {
			// Row views in level order, for the settings view to display.
			get { return keyAttributeSelectors.Select(vm => vm.View); }
		}

		#endregion
	}
}
