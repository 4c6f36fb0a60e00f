/*
 * Holds the editable settings of one field that belongs to a group element, which in turn belongs
 * to a group and a flag. Most setters compare the new value with the stored one and set the
 * inherited lHasChanged only on a real change. The Type and GuiNum setters also remember the first
 * earlier value of an already-loaded field in OldType and OldGuiNum. Copying runs CopyCache, then
 * the group element's NewField, then CopyFrom, which registers the copy with the
 * DynamicCacheManager's enable/disable bookkeeping. SetNewParent moves the field's database row to
 * another group element and renumbers the field when its number is already taken there. Delete
 * clears calculation links that sibling fields hold to this field.
 */
using Torvoza.Galtenix.Language;
using System;
using System.Runtime.InteropServices;
using VulcanRTFuncs;
using Library;

namespace Torvoza.Galtenix.Classes
{
    [StructLayout(LayoutKind.Auto, CharSet=CharSet.Auto)]
    public class FieldCache : WindowCacheObject
    {
        /// <summary>
        /// Backing store for CopiedCalculateFieldRef; it is read and written only through that
        /// property and is not part of change tracking or CopyFrom.
        /// </summary>
        private FieldCache fb;
        protected double nDefaultNum;
        /// <summary>
        /// Numeric GUI style; GuiNumForComboBox gives a label for 1, 2, 3, 4 and 6, and 0 is what
        /// an empty combo box selection stores.
        /// </summary>
        protected double nGuiNum;
        /// <summary>
        /// Earlier GuiNum value captured by the GuiNum setter the first time a loaded field's style
        /// changes; stays 0 until then.
        /// </summary>
        protected double nOldGuiNum;
        protected uint nOwnerAlignment;
        protected bool lDefaultLogic;
        protected bool lGuiLogic;
        protected bool lIsGui;
        protected bool lReadOnly;
        /// <summary>
        /// Vulcan array, read element-wise as positions 1..ALen mapped to zero-based __GetElement
        /// indices.
        /// </summary>
        protected Vulcan.__Array aDataEnum;
        protected Vulcan.__Array aOriginalDataEnum;
        /// <summary>
        /// When filled, CopyFrom reads entries 0, 1 and 2, so a non-empty array must hold at least
        /// three strings.
        /// </summary>
        private string[] aDisabledBy;
        /// <summary>
        /// Parent link; FlagNo, GroupNo, GroupElementNo, No, the name builders and Delete all walk
        /// through it, so it must be set before any of them run.
        /// </summary>
        protected GroupElementCache oGroupElementCache;

        /// <summary>
        /// Holds the FieldNo of another field in the same group element; Delete on that field
        /// compares against this value and clears it.
        /// </summary>
        public virtual string CalculateField
        {
            get
            {
                string a = cCalculateField;
                return a;
            }
            set
            {
                bool flag;
                // The assignment happens only when StrEquals reports a difference, so writing the
                // same text again leaves lHasChanged untouched.
                flag = (Library.Functions.StrEquals(value, cCalculateField) ? false : true);
                if (flag)
                {
                    lHasChanged = true;
                    cCalculateField = value;
                }
            }
        }

        public virtual string DefaultChar
        {
            get
            {
                string a = cDefaultChar;
                return a;
            }
            set
            {
                bool flag;
                flag = (Library.Functions.StrEquals(value, cDefaultChar) ? false : true);
                if (flag)
                {
                    lHasChanged = true;
                    cDefaultChar = value;
                }
            }
        }

        /// <summary>
        /// Runs the base deletion first, then scans every field of the owning group element and
        /// unlinks those whose CalculateField points at this field's number.
        /// </summary>
        public override void Delete()
        {
            base.Delete();
            Vulcan.__Array aFields;
            aFields = oGroupElementCache.Fields;
            bool flag;
            // No fields in the group element means nothing can refer to this one.
            flag = VulcanRTFuncs.Functions.Empty(aFields);
            if (flag)
            {
                return;
            }
            // Positions run 1..ALen as in Vulcan arrays; the element is fetched at i - 1.
            for (int i = 1; i <= checked((int)VulcanRTFuncs.Functions.ALen(aFields)); i = checked(i + 1))
            {
                FieldCache oField;
                // The cast requires each element of Fields to be a FieldCache; anything else
                // throws InvalidCastException.
                oField = (FieldCache)Vulcan.__Usual.ToObject(aFields.__GetElement(checked(i - 1)));
                // String == is ordinal here, so "10" and "010" count as different field numbers.
                if (oField.CalculateField != null && oField.CalculateField == FieldNo)
                {
                    // Both go through the setters, so each unlinked sibling is marked changed; the
                    // function is cleared together with the field it calculated from.
                    oField.CalculateField = "";
                    oField.CalculateFunction = "";
                }
            }
        }

        /// <summary>
        /// Plain reference slot with no change tracking; setting it does not mark the field
        /// changed.
        /// </summary>
        public virtual FieldCache CopiedCalculateFieldRef
        {
            get
            {
                FieldCache a = fb;
                return a;
            }
            set
            {
                fb = value;
            }
        }

