/*
 * Backs one row of the level import settings, where the user chooses which external room attribute
 * identifies a room function level and how its value splits into number and name. The row does not
 * change its sibling rows. The add and remove commands and the attribute setter only raise events,
 * and the owning settings view model reacts by moving the active row or by swapping attributes
 * between rows. While the row is disabled, it reports null for its attribute and mode, so the
 * owner leaves it out. Every event is invoked without a null check, so handlers must be attached
 * before any command or setter runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Torvoza.Galtenix.Addins.Classes;
using Torvoza.Galtenix.MVVM;
using Torvoza.Galtenix.Revit.ImportRooms.Model;
using Torvoza.Galtenix.Revit.ImportRooms.View;
using Torvoza.MVVM;
using Torvoza.Wpf;

namespace Torvoza.Galtenix.Revit.ImportRooms.ViewModel {
	public class LevelKeyAttributeSelectorViewModel : ViewModelBase<RoomLevelPropertySelectorView>, IFunctionLevelAttributeSelector, IFunctionLevelAttributeContainer {
		/// <summary>
		/// Position of this row in the owner's row array, passed back in the add and remove events
		/// so the owner can find the neighbouring row.
		/// </summary>
		private readonly int index;
		private readonly RoomFunctionLevelDefinition levelDimension;
		private readonly IList<IExternalAttributeDefinition> externalAttributes;
		/// <summary>
		/// The first row never shows a remove button and the last row never shows an add button, so
		/// the owner's index ±1 stays in range.
		/// </summary>
		private readonly bool isFirst;
		private readonly bool isLast;

		private IEnumerable<ComboBoxTextValueItem<RoomLevelAttributeImportOptions>> propertySplitModes;
		private ComboBoxTextValueItem<RoomLevelAttributeImportOptions> selectedNameDelimitingMode;
		private DelegateCommand addLevelCommand;
		private DelegateCommand removeLevelCommand;
		private IExternalAttributeDefinition selectedAttribute;
		private string selectedNameDelimiter;
		private bool isEnabled;
		private bool isOnTop;

		public event OnButtonPressedEventDelegate OnAddButtonPressed;
		public event OnButtonPressedEventDelegate OnRemoveButtonPressed;
		public event AttributeChangedEventDelegate OnSelectedAttributeChanged;
		public event NotifyEventDelegate OnSettingsChanged;

		#region Construction

		public LevelKeyAttributeSelectorViewModel(RoomFunctionLevelDefinition levelDimension, IEnumerable<IExternalAttributeDefinition> availableAttributes, int index, bool isFirst = false, bool isLast = false)
			: base(new RoomLevelPropertySelectorView()) {
			this.index = index;
			this.levelDimension = levelDimension;
			externalAttributes = availableAttributes.ToList();
			this.isFirst = isFirst;
			this.isLast = isLast;
		}

		#endregion


		#region Command Objects

		public DelegateCommand AddLevelCommand {
			get {
				// Created lazily and cached, so bindings always get the same command instance.
				return addLevelCommand ?? (addLevelCommand = new DelegateCommand(
					                                             o => {
						                                             // The owner handles this event by activating the row
						                                             // at index + 1. The settings-changed event is raised
						                                             // afterwards so listeners see the new active row.
						                                             OnAddButtonPressed(index);
						                                             OnSettingsChanged();
					                                             }));
			}
		}

		public DelegateCommand RemoveLevelCommand {
			get {
				return removeLevelCommand ?? (removeLevelCommand = new DelegateCommand(
					                                                o => {
						                                                OnRemoveButtonPressed(index);
						                                                OnSettingsChanged();
					                                                }));
			}
		}

		#endregion


		#region Presenter Properties

		public IEnumerable<IExternalAttributeDefinition> RoomExternalAttributes {
			get { return externalAttributes; }
		}

		public IEnumerable<string> PropertyDelimiters {
			get {
				return new[] {".", ",", " ", ";", ":", "-", "/", @"\"};
			}
		}

		public IEnumerable<ComboBoxTextValueItem<RoomLevelAttributeImportOptions>> NameDelimitingModes {
			get {
				return propertySplitModes ?? (propertySplitModes = new[] {
					new ComboBoxTextValueItem<RoomLevelAttributeImportOptions>("Name only", RoomLevelAttributeImportOptions.NameOnly),
					new ComboBoxTextValueItem<RoomLevelAttributeImportOptions>("Number only", RoomLevelAttributeImportOptions.NumberOnly),
					new ComboBoxTextValueItem<RoomLevelAttributeImportOptions>("Number and name", RoomLevelAttributeImportOptions.NumberAndName)
				});
			}
		}

		public string LevelDimensionName {
			get { return levelDimension.Name; }
		}

		public IExternalAttributeDefinition SelectedRoomAttribute {
			get {
				// A disabled row returns null, which makes the owner's LevelImportDefinitions skip
				// it. The stored value is kept and shows again once the row is enabled.
				if (!isEnabled) {
					return null;
				}

				return selectedAttribute;
			}

			set {
				// The old value goes to the handler before it is overwritten, so the owner can
				// give it to whichever row holds the new one. For example, if row 0 has A and row
				// 1 has B, choosing B on row 0 raises (A, B) and row 1 receives A.
				if (value != null && !value.Equals(selectedAttribute)) {
					OnSelectedAttributeChanged(selectedAttribute, value);
					selectedAttribute = value;

					OnPropertyChanged("SelectedRoomAttribute");
					OnSettingsChanged();
				}
			}
		}

		public RoomFunctionLevelDefinition FunctionLevel {
			get { return levelDimension; }
		}

		/// <summary>
		/// Unlike SelectedRoomAttribute, this ignores isEnabled, so the owner also sees attributes
		/// held by disabled rows when keeping them distinct.
		/// </summary>
		public IExternalAttributeDefinition KeyAttribute {
			get { return selectedAttribute; }
		}

		/// <summary>
		/// Sets the value without raising OnSelectedAttributeChanged or OnSettingsChanged, so the
		/// owner can seed or swap attributes without starting another swap. A null value is
		/// accepted here.
		/// </summary>
		public void SelectAnotherAttribute(IExternalAttributeDefinition attribute) {
			selectedAttribute = attribute;
			OnPropertyChanged("SelectedRoomAttribute");
		}

		public ComboBoxTextValueItem<RoomLevelAttributeImportOptions> SelectedNameDelimitingMode {
			get {
				if (!isEnabled) {
					return null;
				}

				// The first option, "Name only", is the lazy default.
				return selectedNameDelimitingMode ?? (selectedNameDelimitingMode = NameDelimitingModes.FirstOrDefault());
			}

			set {
				if (value != null && !value.Equals(selectedNameDelimitingMode)) {
					selectedNameDelimitingMode = value;

					// The delimiter box's visibility depends on the mode, so it is re-announced.
					OnPropertyChanged("IsNameDelimiterComboBoxShown");
					OnSettingsChanged();
				}
			}
		}

		public RoomLevelAttributeImportOptions SeparateNumberAndNameMode  {
		    get {
		        // While the row is disabled, the mode falls back to NameOnly.
		        return SelectedNameDelimitingMode == null
		                   ? RoomLevelAttributeImportOptions.NameOnly
		                   : SelectedNameDelimitingMode.Value;
		    }
		}

		public string NumberAndNameSeparator {
			// The separator defaults to a single space.
			get { return selectedNameDelimiter ?? (selectedNameDelimiter = " "); }
			set {
			    selectedNameDelimiter = value;
			    OnPropertyChanged("NumberAndNameSeparator");

			    OnSettingsChanged();
			}
		}

		public bool IsEnabled {
			get { return isEnabled; }
			set {
				this.isEnabled = value;

				// The getters below read isEnabled, so every dependent property is re-announced
				// for the bindings.
				OnPropertyChanged("IsEnabled");
				OnPropertyChanged("IsAddButtonShown");
				OnPropertyChanged("IsRemoveButtonShown");

				// Alle Properties, die von IsEnabled abhängen müssen auch aktualisiert werden.
				OnPropertyChanged("SelectedRoomAttribute");
				OnPropertyChanged("SelectedNameDelimitingMode");
				OnPropertyChanged("IsNameDelimiterComboBoxShown");
			}
		}

		public bool IsOnTop {
			get { return isOnTop; }
			set {
				isOnTop = value;

				OnPropertyChanged("IsAddButtonShown");
				OnPropertyChanged("IsRemoveButtonShown");
			}
		}

		public bool IsRemoveButtonShown {
			// Buttons appear only on the enabled row that is on top. With three rows and row 1
			// active, row 1 shows both buttons, while rows 0 and 2 show none.
			get { return IsEnabled && IsOnTop && !isFirst; }
		}

		public bool IsAddButtonShown {
			get { return IsEnabled && IsOnTop && !isLast; }
		}

		public bool IsNameDelimiterComboBoxShown {
			// The separator choice matters only when number and name are both imported.
			get { return isEnabled && SelectedNameDelimitingMode != null && SelectedNameDelimitingMode.Value == RoomLevelAttributeImportOptions.NumberAndName; }
		}

		#endregion
	}
}
