/*
 * Builds an in-memory lookup of per-item field values from one query result and answers lookups by
 * item ID and field position. Build walks the query once and asks the overridable Create to turn
 * each row into a DynamicFieldData. It stores that object in aData and maps a text key, made of
 * the item ID plus the flag, group, element and field numbers, to its 1-based row number in oHash.
 * Get, GetUsingId and HasValue rebuild the same key and look it up, so Build must run first and
 * both sides must use one key format.
 */
using System.Runtime.InteropServices;
using Vulcan;
using Vo.Library;

namespace Torvoza.Galtenix.Classes {

    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public class ListWindowFieldDataManager {
        protected HashTable oHash;
        protected __Array aData;
        protected Project oProject;
        /// <summary>
        /// Name of the query column that Build reads each row's item ID from.
        /// </summary>
        protected string cItemIdAttribute;

        public ListWindowFieldDataManager(params __Usual[] args) {
            __Usual uProject = default(__Usual);
            if (args != null && args.Length > 0) {
                uProject = args[0];
            }
            cItemIdAttribute = "";
            oProject = (Project)__Usual.ToObject(uProject);
        }

        public virtual void Build(SQLQuery oQuery) {
            uint nRow;
            string cKey = "";

            if (VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oQuery))) {
                global::Library.Functions.DebugOutput("Empty query - not building manager");
                return;
            }

            // Each Build replaces any earlier table and array, so data from an earlier query is
            // dropped.
            oHash = new HashTable();
            oHash.Setup(checked((uint)oQuery.RowCount + 10u), 1u);
            aData = VulcanRTFuncs.Functions.ArrayCreate(checked((uint)oQuery.RowCount));

            // Row numbers start at 1 because the lookups treat a result of 0 as not found. Row n
            // is stored at array index n-1: for example, the third row is keyed to 3 and stored at
            // index 2.
            nRow = 1u;
            while (!oQuery.EOF) {
                // The base Create returns null, so Build needs an override that returns an object,
                // because the key reads that object's numbers.
                DynamicFieldData oData = Create(oQuery);
                // The parts are joined with "/" between them, so different numbers give different
                // keys.
                cKey = string.Concat(VulcanRTFuncs.Functions.AsString(oQuery.FieldGetByName(cItemIdAttribute)), "/", oData.FlagNo, "/", oData.GroupNo, "/", oData.GroupElementNo, "/", oData.FieldNo);
                oHash.AddKeyValuePair((uint)VulcanRTFuncs.Functions.String2Symbol(cKey), nRow);
                aData.__SetElement(__Usual.op_Implicit(oData), checked((int)nRow - 1));
                oQuery.Skip(1);
                nRow = checked(nRow + 1u);
            }

            // The query is closed here and cannot be read again after Build.
            oQuery.Close();
        }

        public virtual DynamicFieldData Create(SQLQuery oIn) {
            global::Library.Functions.DebugOutput("ERROR: must be overwritten");
            return null;
        }

        public virtual __Usual Get(string cFieldId, DBItem oForItem) {
            uint nIndex;
            string cKey = "";

            // Until Build has filled the table and the array, every lookup yields an empty string.
            if (VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oHash)) || VulcanRTFuncs.Functions.Empty(aData)) {
                return string.Empty;
            }

            // cFieldId must already be the flag, group, element and field numbers joined in the
            // order and with the separator Build uses.
            cKey = VulcanRTFuncs.Functions.AsString(((DBRecord)oForItem).ID) + "/" + cFieldId;
            nIndex = oHash.FindValue((uint)VulcanRTFuncs.Functions.String2Symbol(cKey));
            if (nIndex != 0u) {
                DynamicFieldData oData = (DynamicFieldData)__Usual.ToObject(aData.__GetElement(checked((int)nIndex - 1)));
                // A stored entry that is empty counts as no value.
                if (!VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oData))) {
                    return oData.Value;
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Same lookup as Get, but it takes a plain ID instead of a record's ID.
        /// </summary>
        public virtual __Usual GetUsingId(string cFieldId, int nId) {
            uint nIndex;
            string cKey = "";

            cKey = VulcanRTFuncs.Functions.AsString(nId) + "/" + cFieldId;
            nIndex = oHash.FindValue((uint)VulcanRTFuncs.Functions.String2Symbol(cKey));
            if (nIndex != 0u) {
                DynamicFieldData oData = (DynamicFieldData)__Usual.ToObject(aData.__GetElement(checked((int)nIndex - 1)));
                return oData.Value;
            }

            return "";
        }

        public virtual bool HasValue(string cFieldId, DBItem oForItem) {
            uint nIndex;
            string cKey = "";

            cKey = VulcanRTFuncs.Functions.AsString(((DBRecord)oForItem).ID) + "/" + cFieldId;
            nIndex = oHash.FindValue((uint)VulcanRTFuncs.Functions.String2Symbol(cKey));

            // True when the key exists, whatever value is stored for it.
            return nIndex != 0u;
        }
    }
}