        /// <summary>
        /// All string settings start as "" rather than null; the full constructor can still
        /// overwrite them with null.
        /// </summary>
        protected string cFieldNo = "";
        protected string cDescription = "";
        protected string cType = "";
        protected string cOldType = "";
        protected string cDefaultChar = "";
        protected string cGuiChar = "";
        protected string cTemplate = "";
        protected string cIfcProperty = "";
        protected string cIfcPropertySet = "";
        protected string cCalculateFunction = "";
        protected string cCalculateField = "";
        protected string cGUID = "";
        protected int nlabelShow;
        protected int nWidth;
        protected int nHeight;
        protected int nDataType;
        /// <summary>
        /// Label display setting; like the other int settings, an equal value leaves lHasChanged as
        /// it was.
        /// </summary>
        public virtual int LabelShow
        {
            get
            {
                int a = nlabelShow;
                return a;
            }
            set
            {
                bool flag;
                flag = ((value == nlabelShow) ? false : true);
                if (flag)
                {
                    lHasChanged = true;
                    nlabelShow = value;
                }
            }
        }

        public virtual string CalculateFunction
        {
            get
            {
                string a = cCalculateFunction;
                return a;
            }
            set
            {
                bool flag;
                flag = (Library.Functions.StrEquals(value, cCalculateFunction) ? false : true);
                if (flag)
                {
                    lHasChanged = true;
                    cCalculateFunction = value;
                }
            }
        }

        /// <summary>
        /// Maps the numeric style to a localized text. Example: nGuiNum 6.0 returns the text for
        /// LANG_RADIOGROUP_STYLE4_COMBOBOX2; 0, 5 or any other value returns "".
        /// </summary>
        public virtual string GuiNumForComboBox
        {
            get
            {
                string a;
                bool flag;
                // Exact double comparison; the values are whole numbers set through the setter
                // below, so a value such as 1.0000001 would match no style.
                flag = (nGuiNum == 1.0);
                if (flag)
                {
                    a = Language.Language.GetLang("LANG_RADIOGROUP_STYLE1");
                    return a;
                }
                bool flag2;
                flag2 = (nGuiNum == 2.0);
                if (flag2)
                {
                    a = Language.Language.GetLang("LANG_RADIOGROUP_STYLE2");
                    return a;
                }
                bool flag3;
                flag3 = (nGuiNum == 3.0);
                if (flag3)
                {
                    a = Language.Language.GetLang("LANG_RADIOGROUP_STYLE3");
                    return a;
                }
                bool flag4;
                flag4 = (nGuiNum == 4.0);
                if (flag4)
                {
                    a = Language.Language.GetLang("LANG_RADIOGROUP_STYLE4_COMBOBOX");
                    return a;
                }
                bool flag5;
                flag5 = (nGuiNum == 6.0);
                if (flag5)
                {
                    a = Language.Language.GetLang("LANG_RADIOGROUP_STYLE4_COMBOBOX2");
                    return a;
                }
                a = "";
                return a;
            }
            // Reverse mapping of the getter, assigning through the GuiNum property so change
            // tracking and the OldGuiNum capture apply. Empty text stores 0; text that matches no
            // localized style leaves GuiNum as it is.
            set
            {
                bool flag;
                flag = VulcanRTFuncs.Functions.Empty(value);
                if (flag)
                {
                    GuiNum = 0.0;
                    return;
                }
                bool flag2;
                // The comparison is against the current language's text, so a value saved under
                // another language matches nothing and changes nothing.
                flag2 = (value == Language.Language.GetLang("LANG_RADIOGROUP_STYLE1"));
                if (flag2)
                {
                    GuiNum = 1.0;
                    return;
                }
                bool flag3;
                flag3 = (value == Language.Language.GetLang("LANG_RADIOGROUP_STYLE2"));
                if (flag3)
                {
                    GuiNum = 2.0;
                    return;
                }
                bool flag4;
                flag4 = (value == Language.Language.GetLang("LANG_RADIOGROUP_STYLE3"));
                if (flag4)
                {
                    GuiNum = 3.0;
                    return;
                }
                bool flag5;
                flag5 = (value == Language.Language.GetLang("LANG_RADIOGROUP_STYLE4_COMBOBOX"));
                if (flag5)
                {
                    GuiNum = 4.0;
                    return;
                }
                bool flag6;
                flag6 = (value == Language.Language.GetLang("LANG_RADIOGROUP_STYLE4_COMBOBOX2"));
                if (flag6)
                {
                    GuiNum = 6.0;
                    return;
                }
            }
        }

        public virtual bool IsGui
        {
            get
            {
                bool a = lIsGui;
                return a;
            }
            set
            {
                bool flag;
                flag = ((value == lIsGui) ? false : true);
                if (flag)
                {
                    lHasChanged = true;
                    lIsGui = value;
                }
            }
        }

        /// <summary>
        /// Asks the owning group element for a new field and fills it from this one; the result is
        /// returned as the base type.
        /// </summary>
        public override WindowCacheObject CopyCache(uint nCopyIndex, DynamicCacheManager oManager)
        {
            WindowCacheObject a;
            FieldCache oCopy;
            oCopy = oGroupElementCache.NewField();
            oCopy.CopyFrom(this, oManager);
            a = oCopy;
            return a;
        }

