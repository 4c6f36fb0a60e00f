/*
 * View model for one row of the level settings: the user picks the external attribute that
 * identifies this function level and how its value splits into number and name. As an
 * IFunctionLevelAttributeContainer, the row supplies KeyAttribute, SeparateNumberAndNameMode and
 * NumberAndNameSeparator to the import. The owning view model handles the row's events to move the
 * top row and keep attributes distinct across rows. All four events are invoked without a null
 * check, so they must have subscribers before the commands or setters run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Frontend.Infrastructure.Commands;
using Frontend.WPF.ViewModel;
using Integration.Concepts;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.Revit.ImportRooms.Model;
using Torvoza.Galtenix.Revit.ImportRooms.View;

namespace Torvoza.Galtenix.Revit.ImportRooms.ViewModel
{
	public class LevelKeyAttributeSelectorViewModel : ViewModelBase<RoomLevelPropertySelectorView>, IFunctionLevelAttributeSelector, IFunctionLevelAttributeContainer
	{
		public event OnButtonPressedEventDelegate OnAddButtonPressed;
		public event OnButtonPressedEventDelegate OnRemoveButtonPressed;
		public event AttributeChangedEventDelegate OnSelectedAttributeChanged;
		public event NotifyEventDelegate OnSettingsChanged;

		/// <summary>
		/// The row's position, passed with add and remove so the owner knows which row asked.
		/// </summary>
		private readonly int index;
		private readonly RoomFunctionLevelDefinition levelDimension;
		private readonly IList<IExternalAttributeDefinition> externalAttributes;
		/// <summary>
		/// Used to hide the remove button on the first row and the add button on the last row.
		/// </summary>
		private readonly bool isFirst;
		private readonly bool isLast;

		private IEnumerable<ComboBoxTextValueItem<RoomLevelAttributeImportOptions>> propertySplitModes;
		private ComboBoxTextValueItem<RoomLevelAttributeImportOptions> selectedNameDelimitingMode;

		private DelegateCommand addLevelCommand;
		private DelegateCommand removeLevelCommand;

		private IExternalAttributeDefinition selectedAttribute;
		private string selectedNameDelimiter;


		public LevelKeyAttributeSelectorViewModel(RoomFunctionLevelDefinition levelDimension, IEnumerable<IExternalAttributeDefinition> availableAttributes, int index, bool isFirst = false, bool isLast = false) : base(new RoomLevelPropertySelectorView())
		{
			this.index = index;
			this.levelDimension = levelDimension;
			this.externalAttributes = availableAttributes.ToList();
			this.isFirst = isFirst;
			this.isLast = isLast;
		}

		public DelegateCommand AddLevelCommand
		{
			get
			{
				// Each command is created once on first read. Add reports this row's index and
				// then signals a settings change.
				return addLevelCommand ?? (addLevelCommand = new DelegateCommand(o =>
				{
					OnAddButtonPressed(index);
					OnSettingsChanged();
				}));
			}
		}

		public DelegateCommand RemoveLevelCommand
		{
			get
			{
				return removeLevelCommand ?? (removeLevelCommand = new DelegateCommand(o =>
				{
					OnRemoveButtonPressed(index);
					OnSettingsChanged();
				}));
			}
		}

		public IEnumerable<IExternalAttributeDefinition> RoomExternalAttributes
		{
			get { return this.externalAttributes; }
		}

		public IEnumerable<string> PropertyDelimiters
		{
			// Choices for NumberAndNameSeparator; a new array is built on every read.
			get { return new[] { ".", ",", " ", ";", ":", "-", "/", "\\" }; }
		}

		public IEnumerable<ComboBoxTextValueItem<RoomLevelAttributeImportOptions>> NameDelimitingModes
		{
			get
			{
				return propertySplitModes ?? (propertySplitModes = new []
					{
						new ComboBoxTextValueItem<RoomLevelAttributeImportOptions>(Language.Language.GetLang("LANG_NAME_ONLY"), RoomLevelAttributeImportOptions.NameOnly),
						new ComboBoxTextValueItem<RoomLevelAttributeImportOptions>(Language.Language.GetLang("LANG_NUMBER_ONLY"), RoomLevelAttributeImportOptions.NumberOnly),
						new ComboBoxTextValueItem<RoomLevelAttributeImportOptions>(Language.Language.GetLang("LANG_NUMBER_AND_NAME"), RoomLevelAttributeImportOptions.NumberAndName)
					});
			}
		}



		public string LevelDimensionName
		{
			get { return this.levelDimension.Name; }
		}

		public IExternalAttributeDefinition SelectedRoomAttribute
		{
			get
			{
				// A disabled row shows no attribute, so the owner's LevelImportDefinitions leaves
				// it out. selectedAttribute keeps its value for when the row is enabled again.
				if (!this.isEnabled)
				{
					return null;
				}
				return this.selectedAttribute;
			}
			set
			{
				// Null and unchanged values are ignored. The change event fires before the field
				// is updated, so the owner can give the old value to whichever row held the new
				// one.
				if (value != null && !value.Equals(this.selectedAttribute))
				{
					this.OnSelectedAttributeChanged(this.selectedAttribute, value);
					this.selectedAttribute = value;
					OnPropertyChanged("SelectedRoomAttribute");
					OnSettingsChanged();
				}
			}
		}

		public RoomFunctionLevelDefinition FunctionLevel
		{
			get { return this.levelDimension; }
		}

		/// <summary>
		/// Unlike SelectedRoomAttribute, this returns the stored attribute even while the row is
		/// disabled. The owner relies on it to find free and duplicate attributes.
		/// </summary>
		public IExternalAttributeDefinition KeyAttribute
		{
			get { return this.selectedAttribute; }
		}

		/// <summary>
		/// Sets the attribute without raising OnSelectedAttributeChanged or OnSettingsChanged, so
		/// an attribute swap made by the owner does not trigger another swap.
		/// </summary>
		public void SelectAnotherAttribute(IExternalAttributeDefinition attribute)
		{
			this.selectedAttribute = attribute;
			OnPropertyChanged("SelectedRoomAttribute");
		}

		public ComboBoxTextValueItem<RoomLevelAttributeImportOptions> SelectedNameDelimitingMode
		{
			get
			{
				if (!this.isEnabled)
				{
					return null;
				}
				// On first read while enabled, the mode defaults to the first entry, NameOnly.
				return this.selectedNameDelimitingMode ?? (this.selectedNameDelimitingMode = this.NameDelimitingModes.FirstOrDefault());
			}
			set
			{
				if (value != null && !value.Equals(this.selectedNameDelimitingMode))
				{
					this.selectedNameDelimitingMode = value;
					// Only the delimiter box visibility is announced after a mode change.
					OnPropertyChanged("IsNameDelimiterComboBoxShown");
					OnSettingsChanged();
				}
			}
		}

		public RoomLevelAttributeImportOptions SeparateNumberAndNameMode
		{
			get
			{
				// A disabled row reports NameOnly.
				return this.SelectedNameDelimitingMode == null ? RoomLevelAttributeImportOptions.NameOnly : SelectedNameDelimitingMode.Value;
			}
		}

		public string NumberAndNameSeparator
		{
			// The separator defaults to a single space, which is stored on first read.
			get { return this.selectedNameDelimiter ?? (this.selectedNameDelimiter = " "); }
			set
			{
				this.selectedNameDelimiter = value;
				OnPropertyChanged("NumberAndNameSeparator");
				OnSettingsChanged();
			}
		}

		public bool IsEnabled
		{
			get { return this.isEnabled; }
			set
			{
				this.isEnabled = value;
				OnPropertyChanged("IsEnabled");
				// The button and selection properties depend on isEnabled, so they are
				// re-announced together with it.
				OnPropertyChanged("IsAddButtonShown");
				OnPropertyChanged("IsRemoveButtonShown");
				OnPropertyChanged("SelectedRoomAttribute");
				OnPropertyChanged("SelectedNameDelimitingMode");
				OnPropertyChanged("IsNameDelimiterComboBoxShown");
			}
		}

		private bool isEnabled;

		public bool IsOnTop
		{
			get { return this.isOnTop; }
			set
			{
				this.isOnTop = value;
				OnPropertyChanged("IsAddButtonShown");
				OnPropertyChanged("IsRemoveButtonShown");
			}
		}

		private bool isOnTop;

		public bool IsRemoveButtonShown
		{
			// The remove button appears only on the enabled top row, and never on the first row.
			get { return this.IsEnabled && this.IsOnTop && !this.isFirst; }
		}

		public bool IsAddButtonShown
		{
			// The add button appears only on the enabled top row, and never on the last row.
			get { return this.IsEnabled && this.IsOnTop && !this.isLast; }
		}

		public bool IsNameDelimiterComboBoxShown
		{
			get { return (this.isEnabled && this.SelectedNameDelimitingMode != null && this.SelectedNameDelimitingMode.Value == RoomLevelAttributeImportOptions.NumberAndName); }
		}
	}
}
