/*
 * Holds one field of the dynamic GUI tree, which reaches its group element, group and flag through
 * the parent chain, and mirrors its stored settings as properties whose setters set HasChanged
 * only when the value actually differs. Identity is the four-part key of field, group element,
 * group and flag numbers, used by equality, hashing and the No and Id strings. Copying and moving
 * go through EnableDisableManager: CopyFrom registers copies whose enable/disable rule may need
 * rewriting, and SetNewParent registers the move and affected flags before rehoming the field.
 * Type and GuiNumber keep their pre-edit value on loaded fields until ResetOldProperties clears
 * it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows.Input;
namespace Domain.DynGui
{
	using Infrastructure;
	using Languages;
	using Infrastructure.DynGUI;
	using Infrastructure.Property.Model;

    using Infrastructure.Extensions;

	using Infrastructure.Units;

	/// <summary>
	/// Two distinct instances with the same four key parts are equal and hash alike, because
	/// equality goes by position in the tree rather than by reference.
	/// </summary>
	[DebuggerDisplay("DynDataCache: Label = {Label}, Key = {FieldNo}|{GroupElementNo}|{GroupNo}|{FlagNo}")]
	public sealed class FieldCache : DynDataCache, IButtonFieldDefinition, IFieldDefinition, IDynGuiElement, IComboBoxFieldDefinition, IFieldKey, IEquatable<FieldCache>
	{
		#region Fields
		/// <summary>
		/// Dereferenced without null checks by FlagNo, GroupNo, No, the name properties and
		/// SetNewParent; only SetNewParent replaces it after construction.
		/// </summary>
		private GroupElementCache groupElement;

		private IList<object> dataEnum;
		private int dataUnitType;
		private bool defaultLogic;
		private int defaultNumber;
		private string defaultText;
		private string description;
		/// <summary>
		/// Holds the field number, group element number and group number of the field that drives
		/// this one's enabled state, in that order; an empty array means no rule.
		/// </summary>
		private string[] enabledDisabledBy = new string[0];
		private string fieldNo;
		private string guid;
		private bool guiLogic;
		private int guiNumber;
		private string guiText;
		private int height;
		private string ifcProperty;
		private string ifcPropertySet;
		private bool isGui;
		private int labelShow;
		/// <summary>
		/// These three hold the value from before the first edit of a loaded field; GuiNumber and
		/// Type fill them, ResetOldProperties clears them.
		/// </summary>
		private object[] oldDataEnum;
		private int oldGuiNumber;
		private FieldDataType oldType;
		private int ownerAlignment;
		private bool readOnly;
		private FieldDataType type;
		private int width;
		#endregion

		#region Constructors

		/// <summary>
		/// Passes null label and template and position 0 to the base, leaving every field setting
		/// at its default.
		/// </summary>
		public FieldCache(GroupElementCache groupElement)
			: base(null, null, 0)
		{
			this.groupElement = groupElement;
		}

		/// <summary>
		/// Stores dataEnum and enabledDisabledBy by reference and sets the backing fields directly,
		/// so construction never sets HasChanged.
		/// </summary>
		public FieldCache(GroupElementCache groupElement, string fieldNo, string description, FieldDataType type, int defaultNumber, bool defaultLogic, string defaultText, object[] dataEnum, string[] enabledDisabledBy, int guiNumber, bool guiLogic, string guiText, bool isGui, bool readOnly, string label, int position, int labelShow, string template, string ifcPropertySet, string ifcProperty, int width, int height, int ownerAlignment, string guid, int dataUnitType) : base(label, template, position)
		{
			this.groupElement = groupElement;
			this.fieldNo = fieldNo;
			this.description = description;
			this.type = type;
			this.defaultNumber = defaultNumber;
			this.defaultLogic = defaultLogic;
			this.defaultText = defaultText;
			this.dataEnum = dataEnum;
			this.enabledDisabledBy = enabledDisabledBy;
			this.guiNumber = guiNumber;
			this.guiLogic = guiLogic;
			this.guiText = guiText;
			this.isGui = isGui;
			this.readOnly = readOnly;
			this.labelShow = labelShow;
			this.ifcPropertySet = ifcPropertySet;
			this.ifcProperty = ifcProperty;
			this.width = width;
			this.height = height;
			this.ownerAlignment = ownerAlignment;
			this.guid = guid;
			this.dataUnitType = dataUnitType;
		}
		#endregion

		#region Properties

		public FieldCache CopiedCalculateFieldRef { get; set; }

		public object[] DataEnum
		{
			get
			{
				// Returns a fresh array, so callers cannot alter the stored list. It returns null if
				// dataEnum is null.
				return this.dataEnum?.ToArray();
			}
			set
			{
				// Both null counts as no change; one null and the other not counts as a change.
				if (this.dataEnum == null && value == null)
				{
					return;
				}

				var update = false;
				if (this.dataEnum == null && value != null)
				{
					update = true;
				}
				else if (this.dataEnum != null && value == null)
				{
					update = true;
				}
				else if (this.dataEnum != null && value != null)
				{
					if (this.dataEnum.Count != value.Length)
					{
						update = true;
					}
					else
					{
						for (var i = 0; i < this.dataEnum.Count; i++)
						{

							// A slot switching between a nested object[] and a plain value is a
							// change; two nested arrays are then compared with Equals, which for
							// arrays is reference equality, so equal contents in different arrays
							// still count as a change.
							if (this.dataEnum[i].GetType() == typeof(object[]) && value[i].GetType() != typeof(object[]))
							{
								update = true;
								break;
							}

							if (this.dataEnum[i].GetType() != typeof(object[]) && value[i].GetType() == typeof(object[]))
							{
								update = true;
								break;
							}

							if (!this.dataEnum[i].Equals(value[i]))
							{
								update = true;
								break;
							}

						}
					}
				}

				// Unlike the other setters, this one also raises a Notify for DataEnum after
				// marking the field changed.
				if (update)
				{
					this.dataEnum = value;
					this.HasChanged = true;
					this.Notify(() => this.DataEnum);
				}
			}
		}
		public IList<object> DataEnumCollection
		{
			get
			{
				// Non-combo fields get the plain copy of DataEnum.
				if (this.Type != FieldDataType.ComboBox)
				{
					return this.DataEnum;
				}

				// For these four styles an empty string is put first, so DataEnum {"A","B"} yields
				// {"", "A", "B"}; ComboBoxEditable and any other GuiNumber fall through to the
				// plain array.
				switch (this.guiNumber)
				{
					case (int)ComboBoxType.RadioButtonClassic:
					case (int)ComboBoxType.RadioButtonNoBorder:
					case (int)ComboBoxType.RadioButtonNoBorderHorizontal:
					case (int)ComboBoxType.ComboBoxClassic:
						// Vi behöver lägga till en extra "tomt" värde som första 
						// element i rullgardinslistan. Detta för att följa LON-regeln 
						// att ssom standardfält är det tomma värdet förifyllt i fältet.
						// Först när användaren ändrar värdet uppdateras fältet i databasen.

						// Lägg till ett "tomt" värde som första 
						// element i rullgardinslistan
						var enumList = new List<object> { string.Empty };
						enumList.AddRange(this.DataEnum);

						return enumList;
				}

				return this.DataEnum;
			}
		}
		public int DataUnitType
		{
			get
			{
				return this.dataUnitType;
			}

			set
			{
				if (this.dataUnitType == value)
				{
					return;
				}

				this.dataUnitType = value;
				this.HasChanged = true;
			}
		}
		public UnitTypes UnitType
		{
			get
			{
				// Only positive values defined in UnitTypes map through, so 0 or an undefined
				// number gives NotDefined.
				if (this.dataUnitType > 0 && Enum.IsDefined(typeof(UnitTypes), this.dataUnitType))
				{
					return (UnitTypes)this.dataUnitType;
				}

				return UnitTypes.NotDefined;
			}
		}
		public bool DefaultLogic
		{
			get
			{
				return this.defaultLogic;
			}

			set
			{
				if (this.defaultLogic == value)
				{
					return;
				}

				this.defaultLogic = value;
				this.HasChanged = true;
			}
		}
		public int DefaultNumber
		{
			get
			{
				return this.defaultNumber;
			}

			set
			{
				if (this.defaultNumber.Equals(value))
				{
					return;
				}

				this.defaultNumber = value;
				this.HasChanged = true;
			}
		}
		public string DefaultText
		{
			get
			{
				return this.defaultText;
			}

			set
			{
				if (this.defaultText == value)
				{
					return;
				}

				this.defaultText = value;
				this.HasChanged = true;
			}
		}

		/// <summary>
		/// Height is treated as a percentage only for Label and Memo fields whose GuiNumber is 1.
		/// </summary>
		public bool HeightIsPercentage => this.GuiNumber == 1 && (this.Type == FieldDataType.Label || this.Type == FieldDataType.Memo);

		public string Description
		{
			get
			{
				return this.description;
			}

			set
			{
				if (this.description == value)
				{
					return;
				}

				this.description = value;
				this.HasChanged = true;
			}
		}

		/// <summary>
		/// Joins the rule entries with no separator and appends this field's flag number, so
		/// {"3","2","1"} on flag "F" gives "321F"; a null or empty rule gives an empty string.
		/// </summary>
		public string EnabledDisabledById
		{
			get
			{
				if (this.enabledDisabledBy.IsNullOrEmpty())
				{
					return string.Empty;
				}

				var id = string.Join(string.Empty, this.enabledDisabledBy);
				return id + this.FlagNo;
			}
		}

		public string StringFormat { get; set; }

		public bool ValueIsLazyBound => true;

		/// <summary>
		/// Builds flag, group, element, field in the same order as No, so EnableDisableManager can
		/// look the result up among moved fields keyed by No; e.g. flag "F" with {"3","2","1"}
		/// gives "F123". It assumes the driving field is on this field's own flag, and it needs at
		/// least three entries.
		/// </summary>
		public string EnabledDisabledByNo
		{
			get
			{
				var flagNo = this.groupElement.Group.Flag.FlagNo;

				return flagNo + this.enabledDisabledBy[2] + this.enabledDisabledBy[1] + this.enabledDisabledBy[0];
			}
		}
		public string[] EnabledDisabledBy
		{
			get
			{
				return this.enabledDisabledBy;
			}

			set
			{
				// Entries are compared with ordinal string equality; the given array is stored by
				// reference and no Notify is raised.
				if (this.enabledDisabledBy == null && value == null)
				{
					return;
				}

				var update = false;
				if (this.enabledDisabledBy == null && value != null)
				{
					update = true;
				}
				else if (this.enabledDisabledBy != null && value == null)
				{
					update = true;
				}
				else if (this.enabledDisabledBy != null && value != null)
				{
					if (this.enabledDisabledBy.Length != value.Length)
					{
						update = true;
					}
					else
					{
						for (var i = 0; i < this.enabledDisabledBy.Length; i++)
						{
							if (this.enabledDisabledBy[i] != value[i])
							{
								update = true;
								break;
							}
						}
					}
				}

				if (update)
				{
					this.enabledDisabledBy = value;
					this.HasChanged = true;
				}
			}
		}
		public string FieldFlagName => this.FieldFlagNameWithoutDataTypeInfo;

		public string FieldFlagNameWithoutDataTypeInfo
		{
			get
			{
				// Blank or whitespace parts are dropped before joining, so an empty element label
				// gives "Flag - Group - Field" instead of a doubled separator.
				var param = new[] { this.groupElement.Group.Flag.Name, this.groupElement.Group.Label, this.groupElement.Label, this.Label };
				return string.Join(" - ", param.Where(s => !string.IsNullOrWhiteSpace(s)));
			}
		}
		public string FieldGroupName => this.FieldGroupNameWithoutDataTypeInfo;

		public string FieldGroupNameWithoutDataTypeInfo
		{
			get
			{
				var param = new[] { this.groupElement.Group.Label, this.groupElement.Label, this.Label };
				return string.Join(" - ", param.Where(s => !string.IsNullOrWhiteSpace(s)));
			}
		}

		public string GroupAndElementLabel
		{
			get
			{
				var param = new[] { this.groupElement.Group.Label, this.groupElement.Label };
				return string.Join(" - ", param.Where(s => !string.IsNullOrWhiteSpace(s)));
			}
		}
		public string FieldNo
		{
			get
			{
				return this.fieldNo;
			}

			set
			{
				if (this.fieldNo == value)
				{
					return;
				}

				this.fieldNo = value;
				this.HasChanged = true;
			}
		}

		/// <summary>
		/// These key parts are read from the parent chain on each call, so they all change once
		/// SetNewParent assigns a new group element.
		/// </summary>
		public string FlagNo => this.GroupElement.Group.Flag.FlagNo;

		public GroupElementCache GroupElement => this.groupElement;

		public string GroupElementNo => this.GroupElement.GroupElementNo;

		public string GroupNo => this.GroupElement.Group.GroupNo;

		public string Guid
		{
			get
			{
				return this.guid;
			}

			set
			{
				if (this.guid == value)
				{
					return;
				}

				this.guid = value;
				this.HasChanged = true;
			}
		}
		public bool GuiLogic
		{
			get
			{
				return this.guiLogic;
			}

			set
			{
				if (this.guiLogic == value)
				{
					return;
				}

				this.guiLogic = value;
				this.HasChanged = true;
			}
		}
		public int GuiNumber
		{
			get
			{
				return this.guiNumber;
			}

			set
			{
				if (this.guiNumber.Equals(value))
				{
					return;
				}

				// Vid inläsningen av kontrollträdet lagras ursprunglikt värde
				if (!this.IsNew && this.oldGuiNumber == 0)
				{
					// The capture happens only while oldGuiNumber is 0, so an original of 0 cannot
					// be kept: starting at 0, setting 2 stores 0, then setting 3 stores 2.
					this.oldGuiNumber = this.guiNumber;
				}

				this.guiNumber = value;
				this.HasChanged = true;
			}
		}

		public string GuiNumberForComboBox
		{
			get
			{
                // GetName returns null for numbers not defined in ComboBoxType, which this getter
                // passes on as null.
                var val = Enum.GetName(typeof(ComboBoxType), this.GuiNumber);

                if (val == null) return null;

				switch ((ComboBoxType)Enum.Parse(typeof(ComboBoxType), val))
				{
					case ComboBoxType.RadioButtonClassic:
						return Language.GetLang("LANG_RADIOGROUP_STYLE1");
					case ComboBoxType.RadioButtonNoBorder:
						return Language.GetLang("LANG_RADIOGROUP_STYLE2");
					case ComboBoxType.RadioButtonNoBorderHorizontal:
						return Language.GetLang("LANG_RADIOGROUP_STYLE3");
					case ComboBoxType.ComboBoxClassic:
						return Language.GetLang("LANG_RADIOGROUP_STYLE4_COMBOBOX");
					case ComboBoxType.ComboBoxEditable:
						return Language.GetLang("LANG_RADIOGROUP_STYLE4_COMBOBOX2");
				}
				return null;
			}

			set
			{
				// Null, empty or unmatched text leaves GuiNumber as it is; matches go through the
				// GuiNumber setter, so old-value capture and HasChanged still apply.
				if (string.IsNullOrEmpty(value))
				{
					return;
				}

				if (value.CultureEquals(Language.GetLang("LANG_RADIOGROUP_STYLE1")))
				{
					this.GuiNumber = (int)ComboBoxType.RadioButtonClassic;
				}
				else if (value.CultureEquals(Language.GetLang("LANG_RADIOGROUP_STYLE2")))
				{
					this.GuiNumber = (int)ComboBoxType.RadioButtonNoBorder;
				}
				else if (value.CultureEquals(Language.GetLang("LANG_RADIOGROUP_STYLE3")))
				{
					this.GuiNumber = (int)ComboBoxType.RadioButtonNoBorderHorizontal;
				}
				else if (value.CultureEquals(Language.GetLang("LANG_RADIOGROUP_STYLE4_COMBOBOX")))
				{
					this.GuiNumber = (int)ComboBoxType.ComboBoxClassic;
				}
				else if (value.CultureEquals(Language.GetLang("LANG_RADIOGROUP_STYLE4_COMBOBOX2")))
				{
					this.GuiNumber = (int)ComboBoxType.ComboBoxEditable;
				}
			}
		}

		public string GuiText
		{
			get
			{
				return this.guiText;
			}

			set
			{
				if (this.guiText == value)
				{
					return;
				}

				this.guiText = value;
				this.HasChanged = true;
			}
		}
		public int Height
		{
			get
			{
				return this.height;
			}

			set
			{
				if (this.height == value)
				{
					return;
				}

				this.height = value;
				this.HasChanged = true;
			}
		}
		public double PercentageHeight { get; set; }

		/// <summary>
		/// Orders the parts field, element, group, flag, the reverse of No: field "1", element "2",
		/// group "3", flag "F" give Id "123F" and No "F321".
		/// </summary>
		public string Id => this.fieldNo + this.GroupElementNo + this.GroupNo + this.FlagNo;

		public string IfcProperty
		{
			get
			{
				return this.ifcProperty;
			}

			set
			{
				if (this.ifcProperty == value)
				{
					return;
				}

				this.ifcProperty = value;
				this.HasChanged = true;
			}
		}
		public string IfcPropertySet
		{
			get
			{
				return this.ifcPropertySet;
			}

			set
			{
				if (this.ifcPropertySet == value)
				{
					return;
				}

				this.ifcPropertySet = value;
				this.HasChanged = true;
			}
		}
		public bool IsGui
		{
			get
			{
				return this.isGui;
			}

			set
			{
				if (this.isGui == value)
				{
					return;
				}

				this.isGui = value;
				this.HasChanged = true;
			}
		}

		public string LabelWithPostfix
		{
			get
			{
				// Falls back to the data type's label only when Label is null or empty.
				return !string.IsNullOrEmpty(this.Label) ? this.Label : FieldDataTypeHelper.GetFieldDataTypeLabelToAppend(this.Type);
			}
		}

		public int LabelShow
		{
			get
			{
				return this.labelShow;
			}

			set
			{
				if (this.labelShow == value)
				{
					return;
				}

				this.labelShow = value;
				this.HasChanged = true;
			}
		}

		public string LabelOrPostfix
		{
			get
			{
				// An empty label becomes a localized type name in parentheses, Label and Text
				// sharing the same text; any other type returns the empty label unchanged.
				var label = this.Label;
				if (string.IsNullOrEmpty(label))
				{
					string postfix;
					switch (this.Type)
					{
						case FieldDataType.ComboBox:
							{
								postfix = Language.GetLang("LANG_FIELDTYPES_R");
							} break;
						case FieldDataType.DateTime:
							{
								postfix = Language.GetLang("LANG_DATETIME");
							} break;
						case FieldDataType.YesNo:
							{
								postfix = Language.GetLang("LANG_YESNO");
							} break;
						case FieldDataType.Label:
							{
								postfix = Language.GetLang("LANG_FIELDTYPES_C");
							} break;
						case FieldDataType.Numeric:
							{
								postfix = Language.GetLang("LANG_FIELDTYPES_N");
							} break;
						case FieldDataType.Text:
							{
								postfix = Language.GetLang("LANG_FIELDTYPES_C");
							} break;
						default:
							{
								return label;
							}
					}

					return "(" + postfix + ")";
				}

				return label;
			}
		}

		public override string No => $"{this.groupElement.Group.Flag.FlagNo}{this.groupElement.Group.GroupNo}{this.groupElement.GroupElementNo}{this.fieldNo}";

		public object[] OldDataEnum
		{
			get
			{
				return this.oldDataEnum;
			}

			set
			{
				this.oldDataEnum = value;
			}
		}
		/// <summary>
		/// Read-only here; only the GuiNumber setter and ResetOldProperties write the backing
		/// field.
		/// </summary>
		public int OldGuiNumber => this.oldGuiNumber;

		public FieldDataType OldType
		{
			get
			{
				return this.oldType;
			}

			set
			{
				this.oldType = value;
			}
		}
		public int OwnerAlignment
		{
			get
			{
				return this.ownerAlignment;
			}

			set
			{
				if (this.ownerAlignment == value)
				{
					return;
				}

				this.ownerAlignment = value;
				this.HasChanged = true;
			}
		}

		public override DynDataCache Parent => this.groupElement;

		public bool ReadOnly
		{
			get
			{
				return this.readOnly;
			}

			set
			{
				if (this.readOnly == value)
				{
					return;
				}

				this.readOnly = value;
				this.HasChanged = true;
			}
		}
		public FieldDataType Type
		{
			get
			{
				return this.type;
			}

			set
			{
				if (this.type == value)
				{
					return;
				}

				// Vid inläsningen av kontrollträdet lagras ursprunglikt värde
				if (!this.IsNew && this.oldType == FieldDataType.None)
				{
					// Same one-time capture as GuiNumber, with FieldDataType.None as the
					// not-yet-captured marker.
					this.oldType = this.type;
				}

				this.type = value;
				this.HasChanged = true;
				// Each type change overwrites isGui directly, true only for PCBlock; HasChanged is
				// already set by the line above.
				this.isGui = this.type == FieldDataType.PCBlock;
			}
		}

		public int Width
		{
			get
			{
				return this.width;
			}

			set
			{
				if (this.width == value)
				{
					return;
				}

				this.width = value;
				this.HasChanged = true;
			}
		}

		public ICommand Command { get; set; }
		public string DisplayMemberPath { get; set; }

		// IButtonFieldDefinition
		public ButtonType ButtonType => (ButtonType) this.GuiNumber;
		public string ButtonLabel { get; set; }

		public ValueUpdateBehavior ValueUpdateBehavior { get; }
		#endregion

		#region Methods

		/// <summary>
		/// Both operators go through IsEqual so a null on either side is handled before Equals is
		/// called.
		/// </summary>
		public static bool operator ==(FieldCache left, FieldCache right)
		{
			return IsEqual(left, right);
		}

		public static bool operator !=(FieldCache left, FieldCache right)
		{
			return !IsEqual(left, right);
		}
		/// <summary>
		/// Fields are leaves, so the child operations below do nothing and CreateChild returns
		/// null.
		/// </summary>
		public override void AppendChild(DynDataCache child)
		{
			// Inte tillåtet för ett fält.
		}
		public override DynDataCache CopyCache(int copyIndex, EnableDisableManager manager)
		{
			// The parent group element creates the new field and the settings are then copied into
			// it, registering it with the manager when needed.
			var copyGroupElement = this.groupElement.CreateField();
			copyGroupElement.CopyFrom(this, manager);

			return copyGroupElement;
		}
		public override void CopyFrom(DynDataCache copyFrom, EnableDisableManager manager)
		{
			if (!(copyFrom is FieldCache))
			{
				// Only another FieldCache can be a copy source.
				throw new ArgumentException("FieldCache.CopyFrom() CopyFrom has invalid type: '" + copyFrom.GetType().Name + "'", "copyFrom");
			}

			var field = (FieldCache)copyFrom;
			// Copying through the setters marks the target changed for each differing value and
			// lets Type and GuiNumber capture old values on a loaded target; DataEnum arrives as a
			// fresh array while EnabledDisabledBy shares the source's array. Guid, IfcPropertySet
			// and IfcProperty are left as they were on the target.
			this.FieldNo = field.FieldNo;
			this.Description = field.Description;
			this.Type = field.Type;
			this.DefaultLogic = field.DefaultLogic;
			this.DefaultNumber = field.DefaultNumber;
			this.DefaultText = field.DefaultText;
			this.DataEnum = field.DataEnum;
			this.EnabledDisabledBy = field.EnabledDisabledBy;
			this.GuiLogic = field.GuiLogic;
			this.GuiNumber = field.GuiNumber;
			this.GuiText = field.GuiText;
			// Runs after Type, so the copied IsGui replaces the value the Type setter just
			// computed.
			this.IsGui = field.IsGui;
			this.ReadOnly = field.ReadOnly;
			this.Label = field.Label;
			this.LabelShow = field.LabelShow;
			this.Template = field.Template;
			this.Height = field.Height;
			this.Width = field.Width;
			this.OwnerAlignment = field.OwnerAlignment;
			this.DataUnitType = field.DataUnitType;

			if (manager != null)
			{
				// Placera kopian av fältet på listan med kopierade fält för att säkerställa att rätt regler tillämpas på kopian.
				if (this.Type == FieldDataType.YesNo || (field.EnabledDisabledBy != null && field.EnabledDisabledBy.Length != 0))
				{
					// Registered so that a later UpdateEnableDisabledByValues can point the copy's
					// rule at the copy of its driving field, keep the rule when the copy stays on
					// the same flag, or clear it.
					manager.NofityFieldWasCopied(field, this);
				}
			}
		}

		public override DynDataCache CreateChild()
		{
			// Inte tillåtet för ett fält.
			return null;
		}
		public override void PrintContent()
		{
		}
		public override void RemoveChild(DynDataCache child)
		{
			// Inte tillåtet för ett fält.
		}

		/// <summary>
		/// After clearing, the next Type or GuiNumber change on a loaded field captures a fresh
		/// original.
		/// </summary>
		public void ResetOldProperties()
		{
			this.oldDataEnum = null;
			this.oldGuiNumber = 0;
			this.oldType = FieldDataType.None;
		}
		/// <summary>
		/// The manager calls must come before the parent is replaced, because NotifyFieldWasMoved
		/// keys by No and both read the original flag. Within one flag the field itself is stored,
		/// so rules pointing at it get its new coordinates; across flags null is stored and those
		/// rules are cleared. The new parent then assigns an available field number, which may set
		/// HasChanged, and a MovedField record with the old parent and number replaces
		/// manager.MovedDynDataCache.
		/// </summary>
		public override void SetNewParent(DynDataCache newParent, EnableDisableManager manager)
		{
			var originalParent = this.groupElement;
			var originalFieldNo = this.fieldNo;
			var newParentGroupElement = (GroupElementCache)newParent;
			var changedFlag = originalParent.Group.Flag.FlagNo != newParentGroupElement.Group.Flag.FlagNo;

			manager.NotifyFieldWasMoved(this, changedFlag);
			manager.NotifyFlagWasChanged(originalParent.Group.Flag);

			if (changedFlag)
			{
				manager.NotifyFlagWasChanged(newParentGroupElement.Group.Flag);
			}

			// Tilldela ny parent
			this.groupElement = newParentGroupElement;

			this.FieldNo = this.groupElement.GetAvailableFieldNo(this);

			manager.MovedDynDataCache = new MovedField(this, originalParent, this.groupElement, originalFieldNo, manager.FieldTableName);
		}
		public override void SortChildren()
		{
			// Inte tillåtet för ett fält.
		}

	    public override int GetHashCode()
	    {
			// The hash follows the current key, so it changes whenever FieldNo changes or
			// SetNewParent moves the field.
			return HashCodeHelper.Generate(this.FieldNo, this.GroupElementNo, this.GroupNo, this.FlagNo);
	    }

		public override bool Equals(object obj)
		{
			return this.Equals(obj as FieldCache);
		}

		private static bool IsEqual(FieldCache left, FieldCache right)
		{
			// A null left operand equals only a null right operand.
			return ReferenceEquals(left, null) ? ReferenceEquals(right, null) : left.Equals(right);
		}

		public bool Equals(FieldCache other)
		{
			if (ReferenceEquals(other, null))
			{
				return false;
			}

			// Key parts are compared with ordinal string equality; the same instance
			// short-circuits to true.
			return ReferenceEquals(this, other) || (this.FieldNo == other.FieldNo && this.GroupElementNo == other.GroupElementNo && this.GroupNo == other.GroupNo && this.FlagNo == other.FlagNo);
		}

		#endregion
	}
}