        /// <summary>
        /// Copies settings straight into the backing fields, bypassing the setters, so the copy is
        /// not marked changed and OldType and OldGuiNum are not captured. FieldNo, GUID, position,
        /// the Ifc property values and OriginalDataEnum are not copied.
        /// </summary>
        public override void CopyFrom(WindowCacheObject oCache, DynamicCacheManager oManager)
        {
            bool flag;
            // The check is by the class name "FIELDCACHE"; any other object only produces a debug
            // message and leaves this field unchanged.
            flag = !VulcanRTFuncs.Functions.IsInstanceOfUsual((object)oCache, "FIELDCACHE");
            if (flag)
            {
                Library.Functions.DebugOutput(new Vulcan.__Usual[]
                {
                    "ERROR: empty field - unable to copy from"
                });
                return;
            }
            FieldCache oField;
            oField = (FieldCache)oCache;
            cDescription = oField.Description;
            cType = oField.Type;
            nDefaultNum = oField.DefaultNum;
            lDefaultLogic = oField.DefaultLogic;
            cDefaultChar = oField.DefaultChar;
            // AClone gives the copy its own array, so later edits to one field's enumeration do
            // not appear in the other.
            aDataEnum = VulcanRTFuncs.Functions.AClone(oField.DataEnum);
            bool flag2;
            if (oField.DisabledBy != null)
            {
                flag2 = (oField.DisabledBy.Length > 0);
            }
            else
            {
                flag2 = false;
            }
            // When the source has no DisabledBy entries, this field keeps whatever aDisabledBy
            // already held.
            if (flag2)
            {
                // Only the first three entries are copied, whatever the source length.
                aDisabledBy = new string[]
                {
                    oField.DisabledBy[0],
                    oField.DisabledBy[1],
                    oField.DisabledBy[2]
                };
            }
            nGuiNum = oField.GuiNum;
            lGuiLogic = oField.GuiLogic;
            cGuiChar = oField.GuiChar;
            lIsGui = oField.IsGui;
            lReadOnly = oField.ReadOnly;
            cLabel = oField.Label;
            nlabelShow = oField.LabelShow;
            cTemplate = oField.Template;
            cCalculateField = oField.CalculateField;
            cCalculateFunction = oField.CalculateFunction;
            nWidth = oField.Width;
            nHeight = oField.Height;
            nOwnerAlignment = oField.OwnerAlignment;
            nDataType = oField.DataType;
            // For type "l" the source's flag, group, group element and field numbers are handed to
            // the manager together with this copy.
            if (cType == "l")
            {
                oManager.AddEnableDisableIdPair(oField.FlagNo, oField.GroupNo, oField.GroupElementNo, oField.FieldNo, this);
            }
            bool flag4;
            // Reads this field's own aDisabledBy, which may have been filled just above or may be
            // left over from before the copy.
            if (!VulcanRTFuncs.Functions.Empty((object)aDisabledBy))
            {
                flag4 = (aDisabledBy.Length > 0);
            }
            else
            {
                flag4 = false;
            }
            if (flag4)
            {
                // Registered under the source field's flag number.
                oManager.AddEnableDisableElement(oField.FlagNo, this);
            }
        }

        public virtual Vulcan.__Array DataEnum
        {
            get
            {
                Vulcan.__Array a = aDataEnum;
                return a;
            }
            // Decides whether the new array differs before storing it. Cases in order: emptiness
            // differs gives changed; both empty gives unchanged; different lengths gives changed;
            // otherwise elements are compared one by one. Example: old {"A","B"} and new {"A","C"}
            // have equal length, so the loop reaches position 2, finds "C" differs from "B" and
            // marks the field changed.
            set
            {
                bool lChanged;
                lChanged = false;
                bool lValueEmpty;
                lValueEmpty = VulcanRTFuncs.Functions.Empty(value);
                bool lDataEnumEmpty;
                lDataEnumEmpty = VulcanRTFuncs.Functions.Empty(aDataEnum);
                // Emptiness is judged by Vulcan Empty, so a null array and an array with no
                // elements both count as empty.
                if (lValueEmpty != lDataEnumEmpty)
                {
                    lChanged = true;
                }
                else if (lValueEmpty && lDataEnumEmpty)
                {
                    lChanged = false;
                }
                else if (VulcanRTFuncs.Functions.ALen(value) != VulcanRTFuncs.Functions.ALen(aDataEnum))
                {
                    lChanged = true;
                }
                else
                {
                    uint nLen;
                    nLen = VulcanRTFuncs.Functions.ALen(value);
                    for (uint nElement = 1u; nElement <= nLen; nElement = checked(nElement + 1u))
                    {
                        int nIndex;
                        nIndex = checked((int)nElement - 1);
                        bool lNewIsArray;
                        lNewIsArray = VulcanRTFuncs.Functions.IsArray(value.__GetElement(nIndex));
                        bool lOldIsArray;
                        lOldIsArray = VulcanRTFuncs.Functions.IsArray(aDataEnum.__GetElement(nIndex));
                        // An array element against a non-array element counts as a change before
                        // any value comparison is tried.
                        if (lNewIsArray != lOldIsArray)
                        {
                            lChanged = true;
                            break;
                        }
                        // __InexactNotEquals follows Vulcan's inexact comparison rules rather than
                        // C# equality.
                        if (Vulcan.__Usual.__InexactNotEquals(value.__GetElement(nIndex), aDataEnum.__GetElement(nIndex)))
                        {
                            lChanged = true;
                            break;
                        }
                    }
                }
                if (!lChanged)
                {
                    return;
                }
                lHasChanged = true;
                // Stores the caller's array itself, unlike CopyFrom which stores a clone, so later
                // edits to that array bypass change detection.
                aDataEnum = value;
            }
        }

