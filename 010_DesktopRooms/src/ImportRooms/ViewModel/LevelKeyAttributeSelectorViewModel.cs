/*
 * Holds the import settings for one room function level: which external attribute supplies the
 * level, whether its value is read as a name, a number or both, and the separator between them. A
 * parent view model subscribes to its events. Add and remove presses report this level's
 * zero-based index. Attribute changes report the old and new value before the new one is stored,
 * so the parent can swap it away from another level. Many getters depend on IsEnabled and IsOnTop,
 * so setting those re-notifies the dependent properties.
 */
using Desktop.Common;
using Desktop.Rooms.ImportRooms.Model;
using Desktop.Rooms.ImportRooms.View;
using Domain;
using Torvoza.Wpf;
using Frontend.Infrastructure.Commands;
using Frontend.WPF.ViewModel;
using Integration.Concepts;
using Integration.Office;
using Languages;
using System.Collections.Generic;
using System.Linq;

namespace Desktop.Rooms.ImportRooms.ViewModel
{
    public class LevelKeyAttributeSelectorViewModel : ViewModelBase<RoomLevelPropertySelectorView>, IFunctionLevelAttributeSelector, IFunctionLevelAttributeContainer
    {
        public event OnButtonPressedEventDelegate OnAddButtonPressed;
        public event OnButtonPressedEventDelegate OnRemoveButtonPressed;
        public event AttributeChangedEventDelegate OnSelectedAttributeChanged;
        public event NotifyEventDelegate OnSettingsChanged;

        private readonly int index;
        private readonly RoomFunctionStructureName levelDimension;
        private readonly IList<IExternalAttributeDefinition> externalAttributes;
        private DelegateCommand addLevelCommand;
        private DelegateCommand removeLevelCommand;
        private readonly bool isFirst;
        private readonly bool isLast;
        private IExternalAttributeDefinition selectedAttribute;
        private IEnumerable<ComboBoxTextValueItem<RoomLevelAttributeImportOptions>> propertySplitModes;
        private ComboBoxTextValueItem<RoomLevelAttributeImportOptions> selectedNameDelimitingMode;
        private string selectedNameDelimiter;
        private bool isEnabled;
        private bool isOnTop;

        public DelegateCommand AddLevelCommand
        {
            // Created once on first access; a press reports this level's index so the parent can
            // move the top level forward, then signals that settings changed.
            get { return addLevelCommand ?? (addLevelCommand = new DelegateCommand(o =>
            {
                this.OnAddButtonPressed.Invoke(this.index);
                this.OnSettingsChanged.Invoke();
            })); }
        }

        public DelegateCommand RemoveLevelCommand
        {
            // Same pattern as AddLevelCommand, letting the parent move the top level back by one.
            get { return removeLevelCommand ?? (removeLevelCommand = new DelegateCommand(o =>
            {
                this.OnRemoveButtonPressed.Invoke(this.index);
                this.OnSettingsChanged.Invoke();
            })); }
        }

        /// <summary>
        /// Pass isLast as true for the deepest level only; it hides the add button because no level
        /// follows it.
        /// </summary>
        public LevelKeyAttributeSelectorViewModel(RoomFunctionStructureName levelDimension, IEnumerable<IExternalAttributeDefinition> availableAttributes, bool isLast = false)
            : base(new RoomLevelPropertySelectorView())
        {
            // Position is one-based, so Position 1 gives index 0, which also marks this as the
            // first level.
            this.index = levelDimension.Position - 1;
            this.levelDimension = levelDimension;
            this.externalAttributes = availableAttributes.ToList();
            this.isFirst = (this.index == 0);
            this.isLast = isLast;
        }

        public IEnumerable<IExternalAttributeDefinition> RoomExternalAttributes
        {
            get { return this.externalAttributes; }
        }

        public IEnumerable<string> PropertyDelimiters
        {
            get { return new[] { ".", ",", " ", ";", ":", "-", "/", "\\" }; }
        }

        public IEnumerable<ComboBoxTextValueItem<RoomLevelAttributeImportOptions>> NameDelimitingModes
        {
            get
            {
                return this.propertySplitModes ?? (this.propertySplitModes = new[]
                {
                    new ComboBoxTextValueItem<RoomLevelAttributeImportOptions>(Language.GetLang("LANG_NAME_ONLY"), RoomLevelAttributeImportOptions.NameOnly),
                    new ComboBoxTextValueItem<RoomLevelAttributeImportOptions>(Language.GetLang("LANG_NUMBER_ONLY"), RoomLevelAttributeImportOptions.NumberOnly),
                    new ComboBoxTextValueItem<RoomLevelAttributeImportOptions>(Language.GetLang("LANG_NUMBER_AND_NAME"), RoomLevelAttributeImportOptions.NumberAndName)
                });
            }
        }

