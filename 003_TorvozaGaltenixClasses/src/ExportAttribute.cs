/*
 * Describes one selectable column of an export or list view: the SQL expression to select, an
 * optional alias, a display label, a type code, a format, and whether and where the column is
 * shown. It derives from DBRecord but never reads or writes the database, because Load and Save
 * both return false. Inclusion starts from the include option given to the constructor, and Reset
 * restores it together with the position. Callers set CurrentPosition and DefaultPosition.
 */
namespace Torvoza.Galtenix.Classes {
    using System;
    using System.Runtime.InteropServices;
    using Frontend.Controls.WPF.GridListView;
    using Vulcan;
    using Vulcan.Internal;
    using VulcanRTFuncs;
    
    
    [StructLayout(LayoutKind.Auto, CharSet=CharSet.Auto)]
    public class ExportAttribute : DBRecord, Frontend.Controls.WPF.GridListView.IGridAttributeDefinition {
        
        /// <summary>
        /// The include option and column type codes (Excel.DataGenerator, Excel.FieldVisibility) under the names
        /// the agreement exporter gives them; its twin, the order exporter, passes the same columns as numbers.
        /// </summary>
        public const int eat_text = (int)Excel.DataGenerator.Custom;
        public const int eat_int = (int)Excel.DataGenerator.Calc;
        public const int eat_chars = (int)Excel.DataGenerator.Field;
        public const int EAF_EXACT = (int)Excel.FieldVisibility.AlwaysVisible;
        public const int EAF_PREFIX = (int)Excel.FieldVisibility.NeverVisible;

        /// <summary>
        /// Protected so subclasses can set it; outside code sees it read-only through Type.
        /// </summary>
        protected int nType;
        
        private int nCurrentPosition;
        
        private int nDefaultPosition;
        
        private Frontend.Controls.WPF.GridListView.ListViewColumnIncludeOption oIncludeOption;
        
        /// <summary>
        /// Starts from the include option, but callers can change it freely through IsIncluded
        /// until Reset recomputes it.
        /// </summary>
        private bool lIsIncluded;
        
        protected string cAttributeSelect = "";
        
        protected string cLabel = "";
        
        protected string cSelectAs = "";
        
        protected string cFormatType = "";
        
        private string cGroupName = "";
        
        private string cHelpText = "";
        
        /// <summary>
        /// nIncludeOption is the VO list-column code: 1 MANDATORY, 2 MANDATORY_INTERNAL, 3
        /// OPTIONAL_DEFAULT_ON, any other value OPTIONAL_DEFAULT_OFF. Only 1 and 3 start out included.
        /// </summary>
        public ExportAttribute(string cAttributeSelect, string cSelectAs, string cLabel, int nIncludeOption, int nType, string cFormatType) : 
                base(0, null) {
            this.cAttributeSelect = cAttributeSelect;
            this.cSelectAs = cSelectAs;
            this.cLabel = cLabel;
            this.nType = nType;
            this.cFormatType = cFormatType;
            // SetIncludeOption has to run first because the next statement reads oIncludeOption.
            // For example, code 3 gives OPTIONAL_DEFAULT_ON and IsIncluded true, while code 2
            // gives MANDATORY_INTERNAL and IsIncluded false.
            this.SetIncludeOption(nIncludeOption);
            this.IsIncluded = ((this.oIncludeOption == Frontend.Controls.WPF.GridListView.ListViewColumnIncludeOption.MANDATORY) 
                        || (this.oIncludeOption == Frontend.Controls.WPF.GridListView.ListViewColumnIncludeOption.OPTIONAL_DEFAULT_ON));
        }
        
        public string AttributeSelect {
            get {
                return this.cAttributeSelect;
            }
        }
        
        public int DefaultPosition {
            get {
                return this.nDefaultPosition;
            }
            set {
                this.nDefaultPosition = value;
            }
        }
        
        public string FormatType {
            get {
                return this.cFormatType;
            }
        }
        
        /// <summary>
        /// Name is sealed and returns the label, so setting Label also changes Name.
        /// </summary>
        public sealed override string Name {
            get {
                return this.cLabel;
            }
        }
        