        public virtual object[] DataEnumAsArray
        {
            get
            {
                object[] a = Library.Functions.ToDotNetArray(aDataEnum);
                return a;
            }
        }

        /// <summary>
        /// Plain storage with no change tracking, separate from DataEnum.
        /// </summary>
        public virtual Vulcan.__Array OriginalDataEnum
        {
            get
            {
                Vulcan.__Array a = aOriginalDataEnum;
                return a;
            }
            set
            {
                aOriginalDataEnum = value;
            }
        }

        public virtual GroupElementCache GroupElement
        {
            get
            {
                GroupElementCache a = oGroupElementCache;
                return a;
            }
        }

        /// <summary>
        /// Hides the base Debug with new and ignores its arguments; it prints only the field type.
        /// </summary>
        public new virtual void Debug(params Vulcan.__Usual[] arguments)
        {
            global::VulcanRTFuncs.Functions.QOut("         - Type: " + cType);
        }

        public virtual bool DefaultLogic
        {
            get
            {
                bool a = lDefaultLogic;
                return a;
            }
            set
            {
                bool flag;
                flag = ((value == lDefaultLogic) ? false : true);
                if (flag)
                {
                    lHasChanged = true;
                    lDefaultLogic = value;
                }
            }
        }

        /// <summary>
        /// Exact double equality decides whether the field counts as changed.
        /// </summary>
        public virtual double DefaultNum
        {
            get
            {
                double a = nDefaultNum;
                return a;
            }
            set
            {
                bool flag;
                flag = ((value == nDefaultNum) ? false : true);
                if (flag)
                {
                    lHasChanged = true;
                    nDefaultNum = value;
                }
            }
        }

        public virtual bool GuiLogic
        {
            get
            {
                bool a = lGuiLogic;
                return a;
            }
            set
            {
                bool flag;
                flag = ((value == lGuiLogic) ? false : true);
                if (flag)
                {
                    lHasChanged = true;
                    lGuiLogic = value;
                }
            }
        }

        public virtual string Description
        {
            get
            {
                string a = cDescription;
                return a;
            }
            set
            {
                bool flag;
                flag = (Library.Functions.StrEquals(value, cDescription) ? false : true);
                if (flag)
                {
                    lHasChanged = true;
                    cDescription = value;
                }
            }
        }

        /// <summary>
        /// Joins the flag name, group label, group element label and field label with "-" through
        /// Array2String3, walking the parent chain from group element to group to flag.
        /// </summary>
        public virtual string FieldGroupFlagName
        {
            get
            {
                string a;
                GroupElementCache oGroupElement;
                oGroupElement = oGroupElementCache;
                GroupCache oGroup;
                oGroup = oGroupElement.Group;
                FlagCache oFlag;
                oFlag = oGroup.Flag;
                a = Library.Functions.Array2String3(new Vulcan.__Array(new Vulcan.__Usual[]
                {
                    oFlag.Name,
                    oGroup.Label,
                    oGroupElement.Label,
                    cLabel
                }), "-");
                return a;
            }
        }

        public virtual string GUID
        {
            get
            {
                string a = cGUID;
                return a;
            }
            set
            {
                bool flag;
                flag = (Library.Functions.StrEquals(value, cGUID) ? false : true);
                if (flag)
                {
                    lHasChanged = true;
                    cGUID = value;
                }
            }
        }

        /// <summary>
        /// Null and zero-length arrays both count as "not filled", so swapping one for the other is
        /// not a change and the stored value is kept.
        /// </summary>
        public virtual string[] DisabledBy
        {
            get
            {
                string[] a = aDisabledBy;
                return a;
            }
            set
            {
                bool lChanged;
                lChanged = false;
                bool lValueFilled;
                lValueFilled = (value != null && value.Length > 0);
                bool lDisabledByFilled;
                lDisabledByFilled = (aDisabledBy != null && aDisabledBy.Length > 0);
                if (lValueFilled != lDisabledByFilled)
                {
                    lChanged = true;
                }
                else if (value != null && aDisabledBy != null)
                {
                    if (value.Length != aDisabledBy.Length)
                    {
                        lChanged = true;
                    }
                    else
                    {
                        // Element-wise ordinal comparison. Example: old {"1","2","3"} and new
                        // {"1","2","4"} stop at the third entry and mark the field changed.
                        for (int i = 1; i <= value.Length; i = checked(i + 1))
                        {
                            if (value[checked(i - 1)] != aDisabledBy[checked(i - 1)])
                            {
                                lChanged = true;
                                break;
                            }
                        }
                    }
                }
                if (!lChanged)
                {
                    return;
                }
                lHasChanged = true;
                aDisabledBy = value;
            }
        }