        public string LevelDimensionName
        {
            get
            {
                return this.levelDimension.Name;
            }
        }

        public IExternalAttributeDefinition SelectedRoomAttribute
        {
            // Reads as null while the level is disabled, so disabled levels drop out of the import
            // definitions even though the stored attribute is kept.
            get
            {
                return this.isEnabled ? this.selectedAttribute : null;
            }

            set
            {
                // Null and unchanged values are ignored. The change event runs before the field is
                // updated, so while handlers run this selector still holds the old attribute and
                // only another level can hold the new one.
                if (value != null && !value.Equals(this.selectedAttribute))
                {
                    this.OnSelectedAttributeChanged(this.selectedAttribute, value);
                    this.selectedAttribute = value;
                    this.Notify(() => this.SelectedRoomAttribute);
                    this.OnSettingsChanged();
                }
            }
        }

        public RoomFunctionStructureName FunctionLevel
        {
            get
            {
                return this.levelDimension;
            }
        }

        public IExternalAttributeDefinition KeyAttribute
        {
            // Unlike SelectedRoomAttribute, this returns the stored attribute even while disabled,
            // so the parent's duplicate checks also see disabled levels.
            get
            {
                return this.selectedAttribute;
            }
        }
        
        public ComboBoxTextValueItem<RoomLevelAttributeImportOptions> SelectedNameDelimitingMode
        {
            get
            {
                // When enabled and nothing was chosen yet, the first mode (NameOnly) is picked and
                // kept; when disabled it reads as null.
                return this.isEnabled ? (this.selectedNameDelimitingMode ?? (this.selectedNameDelimitingMode = this.NameDelimitingModes.FirstOrDefault())) : null;
            }

            set
            {
                if (value != null && !value.Equals(this.selectedNameDelimitingMode))
                {
                    this.selectedNameDelimitingMode = value;
                    this.Notify(() => this.IsNameDelimiterComboBoxShown);
                    this.OnSettingsChanged();
                }
            }
        }

        public RoomLevelAttributeImportOptions SeparateNumberAndNameMode
        {
            get
            {
                // Falls back to NameOnly when the level is disabled and the mode reads as null.
                return this.SelectedNameDelimitingMode == null ? RoomLevelAttributeImportOptions.NameOnly : this.SelectedNameDelimitingMode.Value;
            }
        }

        public string NumberAndNameSeparator
        {
            get
            {
                // Defaults to a single space on first read, one of the PropertyDelimiters choices.
                return this.selectedNameDelimiter ?? (this.selectedNameDelimiter = " ");
            }

            set
            {
                this.selectedNameDelimiter = value;
                this.Notify(() => this.NumberAndNameSeparator);
                this.OnSettingsChanged();
            }
        }

        public bool IsEnabled
        {
            get
            {
                return this.isEnabled;
            }

            set
            {
                // SelectedRoomAttribute, SelectedNameDelimitingMode and the visibility flags all
                // test isEnabled, so each is re-notified for the view to refresh.
                this.isEnabled = value;
                this.Notify(() => this.IsEnabled);
                this.Notify(() => this.IsAddButtonShown);
                this.Notify(() => this.IsRemoveButtonShown);
                this.Notify(() => this.SelectedRoomAttribute);
                this.Notify(() => this.SelectedNameDelimitingMode);
                this.Notify(() => this.IsNameDelimiterComboBoxShown);
            }
        }

        public bool IsOnTop
        {
            get
            {
                return this.isOnTop;
            }

            set
            {
                this.isOnTop = value;
                this.Notify(() => this.IsAddButtonShown);
                this.Notify(() => this.IsRemoveButtonShown);
            }
        }

        public bool IsRemoveButtonShown
        {
            get
            {
                // The first level has no remove button, and only the top enabled level shows one.
                return this.IsEnabled && this.IsOnTop && !this.isFirst;
            }
        }

        public bool IsAddButtonShown
        {
            get
            {
                // The last level has no add button, which keeps the parent from moving the top
                // past the final level.
                return this.IsEnabled && this.IsOnTop && !this.isLast;
            }
        }

        public bool IsNameDelimiterComboBoxShown
        {
            get
            {
                return this.isEnabled && this.SelectedNameDelimitingMode != null && this.SelectedNameDelimitingMode.Value == RoomLevelAttributeImportOptions.NumberAndName;
            }
        }

        public void SelectAnotherAttribute(IExternalAttributeDefinition attribute)
        {
            // Sets the attribute without raising OnSelectedAttributeChanged or OnSettingsChanged,
            // so the parent can assign defaults and swap attributes without re-entering its own
            // handler.
            this.selectedAttribute = attribute;
            this.Notify(() => this.SelectedRoomAttribute);
        }
    }
}