        public string Label {
            get {
                return this.cLabel;
            }
            set {
                this.cLabel = value;
            }
        }

        /// <summary>
        /// Returns false without reading oQuery, so nothing is ever loaded from a row.
        /// </summary>
        public override bool Load(Vo.Library.SQLQuery oQuery) {
            return false;
        }
        
        public string HelpText {
            get {
                return this.cHelpText;
            }
            set {
                this.cHelpText = value;
            }
        }
        
        public string SelectAs {
            get {
                // Builds the SQL select item: just the expression when cSelectAs is empty,
                // otherwise the expression plus an alias. For example, "XX.name" with "room_name"
                // gives "XX.name AS room_name".
                return (this.cAttributeSelect + ((VulcanRTFuncs.Functions.Empty(this.cSelectAs) ? 0 : 1) 
                            == 0 ? "" : (" AS " + this.cSelectAs)));
            }
        }
        
        /// <summary>
        /// Any code outside 1 to 3, including 0 and negative values, falls through to
        /// OPTIONAL_DEFAULT_OFF.
        /// </summary>
        private void SetIncludeOption(int nIncludeOption) {
            if ((nIncludeOption == 1)) {
                this.oIncludeOption = Frontend.Controls.WPF.GridListView.ListViewColumnIncludeOption.MANDATORY;
            }
            else {
                if ((nIncludeOption == 2)) {
                    this.oIncludeOption = Frontend.Controls.WPF.GridListView.ListViewColumnIncludeOption.MANDATORY_INTERNAL;
                }
                else {
                    if ((nIncludeOption == 3)) {
                        this.oIncludeOption = Frontend.Controls.WPF.GridListView.ListViewColumnIncludeOption.OPTIONAL_DEFAULT_ON;
                    }
                    else {
                        this.oIncludeOption = Frontend.Controls.WPF.GridListView.ListViewColumnIncludeOption.OPTIONAL_DEFAULT_OFF;
                    }
                }
            }
        }
        
        public string SelectName {
            get {
                // Returns the column name the value carries in the result: the alias if one is
                // set, otherwise the raw expression, matching what SelectAs emits.
                return (VulcanRTFuncs.Functions.Empty(this.cSelectAs) ? this.cAttributeSelect : this.cSelectAs);
            }
        }
        
        public int Type {
            get {
                return this.nType;
            }
        }
        
        /// <summary>
        /// Returns false and writes nothing.
        /// </summary>
        public override bool Save() {
            return false;
        }
        
        public int CurrentPosition {
            get {
                return this.nCurrentPosition;
            }
            set {
                this.nCurrentPosition = value;
            }
        }
        
        /// <summary>
        /// Setting this does not update IsIncluded; only the constructor and Reset recompute that
        /// from the option.
        /// </summary>
        public Frontend.Controls.WPF.GridListView.ListViewColumnIncludeOption IncludeOption {
            get {
                return this.oIncludeOption;
            }
            set {
                this.oIncludeOption = value;
            }
        }
        
        public string GroupName {
            get {
                return this.cGroupName;
            }
            set {
                this.cGroupName = value;
            }
        }
        
        public bool IsIncluded {
            get {
                return this.lIsIncluded;
            }
            set {
                this.lIsIncluded = value;
            }
        }
        
        public void Reset() {
            // Uses the same rule as the constructor: MANDATORY and OPTIONAL_DEFAULT_ON are
            // included, while MANDATORY_INTERNAL and OPTIONAL_DEFAULT_OFF are excluded.
            if (((this.IncludeOption == Frontend.Controls.WPF.GridListView.ListViewColumnIncludeOption.OPTIONAL_DEFAULT_ON) 
                        || (this.IncludeOption == Frontend.Controls.WPF.GridListView.ListViewColumnIncludeOption.MANDATORY))) {
                this.IsIncluded = true;
            }
            else {
                this.IsIncluded = false;
            }
            // The position goes back to DefaultPosition, which stays 0 unless a caller has set it.
            this.nCurrentPosition = this.nDefaultPosition;
        }
    }
}