        /// <summary>
        /// Builds a readable name from the non-empty group label, group element label and field
        /// label, each followed by " - ". Example: group "Walls", an empty element label and label
        /// "Height" give "Walls - Height - " before the trailing part is cut off.
        /// </summary>
        public virtual string FieldGroupName
        {
            get
            {
                string a;
                GroupElementCache oGroupElement;
                oGroupElement = oGroupElementCache;
                GroupCache oGroup;
                oGroup = oGroupElement.Group;
                string result;
                result = "";
                bool flag;
                flag = !VulcanRTFuncs.Functions.Empty(oGroup.Label);
                if (flag)
                {
                    result += oGroup.Label + " - ";
                }
                bool flag2;
                flag2 = !VulcanRTFuncs.Functions.Empty(oGroupElement.Label);
                if (flag2)
                {
                    result += oGroupElement.Label + " - ";
                }
                bool flag3;
                flag3 = !VulcanRTFuncs.Functions.Empty(cLabel);
                if (flag3)
                {
                    result += cLabel + " - ";
                }
                else
                {
                    bool flag4;
                    flag4 = (Type == "N");
                    if (flag4)
                    {
                        result = result + "(" + Language.Language.GetLang("LANG_FIELDTYPES_N") + ") - ";
                    }
                    else
                    {
                        bool flag5;
                        flag5 = (Type == "P");
                        if (flag5)
                        {
                            result = result + "(" + Language.Language.GetLang("LANG_FIELDTYPES_P") + ") - ";
                        }
                    }
                }
                bool flag6;
                // Type "l" always gets the yes/no marker, whether or not a label was added.
                flag6 = VulcanRTFuncs.Functions.__StringEquals(Type, "l");
                if (flag6)
                {
                    result = result + "(" + Language.Language.GetLang("LANG_YESNO") + ") - ";
                }
                bool flag7;
                // Every piece appended above is at least three characters long, so a length under
                // 3 means nothing was appended and "" is returned.
                flag7 = (VulcanRTFuncs.Functions.Len(result) < 3u);
                if (flag7)
                {
                    a = result;
                    return a;
                }
                // SubStr is asked for all but the last two characters starting at position 0,
                // which cuts off the final separator.
                a = VulcanRTFuncs.Functions.SubStr(new Vulcan.__Usual[]
                {
                    result,
                    0,
                    checked(VulcanRTFuncs.Functions.Len(result) - 2u)
                });
                return a;
            }
        }

        /// <summary>
        /// Minimal constructor that sets only the parent; strings keep their "" defaults and
        /// numbers and flags stay 0 and false.
        /// </summary>
        public FieldCache(GroupElementCache oGroupElementCache) : base(new Vulcan.__Usual[0])
        {
            this.oGroupElementCache = oGroupElementCache;
        }

        /// <summary>
        /// Assigns every value directly, bypassing the setters, so a freshly built field is not
        /// marked changed. cLabel and nPosition are inherited fields. The arrays are stored by
        /// reference.
        /// </summary>
        public FieldCache(GroupElementCache oGroupElementCache, string cFieldNo, string cDescription, string cType, double nDefaultNum, Vulcan.__Usual lDefaultLogic, string cDefaultChar, Vulcan.__Array aDataEnum, string[] aDisabledBy, double nGuiNum, bool lGuiLogic, string cGuiChar, bool lIsGui, bool lReadOnly, string cLabel, int nPosition, int nlabelShow, string cTemplate, string cCalculateFunc, string cCalculateField, string cIfcPropertySet, string cIfcProperty, int nWidth, int nHeight, uint nOwnerAlignment, string cGuid, int nDataType) : base(new Vulcan.__Usual[0])
        {
            this.oGroupElementCache = oGroupElementCache;
            this.cFieldNo = cFieldNo;
            this.cDescription = cDescription;
            this.cType = cType;
            this.nDefaultNum = nDefaultNum;
            // Explicit conversion of a Vulcan __Usual to bool; the argument must hold a logical
            // value for this to succeed.
            this.lDefaultLogic = ((bool)lDefaultLogic);
            this.cDefaultChar = cDefaultChar;
            this.aDataEnum = aDataEnum;
            this.aDisabledBy = aDisabledBy;
            this.nGuiNum = nGuiNum;
            this.lGuiLogic = lGuiLogic;
            this.cGuiChar = cGuiChar;
            this.lIsGui = lIsGui;
            this.lReadOnly = lReadOnly;
            this.cLabel = cLabel;
            this.nPosition = nPosition;
            this.nlabelShow = nlabelShow;
            this.cTemplate = cTemplate;
            this.cCalculateField = cCalculateField;
            this.cCalculateFunction = cCalculateFunc;
            this.cIfcPropertySet = cIfcPropertySet;
            this.cIfcProperty = cIfcProperty;
            this.nWidth = nWidth;
            this.nHeight = nHeight;
            this.nOwnerAlignment = nOwnerAlignment;
            this.cGUID = cGuid;
            this.nDataType = nDataType;
        }

        /// <summary>
        /// Returns the label when it is not empty; otherwise returns the localized type in
        /// parentheses, or the empty label for a type not listed. The locals cLabel and cType hide
        /// the fields of the same names, so the field type is read through the Type property.
        /// </summary>
        public virtual string LabelWithPostfix
        {
            get
            {
                string a;
                string cLabel;
                cLabel = "";
                string cType;
                cType = "";
                cLabel = Label;
                bool flag;
                flag = VulcanRTFuncs.Functions.Empty(cLabel);
                if (flag)
                {
                    if (Type == "l")
                    {
                        cType = Language.Language.GetLang("LANG_YESNO");
                    }
                    else if (Type == "N")
                    {
                        cType = Language.Language.GetLang("LANG_FIELDTYPES_N");
                    }
                    else if (Type == "C" || Type == "D")
                    {
                        cType = Language.Language.GetLang("LANG_FIELDTYPES_C");
                    }
                    else if (Type == "R")
                    {
                        cType = Language.Language.GetLang("LANG_FIELDTYPES_R");
                    }
                    else if (Type == "P")
                    {
                        cType = Language.Language.GetLang("LANG_DATETIME");
                    }
                    else
                    {
                        a = cLabel;
                        return a;
                    }
                    cLabel = "(" + cType + ")";
                }
                a = cLabel;
                return a;
            }
        }

        /// <summary>
        /// Setter writes without change tracking and without touching the database; SetNewParent
        /// renumbers through the backing field.
        /// </summary>
        public virtual string FieldNo
        {
            get
            {
                string a = cFieldNo;
                return a;
            }
            set
            {
                cFieldNo = value;
            }
        }

        /// <summary>
        /// Walks from the group element to its group and flag; every link must be non-null.
        /// </summary>
        public virtual string FlagNo
        {
            get
            {
                string a = oGroupElementCache.Group.Flag.FlagNo;
                return a;
            }
        }

        /// <summary>
        /// Appends the localized type in parentheses to the label. Type codes are case-sensitive,
        /// so "d" and "D" map to different texts. Example: label "Length" with type "N" gives
        /// "Length (" plus the LANG_FIELDTYPES_N text plus ")"; an unknown type gives "" rather
        /// than the bare label.
        /// </summary>
        public virtual string LabelAndType
        {
            get
            {
                string a;
                bool flag;
                flag = (Type == "l");
                if (flag)
                {
                    a = Label + " (" + Language.Language.GetLang("LANG_FIELDTYPES_L") + ")";
                    return a;
                }
                bool flag2;
                flag2 = (Type == "d");
                if (flag2)
                {
                    a = Label + " (" + Language.Language.GetLang("LANG_FIELDTYPES_D_SMALL") + ")";
                    return a;
                }
                bool flag3;
                flag3 = (Type == "N");
                if (flag3)
                {
                    a = Label + " (" + Language.Language.GetLang("LANG_FIELDTYPES_N") + ")";
                    return a;
                }
                bool flag4;
                flag4 = (Type == "D");
                if (flag4)
                {
                    a = Label + " (" + Language.Language.GetLang("LANG_FIELDTYPES_D") + ")";
                    return a;
                }
                bool flag5;
                flag5 = (Type == "C");
                if (flag5)
                {
                    a = Label + " (" + Language.Language.GetLang("LANG_FIELDTYPES_C") + ")";
                    return a;
                }
                bool flag6;
                flag6 = (Type == "X");
                if (flag6)
                {
                    a = Label + " (" + Language.Language.GetLang("LANG_FIELDTYPES_X") + ")";
                    return a;
                }
                bool flag7;
                flag7 = (Type == "R");
                if (flag7)
                {
                    a = Label + " (" + Language.Language.GetLang("LANG_FIELDTYPES_R") + ")";
                    return a;
                }
                bool flag8;
                flag8 = (Type == "B");
                if (flag8)
                {
                    a = Label + " (" + Language.Language.GetLang("LANG_FIELDTYPES_B") + ")";
                    return a;
                }
                bool flag9;
                flag9 = (Type == "P");
                if (flag9)
                {
                    a = Label + " (" + Language.Language.GetLang("LANG_FIELDTYPES_P") + ")";
                    return a;
                }
                a = "";
                return a;
            }
        }

        public virtual string GroupElementNo
        {
            get
            {
                string a = oGroupElementCache.GroupElementNo;
                return a;
            }
        }

        public virtual string GroupNo
        {
            get
            {
                string a = oGroupElementCache.Group.GroupNo;
                return a;
            }
        }

        public virtual string GuiChar
        {
            get
            {
                string a = cGuiChar;
                return a;
            }
            set
            {
                bool flag;
                flag = (Library.Functions.StrEquals(value, cGuiChar) ? false : true);
                if (flag)
                {
                    lHasChanged = true;
                    cGuiChar = value;
                }
            }
        }

        public virtual string IfcProperty
        {
            get
            {
                string a = cIfcProperty;
                return a;
            }
            set
            {
                bool flag;
                flag = (Library.Functions.StrEquals(value, cIfcProperty) ? false : true);
                if (flag)
                {
                    lHasChanged = true;
                    cIfcProperty = value;
                }
            }
        }

        /// <summary>
        /// Plain storage; the GuiNum setter fills it automatically, and this setter lets callers
        /// reset or replace it without marking the field changed.
        /// </summary>
        public virtual double OldGuiNum
        {
            get
            {
                double a = nOldGuiNum;
                return a;
            }
            set
            {
                nOldGuiNum = value;
            }
        }

        public virtual double GuiNum
        {
            get
            {
                double a = nGuiNum;
                return a;
            }
            // On a real change of a field that is not new, the earlier value is saved once into
            // nOldGuiNum. Example: a loaded field goes from 2 to 4 and then to 6; OldGuiNum
            // becomes 2 and stays 2. Because 0 counts as empty, a field whose earlier value was 0
            // captures again on its next change.
            set
            {
                bool flag;
                flag = ((value == nGuiNum) ? false : true);
                if (flag)
                {
                    lHasChanged = true;
                    bool flag2;
                    bool flag3;
                    flag2 = !lNew;
                    if (flag2)
                    {
                        // Vulcan Empty treats 0.0 as empty, so the capture happens only while
                        // nothing other than 0 has been stored.
                        flag3 = VulcanRTFuncs.Functions.Empty(nOldGuiNum);
                    }
                    else
                    {
                        flag3 = false;
                    }
                    if (flag3)
                    {
                        nOldGuiNum = nGuiNum;
                    }
                    nGuiNum = value;
                }
            }
        }

        public virtual uint OwnerAlignment
        {
            get
            {
                uint a = nOwnerAlignment;
                return a;
            }
            set
            {
                bool flag;
                flag = ((value == nOwnerAlignment) ? false : true);
                if (flag)
                {
                    lHasChanged = true;
                    nOwnerAlignment = value;
                }
            }
        }

        public virtual int Height
        {
            get
            {
                int a = nHeight;
                return a;
            }
            set
            {
                bool flag;
                flag = ((value == nHeight) ? false : true);
                if (flag)
                {
                    lHasChanged = true;
                    nHeight = value;
                }
            }
        }

        public virtual string IfcPropertySet
        {
            get
            {
                string a = cIfcPropertySet;
                return a;
            }
            set
            {
                bool flag;
                flag = (Library.Functions.StrEquals(value, cIfcPropertySet) ? false : true);
                if (flag)
                {
                    lHasChanged = true;
                    cIfcPropertySet = value;
                }
            }
        }

        /// <summary>
        /// Fields are the lowest level of the hierarchy, so no child object is created.
        /// </summary>
        public override WindowCacheObject NewChild()
        {
            WindowCacheObject a = null;
            return a;
        }

        /// <summary>
        /// Concatenates the four number parts with no separator. Example: flag "1", group "2",
        /// element "3" and field "10" give "12310".
        /// </summary>
        public override string No
        {
            get
            {
                string a = oGroupElementCache.Group.Flag.FlagNo + oGroupElementCache.Group.GroupNo + oGroupElementCache.GroupElementNo + cFieldNo;
                return a;
            }
        }

        /// <summary>
        /// Repeats the enable/disable registration from CopyFrom, but with caller-supplied old
        /// flag, group and group element numbers and this field's own number, so the caller must
        /// pass the ids as they were before the change.
        /// </summary>
        public virtual void NotifyIdToChanged(string cOldFlagNo, string cOldGroupNo, string cOldGroupElementNo, DynamicCacheManager oManager)
        {
            bool flag;
            flag = (cType == "l");
            if (flag)
            {
                oManager.AddEnableDisableIdPair(cOldFlagNo, cOldGroupNo, cOldGroupElementNo, cFieldNo, this);
            }
            bool flag2;
            if (!VulcanRTFuncs.Functions.Empty((object)aDisabledBy))
            {
                flag2 = (aDisabledBy.Length > 0);
            }
            else
            {
                flag2 = false;
            }
            if (flag2)
            {
                oManager.AddEnableDisableElement(cOldFlagNo, this);
            }
        }

        /// <summary>
        /// The owning group element is the parent in the cache tree.
        /// </summary>
        public override WindowCacheObject Parent
        {
            get
            {
                WindowCacheObject a = oGroupElementCache;
                return a;
            }
        }

        /// <summary>
        /// Read-only here; the inherited nPosition is set only by the full constructor.
        /// </summary>
        public override int Position
        {
            get
            {
                int a = nPosition;
                return a;
            }
        }

        public virtual bool ReadOnly
        {
            get
            {
                bool a = lReadOnly;
                return a;
            }
            set
            {
                bool flag;
                flag = ((value == lReadOnly) ? false : true);
                if (flag)
                {
                    lHasChanged = true;
                    lReadOnly = value;
                }
            }
        }

        /// <summary>
        /// Moves this field's database row to the group element given as new parent. First it
        /// checks whether the target already uses this field number. If so, the next free number is
        /// taken from the database. Then the row is updated from the old ids to the new ones. The
        /// in-memory number and parent change only after every query succeeds; any failed query
        /// returns early with the cache unchanged.
        /// </summary>
        public override void SetNewParent(WindowCacheObject oNewParent, DynamicCacheManager oManager, Project oProject)
        {
            Vo.Library.SQLQuery oSql;
            GroupElementCache oNewGroupElement;
            int nCount;
            string cNewFlagNo = "";
            string cNewGroupNo = "";
            string cNewGroupElementNo = "";
            string cNewFieldNo = "";
            // The new parent must be a GroupElementCache; any other type throws
            // InvalidCastException.
            oNewGroupElement = (GroupElementCache)oNewParent;
            cNewFlagNo = oNewGroupElement.Group.Flag.FlagNo;
            cNewGroupNo = oNewGroupElement.Group.GroupNo;
            cNewGroupElementNo = oNewGroupElement.GroupElementNo;
            // The table name comes from oManager.FieldRelation and is concatenated into the SQL,
            // while all id values are bound as ? parameters.
            oSql = new Vo.Library.SQLQuery(oProject.Connection, "SELECT * FROM " + oManager.FieldRelation + " WHERE flag_no=? AND group_no=? AND group_element_no=? AND field_no=?", new Vulcan.__Array(new Vulcan.__Usual[]
            {
                cNewFlagNo,
                cNewGroupNo,
                cNewGroupElementNo,
                cFieldNo
            }), false);
            bool flag;
            flag = !oSql.Success;
            if (flag)
            {
                ((global::cSQLSelect)oSql).Close();
                return;
            }
            // A row count above zero means the target group element already has a field with this
            // number, so moving it unchanged would collide.
            nCount = ((global::cSQLSelect)oSql).RowCount;
            ((global::cSQLSelect)oSql).Close();
            bool flag2;
            flag2 = (nCount > 0);
            if (flag2)
            {
                // field_no is cast to integer to take the numeric maximum plus one, then back to
                // text, using PostgreSQL-style :: casts. Example: existing numbers 10, 11 and 12
                // give "13"; COALESCE yields 10 when no row matches.
                oSql = new Vo.Library.SQLQuery(oProject.Connection, "SELECT COALESCE(MAX(field_no)::integer+1,10)::text AS field_no FROM " + oManager.FieldRelation + " WHERE flag_no=? AND group_no=? AND group_element_no=?", new Vulcan.__Array(new Vulcan.__Usual[]
                {
                    cNewFlagNo,
                    cNewGroupNo,
                    cNewGroupElementNo
                }), false);
                bool flag3;
                flag3 = !oSql.Success;
                if (flag3)
                {
                    ((global::cSQLSelect)oSql).Close();
                    return;
                }
                cNewFieldNo = (string)((global::cSQLSelect)oSql).FieldGetByName("field_no");
                ((global::cSQLSelect)oSql).Close();
            }
            else
            {
                cNewFieldNo = cFieldNo;
            }
            // The WHERE part reads FlagNo, GroupNo and GroupElementNo through the current
            // oGroupElementCache, so this update must run before the parent reference is replaced
            // below.
            oSql = new Vo.Library.SQLQuery(oProject.Connection, "UPDATE " + oManager.FieldRelation + " SET flag_no=?, group_no=?, group_element_no=?, field_no=? WHERE flag_no=? AND group_no=? AND group_element_no=? AND field_no=?", new Vulcan.__Array(new Vulcan.__Usual[]
            {
                cNewFlagNo,
                cNewGroupNo,
                cNewGroupElementNo,
                cNewFieldNo,
                FlagNo,
                GroupNo,
                GroupElementNo,
                cFieldNo
            }), false);
            bool flag4;
            flag4 = !oSql.Success;
            if (flag4)
            {
                ((global::cSQLSelect)oSql).Close();
                return;
            }
            ((global::cSQLSelect)oSql).Close();
            // Updated only after the UPDATE succeeds, so cache and row stay in step; lHasChanged
            // is not touched because the row is already written.
            cFieldNo = cNewFieldNo;
            oGroupElementCache = oNewGroupElement;
        }

        public virtual string Template
        {
            get
            {
                string a = cTemplate;
                return a;
            }
            set
            {
                bool flag;
                flag = (Library.Functions.StrEquals(value, cTemplate) ? false : true);
                if (flag)
                {
                    lHasChanged = true;
                    cTemplate = value;
                }
            }
        }

        /// <summary>
        /// Plain storage filled by the Type setter; writing it directly does not mark the field
        /// changed.
        /// </summary>
        public virtual string OldType
        {
            get
            {
                string a = cOldType;
                return a;
            }
            set
            {
                cOldType = value;
            }
        }

        public virtual string Type
        {
            get
            {
                string a = cType;
                return a;
            }
            // On a real change of a field that is not new, the first earlier type is saved into
            // cOldType while it is still empty. The IsGui flag then follows the new type and is
            // marked changed through its own setter when it flips.
            set
            {
                bool flag;
                flag = (Library.Functions.StrEquals(value, cType) ? false : true);
                if (flag)
                {
                    lHasChanged = true;
                    bool flag2;
                    bool flag3;
                    flag2 = !lNew;
                    if (flag2)
                    {
                        flag3 = VulcanRTFuncs.Functions.Empty(cOldType);
                    }
                    else
                    {
                        flag3 = false;
                    }
                    if (flag3)
                    {
                        cOldType = cType;
                    }
                    cType = value;
                    bool flag4;
                    // Only the lowercase code "d" turns IsGui on; every other type, including "D",
                    // turns it off. Example: changing "C" to "d" sets IsGui true.
                    flag4 = (cType == "d");
                    if (flag4)
                    {
                        IsGui = true;
                        return;
                    }
                    IsGui = false;
                }
            }
        }

        public virtual int Width
        {
            get
            {
                int a = nWidth;
                return a;
            }
            set
            {
                bool flag;
                flag = ((value == nWidth) ? false : true);
                if (flag)
                {
                    lHasChanged = true;
                    nWidth = value;
                }
            }
        }

        /// <summary>
        /// The comparison is written value-last but behaves like the other int setters: an equal
        /// value is ignored.
        /// </summary>
        public virtual int DataType
        {
            get
            {
                int a = nDataType;
                return a;
            }
            set
            {
                bool flag;
                flag = ((nDataType == value) ? false : true);
                if (flag)
                {
                    lHasChanged = true;
                    nDataType = value;
                }
            }
        }
    }
}
